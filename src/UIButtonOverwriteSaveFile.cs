/*
 * On click, saves through SaveGameManager with the description of the save stats it was given. It
 * then raises SaveFileOverwritten and closes the linked menu if one is set.
 */
using UnityEngine;

public class UIButtonOverwriteSaveFile : UIButtonBase
{
    string saveGameDesc = string.Empty;

    private SaveGameManager.SaveGameStats currentSaveGameStats;
    /// <summary>
    /// Setting the stats also copies their description, or an empty string for null, so the save
    /// reuses the existing description.
    /// </summary>
    public SaveGameManager.SaveGameStats CurrentSaveGameStats { get => currentSaveGameStats; 
        set {
            currentSaveGameStats = value;
            if (currentSaveGameStats != null)
                saveGameDesc = currentSaveGameStats.saveGameDesc;
            else saveGameDesc = string.Empty;
        } 
    }

    public delegate void OverwriteSaveFile();
    public static event OverwriteSaveFile SaveFileOverwritten;

    [SerializeField] UICloseMenu closeUIOnSave;

    public override void AfterOnEnable()
    {
        base.AfterOnEnable();
    }

    public override void ButtonClicked()
    {
        base.ButtonClicked();

        #region Save characer in the next available slot
        SaveGameManager.Instance.SaveNewFile(saveGameDesc, CurrentSaveGameStats);
        SaveFileOverwritten?.Invoke();
        #endregion

        if (closeUIOnSave != null)
            closeUIOnSave.ButtonClicked();
    }
}
