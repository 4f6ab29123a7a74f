/*
 * Leaves character customization on the configured key while the main menu exists and no
 * start-game is pending. The key plays the button sound if an audio button is set, asks
 * UIMainMenuNewGame to zoom back out, and hides the color picker if it is open.
 */
using UnityEngine;

public class UIMainMenuCloseCustomization : MonoBehaviour
{
    #region =============================VARIABLES=============================

    [Tooltip("By Default using the \"Esc\" key and shouldn't be changed")]
    [SerializeField] KeyCode keyPressed = KeyCode.Escape;
    [SerializeField] GameObject colorPicker;
    [SerializeField] UIButtonPlayAudio uIButtonPlayAudio;

    #endregion

    #region=============================LIFE CYCLE=============================

    void Update()
    {
        if (Input.GetKeyDown(keyPressed) && UIMainMenu.Instance != null && !UIMainMenu.Instance.IsStartGameTriggered)
        {
            if(uIButtonPlayAudio)
            {
                uIButtonPlayAudio.ButtonClicked();
            }
            UIMainMenuNewGame.Instance.StartCamera(false);

            // StartCamera is ignored while a move is already running, but the color picker is
            // hidden regardless.
            if (colorPicker.activeSelf)
            {
                colorPicker.SetActive(false);
            }
        }
    }
    #endregion
}
