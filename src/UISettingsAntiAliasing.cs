using System.Collections.Generic;
using UnityEngine;

public class UISettingsAntiAliasing : UISettingsSelect
{
    /// <summary>
    /// Labels and sample counts are parallel: "Low" maps to 2 samples and "High" to 8.
    /// </summary>
    private readonly List<string> antiAliasingPlayer = new List<string>() { "None", "Low", "Medium", "High" };
    private readonly List<int> antiAliasing = new List<int>() { 0, 2, 4, 8 };

    public override void Enable()
    {
        base.Enable();

        // Removing first keeps exactly one subscription even if OnEnable runs twice without
        // OnDisable.
        SettingsManager.SettingsHaveBeenCancelled -= SettingsHaveBeenCancelled;
        SettingsManager.SettingsHaveBeenCancelled += SettingsHaveBeenCancelled;
    }
    public override void Disable()
    {
        base.Disable();

        SettingsManager.SettingsHaveBeenCancelled -= SettingsHaveBeenCancelled;
    }
    private void Start()
    {
        maxIndex = antiAliasing.Count - 1;
        SetCurrentAntiAliasingIndex(false);
    }
    /// <summary>
    /// Revert the anti-aliasing settings to default
    /// </summary>
    public void RevertSettingsToDefault()
    {
        SetCurrentAntiAliasingIndex(true);
    }
    private void SettingsHaveBeenCancelled()
    {
        SetCurrentAntiAliasingIndex(false);
    }
    private void SetCurrentAntiAliasingIndex(bool isDefault)
    {
        for (int i = 0; i < antiAliasing.Count; i++)
        {
            // With no matching sample count the index and label stay unchanged.
            if (antiAliasing[i] == SettingsManager.Instance.ReturnSelectedGlobalSettings(isDefault, false).antiAliasing)
            {
                currentIndex = i;
                text.text = I2.Loc.LocalizationManager.GetTranslation(antiAliasingPlayer[i]);
                if (isDefault)
                {
                    SettingsManager.CurrentPlayerGlobalSettings.antiAliasing = SettingsManager.GameDefaultPlayerGlobalSettings.antiAliasing;
                }
                break;
            }
        }
    }
    /// <summary>
    /// Only the modified copy changes; the sample count applies when the settings are saved.
    /// </summary>
    public override void SetText()
    {
        text.text = I2.Loc.LocalizationManager.GetTranslation(antiAliasingPlayer[currentIndex]);
        SettingsManager.ModifiedPlayerGlobalSettings.antiAliasing = antiAliasing[currentIndex];
    }
}
