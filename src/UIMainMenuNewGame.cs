/*
 * Runs the main-menu camera move into and out of character customization, as a singleton.
 * StartCamera ignores calls while a move is running. Otherwise it starts a coroutine that waits
 * for the frame's end, hides the customization screen before zooming out or shows it after zooming
 * in, then records the mode in IsPlayerInCustomizationMode.
 */
using System.Collections;
using UnityEngine;

public class UIMainMenuNewGame : MonoBehaviour
{
    #region STATICS

    public static UIMainMenuNewGame Instance { get; set; }

    #endregion

    #region VARIABLES

    CameraCinematic CameraMainMenu { get; set; }

    [SerializeField] GameObject custoScreen;
    public bool IsPlayerInCustomizationMode { get; set; }

    bool IsCameraMoving { get; set; }

    #endregion

    #region LIFE CYCLE

    void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        if (CameraMainMenu == null)
        {
            // Cached from the main camera's children, including inactive ones; Camera.main must
            // exist when this enables.
            CameraMainMenu = Camera.main.gameObject.GetComponentInChildren<CameraCinematic>(true);
        }
    }
    #endregion

    #region PUBLIC METHODS

    public void StartCamera(bool isZoomIn)
    {
        if (IsCameraMoving) return;

        StartCoroutine(StartCameraMvt(isZoomIn));
    }

    #endregion

    #region PRIVATE METHODS

    IEnumerator StartCameraMvt(bool isZoomIn)
    {
        yield return new WaitForEndOfFrame();
        IsCameraMoving = true;

        if (!isZoomIn)
        {
            custoScreen.SetActive(false);
        }

        // Waits for the whole zoom to finish before the screen and the mode flag change.
        yield return StartCoroutine(CameraMainMenu.ZoomCamera(isZoomIn));

        //set the visibility on
        if (isZoomIn)
        {
            custoScreen.SetActive(true);
        }

        // Updated only after the move completes, so customization checks elsewhere still see the
        // old mode during the zoom.
        IsPlayerInCustomizationMode = isZoomIn;

        IsCameraMoving = false;
        yield return null;
    }

    #endregion

}
