/*
 * Cycles through the display modes listed by SettingsManager, showing the player-facing name at
 * the current index and writing the chosen mode into the modified settings. The index is synced
 * from the applied settings at start and on cancel. On revert it is synced from the defaults, and
 * the default mode is also written straight into the applied settings.
 */
using TMPro;

public class UISettingsDisplayMode : UISettingsSelect
{
    private void OnEnable()
    {
        base.OnEnable();

        SettingsManager.SettingsHaveBeenCancelled -= SettingsHaveBeenCancelled;
        SettingsManager.SettingsHaveBeenCancelled += SettingsHaveBeenCancelled;
    }

    private void OnDisable()
    {
        base.OnDisable();
        SettingsManager.SettingsHaveBeenCancelled -= SettingsHaveBeenCancelled;
    }

    private void Start()
    {
        // displaysPlayer and displays are read with the same index, so they must line up entry for
        // entry.
        this.maxIndex = SettingsManager.Instance.displaysPlayer.Count - 1;
        SetDisplayIndex(false);
    }

    public void RevertSettingsToDefault ()
    {
        SetDisplayIndex(true);
    }

    private void SettingsHaveBeenCancelled ()
    {
        SetDisplayIndex(false);
    }

    private void SetDisplayIndex (bool isDefault)
    {
        for (int i = 0; i < SettingsManager.Instance.displaysPlayer.Count; i++)
        {
            // The first display equal to the selected mode sets the index; if none matches, the
            // index and text stay as they were.
            if(SettingsManager.Instance.displays[i] == SettingsManager.Instance.ReturnSelectedGlobalSettings(isDefault).currentDisplayMode)
            {
                this.currentIndex = i;
                text.text = SettingsManager.Instance.displaysPlayer[i];

                if(isDefault)
                {
                    // Only a revert writes the applied settings here; a normal sync just updates
                    // the index and label.
                    SettingsManager.CurrentPlayerGlobalSettings.currentDisplayMode = SettingsManager.Instance.displays[currentIndex];                    
                    SettingsManager.CurrentPlayerGlobalSettings.currentDisplayModeString = SettingsManager.Instance.displays[currentIndex].ToString();
                }

                return;
            }
        }
    }

    public override void SetText ()
    {
        text.text = SettingsManager.Instance.displaysPlayer[this.currentIndex];
        // The chosen mode is stored both as the enum and as its name string.
        SettingsManager.ModifiedPlayerGlobalSettings.currentDisplayMode = SettingsManager.Instance.displays[currentIndex];  
        SettingsManager.ModifiedPlayerGlobalSettings.currentDisplayModeString = SettingsManager.Instance.displays[currentIndex].ToString();  
    }
}
