/*
 * Plays the nightmare intro. On enable it plays its audio, which ignores listener pause, and runs
 * StartEndDelay when isAutoStart is set. StartEndDelay sets the canvas alpha, can wait to match
 * the loading-screen fade, then starts SetIntroEnd. SetIntroEnd enables the fade and particle
 * scripts, waits for the render-texture fade, disables them again and deactivates this GameObject.
 * NightmareIntroIsPlaying is cleared at the end of StartEndDelay and again in OnDisable, so
 * deactivation still clears it when it cuts the coroutine short.
 */
using System.Collections.Generic;
using System.Collections;

using UnityEngine;


/// <summary>
/// Handles NIGHTMARE intro animation (for the Blight monster skull effect)
/// </summary>
public class NightmareIntroSequence : MonoBehaviour
{
    [Tooltip("If we want to match the start of the intro sequence with the camera fading in")]
    [SerializeField] private bool addMatchingFadeDelay;

    /// <summary>
    /// This fixed delay in seconds is used only when no LoadingScreen instance exists.
    /// </summary>
    [ConditionalHide("addMatchingFadeDelay", true, true)]
    [Tooltip("Default delay used in seconds to match the loading screen fade.")]
    [SerializeField] [Range(0, 3f)] private float defaultRatioDelayStartEnd = 0.8f;

    /// <summary>
    /// The wait is LoadingScreen.fadeSpeed times this ratio; a fadeSpeed of 2 with a ratio of 0.5
    /// waits 1 second.
    /// </summary>
    [Tooltip("What is the % used to wait before activating the scripts. % is used against the LoadingScreen fadeSpeed value")]
    [ConditionalHide("addMatchingFadeDelay", true)]
    [SerializeField] [Range(0, 1f)] private float ratioDelayStartEnd = 1;

    [SerializeField] private ObjectFadeInOut objectFadeInOut;
    [SerializeField] private List<ParticleDestroyer> particleDestroyers = new List<ParticleDestroyer>();

    [Header("UI Fade Canvas Properties")]
    [SerializeField] private UIFadeCanvas uIFadeCanvas;
    [SerializeField] private float uiFadeSpeed = .15f;
    [SerializeField] private float defaultAlphaValue = 1;
    [Tooltip("How much time do we wait before triggering the fade to black when seeing the outro skull sequence")]
    [Space(6f)]
    public float exitFailIntroDelayFade;

    [Tooltip("Should we auto start (on enable) the intro")]
    [SerializeField] private bool isAutoStart;

    [Tooltip("Used for debug purpose only - Disable the fade and effect on the skull, etc.")]
    [SerializeField] private bool disableAnimationEffects;
    [SerializeField] private AudioSource audioSource;

    private void OnDisable()
    {
        if (NightmareManager.Instance)
        {
            NightmareManager.Instance.NightmareIntroIsPlaying = false;
        }
    }

    private void OnEnable()
    {
        if (isAutoStart == true)
        {
            // When auto start is off, another component has to start StartEndDelay itself.
            StartCoroutine(StartEndDelay());
        }

        // Ignoring listener pause keeps the intro audio playing while the AudioListener is paused.
        audioSource.ignoreListenerPause = true;
        audioSource.Play();
    }

    public IEnumerator StartEndDelay()
    {
        // With animation effects disabled, all waits and SetIntroEnd are skipped and the flag is
        // cleared at once.
        if (disableAnimationEffects == false)
        {
            uIFadeCanvas.SetCanvasAlpha(defaultAlphaValue);

            if (addMatchingFadeDelay)
            {
                if (LoadingScreen.Instance)
                {
                    yield return new WaitForSeconds(LoadingScreen.Instance.fadeSpeed * ratioDelayStartEnd);
                }
                else
                {
                    yield return new WaitForSeconds(defaultRatioDelayStartEnd);
                }
            }

            // SetIntroEnd is started without being awaited, so it runs alongside the wait below.
            StartCoroutine(SetIntroEnd());

            if (objectFadeInOut)
            {
                // This waits half of fadeTime plus fadeDelay; for 2 and 1 that is 1.5 seconds. If
                // SetIntroEnd deactivates the object first, this coroutine stops and OnDisable
                // clears the flag instead.
                yield return new WaitForSeconds((objectFadeInOut.fadeTime + objectFadeInOut.fadeDelay) / 2);
            }
        }

        if (NightmareManager.Instance)
        {
            NightmareManager.Instance.NightmareIntroIsPlaying = false;
        }
    }

    private IEnumerator SetIntroEnd()
    {
        if (objectFadeInOut)
        {
            objectFadeInOut.enabled = true;
        }

        for (int i = 0; i < particleDestroyers.Count; i++)
        {
            particleDestroyers[i].enabled = true;
        }

        if (uIFadeCanvas)
        {
            // Running the fade on this component ties its lifetime to this object and makes the
            // scripts stay enabled until it finishes.
            yield return StartCoroutine(uIFadeCanvas.StartFadeRenderTexture(uiFadeSpeed));
        }

        if (objectFadeInOut)
        {
            objectFadeInOut.enabled = false;
        }

        for (int i = 0; i < particleDestroyers.Count; i++)
        {
            particleDestroyers[i].enabled = false;
        }

        // Deactivating stops this component's coroutines and calls OnDisable.
        gameObject.SetActive(false);
    }
}
