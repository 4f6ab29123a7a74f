/*
 * Left/right selector for the rendering detail level. It indexes SettingsManager's
 * renderingDetailPlayer list and its parallel renderingDetailInMeters list with the same index.
 * Start bounds the index to the list and shows the entry equal to the current settings' value.
 * Arrow clicks write both the level and its meter value into the modified settings.
 */
using UnityEngine;
public class UISettingsRenderingDetails : UISettingsSelect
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
        maxIndex = SettingsManager.Instance.renderingDetailPlayer.Count - 1;
        SetRenderingDetailsIndex(false);
    }
    /// <summary>
    /// Revert the rendering details settings to default
    /// </summary>
    public void RevertSettingsToDefault()
    {
        SetRenderingDetailsIndex(true);
    }
    private void SetRenderingDetailsIndex(bool isDefault)
    {
        for (int i = 0; i < SettingsManager.Instance.renderingDetailPlayer.Count; i++)
        {
            // If no entry matches, currentIndex and the label keep their previous values.
            if (SettingsManager.Instance.renderingDetailPlayer[i] == SettingsManager.Instance.ReturnSelectedGlobalSettings(isDefault).renderingDetails)
            {
                currentIndex = i;
                text.text = I2.Loc.LocalizationManager.GetTranslation(SettingsManager.Instance.renderingDetailPlayer[i].ToString());
                // Only a default revert also copies the matched level and its meter distance into
                // the current settings.
                if (!isDefault)
                {
                    break;
                }
                else
                {
                    SettingsManager.CurrentPlayerGlobalSettings.renderingDetails = SettingsManager.Instance.renderingDetailPlayer[currentIndex];
                    SettingsManager.CurrentPlayerGlobalSettings.renderingDetailsInMeter = SettingsManager.Instance.renderingDetailInMeters[currentIndex];
                    break;
                }
            }
        }
    }
    public override void SetText()
    {
        text.text = I2.Loc.LocalizationManager.GetTranslation(SettingsManager.Instance.renderingDetailPlayer[currentIndex].ToString());
        SettingsManager.ModifiedPlayerGlobalSettings.renderingDetails = SettingsManager.Instance.renderingDetailPlayer[currentIndex];
        SettingsManager.ModifiedPlayerGlobalSettings.renderingDetailsInMeter = SettingsManager.Instance.renderingDetailInMeters[currentIndex];
    }
}
