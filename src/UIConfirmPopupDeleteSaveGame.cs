/*
 * When clicked, points a shared delete-confirmation popup at one save game. Awake finds the popup
 * by tag once. Each click positions the popup using SaveGameWindowTr and hands it this entry's
 * save name, so SaveGameWindowTr must be assigned before any click.
 */
using UnityEngine;

public class UIConfirmPopupDeleteSaveGame : UIButtonBase
{
    #region VARIABLES

    public Transform SaveGameWindowTr { get; set; }

    GameObject DeletePopupMsg { get; set; }

    #endregion

    #region SERIALIZE VARIABLES

    [SerializeField] UISaveGameInstance uISaveGameInstance;

    #endregion

    #region LIFE CYCLE

    private void Awake()
    {
        // Looked up once by tag; a missing popup throws here, at load, rather than failing later
        // on the first click.
        DeletePopupMsg = GameObject.FindGameObjectWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.DeletePopupMsg));
        if (DeletePopupMsg == null)
        {
            throw new MissingReferenceException("DeletePopupMsg is missing!");
        }
    }

    #endregion

    #region EVENTS

    public override void ButtonClicked()
    {
        base.ButtonClicked();
        DisplayDeleteMessage();
    }

    #endregion

    #region PUBLIC METHODS

    public void DisplayDeleteMessage()
    {
        if (DeletePopupMsg == null) return;

        // Both lookups include inactive children, so the popup can still be hidden when it is
        // configured.
        DeletePopupMsg.GetComponentInChildren<UIPopupSetPosition>(true).SetPopupPosition(SaveGameWindowTr);
        DeletePopupMsg.GetComponentInChildren<UIButtonDeleteSaveFile>(true).SaveFileName = uISaveGameInstance.SaveGameName;
    }

    #endregion

}
