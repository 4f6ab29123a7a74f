/*
 * Left/right selector for shadow distance, using two parallel SettingsManager lists:
 * shadowDistance holds the label keys and shadowDistanceMeters the stored values. Matching against
 * the current settings compares meters. Arrow clicks write the meter value into the modified
 * settings.
 */
using UnityEngine;

public class UISettingsShadowDistance : UISettingsSelect
{
    private void OnEnable()
    {
        base.OnEnable();
    }
    private void OnDisable()
    {
        base.OnDisable();
    }
    private void Start()
    {
        maxIndex = SettingsManager.Instance.shadowDistance.Count - 1;
        SetShadow(false);
    }
    /// <summary>
    /// Revert the shadow distance settings to default
    /// </summary>
    public void RevertSettingsToDefault()
    {
        SetShadow(true);
    }
    private void SetShadow(bool isDefault)
    {
        // The loop is bounded by the label list but also indexes the meters list, so the meters
        // list needs at least as many entries.
        for (int i = 0; i < SettingsManager.Instance.shadowDistance.Count; i++)
        {
            if (SettingsManager.Instance.shadowDistanceMeters[i] == SettingsManager.Instance.ReturnSelectedGlobalSettings(isDefault).shadowDistance)
            {
                currentIndex = i;
                text.text = I2.Loc.LocalizationManager.GetTranslation(SettingsManager.Instance.shadowDistance[i].ToString());
                // Only a revert copies the default distance into the current settings. If no entry
                // matches, the index and label stay as they were.
                if (isDefault)
                {
                    SettingsManager.CurrentPlayerGlobalSettings.shadowDistance = SettingsManager.GameDefaultPlayerGlobalSettings.shadowDistance;
                }
                break;
            }
        }
    }
    public override void SetText()
    {
        text.text = I2.Loc.LocalizationManager.GetTranslation(SettingsManager.Instance.shadowDistance[currentIndex].ToString());
        SettingsManager.ModifiedPlayerGlobalSettings.shadowDistance = SettingsManager.Instance.shadowDistanceMeters[currentIndex];
    }
}
