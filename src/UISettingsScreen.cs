/*
 * Left/right selector over connected displays, bounded by Display.displays. Start and revert both
 * label the display at currentIndex and activate the first display. Arrow clicks store the chosen
 * index in the modified settings.
 */
using I2.Loc;
using TMPro;
using UnityEngine;

public class UISettingsScreen : UISettingsSelect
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
        // With one display, maxIndex is 0, so both arrows stay on index 0.
        maxIndex = Display.displays.Length - 1;
        SetCurrentScreenIndex(false);
    }
    /// <summary>
    /// Revert the display settings to default
    /// </summary>
    public void RevertSettingsToDefault()
    {
        SetCurrentScreenIndex(true);
    }
    private void SetCurrentScreenIndex(bool isDefault)
    {
        text.text = DisplayDevice.GetDisplayName(currentIndex);
        Display.displays[0].Activate();
    }
    public override void SetText()
    {
        text.text = DisplayDevice.GetDisplayName(currentIndex);
        SettingsManager.ModifiedPlayerGlobalSettings.currentSelectedDisplay = currentIndex;
    }
}
