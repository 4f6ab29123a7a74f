using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Fade in/out Emissive.
public class FadeEmissive : MonoBehaviour
{
    // List of all the emissive meshes.
    [SerializeField] private List<Renderer> meshesEmissive = new List<Renderer>();

    // List of all the emissive meshes color.
    [SerializeField] private List<Color> EmissivesColor = new List<Color>();

    // if TRUE, the emissive intensity will increase when this script is assign to an active gameobject.
    [SerializeField] private bool isFadeInOnEnable;

    // if TRUE, the emissive intensity will decrease when this script is assign to an active gameobject.
    [SerializeField] private bool isFadeOutOnEnable;

    // if TRUE, the emissive intensity will increase when the gameobject starts.
    [SerializeField] private bool isFadeInOnStart;

    // if TRUE, the emissive intensity will decrease when the gameobject starts.
    [SerializeField] private bool isFadeOutOnStart;

    // Delay duration before fading in/out.
    [SerializeField] private float fadeDelay;

    // material emissive color property name
    [SerializeField] private string emissiveColorName  = "_EmissionColor";

    // speed of the emissive intensity fade
    [SerializeField] private float fadeIntensitySpeed = 1f;

    // material emissive intensity
    [SerializeField] private float maxEmissiveIntensity = 2f;

    // material emissive intensity
    [SerializeField] private float minEmissiveIntensity;

    // Current emissive color intensity
    [SerializeField] private float currentEmissiveIntensity;
    
    #region Events

    /// <summary>
    /// Entry point for events. It fades in when isFadeIn is true and fades out otherwise.
    /// </summary>
    public void StartEmissiveFadeInEvent(bool isFadeIn)
    {
        // Cancels any running fade, including a StartFade still waiting on fadeDelay, so two
        // coroutines never write the same materials at once.
        StopAllCoroutines();
        InitColors();
        // if the gameobject fades in, start the following coroutine
        if (isFadeIn)
        {
            StartCoroutine(StartFadeInEmissive());
            return;
        }
        // Second, if the gameobject fades out, start the following coroutine
        StartCoroutine(StartFadeOutEmissive());
    }

    #endregion

    #region UtilityFadeEmissive

    /// <summary>
    /// Colours come back in the same order as meshesEmissive, because the fade coroutines index
    /// both lists with the same i. Reading .material gives each renderer its own material instance.
    /// </summary>
    private List<Color> ReturnEmissiveColors()
    {
        List<Color> emissives = new List<Color>();
        for (int i = 0; i < meshesEmissive.Count; i++)
        {
            emissives.Add(meshesEmissive[i].material.GetColor(emissiveColorName));
        }
        
        return emissives;
    }
    
    private void AddMeshEmissiveChild()
    {
        List<Renderer> childList = new List<Renderer>();
        
        for (int i = 0; i < meshesEmissive.Count; i++)
        {
            List<Renderer> renderers = meshesEmissive[i].GetComponentsInChildren<Renderer>().Where(y => y.gameObject != meshesEmissive[i].gameObject).ToList();

            int j;
            for (j = 0; j < renderers.Count; j++)
            {
                if (renderers[j].material.HasProperty(emissiveColorName))
                {
                    childList.Add(renderers[j]);
                }
            }
        }
        
        // Children are appended only after the loop, so the loop above walks only the original
        // entries.
        meshesEmissive.AddRange(childList);
    }
    
    /// <summary>
    /// If the gameobject is active on start or on enabled, check which coroutine to launch.
    /// </summary>
    private void OnEnable()
    {
        if (isFadeInOnEnable || isFadeOutOnEnable)
        {
            StartCoroutine(StartFade());
        }
    }

    /// <summary>
    /// If the gameobject is active on start or on enabled, check which coroutine to launch.
    /// </summary>
    private IEnumerator Start()
    { 
        if (isFadeInOnStart || isFadeOutOnStart)
        {
            StartCoroutine(StartFade());
        }
        yield return null;
    }

    /// <summary>
    /// EmissivesColor is filled only when it is empty. A list set in the inspector is kept, and
    /// children are then not collected. A count mismatch is only logged.
    /// </summary>
    private void InitColors()
    {
        if (EmissivesColor.Count < 1)
        {
            AddMeshEmissiveChild();
            EmissivesColor.AddRange(ReturnEmissiveColors());
        }
        
        if (EmissivesColor.Count != meshesEmissive.Count)
        {
            Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.Error, "EmissivesColor and MeshesEmissive count are different!", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
        }
    }
    
