/*
 * One button type performs the save menu action chosen by startGameMode. It can toggle the linked
 * save panel for loading or saving, open the new-save popup, or set up a new game. The linked menu
 * also supplies the UIButtonSaveNewFile whose stats are cleared when a new save is requested. In
 * SaveGame mode, the button is made non-interactive on enable while nightmare mode or combat is
 * active.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using static UIButtonSaveGameController;

public class UIButtonSaveGameController : UIButtonBase
{
    public StartGame startGameMode;
    [SerializeField] private GameObject linkedMenu;
    private UIButtonSaveNewFile UIButtonSaveNewFile { get; set; }

    public enum StartGame
    {
        None,
        StartNewGame,
        ResumeGame,
        LoadGame,
        SaveGame,
        DeleteGame,
        CreateNewSave
    }

    public override void AfterOnEnable()
    {
        base.AfterOnEnable();

        // Cached on enable so the CreateNewSave case can reset it; the search includes inactive
        // children.
        if(linkedMenu != null)
            UIButtonSaveNewFile = linkedMenu.GetComponentInChildren<UIButtonSaveNewFile>(true);

        // Saving is blocked while the player is in nightmare mode or the team is in combat; each
        // check is skipped if its manager is absent.
        if (startGameMode == StartGame.SaveGame)
        {
            if(NightmareManager.Instance != null && NightmareManager.Instance.IsPlayerInNightmareMode)
            {
                MyButton.interactable = false;
            }
            else if(CombatManager.Instance != null && CombatManager.Instance.IsTeamInCombat)
            {
                MyButton.interactable = false;
            }
            else
            {
                MyButton.interactable = true;
            }

        }

    }

    public override void ButtonClicked()
    {
        switch (startGameMode)
        {
            case StartGame.None:
                break;
            case StartGame.LoadGame:
                // Opening and closing share one button: if the toggle just hid the panel, the
                // click ends here; otherwise the panel is set up for this mode.
                if(IsClosingMenu())
                    return;
                SetMenu(startGameMode);
                break;
            case StartGame.SaveGame:
                if (IsClosingMenu())
                    return;
                SetMenu(startGameMode);
                break;
            case StartGame.CreateNewSave:
                UIPopupSetPosition popupToMove = linkedMenu.GetComponentInChildren<UIPopupSetPosition>(true);

                if (popupToMove != null)
                    popupToMove.SetPopupPosition(transform);
                else
                    Utils.DebugCustomDisplay(
                        true, gameObject,
                        Utils.DebugCode.Error, "No UIPopupSetPosition script found on the linked menu: " + linkedMenu.name);

                // Clearing the stats also empties the popup's input field, so the popup opens with
                // no description and no existing save stats.
                UIButtonSaveNewFile.CurrentSaveGameStats = null;
                break;
            case StartGame.StartNewGame:
                LevelManager.Instance.CreateNewGameSetup();

                if(UIMainMenu.Instance)
                    UIMainMenu.Instance.SetSettingsBackgroundVisibility(false);
                break;
            case StartGame.ResumeGame:
                break;
            case StartGame.DeleteGame:
                break;
            default:
                break;
        }

    }

    void SetMenu(StartGame gameMode)
    {
        var uISaveGamePanel = linkedMenu.GetComponent<UISaveGamePanel>();

        if (uISaveGamePanel)
            uISaveGamePanel.SetMenuForSaveGame(gameMode);
        else
            Utils.DebugCustomDisplay(
                true, gameObject,
                Utils.DebugCode.Error, "No UISaveGamePanel script found" + linkedMenu.name +" gameMode : " +gameMode.ToString());
    }

    /// <summary>
    /// Toggles the linked menu and returns true when that left it hidden.
    /// </summary>
    private bool IsClosingMenu()
    {
        linkedMenu.SetActive(!linkedMenu.activeSelf);

        if (!linkedMenu.activeSelf) return true;

        return false;
    }
}
