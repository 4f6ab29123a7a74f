/*
 * Each time this object is enabled, publishes its assigned category as SettingsManager's current
 * settings category.
 */
using UnityEngine;

public class UISettingsRefreshSection : MonoBehaviour
{
    [Tooltip("The setting category to refresh when we enable the window. The window can be different from the default one when we changed it once.")]
    public SettingsManager.SettingCategory settings;
    private void OnEnable()
    {
        SettingsManager.currentSettingCategory = settings;
    }
}
