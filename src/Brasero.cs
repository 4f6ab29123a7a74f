/*
 * Lights and puts out a fire bowl trigger: its particles, fire audio, an object of lightmap lights
 * and a dynamic light that fades in or out with a flicker. On start it asks TorchWallManager
 * whether this _Id is registered, and uses that with shouldStartOnLoad and IsGamePlayReadyOnReload
 * to set the first state. Lighting always adds the id to that registry. Animate lights the fire
 * when the player interacts and the key or torch-holder check passes, while UpdateGamePlay lights
 * or stops it from the controller's requirement check. GameplayTriggerAfterStart must run before
 * StartFire or StopFire, since it caches the particles, the default intensity and the flicker
 * component they use.
 */
using ProtoBuf;
using System.Collections;
using UnityEngine;

[ProtoContract]
public class Brasero : GameplayTrigger
{
    #region - Brasero Settings -
    [SerializeField, Header("Brasero Settings"), Tooltip("If we want the brasero to be able to be toggled on and off, we set the value to true.\nFor example, the Resurrection Altar must set the Brasero On/Off ")]
    private bool canToggleBraseroEffect;

    [Space(5f), Tooltip("If we want the brasero to be lit on load, we set the value to true.")]
    public bool shouldStartOnLoad;

    [Tooltip("Assign the gameobject that contains the effect and the script for the light.")]
    public GameObject fireEffect;
    public GameObject lightMapLights;

    private ParticleSystem[] particlesFire;

    [SerializeField] private Light braseroDyanimcLight;

    private float defaultLightIntensity;
    [SerializeField]
    private float lightSpeedIntensity = 0.75f;

    private FlickeringLight flickeringLight;

    [SerializeField]
    private AudioSource litFire;

    [Tooltip("Whoosh effect when activating fire, before the regular loop")]
    [SerializeField] private AudioClip litFireEffect;
    [SerializeField] private AudioClip fireLoopEffect;

    public bool IsLit {  get; set; }

    [Tooltip("We store the loop value from the audio source, so we can disable the loop for the \"Woosh\" effect and re-enable it after")]
    private bool isAudioSourceLooping { get; set; }
    #endregion

    #region -- FIRE EFFECT --
    public override void GameplayTriggerAfterStart()
    {
        // Cached before PlayFireEffect turns looping off, so the loop setting from the inspector
        // can be put back after the whoosh.
        isAudioSourceLooping = litFire.loop;
        SetBraseroVfx();

        // Read before the intensity may be zeroed below, so it keeps the authored value that the
        // fade-in returns to.
        defaultLightIntensity = braseroDyanimcLight.intensity;
        flickeringLight = braseroDyanimcLight.gameObject.GetComponent<FlickeringLight>();

        base.GameplayTriggerAfterStart();

        bool isTorchReg = TorchWallManager.Instance.ReturnIfTorchRegistered(_Id, out ResourcesItem myTorchState);

        if (!shouldStartOnLoad)
        {

            // The light stays dark unless IsGamePlayReadyOnReload is set and the id is already
            // registered.
            if (!IsGamePlayReadyOnReload || !isTorchReg)
            {
                if (flickeringLight)
                    flickeringLight.enabled = false;

                braseroDyanimcLight.intensity = 0f;
            }

        }

        // Set only from shouldStartOnLoad, whatever the registry holds.
        lightMapLights.SetActive(shouldStartOnLoad);

        // Only in this case is the fire object set from shouldStartOnLoad and, if lit, registered
        // and started with the loop clip.
        if (!IsGamePlayReadyOnReload && !isTorchReg)
        {
            fireEffect.SetActive(shouldStartOnLoad);

            if (shouldStartOnLoad && litFire.isActiveAndEnabled)
            {
                TorchWallManager.Instance.AddTorchToManager(_Id, out ResourcesItem item);

                litFire.Play();
            }
                
        }

        // A registered id brings a non-toggleable brasero back lit without the whoosh, while a
        // toggleable one is stopped.
        if (!IsGamePlayReadyOnReload && isTorchReg)
        {
            if (!canToggleBraseroEffect)

                StartFire(true);
            else
                StopFire();

        }
    }

