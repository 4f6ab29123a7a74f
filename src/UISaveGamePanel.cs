using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The save-slot list of the load and save menus. It builds one slot a save header, newest first,
/// and it is where a slot's deletion is carried out once the delete popup is confirmed.
/// </summary>
public class UISaveGamePanel : MonoBehaviour
{
    #region EVENTS

    /// <summary>
    /// Raised after a save file is deleted; isCurrentSaveGame tells whether it was the save the
    /// game or the main menu stands on.
    /// </summary>
    public delegate void OnSaveGameFileIsDeleted(bool isCurrentSaveGame);
    public static event OnSaveGameFileIsDeleted SaveGameFileIsDeleted;

    #endregion

    #region SERIALIZE VARIABLES

    [Tooltip("Slot copied once a save header")]
    [SerializeField] private UISaveGameInstance saveGameInstancePrefab;
    [Tooltip("Parent the slots are placed under")]
    [SerializeField] private Transform saveGameListParent;

    #endregion

    #region VARIABLES

    private List<UISaveGameInstance> saveGameInstances = new List<UISaveGameInstance>();

    private UIButtonSaveGameController.StartGame CurrentGameMode { get; set; } = UIButtonSaveGameController.StartGame.LoadGame;
    private bool IsMainMenu { get; set; }

    #endregion

    #region LIFE CYCLE

    /// <summary>
    /// Removing first keeps a single subscription across re-enables.
    /// </summary>
    private void OnEnable()
    {
        UIButtonDeleteSaveFile.SaveFileDeleted -= SaveFileDeleted;
        UIButtonDeleteSaveFile.SaveFileDeleted += SaveFileDeleted;
        UIButtonSaveNewFile.NewFileSaved -= RefreshSaveGames;
        UIButtonSaveNewFile.NewFileSaved += RefreshSaveGames;
        UIButtonOverwriteSaveFile.SaveFileOverwritten -= RefreshSaveGames;
        UIButtonOverwriteSaveFile.SaveFileOverwritten += RefreshSaveGames;
    }

    private void OnDisable()
    {
        UIButtonDeleteSaveFile.SaveFileDeleted -= SaveFileDeleted;
        UIButtonSaveNewFile.NewFileSaved -= RefreshSaveGames;
        UIButtonOverwriteSaveFile.SaveFileOverwritten -= RefreshSaveGames;
    }

    #endregion

    #region PUBLIC METHODS

    /// <summary>
    /// Fills the list from SaveGameManager's save headers, newest first, for loading or saving.
    /// Slots are reused, and the ones left over are hidden. The create-new-save button shows only
    /// when saving. isMainMenu is true when the list is opened from the main menu, where the newest
    /// save stands for the current one.
    /// </summary>
    public void SetMenuForSaveGame(UIButtonSaveGameController.StartGame gameMode, bool isMainMenu = false)
    {
        CurrentGameMode = gameMode;
        IsMainMenu = isMainMenu;

        List<SaveGameManager.SaveGameStats> saveGames = SaveGameManager.Instance.ReturnLastSaveGamePlayed();

        for (int i = 0; i < saveGames.Count; i++)
        {
            if (i >= saveGameInstances.Count)
            {
                saveGameInstances.Add(Instantiate(saveGameInstancePrefab, saveGameListParent));
            }

            saveGameInstances[i].gameObject.SetActive(true);
            saveGameInstances[i].SetSaveGame(saveGames[i], gameMode);
        }

        for (int i = saveGames.Count; i < saveGameInstances.Count; i++)
        {
            saveGameInstances[i].gameObject.SetActive(false);
        }

        foreach (UIButtonSaveGameController button in GetComponentsInChildren<UIButtonSaveGameController>(true))
        {
            if (button.startGameMode == UIButtonSaveGameController.StartGame.CreateNewSave)
            {
                button.gameObject.SetActive(gameMode == UIButtonSaveGameController.StartGame.SaveGame);
            }
        }
    }

    #endregion

    #region PRIVATE METHODS

    /// <summary>
    /// Raised by the delete popup's button: deletes the file, refreshes the list, then tells the
    /// listeners. With no save left there is no current one to go back to, so false is sent.
    /// </summary>
    private void SaveFileDeleted(string saveGameName)
    {
        List<SaveGameManager.SaveGameStats> saveGames = SaveGameManager.Instance.ReturnLastSaveGamePlayed();
        bool isCurrentSaveGame = IsMainMenu
            ? saveGames.Count > 0 && saveGames[0].saveGameName == saveGameName
            : saveGameName == SaveGameManager.CurrentSaveGameName;

        SaveGameManager.Instance.DeleteGame(saveGameName);
        RefreshSaveGames();

        SaveGameFileIsDeleted?.Invoke(isCurrentSaveGame && SaveGameManager.CurrentSaveGameStats.Count > 0);
    }

    private void RefreshSaveGames()
    {
        SetMenuForSaveGame(CurrentGameMode, IsMainMenu);
    }

    #endregion
}
