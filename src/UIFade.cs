/*
 * Fades a UI element in or out by changing the alpha of its CanvasGroup, Image or RawImage over
 * unscaled time, and can run a list of timed fade steps when enabled. OnEnable starts
 * StartFadeWithDelay, which chooses the sequence, a fade in or a fade out. Fade and FadeMe send
 * the work to FadeCanvas when shouldFadeCanvasGroup is set, and to FadeImage otherwise. Both fade
 * loops share fadeSpeed and the DestroyEndFade and AutoHide flags, and these decide whether a
 * finished fade out deactivates, keeps or destroys the object. Other components, such as
 * UIFadePulse, change these public members between calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ----------------------------------------------------->
/// 
/// This script manages the fading of UI
/// 
/// <summary/>
/// ----------------------------------------------------->
/// </summary/>
public class UIFade : MonoBehaviour
{

    #region New region
    [Tooltip("Should the objects that has the script auto fades ON on enable.")]
    public bool autoFadeOn = true;

    /// <summary>
    /// Only the autoFadeOn and autoFadeOff branches of StartFadeWithDelay wait this long; a
    /// sequence ignores it.
    /// </summary>
    [ConditionalHide(nameof(autoFadeSequence), true, true)]
    [Tooltip("Do we want to delay the Fade? -> Does't use the delay if using a fade sequence.")]
    public float startFadeDelay;
    [Tooltip("Should the objects that has the script auto fades OFF on enable.")]
    public bool autoFadeOff;
    [Tooltip("Should the objects that has the script auto fades on enable.")]
    public bool autoFadeSequence;

    [Tooltip("Will fade the canvas group  or the image at the specified speed.")]
    public float fadeSpeed = 5f;

    [Tooltip("If fade sequence is not empty, it will override the other options.")]
    public List<UIFadeSequence> fadeSequences = new List<UIFadeSequence>();

    [Space(6f), Tooltip("Should it fade the Canvas Group or the Image.")]
    public bool shouldFadeCanvasGroup = true;

    [ConditionalHide(nameof(shouldFadeCanvasGroup), true), Tooltip("Max alpha value for canvas alpha."), Range(0, 1)]
    public float maxCanvasAlpha = 1;

    [ConditionalHide(nameof(shouldFadeImage), true, nameof(shouldFadeRawImage), true, true), Tooltip("Max alpha value for image."), Range(0, 1)]
    public float maxAlphaPercent = .85f;
    [ConditionalHide(nameof(shouldFadeCanvasGroup), true, true), Tooltip("If we fade the image, we need to specify the alpha for it.")]
    public bool shouldFadeImage;
    [ConditionalHide(nameof(shouldFadeCanvasGroup), true, true), Tooltip("If we fade the image, we need to specify the alpha for it.")]
    public bool shouldFadeRawImage;

    private CanvasGroup cGroup;
    private Image image;
    private RawImage rawImage;
    /// <summary>
    /// Holds the last FadeCanvas run so StopCanvasCoroutine can stop exactly that run.
    /// </summary>
    private IEnumerator fadeCanvasCoroutine;
    /// <summary>
    /// When true, a finished fade out destroys the object that was passed in instead of hiding it.
    /// </summary>
    public bool DestroyEndFade { get; set; }
    //to manage if autohide is not false we wont hide ourselves.
    public bool AutoHide { get; set; } = true;

    #endregion

    #region Serializable classes

    [Serializable]
    public class UIFadeSequence
    {
        public float pauseBeforeStartSequence;
        /// <summary>
        /// Before the step runs, this value is copied into the component's fadeSpeed.
        /// </summary>
        public float fadeSpeed;
        [Tooltip("FadeIn => Fade to Black")]
        public UIFadeProperties uIFadeProperties;
        [Tooltip("If True, we update the current cinematic.")]
        public float pauseAfterSequence;
        [Tooltip("If True, we update the current cinematic.")]
        public bool shouldDisplayCinematic;
        [Tooltip("If True, we wait for the input before moving to the next sequence.")]
        public bool waitForContinueInput;
        [ConditionalHide(nameof(waitForContinueInput), true), Tooltip("This is the minimun pause before moving to the next sequence.")]
        public float minPauseAfterSequence;
    }

    /// <summary>
    /// FadeIn raises alpha to the maximum; FadeOut lowers it to zero.
    /// </summary>
    public enum UIFadeProperties { FadeIn, FadeOut }

    #endregion

    private void Awake()
    {
        if (shouldFadeCanvasGroup)
        {
            cGroup = GetComponent<CanvasGroup>();
            if (cGroup == null)
            {
                Utils.DebugCustomDisplay(true, transform.gameObject, Utils.DebugCode.Error, "There is no Canvas Group available!");
            }
            // Image fades read maxAlphaPercent, so with canvas fading on, the inspector value is
            // replaced by the canvas maximum.
            maxAlphaPercent = maxCanvasAlpha;
        }

        if (shouldFadeImage)
        {
            image = GetComponent<Image>();
            if (image == null)
            {
                Utils.DebugCustomDisplay(true, transform.gameObject, Utils.DebugCode.Error, "There is no Image available!");
            }
        }
        if (shouldFadeRawImage)
        {
            rawImage = GetComponent<RawImage>();
            if (rawImage == null)
            {
                Utils.DebugCustomDisplay(true, transform.gameObject, Utils.DebugCode.Error, "There is no rawImage available!");
            }
        }
    }

    private void OnEnable()
    {
        // This runs on every enable, so an object that is re-enabled fades again.
        StartCoroutine(StartFadeWithDelay());
    }

    private IEnumerator StartFadeWithDelay()
    {
        // The sequence takes priority, then autoFadeOn, then autoFadeOff; only one branch runs.
        if (fadeSequences.Count > 0 && autoFadeSequence)
        {
            StartCoroutine(FadeSequence());
        }
        else if (autoFadeOn)
        {
            if (shouldFadeCanvasGroup)
            {
                // Alpha is set to zero before the delay so the element stays hidden during
                // startFadeDelay.
                cGroup.alpha = 0;
            }
            if (shouldFadeImage)
            {
                image.SetImageAlphaColor(0);
            }
            if (shouldFadeRawImage)
            {
                rawImage.SetImageAlphaColor(0);
            }

            // WaitForSeconds uses scaled time, unlike the fade loops, so with timeScale at 0 this
            // wait does not end.
            yield return new WaitForSeconds(startFadeDelay);
            if (shouldFadeCanvasGroup || shouldFadeImage || shouldFadeRawImage)
            {

                // Fade stops every coroutine on this component, including this one, before it
                // starts the fade.
                Fade(true, gameObject);
            }
        }
        //fade at the end
        else if (autoFadeOff)
        {
            if (shouldFadeCanvasGroup)
            {
                // The element starts fully visible so the fade out begins from the maximum.
                cGroup.alpha = maxCanvasAlpha;
            }
            if (shouldFadeImage)
            {
                image.SetImageAlphaColor(maxAlphaPercent);
            }
            if (shouldFadeRawImage)
            {
                rawImage.SetImageAlphaColor(maxAlphaPercent);
            }
            yield return new WaitForSeconds(startFadeDelay);
            if (shouldFadeCanvasGroup || shouldFadeImage || shouldFadeRawImage)
            {
                Fade(false, gameObject);
            }
        }
    }


    public IEnumerator FadeSequence()
    {
        // With AutoHide off, fade-out steps leave the GameObject active; deactivating it would
        // also stop this coroutine. AutoHide stays false after the sequence.
        AutoHide = false;
        for (int x = 0; x < fadeSequences.Count; x++)
        {
            // Realtime waits let the sequence advance while timeScale is 0.
            yield return new WaitForSecondsRealtime(fadeSequences[x].pauseBeforeStartSequence);
            // This overwrites the shared speed, and the last step's value stays after the
            // sequence.
            fadeSpeed = fadeSequences[x].fadeSpeed;
            // Yielding the started coroutine waits for the fade to finish before any pause.
            yield return StartCoroutine(FadeMe(fadeSequences[x].uIFadeProperties == UIFadeProperties.FadeIn, gameObject));
            if (fadeSequences[x].uIFadeProperties == UIFadeProperties.FadeIn
                && fadeSequences[x].shouldDisplayCinematic)
            {
                //Display the slide content linked to that animation if FadeIn is there 
                if (fadeSequences[x].shouldDisplayCinematic)
                {
                    // The next slide appears right after the fade in ends; the pauseAfterSequence
                    // wait for FadeIn steps comes after it.
                    Cutscenes.Instance.DisplayNextCinematicSlide();
                }

                //update the the pauseAfterSequence
                else
                {
                    yield return new WaitForSecondsRealtime(fadeSequences[x].pauseAfterSequence);
                    break;
                }
            }
            if (fadeSequences[x].uIFadeProperties == UIFadeProperties.FadeOut)
            {
                //if we should wait for the input before moving forward
                if (fadeSequences[x].shouldDisplayCinematic && fadeSequences[x].waitForContinueInput)
                {
                    yield return new WaitForSecondsRealtime(fadeSequences[x].minPauseAfterSequence);

                    // Input.anyKeyDown is only true in the frame a key or mouse button goes down,
                    // so it is polled once per frame.
                    while (!Input.anyKeyDown)
                    {
                        yield return null;
                    }
                }
                else
                {
                    yield return new WaitForSecondsRealtime(fadeSequences[x].pauseAfterSequence);
                }
            }
            else
            {
                // Every FadeIn step ends with its pauseAfterSequence wait.
                yield return new WaitForSecondsRealtime(fadeSequences[x].pauseAfterSequence);
            }
        }

        yield return null;
    }


    public void Fade(bool isFadeIn, GameObject objectToActivate, CanvasGroup canvasGroup = null)
    {
        // Cancels any running sequence, delayed start or earlier fade on this component so it no
        // longer changes alpha.
        StopAllCoroutines();

        // Fade never activates the object, so a fade in on an inactive object does nothing.
        if (objectToActivate.activeSelf)
        {
            StartCoroutine(FadeMe(isFadeIn, objectToActivate, canvasGroup));
        }
    }

    /// <summary>
    /// Unlike Fade, this stops nothing, and callers can yield on it to wait until the fade ends.
    /// </summary>
    public IEnumerator FadeMe(bool isFadeIn, GameObject objectToActivate, CanvasGroup canvasGroup = null)
    {
        if (objectToActivate.activeSelf)
        {
            // When both canvas and image flags are set, only the canvas group fades.
            if (shouldFadeCanvasGroup)
            {
                // Stored so that StopCanvasCoroutine can cancel this run.
                fadeCanvasCoroutine = FadeCanvas(isFadeIn, objectToActivate, canvasGroup);
                yield return StartCoroutine(fadeCanvasCoroutine);
            }
            else
            {
                if (shouldFadeImage || shouldFadeRawImage)
                {
                    yield return StartCoroutine(FadeImage(isFadeIn, objectToActivate));
                }
            }
        }
        yield return null;
    }


    /// <summary>
    /// Stops only the last canvas fade; image fades and sequences keep running.
    /// </summary>
    public void StopCanvasCoroutine()
    {
        StopCoroutine(fadeCanvasCoroutine);
    }
    private IEnumerator FadeImage(bool isFadeIn, GameObject objectToActivate)
    {
        // Looked up here because Awake only fetches these when the flags were set at that time.
        if (image == null)
        {
            image = GetComponent<Image>();
        }
        if (rawImage == null)
        {
            rawImage = GetComponent<RawImage>();
        }

        if (isFadeIn == false)
        {
            // A fade out starts from maxAlphaPercent and not from the current alpha.
            float alpha = maxAlphaPercent;

            while (true)
            {
                // Example: with fadeSpeed 5 at 60 fps, each frame removes about 0.083, so an alpha
                // of 0.85 passes 0.01 in about 11 frames, or roughly 0.18 s.
                alpha -= (Time.unscaledDeltaTime * fadeSpeed);
                SetAlphaColorForImageType(alpha);

                // Checks the actual color alpha of the chosen type, where the Image wins over the
                // RawImage, against a 0.01 threshold.
                if (shouldFadeImage ? image.color.a <= 0.01f : rawImage.color.a <= 0.01f)
                {
                    SetAlphaColorForImageType(0);
                    // Possible endings: with AutoHide on, only the image component is disabled and
                    // the GameObject stays active; with AutoHide off, it stays enabled at alpha 0;
                    // with DestroyEndFade on, objectToActivate is destroyed.
                    if (!DestroyEndFade && AutoHide)
                    {
                        EnableImageType(false);
                        break;
                    }
                    else if (!DestroyEndFade)
                    {
                        break;
                    }
                    else
                    {
                        Destroy(objectToActivate);
                        break;
                    }
                }

                yield return null;
            }
        }

        else
        {
            float alpha = 0;

            // Re-enables a component hidden by an earlier fade out before alpha rises.
            EnableImageType(true);

            while (true)
            {
                alpha += (Time.unscaledDeltaTime * fadeSpeed);
                SetAlphaColorForImageType(alpha);
                // The 0.015 tolerance ends the fade early; with a maximum of 0.85 it stops at
                // 0.835 or above and snaps to 0.85.
                if (shouldFadeImage ? image.color.a >= maxAlphaPercent - 0.015f : rawImage.color.a >= maxAlphaPercent - 0.015f)
                {
                    SetAlphaColorForImageType(maxAlphaPercent);
                    break;
                }
                yield return null;
            }
        }
    }


    /// <summary>
    /// The Image takes priority; the RawImage is only used when shouldFadeImage is false.
    /// </summary>
    private void EnableImageType(bool isEnabled)
    {
        if (shouldFadeImage)
        {
            image.enabled = isEnabled;
        }
        else
        {
            rawImage.enabled = isEnabled;
        }
    }

    private void SetAlphaColorForImageType(float alphaColor)
    {
        if (shouldFadeImage)
        {
            image.SetImageAlphaColor(alphaColor);
        }
        else
        {
            rawImage.SetImageAlphaColor(alphaColor);
        }
    }

    private IEnumerator FadeCanvas(bool isFadeIn, GameObject objectToActivate, CanvasGroup canvasGroup = null)
    {
        // A group passed in replaces the cached cGroup, and calls without one fetch it again from
        // this object.
        if (canvasGroup != null)
        {
            cGroup = canvasGroup;
        }
        else
        {
            cGroup = GetComponent<CanvasGroup>();
        }

        if (isFadeIn == false)
        {
            // The group is not interactable during either direction and becomes interactable only
            // once a fade in completes.
            cGroup.interactable = false;
            while (true)
            {
                cGroup.alpha -= (Time.unscaledDeltaTime * fadeSpeed);
                if (cGroup.alpha <= 0)
                {
                    cGroup.alpha = 0;
                    // Deactivating objectToActivate also stops this coroutine if it is this
                    // component's own object; the break is reached in that case.
                    if (!DestroyEndFade && AutoHide)
                    {
                        objectToActivate.SetActive(false);
                        break;
                    }
                    else if (!DestroyEndFade)
                    {
                        break;
                    }
                    else
                    {
                        Destroy(objectToActivate);
                        break;
                    }
                }
                yield return null;
            }
        }

        else
        {
            cGroup.interactable = false;
            while (true)
            {
                cGroup.alpha += (Time.unscaledDeltaTime * fadeSpeed);
                // Example: with maxCanvasAlpha 1 and fadeSpeed 5, the fade from 0 takes about 0.2
                // s.
                if (cGroup.alpha >= maxCanvasAlpha)
                {
                    cGroup.alpha = maxCanvasAlpha;
                    break;
                }
                yield return null;
            }
            cGroup.interactable = true;
        }
        yield return null;
    }
}