    public override void EnableGameplayOnReload()
    {

        Utils.DebugCustomDisplay(false, gameObject, Utils.DebugCode.Informative, "Enable Gameplay on reload");

        SetBraseroVfx();

        StartFire(true);

    }
    private void SetBraseroVfx()
    {
        if (fireEffect != null)
        {
            particlesFire = fireEffect.GetComponentsInChildren<ParticleSystem>(true);
        }
    }
    #endregion

    public override void UpdateGamePlay()
    {
        if (GamePlayController.Instance.ConfirmTriggerGameplayRequirement(this))
        {
            StartFire();
        }
        else
        {
            StopFire();
        }
    }
    public override IEnumerator Animate()
    {        
        if (IsLit)
            yield break;

        if ((isLocked && !EnableMissingPuzzleItem.CanUseKey(keyNeeded.ToString(), consumeKey)))
            yield break;

        if ((!isLocked && !EnableMissingPuzzleItem.CanLitTorchHolder()))
            yield break;

        if (!IsLit)
            UpdateBehaviour();

        StartFire();

        yield return null;

    }
    private void StartFire(bool isFromReload = false)
    {
        IsLit = true;
        // Lighting also unlocks, so a later Animate does not ask for the key again.
        isLocked = false;

        TorchWallManager.Instance.AddTorchToManager(_Id, out ResourcesItem myTorchState);

        // Braseros lit from the start skip all effects here, since their fire, sound and lightmap
        // lights were already enabled in GameplayTriggerAfterStart, unless they can be toggled off.
        if (!shouldStartOnLoad || canToggleBraseroEffect)
        {
            fireEffect.SetActive(true);

            particlesFire.SetParticleSystemArray(true, true);

            if (litFire.isActiveAndEnabled)
            {
                // A reload plays the source's current clip straight away, skipping the whoosh.
                if (!isFromReload)
                    StartCoroutine(PlayFireEffect());
                else
                    litFire.Play();
            }

            // Fades only when the light is below its default, so a brasero that is already bright
            // is not faded again.
            if (braseroDyanimcLight)
                if (braseroDyanimcLight.intensity < defaultLightIntensity)
                    StartCoroutine(WaitForLight(true));
        }
    }
    /// <summary>
    /// Plays the whoosh once with looping off, so isPlaying turns false when it ends. It then
    /// restores the cached loop flag and switches to the loop clip.
    /// </summary>
    private IEnumerator PlayFireEffect()
    {
        litFire.loop = false;
        litFire.clip = litFireEffect;
        litFire.Play();

        while (litFire.isPlaying)
        {
            yield return null;
        }
        litFire.loop = isAudioSourceLooping;
        litFire.clip = fireLoopEffect;
        litFire.Play();
    }
    /// <summary>
    /// Does nothing when the light is inactive. Lighting fades from 0 to the default intensity
    /// using lightSpeedIntensity, then enables and restarts the flicker. Putting out stops and
    /// disables the flicker first, then fades from the current intensity to 0.
    /// </summary>
    private IEnumerator WaitForLight(bool isStarting)
    {
        if (!braseroDyanimcLight.isActiveAndEnabled)
            yield break;

        if (isStarting)
        {
            yield return StartCoroutine(FadeLight.FadeLightSource(lightSpeedIntensity, 0, defaultLightIntensity, FadeLight.Fade.In, braseroDyanimcLight));
            
            if (!flickeringLight.enabled)
                flickeringLight.enabled = true;

            flickeringLight.RestartFlickeringLight();
        }                
        else
        {
            flickeringLight.StopFlickeringLight();

            if (flickeringLight.enabled)
                flickeringLight.enabled = false;

            yield return StartCoroutine(FadeLight.FadeLightSource(lightSpeedIntensity, braseroDyanimcLight.intensity, 0, FadeLight.Fade.In, braseroDyanimcLight));           
        }
    }

    /// <summary>
    /// Leaves fireEffect active and the id in TorchWallManager. Only the particles, the sound and
    /// the light are turned off.
    /// </summary>
    private void StopFire()
    {
        IsLit = false;

        particlesFire.SetParticleSystemArray(false, false);

        if (litFire.isActiveAndEnabled)
            litFire.Stop();

        if (braseroDyanimcLight)
            StartCoroutine(WaitForLight(false));
    }

}
