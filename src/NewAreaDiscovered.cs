using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// Announces a newly entered area: sets the localized name, fades the panel in, holds it, fades it
/// out, then deactivates the object.
/// </summary>
public class NewAreaDiscovered : MonoBehaviour
{
    /// <summary>
    /// Only the first enabled instance registers, and it is never cleared on disable.
    /// </summary>
    public static NewAreaDiscovered Instance { get; set; }
    UIFade UIFade { get; set; }
    CanvasGroup CanvasGroup { get; set; }
    TextMeshProUGUI TextUGUI { get; set; }
    [Tooltip("This is used the first time to set the panel above the tutorial intro.")]
    [SerializeField] UISetPosition uISetPosition;
    [SerializeField] AudioSource audioSource;
    [SerializeField] RectTransform rectTransformNewArea;
    /// <summary>
    /// Zero means the start position has not been captured yet; a panel that really sits at the
    /// origin is captured again on every enable.
    /// </summary>
    Vector3 rectAreaPosition = Vector3.zero;
    public float onScreenPanelDuration = 2.0f;

    // Remember to init singleton related stuff in OnEnable() instead of in Awake
    //Its because ToggleScripts disables scripts on Awake, so they wont run this method
    #region Unity API
    void OnEnable()
    {
        //This not really a singleton anyway
        if (Instance == null)
        {
            Instance = this;
        }

        if (CanvasGroup == null)
            CanvasGroup = GetComponent<CanvasGroup>();

        if (UIFade == null)
            UIFade = GetComponentInChildren<UIFade>(true);

        if (!TextUGUI)
            TextUGUI = GetComponentInChildren<TextMeshProUGUI>(true);

        // The position is captured once, before any movement, so OnDisable can put the panel back
        // there.
        if (rectAreaPosition == Vector3.zero)
            rectAreaPosition = rectTransformNewArea.localPosition;
    }

    private void OnDisable()
    {
        if (uISetPosition)
            uISetPosition.enabled = false;

        //reset position on movement only
        if (rectTransformNewArea)
            rectTransformNewArea.localPosition = rectAreaPosition;
    }

    #endregion

    #region Public Methods
    //used to show hideout message
    public void ShowHideoutMessage(string areaLocationName)
    {
        // Translation keys are "Areas/" plus the given name, for example "Areas/" + "Hideout".
        TextUGUI.text = I2.Loc.LocalizationManager.GetTranslation("Areas/" + areaLocationName);
        StartCoroutine(FadeNewEnvironmentScreen());
    }

    //show area messages
    public void ShowAreaMessage(AreaLocation.AreaLocationName areaLocationName, AreaLocation.AreaLocationName subAreaName = AreaLocation.AreaLocationName.None)
    {
        // A sub area, when given, replaces the main area name in the text.
        if(subAreaName != AreaLocation.AreaLocationName.None)
            TextUGUI.text = I2.Loc.LocalizationManager.GetTranslation("Areas/" + subAreaName.ToString());
        else
            TextUGUI.text = I2.Loc.LocalizationManager.GetTranslation("Areas/" + areaLocationName.ToString());

        // With no TutorialManager in the scene the tutorial counts as completed.
        bool isTutorialCompleted = true;
        //avoid displaying this fix if tutorial has not been completed and tutorial manager exists in scene
        if(TutorialManager.Instance)
        {
            if (!TutorialManager.Instance.IsTutorialAlreadyCompleted(new List<TutorialManager.TutorialSection> { TutorialManager.TutorialSection.PlayerMenus }))
                isTutorialCompleted = false;
        }

        //fix new area screen position on first monster ambush
        if (areaLocationName == AreaLocation.AreaLocationName.PrisonCells && !isTutorialCompleted)
        {
            // Only on PrisonCells before PlayerMenus is completed is the panel moved by
            // UISetPosition; in every other case it keeps its normal place.
            uISetPosition.enabled = true;
        }
        else
        {
            uISetPosition.enabled = false;
        }

        StartCoroutine(FadeNewEnvironmentScreen());
    }

    public void DisableEnvironmentScreen()
    {
        // Stops a running fade so it cannot deactivate the object or change alpha after this
        // reset.
        StopAllCoroutines();

        CanvasGroup.alpha = 0;
        gameObject.SetActive(false);
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Total run time is about twice onScreenPanelDuration after loading ends, for example 2 + 2 =
    /// 4 seconds with the default value.
    /// </summary>
    IEnumerator FadeNewEnvironmentScreen()
    {
        //wait untils loading screen finishes before enabling this fade off discover new area
        if (PlayerMovement.Instance != null)
        {
            // Waits for the loading screen so the popup and its sound are not hidden behind it.
            while (PlayerMovement.Instance.IsLoadingScreen)
            {
                yield return null;
            }
        }

        //display new area screen
        UIFade.Fade(true, gameObject);
        
        audioSource.Play();
        //wait until it finishes displaying
        yield return new WaitForSeconds(onScreenPanelDuration);
        //hide screen now
        UIFade.Fade(false, gameObject);

        //wait a couple of seconds before disabling the screen
        yield return new WaitForSeconds(onScreenPanelDuration);
        // The second wait gives the fade out time to finish before the object is turned off.
        gameObject.SetActive(false);
    }
    #endregion
}