    /// <summary>
    /// Wait before fading, see which action to do.
    /// </summary>
    private IEnumerator StartFade()
    {
        InitColors();
        yield return new WaitForSeconds(fadeDelay);

        // if the gameobject fades in, start the following coroutine
        if (isFadeInOnStart || isFadeInOnEnable)
        {
            StartCoroutine(StartFadeInEmissive());
        }
        // Second, if the gameobject fades out, start the following coroutine
        else if (isFadeOutOnStart || isFadeOutOnEnable)
        {
            StartCoroutine(StartFadeOutEmissive());
        }
    }

    /// <summary>
    /// The emissive is fading from one color to another, check when the emissive is done fading (max intensity).
    /// </summary>
    private IEnumerator StartFadeInEmissive()
    {
        // Starts from the saved original colours in EmissivesColor.
        List<Color> emissives = EmissivesColor;
        float emissiveIntensity = minEmissiveIntensity;
        // This is the divisor for every mesh: the brightest channel of the first mesh's original
        // colour. It makes the first mesh's brightest channel equal emissiveIntensity. Example:
        // first colour (4,2,0) at intensity 1 gives (1,0.5,0), and a second mesh at (2,2,2) gives
        // (0.5,0.5,0.5).
        currentEmissiveIntensity = emissives[0].maxColorComponent;
        bool shouldBreak = false;
        
        // Intensity rises by fadeIntensitySpeed per second. With min 0, max 2 and speed 1, the
        // fade takes about 2 seconds.
        while ( emissiveIntensity <= maxEmissiveIntensity)
        {
            emissiveIntensity += Time.deltaTime * fadeIntensitySpeed;
            for (int i = 0; i < Mathf.Min(emissives.Count, meshesEmissive.Count); i++)
            {
                // Clamps so the last frame lands exactly on maxEmissiveIntensity.
                if (emissiveIntensity > maxEmissiveIntensity)
                {
                    emissiveIntensity = maxEmissiveIntensity;
                    shouldBreak = true;
                }

                meshesEmissive[i].material.SetColor(emissiveColorName, emissiveIntensity * emissives[i] / currentEmissiveIntensity);
            }
      
            if (shouldBreak)
            {
                // This reads back as maxEmissiveIntensity. The next fade recomputes the divisor
                // anyway.
                currentEmissiveIntensity = meshesEmissive[0].material.GetColor(emissiveColorName).maxColorComponent;
                yield break;
            }

            yield return null;
        }
        
        yield return null;
    }

    /// <summary>
    /// The emissive is fading from one color to another, check when the emissive is done fading (no intensity).
    /// </summary>
    private IEnumerator StartFadeOutEmissive()
    {
        List<Color> emissives = EmissivesColor;
        // A fade out always starts from maxEmissiveIntensity, whatever the present brightness.
        float emissiveIntensity = maxEmissiveIntensity;
        // Same divisor rule as the fade in: the first mesh's brightest channel ends up equal to
        // emissiveIntensity.
        currentEmissiveIntensity = emissives[0].maxColorComponent;
        bool shouldBreak = false;
        
        while (emissiveIntensity >= minEmissiveIntensity)
        {
            emissiveIntensity -= Time.deltaTime * fadeIntensitySpeed;
            for (int i = 0; i < Mathf.Min(emissives.Count, meshesEmissive.Count); i++)
            {
                if (emissiveIntensity < minEmissiveIntensity)
                {
                    emissiveIntensity = minEmissiveIntensity;
                    shouldBreak = true;
                }

                meshesEmissive[i].material.SetColor(emissiveColorName, emissives[i] * emissiveIntensity / currentEmissiveIntensity);
            }
            
            if (shouldBreak)
            {
                // This reads back as minEmissiveIntensity.
                currentEmissiveIntensity = meshesEmissive[0].material.GetColor(emissiveColorName).maxColorComponent;
                yield break;
            }

            yield return null;
        }
        
        yield return null;
    }

    #endregion
}
