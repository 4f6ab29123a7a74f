using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Master game functions, trigger an UI window to ask if the user really wants to quit and various options.
/// </summary>
public class QuitGame : MonoBehaviour
{
    /// <summary>
    /// First enabled instance wins.
    /// </summary>
    public static QuitGame Instance { get; set; }

    public bool IsGameQuitting { get; set; }
    private GameObject QuitGamePopupMsg { get; set; }
    private GameObject QuitGamePopupMsgMainMenu { get; set; }

    private void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        // Add the quit function to the quit eventand set the first quit menu.
        Application.wantsToQuit -= WantsToQuit;
        Application.wantsToQuit += WantsToQuit;

        // Only work while in the Game Base Level or Main Menu scene. Fetch the GameObject attached to that UI Popup.
        QuitGamePopupMsg = UnityEngine.Object.FindObjectsByType<UIPopupSetPosition>(FindObjectsInactive.Include, FindObjectsSortMode.None)
            .Where(x => x.gameObject.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.ConfirmQuitMessage)) && x.gameObject.scene.name == LevelManager.AllLevels.BaseLevel.ToString())
            .FirstOrDefault().gameObject;
    }

    private void OnDisable()
    {
        // Remove quit function from event.
        Application.wantsToQuit -= WantsToQuit;
    }

    private bool WantsToQuit()
    {
        if (!IsGameQuitting)
        {
            // Quit UI confirmation changes depending on the scene you are in.
            if (UIMainMenu.Instance != null)
            {
                // Looked up on first use only, then cached.
                if (QuitGamePopupMsgMainMenu == null)
                {
                    // Throws when no matching popup exists in the main menu scene, before the null
                    // check below can run.
                    QuitGamePopupMsgMainMenu = UnityEngine.Object.FindObjectsByType<UIPopupSetPosition>(FindObjectsInactive.Include, FindObjectsSortMode.None)
                        .Where(x => x.gameObject.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.ConfirmQuitMessage)) && x.gameObject.scene.name == LevelManager.AllLevels.MainMenu.ToString())
                        .FirstOrDefault().gameObject;
                }

                if (QuitGamePopupMsgMainMenu != null)
                {
                    QuitGamePopupMsgMainMenu.GetComponentInChildren<UIPopupSetPosition>(true).SetPopupPosition(null);
                }
                else { Utils.DebugCustomDisplay(true, debugCode2: Utils.DebugCode.Error, msg2: "No Quit Confirmation UI Menu found!"); }
            }
            else
                QuitGamePopupMsg.GetComponentInChildren<UIPopupSetPosition>(true).SetPopupPosition(null);
        }

        // Returning false cancels the quit and shows the confirmation; QuitTheGame(true) sets the
        // flag so the next request goes through.
        return IsGameQuitting; // Don't quit the application on initial pressing of the standard quit inputs.
    }

    /// <summary>
    /// Quitting the game or pulling the plug on the game.
    /// </summary>
    /// <param name="isConfirmQuitting">Pass true to quit the application.</param>
    public void QuitTheGame(bool isConfirmQuitting)
    {
        IsGameQuitting = isConfirmQuitting;
        // Triggers wantsToQuit again; with false the quit is cancelled and the popup shows.
        Application.Quit();
    }
}
