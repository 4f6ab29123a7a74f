/*
 * Shows a randomly picked localized nightmare line and fades its canvas in or out after a delay.
 * SetTextNightmareIntro builds a key from the chosen category's prefix and a two-digit random
 * index, translates it under Nightmare/, then calls FadeCanvas. FadeCanvas clears two flags on the
 * fade component and starts a coroutine. The coroutine waits a delay chosen by the step flags,
 * then hands this object's CanvasGroup to UIFade.Fade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;
using TMPro;

public class NightmareTexts : MonoBehaviour
{
    [Header("Debug Text Test")]
    [SerializeField] private bool testFadeText = false;
    [SerializeField] private NightmareIntroChoices debugNightmareIntroChoices;

    [Header("Localization")]
    [SerializeField] private string nightmareSuccessPrefix = "NightmareSuccess";
    [SerializeField] private int nbOfSuccessLines = 10;
    [SerializeField] private string nightmareFailPrefix = "NightmareFail";
    /// <summary>
    /// Each count sets the highest index drawn for its prefix in ReturnRandomLine; the pairing is
    /// made there by name, not by the order these fields are declared.
    /// </summary>
    [SerializeField] private int nbOfEntranceLines = 10;
    [SerializeField] private string nightmareEntrancePrefix = "NightmareEntrance";
    [SerializeField] private int nbOfFailureLines = 10;
    [SerializeField] private string nightmareProgressPrefix = "NightmareProgress";
    [SerializeField] private int nbOfProgressLines = 10;

    [Header("Properties")]
    [SerializeField] private TextMeshProUGUI TextMesh;
    [SerializeField] private UIFade uIFade;

    // Fade
    public float fadeInTextDelayIntro = 1.5f;
    public float fadeOutTextDelayIntro = 1.75f;
    public float fadeInTextDelayOutro = 1.5f;
    public float fadeOutTextDelayOutro = 2.5f;

    // Private
    private CanvasGroup canvasGroup;
    public static NightmareTexts Instance { get; set; }

    private void OnEnable()
    {
        // Only a copy enabled while Instance is null claims it; later copies leave the earlier
        // reference in place.
        if (Instance == null)
        {
            Instance = this;
        }

        // GetComponent searches only this GameObject, and the result is what FadeDelay later
        // passes to UIFade.Fade.
        canvasGroup = GetComponent<CanvasGroup>();
    }

    /// <summary>
    /// This function is called whenever the nightmare is activated and we want to play the NightmareIntroChoices
    /// </summary>
    public void SetTextNightmareIntro(NightmareIntroChoices nightmareIntroChoices, bool isStarting = true, bool isTransition = false, bool isEnding = false)
    {
        // Text
        TextMesh.text = LocalizationManager.GetTranslation("Nightmare/" + ReturnRandomLine(nightmareIntroChoices));

        FadeCanvas(true, isStarting, isTransition, isEnding);
    }

    /// <summary>
    /// This function is called to fade the text canvas in or out
    /// </summary>
    public void FadeCanvas(bool isFadeIn, bool isStarting = true, bool isTransition = false, bool isEnding = false)
    {
        // Both flags are set on every call before the coroutine starts, so they are in place when
        // the delayed Fade runs.
        uIFade.AutoHide = false;
        uIFade.DestroyEndFade = false;

        StartCoroutine(FadeDelay(isFadeIn, isStarting, isTransition, isEnding));
    }

    /// <summary>
    /// This function waits for the delay matching the current step before fading the canvas
    /// </summary>
    IEnumerator FadeDelay(bool isFadeIn, bool isStarting = true, bool isTransition = false, bool isEnding = false)
    {
        // The flags are checked in order, so starting wins if several are true. Starting and
        // transition both use the intro delays, and only ending uses the outro ones. With all
        // three false, the delay is 0. For example, a fade out at the ending waits 2.5 seconds
        // with the defaults.
        float delay = 0f;
        if (isStarting)
        {
            delay = (isFadeIn) ? fadeInTextDelayIntro : fadeOutTextDelayIntro;
        }
        else if (isTransition)
        {
            delay = (isFadeIn) ? fadeInTextDelayIntro : fadeOutTextDelayIntro;
        }
        else if (isEnding)
        {
            delay = (isFadeIn) ? fadeInTextDelayOutro : fadeOutTextDelayOutro;
        }
        yield return new WaitForSeconds(delay);

        uIFade.Fade(isFadeIn, gameObject, canvasGroup);
    }

    string ReturnRandomLine(NightmareIntroChoices nightmareIntroChoices)
    {
        switch (nightmareIntroChoices)
        {
            case NightmareIntroChoices.Entrance:
                return nightmareEntrancePrefix + ReturnCntIndex(nbOfEntranceLines);
            case NightmareIntroChoices.Success:            
                return nightmareSuccessPrefix + ReturnCntIndex(nbOfSuccessLines);            
            case NightmareIntroChoices.Failure:
                return nightmareFailPrefix + ReturnCntIndex(nbOfFailureLines);
            case NightmareIntroChoices.Progress:
                return nightmareProgressPrefix + ReturnCntIndex(nbOfProgressLines);
        }

        // None, or any value not listed, gives an empty string, so the translated key is just
        // Nightmare/.
        return string.Empty;
    }

    string ReturnCntIndex(int maxCnt)
    {
        // The integer Random.Range excludes its upper bound, so the draw runs from 1 to maxCnt. A
        // 7 becomes 07 and a 10 stays 10, giving keys such as NightmareFail07.
        int cnt = Random.Range(1, maxCnt + 1);
        return (cnt >= 10) ? cnt.ToString() : "0" + cnt.ToString();
    }

    public enum NightmareIntroChoices
    {
        None, Entrance, Failure, Success, Progress
    }
}
