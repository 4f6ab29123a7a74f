/*
 * Fades the alpha of one shader color property on every child renderer whose material has that
 * property. OnEnable gathers those renderers and can set a starting alpha or schedule a delayed
 * fade-in. FadeIn and FadeOut each stop running coroutines and start FadeSequence, whose signed
 * time picks the direction. A fade-out can then fade the color to transparent black, destroy an
 * assigned object, and hide the renderers. Reading Renderer.material gives each renderer its own
 * material instance.
 */
using System.Collections;
using System.Linq;
using PixelCrushers;
using UnityEngine;
using UnityEngine.Events;

public class Fade : MonoBehaviour
{
    [Tooltip("Should start Hidden ? (Faded)")]
    public bool startFaded = false;
    [Tooltip("Should Fade Off OnEnable?")]
    public bool shouldFadeOnEnable = false;
    [Tooltip("Should Fade In On Start?")]
    public bool fadeOnStart = false;

    [Tooltip("If we have a delay, the fade will start after the delay.")]
    public float delayBeforeFadingIn = 0.0f;

    [Tooltip("Should we disable the shadow on the object? So we don't see the pop at the end")]
    public bool shouldDisableShadowOnFadeOut = false;
    [Tooltip("Should we fade out the color of the object? So we don't see the pop at the end")]
    public bool shouldFadeOutColor = false;

    [Tooltip("The name of the color property that is used in the shader")]
    [SerializeField, HelpBox("We start the fade in \"start\" from OnEnable() with a coroutine to allow enabling the InitializeLevel multiple times.", HelpBoxMessageType.Info)]
    private string propertyColorName = "_Color";

    [Tooltip("Time spend to fade the item in seconds")]
    public float fadeTime = 0.5f;

    [Tooltip("Time to fade out the color of the object")]
    [SerializeField, ConditionalHide("shouldFadeOutColor", true)]
    private float fadeOutColorTime = 2.0f;

    /// <summary>
    /// Filled in OnEnable; SetAlpha and the fades read it, so they need the component to have been
    /// enabled first.
    /// </summary>
    private Renderer[] rendererObjects;
    
    /// <summary>
    /// Destroyed at the end of every FadeSequence, whether fading in or out.
    /// </summary>
    public GameObject DestroyOnEndFadeOut { get; set; }
    /// <summary>
    /// Set only by FadeOut(bool) and never reset, so it also affects later plain FadeOut calls.
    /// </summary>
    private bool ShouldDisableMeshRenderer { get; set; }

    /// <summary>
    /// Invoked when a fade-out starts, not when it ends; FadeOutWaitForEnd does not invoke it.
    /// </summary>
    public UnityEvent OnFadeOutEvent;

    private void OnEnable()
    {
        // Inactive children are included, and renderers whose material lacks the property are
        // dropped.
        rendererObjects = GetComponentsInChildren<Renderer>(true).Where(x => x.material.HasProperty(propertyColorName)).ToArray();

        if (shouldFadeOnEnable)
        {
            if (startFaded)
            {
                SetAlpha(0.0f);
            }
            else
            {
                SetAlpha(1.0f);
            }
        }

        if (fadeOnStart)
        {
            //In case we want to spawn multiple Levels with render queue, we should always have every object fade in at start for all levels.
            StartCoroutine(OnStart());
        }
    }

    private IEnumerator OnStart()
    {
        //Make sure we wait the next frame to start the fade in at start.
        yield return null;

        // The flag is checked again after the one-frame wait, so clearing it in that frame cancels
        // the fade-in.
        if (fadeOnStart)
        {
            yield return new WaitForSeconds(delayBeforeFadingIn);
            FadeIn(fadeTime);
        }
    }

    /// <summary>
    /// Returns the largest current alpha, or 0 with no renderers, so a fade resumes from the most
    /// opaque renderer instead of jumping.
    /// </summary>
    private float MaxAlpha()
    {
        float max = 0;
        foreach (var r in rendererObjects)
        {
            if (r.material.HasProperty(propertyColorName))
            {
                max = Mathf.Max(max, r.material.GetColor(propertyColorName).a);
            }
        }
        return max;
    }

