/*
 * Routes a mouse press on a main-menu scene object, by its menuType, to the matching UIMainMenu
 * action or to resuming the most recent save. Presses are ignored while the debug override is set,
 * the main menu is unavailable, the cursor is over UI, or customization is active.
 */
using UnityEngine;

public class UIMainMenuSelector : MonoBehaviour
{
    #region VARIABLES

    public MenuType menuType;

    public bool IsUIDebugOverride { get; set; }

    #endregion

    #region PUBLIC METHODS

    public void MouseDownEvent()
    {
        if (IsUIDebugOverride) return;
        // LevelManager.Instance and UIMainMenuNewGame.Instance are used without null checks, so
        // both must exist.
        if (!LevelManager.Instance.IsMainMenuAvailable) return;
        if (UIUtils.IsCursorOverUserInterface()) return;
        if (UIMainMenuNewGame.Instance.IsPlayerInCustomizationMode) return;

        OpenMenu();
    }

    #endregion

    #region PRIVATE METHODS

    void OpenMenu()
    {
        switch (menuType)
        {
            // None and any unlisted value do nothing.
            case MenuType.None:
                break;
            case MenuType.Options:
                UIMainMenu.Instance.OpenOptionsMenu();
                break;
            case MenuType.ResumeGame:
                ResumeGame();
                break;
            case MenuType.CreateNewGame:
                UIMainMenu.Instance.StartNewGame();
                break;
            case MenuType.GameSettings:
                UIMainMenu.Instance.OpenSettingsMenu();
                break;

            default:
                break;
        }
    }

    void ResumeGame()
    {
        // Index 0 is treated as the most recent save; with no saves, the press does nothing.
        var savedGame = SaveGameManager.Instance.ReturnLastSaveGamePlayed();
        if (savedGame.Count > 0)
            LevelManager.Instance.ReloadGame(savedGame[0]);
    }

    #endregion

    public enum MenuType
    {
        None,
        Options,
        ResumeGame,
        CreateNewGame,
        GameSettings,
    }
}
