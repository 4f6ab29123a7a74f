using UnityEngine;

/// <summary>
/// A category button of the settings menu. UISettingsMenu listens to its Button and tells every
/// category button whether its section is the one to show.
/// </summary>
public class UISettingsButton : MonoBehaviour
{
    [Tooltip("The settings category this button opens")]
    public SettingsManager.SettingCategory settings;

    [Tooltip("The settings section shown while this category is selected")]
    [SerializeField] private GameObject settingsSection;

    /// <summary>
    /// Shows or hides this category's section; a shown section records itself as the current
    /// category through its UISettingsRefreshSection.
    /// </summary>
    public void ActivateMenu(bool isActive)
    {
        if (settingsSection != null)
        {
            settingsSection.SetActive(isActive);
        }
    }
}
