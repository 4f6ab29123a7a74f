/*
 * Runs screen fades to and from a given colour by chaining coroutines on the loading screen. The
 * public methods return IEnumerator and must be started as coroutines. Each one checks and sets
 * IsFadeEnabled, so a fade requested while another is running ends at once and does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FadeManager : MonoBehaviour
{
    public bool IsFadeEnabled { get; private set; }

    public static FadeManager Instance { get; set; }

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// Runs in order: wait delayBeforeInitialStartFade, fade out, wait delayBetweenFade, fade in.
    /// Each yield on a started coroutine waits until it finishes, and the flag is cleared only
    /// after the fade in completes.
    /// </summary>
    public IEnumerator StartCustomFadeOutIn(Color color, bool shouldFadeAudio, float fadeOutSpeed, float fadeInSpeed, float delayBetweenFade, float delayBeforeInitialStartFade)
    {
        if (IsFadeEnabled)
            yield break;

        IsFadeEnabled = true;

        // Wait before starting
        yield return new WaitForSeconds(delayBeforeInitialStartFade);

        yield return StartCoroutine(StartFadeOut(color, shouldFadeAudio, fadeOutSpeed));

        yield return new WaitForSeconds(delayBetweenFade);

        yield return StartCoroutine(StartFadeIn(color, shouldFadeAudio, fadeInSpeed));


        IsFadeEnabled = false;
    }

    public IEnumerator StartCustomFadeOut(Color color, bool shouldFadeAudio, float fadeOutSpeed)
    {
        if (IsFadeEnabled)
            yield break;

        IsFadeEnabled = true;

        yield return StartCoroutine(StartFadeOut(color, shouldFadeAudio, fadeOutSpeed));

        IsFadeEnabled = false;
    }

    public IEnumerator StartCustomFadeIn(Color color, bool shouldFadeAudio, float fadeOutSpeed)
    {
        if (IsFadeEnabled)
            yield break;

        IsFadeEnabled = true;

        yield return StartCoroutine(StartFadeIn(color, shouldFadeAudio, fadeOutSpeed));

        IsFadeEnabled = false;
    }

    private IEnumerator StartFadeOut(Color color, bool shouldFadeAudio, float fadeOutSpeed)
    {
        // Hands the colour transition to LoadingScreen, whose Instance must exist when this runs.
        yield return StartCoroutine(LoadingScreen.Instance.FadeToCustomColor(color, shouldFadeAudio, fadeOutSpeed));

        yield return null;
    }

    private IEnumerator StartFadeIn(Color color, bool shouldFadeAudio, float fadeInSpeed)
    {

        yield return StartCoroutine(LoadingScreen.Instance.FadeToGameCustomColor(color, false, fadeInSpeed));

        yield return null;
    }
}
