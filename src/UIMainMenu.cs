/*
 * Main-menu controller and static singleton. Update maps Escape to toggling the options panel
 * unless the console, customization, level state, a pending start-game or team rest blocks it. The
 * public open methods toggle or open a panel, play the button sound when opening, then sync the
 * background to whether options is active. Closing goes through the panel's UICloseMenu so its own
 * close handling runs.
 */
using UnityEngine;
using System.Linq;

public class UIMainMenu : MonoBehaviour
{
    #region STATICS

    /// <summary>
    /// Only the first enabled instance is kept; this class does not clear it on disable.
    /// </summary>
    public static UIMainMenu Instance;

    #endregion VARIABLES

    #region VARIABLES

    [SerializeField] GameObject options;
    [SerializeField] GameObject saveGames;
    [SerializeField] GameObject settings;
    [SerializeField] GameObject credits;

    [SerializeField] GameObject background;

    public bool IsStartGameTriggered { get; set; }

    #endregion VARIABLES

    #region LIFE CYCLE

    void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        // Reset on every enable so Escape handling works again after the menu reopens.
        IsStartGameTriggered = false;
    }

    void Update()
    {
        if (ConsoleCommandUI.IsConsoleCommandOpened) return;
        // UIMainMenuNewGame.Instance is dereferenced without a check, so it must exist while this
        // menu updates.
        if (UIMainMenuNewGame.Instance.IsPlayerInCustomizationMode) return;
        if (LevelManager.Instance != null && !LevelManager.Instance.IsMainMenuAvailable) return;
        //if the main menu is not opened yet and wait for the user to click on "start game"
        if (IsStartGameTriggered) return;

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            //do not cancel action if player currently resting
            if (PlayerMovement.Instance != null && PlayerMovement.Instance.IsTeamResting)
            {
                return;
            }

            // Escape closes options only when it is the sole open panel. With save games, settings
            // or credits open, nothing is toggled, though the background is still resynced below.
            if (options.activeSelf && !saveGames.activeSelf && !settings.activeSelf && !credits.activeSelf)
            {
                options.GetComponentInChildren<UICloseMenu>(true).ButtonClicked();
                PlayUIAudioOnOpenUI();
            }
            else if(!options.activeSelf)
            {
                OpenOptionsMenu();
            }
            // Read after the toggle, so the background follows the panel's resulting state.
            SetSettingsBackgroundVisibility(options.activeSelf);
        }
    }

    #endregion

    #region PUBLIC METHODS

    public void OpenSaveGameMenu()
    {
        if (saveGames.activeSelf)
        {
            saveGames.GetComponentInChildren<UICloseMenu>(true).ButtonClicked();
        }
        else
        {
            PlayUIAudioOnOpenUI();
            saveGames.SetActive(true);
            // The panel is configured for loading each time it is opened.
            saveGames.GetComponent<UISaveGamePanel>().SetMenuForSaveGame(UIButtonSaveGameController.StartGame.LoadGame, true);
        }
        SetSettingsBackgroundVisibility(options.activeSelf);
    }

    public void OpenOptionsMenu()
    {
        if (options.activeSelf)
        {
            options.GetComponentInChildren<UICloseMenu>(true).ButtonClicked();
        }
        else
        {
            PlayUIAudioOnOpenUI();
            options.SetActive(true);
        }
        SetSettingsBackgroundVisibility(options.activeSelf);
    }

    public void OpenSettingsMenu()
    {
        PlayUIAudioOnOpenUI();
        options.SetActive(true);
        settings.SetActive(true);
        // Without the includeInactive flag, only active settings buttons are found. The Game
        // category gets true and every other found button gets false.
        var uiSettings = settings.GetComponentsInChildren<UISettingsButton>().ToList();
        for (int i = 0; i < uiSettings.Count; i++)
        {
            uiSettings[i].ActivateMenu(uiSettings[i].settings == SettingsManager.SettingCategory.Game);
        }
        SetSettingsBackgroundVisibility(options.activeSelf);
    }

    public void StartNewGame()
    {
        if (UIMainMenuNewGame.Instance != null)
        {
            UIMainMenuNewGame.Instance.StartCamera(true);
        }
    }

    #endregion

    void PlayUIAudioOnOpenUI()
    {
        if (UIAudioManager.Instance)
        {
            UIAudioManager.Instance.PlayButtonPressed();
        }
    }

    /// <summary>
    /// A null background is tolerated and simply skipped.
    /// </summary>
    public void SetSettingsBackgroundVisibility(bool shouldEnable)
    {
        if (background != null)
        {
            background.SetActive(shouldEnable);
        }
    }
}
