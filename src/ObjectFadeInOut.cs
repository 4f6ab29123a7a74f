/*
 * Fades the alpha of every material on this object and its children, started by the start or
 * enable flags or by SetFadeInOnObject. StartFade waits fadeDelay, can reset alpha to
 * maxAlphaValue, then launches FadeSequence, where the sign of the time argument picks the
 * direction: positive fades in, negative fades out. FadeIn and FadeOut stop all coroutines before
 * starting, so a new fade replaces a running one. The colors array caches each material's original
 * color, and no fade pushes alpha above that cached value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ObjectFadeInOut : MonoBehaviour
{
    [Header("Default Color Shader Name")]
    [Tooltip("The default shader name for the color.")]
    public string defaultShaderName = "_Color";

    public float fadeTime = 0.5f;

    [Header("Will fade in / out ALL children")]
    public float fadeDelay;

    public float minAlphaValue = 0.25f;

    [ConditionalHide("resetAlphaOnEnable", true)]
    public float maxAlphaValue = 0.5f;
    [Space(6)]
    public bool resetAlphaOnEnable;

    [Space(6)]

    public bool fadeInOnStart;
    public bool fadeOutOnStart;

    [Space(6)]
    public bool fadeInOnEnable;
    public bool fadeOutOnEnable;

    /// <summary>
    /// Set just before the start or enable fade-in so that only that first fade-in begins from zero
    /// alpha.
    /// </summary>
    private bool logInitialFadeSequence = false;

    /// <summary>
    /// One cached color per material, used as the upper alpha limit during fades.
    /// </summary>
    private Color[] colors;

    private void OnEnable()
    {
        if (fadeInOnEnable || fadeOutOnEnable)
        {
            StartCoroutine(StartFade());
        }
    }

    private void OnDisable()
    {
        // Stops any fade in progress; re-enabling restarts one only if an enable flag is set.
        StopAllCoroutines();
    }

    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine, so the fade starts on the first frame.
    /// </summary>
    IEnumerator Start()
    {
        if (fadeInOnStart || fadeOutOnStart)
        {
            StartCoroutine(StartFade());
        }

        yield return null;
    }

    IEnumerator StartFade()
    {
        // Start fading after the delay time
        yield return new WaitForSeconds(fadeDelay);

        if (resetAlphaOnEnable)
        {
            SetAlpha(maxAlphaValue);
        }

        if (fadeInOnStart || fadeInOnEnable)
        {
            logInitialFadeSequence = true;
            FadeIn();
        }

        if (fadeOutOnStart || fadeOutOnEnable)
        {
            FadeOut(fadeTime);
        }
    }

    void SetAlpha(float alphaValue)
    {
        // Reading rend.materials gives per-renderer material instances, so alpha changes affect
        // only this object's renderers.
        Renderer[] renders = gameObject.GetComponentsInChildren<Renderer>();

        List<Material> mats = new List<Material>();
        foreach (Renderer rend in renders)
        {
            foreach (Material mat in rend.materials)
            {
                mats.Add(mat);
            }
        }

        Material[] matObjects = mats.ToArray();

        for (int i = 0; i < matObjects.Length; i++)
        {
            Color c = matObjects[i].GetColor(defaultShaderName);
            c.a = Mathf.Clamp(alphaValue, 0.0f, 1.0f);
            matObjects[i].SetColor(defaultShaderName, c);
        }
    }

    /// <summary>
    /// Returns the highest alpha among all child materials, or 0 when there are none; used as the
    /// fade's starting point.
    /// </summary>
    float MaxAlpha()
    {
        float max_a = 0f;

        Renderer[] renders = gameObject.GetComponentsInChildren<Renderer>();

        List<Material> mats = new List<Material>();
        foreach (Renderer rend in renders)
        {
            foreach (Material mat in rend.materials)
            {
                mats.Add(mat);
            }
        }

        Material[] matObjects = mats.ToArray();

        foreach (Material matObject in matObjects)
        {
            max_a = Mathf.Max(max_a, matObject.GetColor(defaultShaderName).a);
        }

        return max_a;
    }


    /// <summary>
    /// Example: fadeTime 0.5 gives a speed of 2 per second, so fading in from 0 reaches 1 in about
    /// 0.5 s, and fading out from 1 drops below a minAlphaValue of 0.25 in about 0.375 s. A time of
    /// 0 makes the speed infinite, so a fade-in completes in a single frame.
    /// </summary>
    IEnumerator FadeSequence(float fadingOutTime)
    {
        // are we fading in or out?
        bool fadingOut = (fadingOutTime < 0);

        // calculate the speed at which we need to fade
        float fadingOutSpeed = 1 / fadingOutTime;

        Renderer[] renders = this.gameObject.GetComponentsInChildren<Renderer>();

        List<Material> mats = new List<Material>();
        foreach (Renderer rend in renders)
        {
            foreach (Material mat in rend.materials)
            {
                mats.Add(mat);
            }
        }

        Material[] matObjects = mats.ToArray();

        if (colors == null)
            colors = new Color[0];

        // The cache is rebuilt only when the material count changes, so later color edits with the
        // same count are not picked up.
        if (colors.Length != matObjects.Length)
        {
            colors = new Color[matObjects.Length];
            for (int i = 0; i < matObjects.Length; i++)
                colors[i] = matObjects[i].GetColor(defaultShaderName);
        }

        for (int i = 0; i < renders.Length; i++)
        {
            // Renderers are switched on so that a fade-in is visible even if they were disabled.
            renders[i].enabled = true;
        }

        // set the material to the starting alpha value
        float alphaValue = MaxAlpha();

        // the initial fade in starts from full transparency
        if (logInitialFadeSequence && !fadingOut)
        {
            alphaValue = 0f;
            // Clearing the flag means later fade-ins start from the current highest alpha instead
            // of 0.
            logInitialFadeSequence = false;
        }

        // loop while we are still fading in or out
        while (alphaValue >= minAlphaValue && fadingOut || alphaValue <= 1 && !fadingOut)
        {
            // Since && binds tighter than ||, the loop condition above reads (fading out and alpha
            // at least minAlphaValue) or (fading in and alpha at most 1).
            alphaValue += Time.deltaTime * fadingOutSpeed;

            // "var" means that you don't need to specify what type of variable you are creating
            // Unity/C# is usually pretty good at figuring such things out automatically
            for (int i = 0; i < matObjects.Length; i++)
            {
                var color = colors != null ? colors[i] : matObjects[i].GetColor(defaultShaderName);
                // The Min caps each material at its cached original alpha, so materials that
                // started more transparent stay at or below that level.
                color.a = Mathf.Min(color.a, alphaValue);
                color.a = Mathf.Clamp(color.a, 0.0f, 1.0f);
                matObjects[i].SetColor(defaultShaderName, color);
            }

            // return to our function after the renderer has a chance to respond to the change above
            yield return null;
        }
    }

    #region Fade Methods

    /// <summary>
    /// Public entry point that fades with the configured fadeTime and cancels any running fade or
    /// pending delayed start.
    /// </summary>
    public void SetFadeInOnObject(bool isFadeIn)
    {
        if (isFadeIn)
            FadeIn();
        else
            FadeOut();
    }

    private void FadeIn()
    {
        FadeIn(this.fadeTime);
    }

    private void FadeOut()
    {
        FadeOut(this.fadeTime);
    }

    private void FadeIn(float newFadeTime)
    {
        StopAllCoroutines();
        StartCoroutine(FadeSequence(newFadeTime));
    }

    private void FadeOut(float newFadeTime)
    {
        StopAllCoroutines();
        // FadeSequence treats a negative time as a fade-out and uses it to make the alpha step
        // negative.
        StartCoroutine(FadeSequence(-newFadeTime)); // we just pass in a negative value
    }

    #endregion
}
