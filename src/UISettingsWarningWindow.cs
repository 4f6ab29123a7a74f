/*
 * Confirmation popup for leaving a settings section with pending changes. Save or ignore calls the
 * open settings menu's UpdateSettingsPage with true or false, which saves or cancels and switches
 * section, then hides this popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISettingsWarningWindow : MonoBehaviour
{
    [SerializeField] private Button saveButton;
    [SerializeField] private Button ignoreButton;

    private void OnEnable()
    {
        saveButton.onClick.AddListener(SaveSettings);
        ignoreButton.onClick.AddListener(IgnoreSettings);
    }
    private void OnDisable()
    {
        saveButton.onClick?.RemoveListener(SaveSettings);
        ignoreButton?.onClick?.RemoveListener(IgnoreSettings);
    }
    private void IgnoreSettings()
    {
        UISettingsMenu.Instance.UpdateSettingsPage(false);
        gameObject.SetActive(false);
    }
    private void SaveSettings()
    {
        UISettingsMenu.Instance.UpdateSettingsPage(true);
        gameObject.SetActive(false);
    }
}
