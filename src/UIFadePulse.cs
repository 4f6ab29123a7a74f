/*
 * Makes a UIFade pulse a canvas group by fading it out and in again and again until stopped, then
 * fading it out once more. StartFadeLoop saves four of UIFade's settings (DestroyEndFade,
 * AutoHide, shouldFadeCanvasGroup, fadeSpeed) and replaces them with loop values. StartLoop runs
 * LoopText while isFadeLooping is true, then does the final fade at fadeOutSpeed and puts the
 * saved settings back. StopFadeLoop clears the flag; with shouldCancelOnStopLoop it also stops
 * everything at once and restores the settings.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// ----------------------------------------------------->
/// 
/// This script manages the pulse coroutine of UI to fade in and out a specific element
/// 
/// <summary/>
/// ----------------------------------------------------->
/// </summary/>
[RequireComponent(typeof(UIFade))]
public class UIFadePulse : MonoBehaviour
{
    [SerializeField]
    [Tooltip("The canvas group we want to fade in / out and loop")]
    private UIFade uIFade = default;
    [SerializeField]
    private CanvasGroup canvasGroup = default;
    [SerializeField]
    private bool isCanvasFadedOnLoad = true;
    [SerializeField]
    private float fadeLoopSpeed = 1;
    [SerializeField]
    private float fadeOutSpeed = 5;
    /// <summary>
    /// Read every frame by StartLoop and every cycle by LoopText; clearing it ends both.
    /// </summary>
    private bool isFadeLooping;


    [Header("Custom Properties")]
    [Tooltip("Is starting on enable? And disabled on disable.")]
    [SerializeField]
    private bool isStartingOnEnable = false;
    [SerializeField]
    [Tooltip("Do we want to stop the pulse and reset it at the end.")]
    private bool shouldCancelOnStopLoop = false;
    [Tooltip("Do we want to Reset the canvas each time we enable it?")]
    [SerializeField]
    private bool shouldResetCanvasOnEnable = false;
    [Tooltip("Do we want to Reset the canvas each time we cancel it?")]
    [SerializeField]
    private bool shouldResetCanvasOnCancel = false;

    /// <summary>
    /// Saved copies of the UIFade settings; they hold meaningful values only after
    /// SetFadeProperties has run without restore.
    /// </summary>
    private bool uIFadeDestroyEndFade;
    private bool uIFadeAutoHide;
    private bool uIFadeShouldFadeCanvasGroup;
    private float uIFadeFadeSpeed;
    private IEnumerator fadeTextCoroutine;

    public bool FadePulseIsCompleted { get; set; }

    private void Awake()
    {
        if (!uIFade)
        {
            uIFade = GetComponent<UIFade>();
        }
        // Example: with isCanvasFadedOnLoad true, the group starts at 0 and the first fade out
        // ends at once.
        canvasGroup.alpha = isCanvasFadedOnLoad ? 0 : 1;
    }
    private void OnEnable()
    {
        if (shouldResetCanvasOnEnable)
        {
            canvasGroup.alpha = isCanvasFadedOnLoad ? 0 : 1;
        }
        if (isStartingOnEnable)
        {
            StartFadeLoop();
        }
    }

    private void OnDisable()
    {
        if (isStartingOnEnable)
        {
            StopFadeLoop();
        }
    }

    public void StartFadeLoop()
    {
        isFadeLooping = true;
        // The settings are saved before they are replaced, so a second call before restoring would
        // save the loop values as the originals.
        SetFadeProperties();
        StartCoroutine(StartLoop());
    }

    public void StopFadeLoop()
    {
        // Clearing the flag lets StartLoop run its final fade out at fadeOutSpeed, with the loop's
        // settings, and restore the values saved at the start of the loop after it.
        isFadeLooping = false;
        if (shouldCancelOnStopLoop)
        {
            // Stops StartLoop and LoopText on this component, but the canvas fade runs on uIFade,
            // so it is stopped there too.
            StopAllCoroutines();
            uIFade.StopCanvasCoroutine();
            SetFadeProperties(true);
            if (shouldResetCanvasOnCancel) { canvasGroup.alpha = isCanvasFadedOnLoad ? 0 : 1; }
        }
    }

    private IEnumerator StartLoop()
    {
        FadePulseIsCompleted = false;
        fadeTextCoroutine = LoopText();
        StartCoroutine(fadeTextCoroutine);
        while (isFadeLooping)
        {
            if (!isFadeLooping)
            {
                StopCoroutine(fadeTextCoroutine);
                break;
            }
            yield return null;
        }
        // Stopping the canvas fade lets the final fade out start from the current alpha.
        StopCoroutine(fadeTextCoroutine);
        uIFade.StopCanvasCoroutine();
        // The loop settings stay in place until after the final fade, so the object is not hidden
        // or destroyed at alpha 0.
        uIFade.fadeSpeed = fadeOutSpeed;
        yield return (StartCoroutine(uIFade.FadeMe(false, canvasGroup.gameObject, canvasGroup)));
        SetFadeProperties(true);
        FadePulseIsCompleted = true;
        yield return null;
    }

    private IEnumerator LoopText()
    {
        while (isFadeLooping)
        {
            // Each half waits for the previous one to end; with fadeLoopSpeed 1 and a maximum of
            // 1, each half takes about one second.
            yield return StartCoroutine(uIFade.FadeMe(false, canvasGroup.gameObject, canvasGroup));
            yield return StartCoroutine(uIFade.FadeMe(true, canvasGroup.gameObject, canvasGroup));

            yield return null;
        }
    }

    /// <summary>
    /// Without restore, each of the four values is saved and then set to its loop value; with
    /// restore, the saved values are written back.
    /// </summary>
    private void SetFadeProperties(bool isRestore = false)
    {
        //store the previous fade state to restore once we have our loop done.
        if (!isRestore) uIFadeDestroyEndFade = uIFade.DestroyEndFade;
        uIFade.DestroyEndFade = isRestore ? uIFadeDestroyEndFade : false;
        if (!isRestore) uIFadeAutoHide = uIFade.AutoHide;
        uIFade.AutoHide = isRestore ? uIFadeAutoHide : false;
        if (!isRestore) uIFadeShouldFadeCanvasGroup = uIFade.shouldFadeCanvasGroup;
        uIFade.shouldFadeCanvasGroup = isRestore ? uIFadeShouldFadeCanvasGroup : true;
        if (!isRestore) uIFadeFadeSpeed = uIFade.fadeSpeed;
        uIFade.fadeSpeed = isRestore ? uIFadeFadeSpeed : fadeLoopSpeed;
    }
}
