/*
 * Singleton post-processing controller for player-state effects: a fish-eye vignette tied to the
 * one-eyed trait, a depth-of-field blur for stun and scalp, and a heat-wave or water distortion.
 * On enable it caches the vignette from its own volume and records its defaults, and Start waits
 * for the player and trait managers before applying the trait vignette. The blur reads its depth
 * of field from the level's current volume through PostProcessManager, so
 * SetDepthOfFieldToCurrentInGame runs before each BlurEffect. Reset, stun and scalp each stop
 * every coroutine on this component first.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class CameraEffects : MonoBehaviour
{
    //--ENUMERATIONS-----------//

    private enum PostFXSettings
    {
        Default,
        Reset
    }

    //-------------------

    //--VARIABLES--------------//
    [Header("Variable to Fade In / Out Blur Effect")] [SerializeField]
    private float stunFadeDuration = 1f;
    [SerializeField] private float scalpEffectFadeDuration = 1f;
    [SerializeField] private GameObject distortionPlane;
    [SerializeField] private WaveWarp waveWarp;

    [Tooltip("The post process config file we want to access to modify its properties")]
    public PostProcessVolume Volume;

    private Vignette CurrentVignette;
    private float DefaultVignetteIntensity { get; set; }
    private Vector2 DefaultVignettePosition { get; set; }

    private DepthOfField CurrentDepthOfField;
    private float MinFocusDistance { get; set; }
    private float CurrentFocusDistance { get; set; }
    private float fadeDuration = 1f;

    public int OnTriggerEnterWaveEffectCount { get; set; }

    // -----------------------

    //--------------------------

    // --UNTIY Functions---------------//
    private void OnEnable()
    {
        // The first enabled instance becomes Instance; later enables here do not replace it.
        if (Instance == null) Instance = this;

        if (Volume == null) Volume = GetComponentInChildren<PostProcessVolume>(true);

        // The vignette comes from this object's volume, unlike the depth of field, which is
        // fetched from the level's current volume.
        Volume.profile.TryGetSettings(out CurrentVignette);

        if (CurrentVignette)
        {
            UpdatePostFXSettings(PostFXSettings.Default);
        }
        else
        {
            Utils.DebugCustomDisplay(true,
                gameObject,
                Utils.DebugCode.Informative, "No Post FX Settings found for Depth of Field and / or Vignette");
        }
    }

    /// <summary>
    /// Polls once per frame until both managers exist, because the trait check dereferences each of
    /// them.
    /// </summary>
    private IEnumerator Start()
    {
        while (PlayerManager.Instance == null)
        {
            yield return null;
        }
        
        while (TraitsManager.instance == null)
        {
            yield return null;
        }

        if (TraitsManager.instance.ReturnPlayerTrait(PlayerManager.Instance.ReturnCharacterPlayer(), out _, Traits.TraitsClass.OneEyed))
        {
            TriggerFishEyeEffect(true);
        }
    }

    public static CameraEffects Instance { get; set; }

    // --------------------------

    public void ResetPostFXEffect()
    {
        // Stops any running blur sequence first, so it cannot keep changing the focus distance
        // after the reset.
        StopAllCoroutines();
        UpdatePostFXSettings(PostFXSettings.Reset);
        OnTriggerEnterWaveEffectCount = 0;
        
        // Reset leaves the vignette inactive, so the one-eyed trait's vignette is applied again
        // afterwards.
        if (TraitsManager.instance.ReturnPlayerTrait(PlayerManager.Instance.ReturnCharacterPlayer(), out _, Traits.TraitsClass.OneEyed))
        {
            TriggerFishEyeEffect(true);
        }
    }

    //--Functions-----------------//
    private void UpdatePostFXSettings(PostFXSettings settings)
    {
        // Default snapshots the current vignette as the baseline; Reset writes that baseline back.
        switch (settings)
        {
            case PostFXSettings.Default:
            {
                DefaultVignetteIntensity = CurrentVignette.intensity;
                DefaultVignettePosition = CurrentVignette.center;
                break;
            }

            case PostFXSettings.Reset:
            {
                CurrentVignette.intensity.value = DefaultVignetteIntensity;
                CurrentVignette.center.value = DefaultVignettePosition;
                break;
            }
        }
        
        // Both branches leave the vignette inactive; only TriggerFishEyeEffect turns it on.
        CurrentVignette.active = false;
    }

    public void TriggerFishEyeEffect(bool isActive)
    {
        if (isActive)
        {
            CurrentVignette.intensity.value = TraitsManager.instance.EnabledVignetteIntensity;
            CurrentVignette.center.value = TraitsManager.instance.EnabledVignettePosition;
            CurrentVignette.active = true;
        }
        else
        {
            CurrentVignette.intensity.value = DefaultVignetteIntensity;
            CurrentVignette.center.value = DefaultVignettePosition;
            CurrentVignette.active = false;
        }
    }

    public void TriggerHeatWaveEffect(bool isActive, bool isWater)
    {
        // Water goes to the wave warp only when one is assigned. Otherwise, including water with
        // no wave warp, the distortion plane is toggled.
        if (isWater && waveWarp != null)
        {
            waveWarp.AssignEffect(isWater);
            waveWarp.enabled = isActive;
        }
        else
        {
            if (distortionPlane != null)
            {
                distortionPlane.SetActive(isActive);
            }
        }
    }

    public void TriggerScalpEffect(bool isEnabled)
    {
        StopAllCoroutines();
        StartCoroutine(StartScalpEffect(isEnabled));
    }

    public void TriggerStunEffect(bool isEnabled)
    {
        // Stun uses its own duration; BlurEffect reads fadeDuration once when it starts.
        fadeDuration = stunFadeDuration;
        
        if (isEnabled)
        {
            // The focus distance is captured again only when blurring in; fading out reuses the
            // value from the last capture.
            SetDepthOfFieldToCurrentInGame();
        }
        
        StopAllCoroutines();
        StartCoroutine(BlurEffect(isEnabled));
    }

    private void SetDepthOfFieldToCurrentInGame()
    {
        PostProcessVolume currentVolume = PostProcessManager.Instance.ReturnCurrentVolume();

        if (currentVolume != null)
        {
            // When the profile lacks the setting, CurrentDepthOfField becomes null and BlurEffect
            // logs and stops. When the setting is inactive, CurrentFocusDistance keeps its
            // previous value.
            if (currentVolume.profile.TryGetSettings(out CurrentDepthOfField))
            {
                if (CurrentDepthOfField.active)
                {
                    CurrentFocusDistance = CurrentDepthOfField.focusDistance;
                } 
            }
        }
    }

    //--Coroutines--//
    private IEnumerator StartScalpEffect(bool isEnabled)
    {
        // Fades one way, waits the trait manager's scalpDuration, then fades the other way; both
        // BlurEffect runs are started as separate coroutines and are not awaited.
        fadeDuration = scalpEffectFadeDuration;
        SetDepthOfFieldToCurrentInGame();

        StartCoroutine(BlurEffect(isEnabled));
        yield return new WaitForSeconds(TraitsManager.instance.scalpDuration);
        fadeDuration = scalpEffectFadeDuration;
        StartCoroutine(BlurEffect(!isEnabled));

        yield return null;
    }

    private IEnumerator BlurEffect(bool isFadeIn)
    {
        if (!CurrentDepthOfField)
        {
            Utils.DebugCustomDisplay(true,
                gameObject,
                Utils.DebugCode.Error, "No CurrentDepthOfField found! Did you forget to add one or are you playing in a level that doesn't have any post process?");

            yield break;
        }

        // Starts from the end opposite the target: fade in begins at the captured focus and walks
        // down to MinFocusDistance, and fade out begins at MinFocusDistance and walks up.
        CurrentDepthOfField.focusDistance.value = isFadeIn ? CurrentFocusDistance : MinFocusDistance;
        // Units per second. For example, focus distance 10 with fadeDuration 1 gives 10 / 1 =
        // 10.
        float fadingSpeedInterp = CurrentFocusDistance / fadeDuration;
        // Sign of each step: -1 lowers the focus distance for fade in, +1 raises it for fade out.
        float progress = isFadeIn ? -1 : 1;

        // Steps once per frame until the value crosses the bound for its direction; at 10 units
        // per second from 10, that takes about one second of frames.
        while (CurrentDepthOfField.focusDistance.value >= MinFocusDistance & isFadeIn ||
               CurrentDepthOfField.focusDistance.value <= CurrentFocusDistance && !isFadeIn)
        {
            CurrentDepthOfField.focusDistance.value += Time.deltaTime * fadingSpeedInterp * progress;

            yield return null;
        }

        // Snaps to the exact end value, because the last frame's step overshoots the bound.
        CurrentDepthOfField.focusDistance.value = isFadeIn ? MinFocusDistance : CurrentFocusDistance;

        yield return null;
    }
}
