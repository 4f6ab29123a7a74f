using System;
using TMPro;
using UnityEngine;

/// <summary>
/// One slot of the save-game list. It shows a save header and, when clicked, loads that save or
/// opens the overwrite popup for it, depending on the mode the list was opened in.
/// </summary>
public class UISaveGameInstance : UIButtonBase
{
    #region VARIABLES

    /// <summary>
    /// File name of the save shown by this slot, as SaveGameManager names it ("savegame3.sav").
    /// </summary>
    public string SaveGameName => SaveGameStats != null ? SaveGameStats.saveGameName : null;

    private SaveGameManager.SaveGameStats SaveGameStats { get; set; }
    private UIButtonSaveGameController.StartGame GameMode { get; set; }

    #endregion

    #region SERIALIZE VARIABLES

    [Tooltip("Text showing the description the player gave the save")]
    [SerializeField] private TextMeshProUGUI saveGameDescText;
    [Tooltip("Text showing the area the save was made in")]
    [SerializeField] private TextMeshProUGUI areaNameText;
    [Tooltip("Text showing the date and time the save was last played")]
    [SerializeField] private TextMeshProUGUI lastTimePlayedText;
    [Tooltip("Text showing the total play time of the save")]
    [SerializeField] private TextMeshProUGUI timeSpentInGameText;

    #endregion

    #region PUBLIC METHODS

    /// <summary>
    /// Fills the slot from a save header. The delete button of the slot is pointed at this slot, so
    /// its popup opens next to it.
    /// </summary>
    public void SetSaveGame(SaveGameManager.SaveGameStats saveGameStats, UIButtonSaveGameController.StartGame gameMode)
    {
        SaveGameStats = saveGameStats;
        GameMode = gameMode;

        if (saveGameDescText != null)
            saveGameDescText.text = saveGameStats.saveGameDesc;

        if (areaNameText != null)
            areaNameText.text = I2.Loc.LocalizationManager.GetTranslation("Areas/" + saveGameStats.currentAreaName.ToString());

        // lastTimePlayed counts seconds from 1970 to the local time of the save.
        if (lastTimePlayedText != null)
            lastTimePlayedText.text = new DateTime(1970, 1, 1).AddSeconds(saveGameStats.lastTimePlayed).ToString("yyyy-MM-dd HH:mm");

        if (timeSpentInGameText != null)
        {
            TimeSpan timeSpent = TimeSpan.FromSeconds(saveGameStats.timeSpentInGame);
            timeSpentInGameText.text = string.Format("{0}:{1:00}", (int)timeSpent.TotalHours, timeSpent.Minutes);
        }

        UIConfirmPopupDeleteSaveGame deleteButton = GetComponentInChildren<UIConfirmPopupDeleteSaveGame>(true);
        if (deleteButton != null)
            deleteButton.SaveGameWindowTr = transform;
    }

    #endregion

    #region EVENTS

    /// <summary>
    /// Loading reloads the game from this save. Saving opens the overwrite popup, whose button then
    /// saves over this slot and keeps its description.
    /// </summary>
    public override void ButtonClicked()
    {
        base.ButtonClicked();

        if (SaveGameStats == null) return;

        switch (GameMode)
        {
            case UIButtonSaveGameController.StartGame.LoadGame:
                LevelManager.Instance.ReloadGame(SaveGameStats);
                break;
            case UIButtonSaveGameController.StartGame.SaveGame:
                OpenOverwritePopup();
                break;
            default:
                break;
        }
    }

    #endregion

    #region PRIVATE METHODS

    private void OpenOverwritePopup()
    {
        GameObject overwritePopupMsg = GameObject.FindGameObjectWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.OverwritePopupMsg));
        if (overwritePopupMsg == null)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "No overwrite popup found for the save: " + SaveGameName);
            return;
        }

        overwritePopupMsg.GetComponentInChildren<UIPopupSetPosition>(true).SetPopupPosition(transform);
        overwritePopupMsg.GetComponentInChildren<UIButtonOverwriteSaveFile>(true).CurrentSaveGameStats = SaveGameStats;
    }

    #endregion
}
