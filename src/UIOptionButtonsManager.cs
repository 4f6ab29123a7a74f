/*
 * Sets which option-panel buttons show, depending on whether the main menu exists, and reacts to
 * deleted save files. On enable it picks the main-menu or in-game layout and subscribes to
 * UISaveGamePanel.SaveGameFileIsDeleted. A deletion refreshes the load button. On the main menu,
 * it then rebuilds the scenery from the newest remaining save when the current save was deleted,
 * or clicks the start-new-game button when no saves remain.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIOptionButtonsManager : MonoBehaviour
{
    #region VARIABLES

    [SerializeField] GameObject buttonLoad;
    [SerializeField] GameObject buttonSave;
    [SerializeField] GameObject buttonCreateNewGame;
    [SerializeField] GameObject buttonMainMenu;
    [SerializeField] GameObject buttonTutorial;
    [SerializeField] GameObject buttonSettings;
    [SerializeField] GameObject buttonCredits;

    #endregion

    #region LIFE CYCLE

    void OnEnable()
    {
        if (UIMainMenu.Instance != null)
        {
            // False selects the main-menu layout.
            SetButtons(false);
        }
        else
        {
            SetButtons(true);
        }

        UISaveGamePanel.SaveGameFileIsDeleted -= SaveGameFileIsDeleted;
        UISaveGamePanel.SaveGameFileIsDeleted += SaveGameFileIsDeleted;
    }

    void OnDisable()
    {
        UISaveGamePanel.SaveGameFileIsDeleted -= SaveGameFileIsDeleted;
    }

    #endregion

    #region PRIVATE METHODS

    void SaveGameFileIsDeleted(bool isCurrentSaveGame)
    {
        SetLoadButtonVisibility();

        if (UIMainMenu.Instance == null) return;
        // Deleting a non-current save while others remain needs no menu change.
        if (SaveGameManager.CurrentSaveGameStats.Count > 0 && !isCurrentSaveGame) return;

        //set it to start new game
        if (isCurrentSaveGame && SaveGameManager.CurrentSaveGameStats.Count > 0)
        {
            // Index 0 is treated as the most recent remaining save.
            var savedGames = SaveGameManager.Instance.ReturnLastSaveGamePlayed();

            // At least one save remains here; when none are left the start-new-game branch
            // runs instead.
            LevelManager.Instance.RefreshSaveGameMainMenuSetup(savedGames[0].currentLevel);
            if (UIMainMenu.Instance)
            {
                UIMainMenu.Instance.SetSettingsBackgroundVisibility(false);
            }
        }
        else
        {
            //load the startNewGameMode saveGame
            var button = FindObjectsByType<UIButtonSaveGameController>(FindObjectsSortMode.None).Where(
                x => x.startGameMode == UIButtonSaveGameController.StartGame.StartNewGame).ToList();
            // FindObjectsByType skips inactive objects here, and only the first active match is
            // clicked. If none is found, nothing happens.
            if (button != null && button.Count > 0 && button[0].gameObject.activeSelf)
            {
                button[0].ButtonClicked();
            }
        }
    }

    /// <summary>
    /// True is the in-game layout: tutorial, settings and save show only while the team is alive,
    /// and the whole method returns if there is no PlayerMovement. False is the main-menu layout.
    /// Both layouts then show credits only on the main menu and the main-menu button only in game,
    /// refresh the load button, and set create-new-game.
    /// </summary>
    void SetButtons(bool isNotMainMenu)
    {
        if (isNotMainMenu)
        {
            if (PlayerMovement.Instance == null) return;

            if (buttonTutorial)
            {
                buttonTutorial.SetActive(!PlayerMovement.Instance.IsTeamDead);
            }

            if (buttonSettings)
            {
                buttonSettings.SetActive(!PlayerMovement.Instance.IsTeamDead);
            }

            if (buttonSave)
            {
                buttonSave.SetActive(!PlayerMovement.Instance.IsTeamDead);
            }
        }
        else
        {
            if (buttonTutorial)
            {
                buttonTutorial.SetActive(true);

                buttonTutorial.TryGetComponent(out Button button);
                if (button != null)
                {
                    //button does not get disabled once we disable the game object. Always set interactible on start.
                    button.interactable = (TutorialManager.Instance != null && TutorialManager.Instance.dictOfCompletedTutorials.Count > 0) ? true : false;
                }

            }

            if (buttonSettings)
            {
                buttonSettings.SetActive(true);
            }

            if (buttonSave)
            {
                // The flag is false in this branch, so the save button is hidden on the main menu.
                buttonSave.SetActive(isNotMainMenu);
            }
        }

        if (buttonCredits)
        {
            buttonCredits.SetActive(!isNotMainMenu);
        }

        if (buttonMainMenu)
        {
            buttonMainMenu.SetActive(isNotMainMenu);
        }

        SetLoadButtonVisibility();

        // Create-new-game shows only on the main menu, with the environment manager present and
        // character creation off.
        if (UIMainMenu.Instance != null && UIMainMenuEnvManager.Instance != null && !UIMainMenuEnvManager.Instance.IsCharacterCreationEnabled)
        {
            if (buttonCreateNewGame)
            {
                buttonCreateNewGame.SetActive(true);
            }
        }
        else
        {
            if (buttonCreateNewGame)
            {
                buttonCreateNewGame.SetActive(false);
            }
        }
    }

    void SetLoadButtonVisibility()
    {
        if (!buttonLoad) return;

        // Visible only while at least one save exists.
        if (SaveGameManager.CurrentSaveGameStats.Count > 0)
        {
            buttonLoad.SetActive(true);
        }
        else
        {
            buttonLoad.SetActive(false);
        }
    }

    #endregion
}