    private IEnumerator FadeSequence( float fadingOutTime )
    {
        // A negative time marks a fade-out. With fadeTime 0.5, FadeOut passes -0.5, giving a speed
        // of -2 alpha per second, so a full fade from 1 takes about half a second.
        bool fadingOut = (1.0f / fadingOutTime) < 0;

        float fadingOutSpeed = 1.0f / fadingOutTime;

        UpdateRenderer(true);

        float alphaValue = MaxAlpha();
        Color propertyColor = Color.magenta;

        // The loop stops only after alpha passes below 0 or above 1, so the last frame writes a
        // value slightly outside that range.
        while ((alphaValue >= 0.0f && fadingOut) || (alphaValue <= 1.0f && !fadingOut))
        {
            alphaValue += (Time.deltaTime * fadingOutSpeed);

            for (int i = 0; i < rendererObjects.Length; i++)
            {
                if (rendererObjects[i].material.HasProperty(propertyColorName))
                {
                    propertyColor = rendererObjects[i].material.GetColor(propertyColorName);
                    propertyColor = new Color(propertyColor.r, propertyColor.g, propertyColor.b, alphaValue);
                    rendererObjects[i].material.SetColor(propertyColorName, propertyColor);
                }
            }

            // Shadows are switched off in either direction whenever alpha is at or below 0.1, and
            // this class never turns them back on.
            if (alphaValue <= 0.1f && shouldDisableShadowOnFadeOut)
            {
                foreach (var r in rendererObjects)
                {
                    r.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                }
            }

            yield return null;
        }

        if (fadingOut && shouldFadeOutColor)
        {
            float t = 0;
            Color colorBlack = new Color(0, 0, 0, 0);
            while (t < 1.0f)
            {
                for (int i = 0; i < rendererObjects.Length; i++)
                {
                    if (rendererObjects[i].material.HasProperty(propertyColorName))
                    {
                        propertyColor = rendererObjects[i].material.GetColor(propertyColorName);
                        propertyColor = Color.Lerp(propertyColor, colorBlack, t);
                        rendererObjects[i].material.SetColor(propertyColorName, propertyColor);
                    }
                }
                // fadeOutColorTime multiplies deltaTime, so 2 finishes in about half a second.
                // Each frame lerps from the already darkened color, so it nears black faster than
                // a straight line.
                t += Time.deltaTime * fadeOutColorTime;
                yield return null;
            }
        }

        if (DestroyOnEndFadeOut != null)
        {
            Destroy(DestroyOnEndFadeOut);
        }

        // After a fade-out, either the renderers' GameObjects are deactivated or the renderers are
        // just disabled. A fade-in leaves them as UpdateRenderer(true) set them.
        if (fadingOut)
        {
            if (ShouldDisableMeshRenderer)
            {
                DisableGameObjectRenderer();
            }
            else
            {
                UpdateRenderer(false);
            }
        }

        yield return null;
    }

    private void DisableGameObjectRenderer()
    {
        for (int i = 0; i < rendererObjects.Length; i++)
        {
            rendererObjects[i].gameObject.SetActive(false);
        }
    }

    private void UpdateRenderer(bool shouldEnable)
    {
        for (int i = 0; i < rendererObjects.Length; i++)
        {
            rendererObjects[i].enabled = shouldEnable;
        }
    }

    public void FadeIn()
    {
        FadeIn(fadeTime);
    }

    public void FadeOut()
    {
        FadeOut(fadeTime);
    }
    public void FadeOut(bool shouldDisableMeshRenderer)
    {
        ShouldDisableMeshRenderer = shouldDisableMeshRenderer;
        FadeOut(fadeTime);
    }

    /// <summary>
    /// Sets the alpha at once without stopping a running fade, so an active FadeSequence overwrites
    /// it on the next frame.
    /// </summary>
    public void SetAlpha(float alphaValue)
    {
        for (int i = 0; i < rendererObjects.Length; i++)
        {
            if (rendererObjects[i].material.HasProperty(propertyColorName))
            {
                var color = rendererObjects[i].material.GetColor(propertyColorName);
                color = new Color(color.r, color.g, color.b, alphaValue);
                rendererObjects[i].material.SetColor(propertyColorName, color);
            }
        }
    }

    private void FadeIn(float newFadeTime)
    {
        StopAllCoroutines();
        // Starting by name lets StartCoroutine pass the single float argument; StopAllCoroutines
        // ensures only one fade runs at a time.
        StartCoroutine("FadeSequence", newFadeTime);
    }

    private void FadeOut(float newFadeTime)
    {
        StopAllCoroutines();
        StartCoroutine("FadeSequence", -newFadeTime);
        OnFadeOutEvent?.Invoke();
    }

    /// <summary>
    /// Yields until the fade-out sequence finishes, so a calling coroutine can wait for it.
    /// </summary>
    public IEnumerator FadeOutWaitForEnd()
    {
        StopAllCoroutines();
        yield return StartCoroutine("FadeSequence", -fadeTime);
        yield return null;
    }
}
