using UnityEngine;
using UnityEngine.Events;

public class UICloseMenu : UIButtonBase
{
    #region VARIABLES

    [Tooltip("if FALSE cannot close the window when the team is dead")]
    [Space(8)]
    public bool closeOnTeamDead = true;

    [Tooltip("Close the selected menu")]
    public GameObject menuToClose;

    [Tooltip("Additional Fade Script we want to trigger")]
    [SerializeField] GameObject[] additionalMenusToClose;

    [Tooltip("Only used for UICanvasWindowsMain")]
    [SerializeField] UICanvasWindowsMain menuToCloseCanvas;

    [Tooltip("if TRUE, UISettingsCloseMenu will override this script")]
    [SerializeField] bool isSettingsMenu;

    [Space(8)]
    [Tooltip("if true will close on key pressed")]
    [SerializeField] bool closeOnKeyPressed = false;

    [Tooltip("By Default using the \"Esc\" key and shouldn't be changed")]
    public KeyCode keyPressed = KeyCode.Escape;

    [Tooltip("Event to trigger when the menu is closed")]
    public UnityEvent OnCloseMenu = new UnityEvent();

    #endregion

    #region LIFE CYCLE

    public override void AfterOnEnable()
    {
        base.AfterOnEnable();
        // Removing before adding keeps a single subscription when the object is re-enabled, so the
        // level-load handler never runs twice.
        LevelManager.LevelIsReadyToLoad -= ForceCloseOnLoadLevel;
        LevelManager.LevelIsReadyToLoad += ForceCloseOnLoadLevel;
    }

    /// <summary>
    /// Unsubscribing on disable stops a disabled or destroyed menu from being force-closed on a
    /// later level load.
    /// </summary>
    public override void AfterOnDisable()
    {
        base.AfterOnDisable();
        LevelManager.LevelIsReadyToLoad -= ForceCloseOnLoadLevel;
    }

    #endregion

    #region EVENTS

    /// <summary>
    /// The closeOnTeamDead and isSettingsMenu checks apply to both mouse clicks and the key path in
    /// Update, because Update calls this method.
    /// </summary>
    public override void ButtonClicked()
    {
        //do not close UI when player dies
        if (PlayerMovement.Instance && !closeOnTeamDead && PlayerMovement.Instance.IsTeamDead) return;

        //this script already have a script that override the settings UI. It's called UISettingsCloseMenu.cs
        //Keeping this just in case we want to do something else.
        if (isSettingsMenu) return;

        CloseMenu();
    }

    #endregion

    #region PUBLIC METHODS

    /// <summary>
    /// Each menu that has a UIFade closes by fading. A menuToClose without a UIFade has its canvas
    /// or object switched off directly.
    /// </summary>
    public override void CloseMenu()
    {
        base.CloseMenu();
        OnCloseMenu?.Invoke();
        // menuToClose must be assigned; GetComponent on a null reference throws here.
        var viewFade = menuToClose.GetComponent<UIFade>();
        if (viewFade || additionalMenusToClose.Length > 0)
        {
            if (viewFade != null)
            {
                //just close the selected menu
                viewFade.Fade(false, menuToClose, null);
            }
            else if (menuToCloseCanvas != null)
            {
                menuToCloseCanvas.DisableCanvas();
            }
            else
            {
                menuToClose.SetActive(false);
            }

            if (additionalMenusToClose.Length > 0)
            {
                foreach (var additionalMenu in additionalMenusToClose)
                {
                    // Null entries in additionalMenusToClose are skipped, as are entries without a
                    // UIFade.
                    var viewFadeGo = additionalMenu != null ? additionalMenu.GetComponent<UIFade>() : null;
                    if (viewFadeGo != null)
                    {
                        //close everything in the list
                        viewFadeGo.Fade(false, additionalMenu, null);
                    }
                }
            }
        }
        else
        {
            if (menuToCloseCanvas != null)
            {
                menuToCloseCanvas.DisableCanvas();
            }
            else
            {
                menuToClose.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Closes instantly with no fade, sound or OnCloseMenu event, and ignores the team-dead rule,
    /// so a level load always clears the menu.
    /// </summary>
    private void ForceCloseOnLoadLevel()
    {
        if (menuToCloseCanvas != null)
        {
            menuToCloseCanvas.DisableCanvas();
        }
        else
        {
            menuToClose.SetActive(false);
        }
    }

    #endregion

    #region PRIVATE METHODS

    /// <summary>
    /// Several UICloseMenu components can listen for the same key. Each one acts only when its
    /// menu's parent is the last sibling, so one press closes just the topmost window.
    /// </summary>
    void Update()
    {
        if (!closeOnKeyPressed) return;
        //if the main menu is not opened yet and wait for the user to click on "start game"
        if (UIMainMenu.Instance != null && UIMainMenu.Instance.IsStartGameTriggered) return;
        //do not close UI when player dies
        if (PlayerMovement.Instance != null && !closeOnTeamDead && PlayerMovement.Instance.IsTeamDead) return;
        //this script already have a script that override the settings UI. It's called UISettingsCloseMenu.cs
        //Keeping this just in case we want to do something else.
        if (isSettingsMenu) return;

        if (Input.GetKeyDown(keyPressed))
        {
            // Assumes menuToClose has a parent transform.
            if(menuToClose.transform.parent.IsLastSibling())
            {
                UIAudioManager.Instance.PlayButtonPressed();
                ButtonClicked();
            }
        }
    }

    #endregion
}
