/*
 * Left/right selector for shadow quality over three fixed pairs: the label keys None, Low and High
 * match Disable, HardOnly and All by position. Start and revert find the position of the current
 * or default quality; for example, HardOnly gives index 1 and the translated "Low" label. Arrow
 * clicks store both the enum and its name string in the modified settings.
 */
using System.Collections.Generic;
using UnityEngine;

public class UISettingsShadowQuality : UISettingsSelect
{
    private readonly List<string> shadowQualityPlayer = new List<string>() { "None", "Low", "High" };
    private readonly List<ShadowQuality> shadowQuality = new List<ShadowQuality>() { ShadowQuality.Disable, ShadowQuality.HardOnly, ShadowQuality.All };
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
        // The fixed lists give a maxIndex of 2.
        maxIndex = shadowQuality.Count - 1;
        SetCurrentShadowIndex(false);
    }
    /// <summary>
    /// Revert the shadow quality settings to default
    /// </summary>
    public void RevertSettingsToDefault()
    {
        SetCurrentShadowIndex(true);
    }
    private void SetCurrentShadowIndex(bool isDefault)
    {
        for (int i = 0; i < shadowQuality.Count; i++)
        {
            if (shadowQuality[i] == SettingsManager.Instance.ReturnSelectedGlobalSettings(isDefault).currentShadowQuality)
            {
                currentIndex = i;
                text.text = I2.Loc.LocalizationManager.GetTranslation(shadowQualityPlayer[i].ToString());
                // Only a revert writes the default quality into the current settings.
                if (isDefault)
                {
                    SettingsManager.CurrentPlayerGlobalSettings.currentShadowQuality = SettingsManager.GameDefaultPlayerGlobalSettings.currentShadowQuality;
                }
                break;
            }
        }
    }
    public override void SetText()
    {
        text.text = I2.Loc.LocalizationManager.GetTranslation(shadowQualityPlayer[currentIndex].ToString());
        SettingsManager.ModifiedPlayerGlobalSettings.currentShadowQuality = shadowQuality[currentIndex];
        SettingsManager.ModifiedPlayerGlobalSettings.currentShadowQualityString = shadowQuality[currentIndex].ToString();
    }
}
