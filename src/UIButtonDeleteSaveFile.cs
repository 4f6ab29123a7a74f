/*
 * On click, raises the static SaveFileDeleted event with SaveFileName, then closes the linked menu
 * if one is set.
 */
using UnityEngine;

public class UIButtonDeleteSaveFile : UIButtonBase
{
    public string SaveFileName { get; set; }

    public delegate void DeleteSaveFile(string saveGameName);
    public static event DeleteSaveFile SaveFileDeleted;

    [SerializeField] UICloseMenu closeUIOnSave;

    public override void AfterOnEnable()
    {
        base.AfterOnEnable();
    }

    public override void ButtonClicked()
    {
        base.ButtonClicked();

        SaveFileDeleted?.Invoke(SaveFileName);

        if (closeUIOnSave != null)
            closeUIOnSave.ButtonClicked();
    }
}
