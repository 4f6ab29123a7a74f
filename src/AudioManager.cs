/*
 * Drives three audio mixers through exposed volume parameters in decibels, converting linear 0–1
 * settings with log10 times audioCoefDB. On enable the master and nightmare mixers are set to the
 * mute level, and Start applies saved ambiance, UI and music levels while master stays muted until
 * a fade-in raises it. Fades are coroutines that step a mixer parameter every frame; the master
 * and SFX fades each keep one handle, so a new fade of one kind cancels the previous one of that
 * kind. When EnableAutoFocusAudioFade is set, losing focus mutes the master at once and regaining
 * focus fades it back in. Reverb-style effects are applied by switching to the mixer snapshot
 * whose name matches the chosen enum value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using static Utils;

/// <summary>
/// AudioManager is responsible for managing the audio settings and levels of the game.
/// This class allows you to set up a new audio effect by selecting from the available effects
/// or controlling the volume for practical usage, such as in a Dungeon or Euclidean Room.
/// It also provides mechanisms for fading audio in or out based on game events, such as when the game loses or gains focus.
/// </summary>

public class AudioManager : MonoBehaviour
{
    public AudioMixer audioMixerMaster;
    public AudioMixer musicMixerMaster;
    public AudioMixer nightmareMixerMaster;
    /// <summary>
    /// OnEnable destroys any later copy, but that copy still writes the mute values first since
    /// Destroy takes effect at the end of the frame.
    /// </summary>
    public static AudioManager instance;

    /// <summary>
    /// These strings name exposed mixer parameters passed to SetFloat and GetFloat, not mixer
    /// groups.
    /// </summary>
    private const string masterGroupName = "MasterVolume";
    private const string ambianceGroupName = "AmbianceVolume";
    private const string UIGroupName = "UIVolume";
    private const string musicGroupName = "MasterVolume";
    private const string soundFXGroupName = "MasterVolumeSFX";
    /// <summary>
    /// Default parameter for the SFX fades, on the master mixer.
    /// </summary>
    private const string masterVolumeInGameAudio = "MasterVolumeInGameAudio";

    /// <summary>
    /// Seconds handed to TransitionTo when switching snapshots.
    /// </summary>
    [SerializeField] private float transitionSnapshotSpeed = 1.0f;
    [Tooltip("Delay for Acoustic Setup - Need to register before we start the audiosource on awake.")]
    [Header("Delay for all audio source before they play to allow the acoustics manager to sync the new ace file.")]
    [Space(6)]
    public float delaySyncAceAcousticsForAudioSource = 1.0f;
    [Tooltip("Delay before bringing back the volume when focus is on again")]
    [SerializeField]
    [Space(6)]
    private float delayResumeAudioFocus = 0.25f;
    [Tooltip("Fade in / out Audio Speed")]
    [Space(6)]
    [SerializeField] private float audioSpeedCoef = 40f;
    [Tooltip("Fade in / out Audio Speed for VFX when the game is paused")]
    [Space(6)]
    [SerializeField] private float audioSpeedCoefForVFX = 500f;
    [SerializeField]
    [Tooltip("Audio Coef DB - By default x20")]
    private float audioCoefDB = 20f;

    [Tooltip("Muted audio Value - by default -60.0f")]
    [SerializeField]
    private float defaultMuteMasterAudioMixerValue = -60f;


    /// <summary>
    /// Shared by FadeInAudio and FadeOutAudio so that starting either one stops the other.
    /// </summary>
    private IEnumerator fadeMasterVolumeCoroutine;
    private IEnumerator fadeSfxVolumeCoroutine;
    /// <summary>
    /// Stored by SetAudioEffect and re-applied by WaitForReload.
    /// </summary>
    public AudioEffectSelection audioEffectSelection { get; set; }

    /// <summary>
    /// Each name is passed to FindSnapshot through ToString, so it has to match a snapshot name in
    /// the master mixer for a transition to happen.
    /// </summary>
    public enum AudioEffectSelection
    {
        None,
        Default,
        ReverbDungeon,
        ReverbForest,
        ReverbCave,
        Underwater
    }
    /// <summary>
    /// Defaults to false, which turns off OnApplicationFocus until something sets it.
    /// </summary>
    public bool EnableAutoFocusAudioFade { get; set; }
    /// <summary>
    /// Last snapshot applied, used to skip a transition to the snapshot already active.
    /// </summary>
    AudioMixerSnapshot CurrentAudioMixerSnapshot { get; set; }

    private void OnEnable()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        // Muting on every enable means the master stays silent until a fade-in raises it.
        audioMixerMaster.SetFloat(masterGroupName, defaultMuteMasterAudioMixerValue);
        nightmareMixerMaster.SetFloat(masterGroupName, defaultMuteMasterAudioMixerValue);
    }

    void Start()
    {
        SetAudioFirstLaunch();
    }

    /// <summary>
    /// Waits until SerializationManager exists and reports completion, then applies the stored
    /// effect.
    /// </summary>
    IEnumerator WaitForReload()
    {
        while (SerializationManager.Instance == null)
            yield return null;

        while (!SerializationManager.IsSerializationComplete)
            yield return null;

        SetAudioEffect(audioEffectSelection);
    }
    private void OnApplicationFocus(bool hasFocus)
    {
        // With the flag off, focus changes leave volumes untouched.
        if (!EnableAutoFocusAudioFade) return;

        if (hasFocus)
        {
            FadeInAudio(true);

        }
        else
        {
            // Stopping the fade-in first keeps it from raising the volume again after the mute;
            // the master is then muted at once rather than faded.
            if (fadeMasterVolumeCoroutine != null)
                StopCoroutine(fadeMasterVolumeCoroutine);


            audioMixerMaster.SetFloat(masterGroupName, defaultMuteMasterAudioMixerValue);

        }
    }

    /// <summary>
    /// FadeInAudio is responsible for fading in the audio volume of the audio mixer.
    /// It begins by checking if the game object is active before proceeding.
    /// The method utilizes a coroutine to gradually increase the audio volume over time.
    /// It calculates the current audio volume, converting it to a logarithmic scale,
    /// and waits until the maximum volume is achieved.
    /// Audio debug messages are logged to track the volume changes if enabled.
    /// </summary>
    public void FadeInAudio(bool isFromFocus, string groupName = masterGroupName)
    {
        // StartCoroutine fails on an inactive object, so the call does nothing in that case.
        if (!gameObject.activeSelf)
            return;

        if (fadeMasterVolumeCoroutine != null)
            StopCoroutine(fadeMasterVolumeCoroutine);

        // The target comes from the saved master volume whichever parameter groupName names, and
        // always on the master mixer.
        fadeMasterVolumeCoroutine = FadeInAudioMixer(isFromFocus, groupName, audioMixerMaster, SettingsManager.CurrentPlayerGlobalSettings.masterVolume);
        StartCoroutine(fadeMasterVolumeCoroutine);
    }

    public void FadeInSFX(string groupName = masterVolumeInGameAudio)
    {
        if (!gameObject.activeSelf)
            return;

        if (fadeSfxVolumeCoroutine != null)
            StopCoroutine(fadeSfxVolumeCoroutine);

        // Same master volume target, at the faster VFX speed; passing false makes the delay use
        // scaled time.
        fadeSfxVolumeCoroutine = FadeInAudioMixer(false, groupName, audioMixerMaster, SettingsManager.CurrentPlayerGlobalSettings.masterVolume, audioSpeedCoefForVFX);
        StartCoroutine(fadeSfxVolumeCoroutine);
    }

    private IEnumerator FadeInAudioMixer(bool isFromFocus, string groupName, AudioMixer audioMixer, float currentVolume, float fadeInSpeed = -1.0f)
    {
        // Holds until the level reports ready or a main menu instance exists, whichever comes
        // first.
        while (!LevelManager.Instance.IsLevelReady && UIMainMenu.Instance == null)
            yield return null;

        if (isFromFocus)
            yield return new WaitForSecondsRealtime(delayResumeAudioFocus);
        else
            yield return new WaitForSeconds(delayResumeAudioFocus);

        // -1 marks that no speed was passed, so the general speed is used.
        if (fadeInSpeed == -1.0f)
            fadeInSpeed = audioSpeedCoef;

        // Starting from the current value means a fade-in after a partial fade-out continues from
        // where it stopped.
        audioMixer.GetFloat(groupName, out float currentDB);
        // E.g. a master volume of 0.8 gives log10(0.8) * 20 ≈ -1.9 dB as the target.
        float maxVolume = Mathf.Log10(currentVolume) * audioCoefDB;

        if (DebugPrintManager.Instance != null && DebugPrintManager.Instance.enableAudioDebug)
            Utils.DebugCustomDisplay(true, null, DebugCode.Audio, "BEFORE FadeInVolume - Set audio volume : " + maxVolume.ToString() + "Current Volume for " + groupName + ": " + currentDB.ToString(), DebugCode.Informative, "", DebugCode.Informative, ""
                            , DebugCode.Informative, "");

        // If the current value is already at or above the target, the loop is skipped and the line
        // after it lowers the value straight to the target.
        while (currentDB < maxVolume)
        {
            currentDB += Time.fixedUnscaledDeltaTime * fadeInSpeed;
            audioMixer.SetFloat(groupName, currentDB);
            yield return null;
        }

        // The last step overshoots the target, so it is set exactly.
        audioMixer.SetFloat(groupName, maxVolume);

        if (DebugPrintManager.Instance != null && DebugPrintManager.Instance.enableAudioDebug)
        {
            audioMixer.GetFloat(groupName, out currentDB);
            Utils.DebugCustomDisplay(true, null, DebugCode.Audio, "AFTER FadeInVolume - Set audio volume : " + maxVolume.ToString() + "Current Volume For " + groupName + ": " + currentDB.ToString(), DebugCode.Informative, "", DebugCode.Informative, ""
                            , DebugCode.Informative, "");
        }
    }

    public void FadeOutAudio(string groupName = masterGroupName)
    {
        if (!gameObject.activeSelf)
            return;

        if (fadeMasterVolumeCoroutine != null)
            StopCoroutine(fadeMasterVolumeCoroutine);

        // Unlike the fade-in, there is no wait for the level or delay; the fade starts on the next
        // frame step.
        fadeMasterVolumeCoroutine = FadeOutAudioMixer(groupName, audioMixerMaster, defaultMuteMasterAudioMixerValue);

        StartCoroutine(fadeMasterVolumeCoroutine);
    }

    public void FadeOutSFX(string groupName = masterVolumeInGameAudio)
    {
        if (!gameObject.activeSelf)
            return;

        if (fadeSfxVolumeCoroutine != null)
            StopCoroutine(fadeSfxVolumeCoroutine);

        fadeSfxVolumeCoroutine = FadeOutAudioMixer(groupName, audioMixerMaster, defaultMuteMasterAudioMixerValue, audioSpeedCoefForVFX);
        StartCoroutine(fadeSfxVolumeCoroutine);
    }

    private IEnumerator FadeOutAudioMixer(string groupName, AudioMixer audioMixer, float defaultMuteValue, float fadeOutSpeed = -1.0f)
    {
        if (fadeOutSpeed == -1.0f)
            fadeOutSpeed = audioSpeedCoef;

        audioMixer.GetFloat(groupName, out float currentDB);

        if (DebugPrintManager.Instance != null && DebugPrintManager.Instance.enableAudioDebug)
            Utils.DebugCustomDisplay(true, null, DebugCode.Audio, "BEFORE FadeOutVolume - Set audio volume : " + defaultMuteValue.ToString() + " Current Volume For " + groupName + ": " + currentDB.ToString(), DebugCode.Informative, "", DebugCode.Informative, ""
                            , DebugCode.Informative, "");

        // Steps down until at or below the mute value, then the value is set exactly to it.
        while (currentDB > defaultMuteValue)
        {
            currentDB -= Time.fixedUnscaledDeltaTime * fadeOutSpeed;
            audioMixer.SetFloat(groupName, currentDB);
            yield return null;
        }

        audioMixer.SetFloat(groupName, defaultMuteValue);

        if (DebugPrintManager.Instance != null && DebugPrintManager.Instance.enableAudioDebug)
        {
            audioMixer.GetFloat(groupName, out currentDB);
            Utils.DebugCustomDisplay(true, null, DebugCode.Audio, "AFTER FadeOutVolume - Set audio volume : " + defaultMuteValue.ToString() + " Current Volume For " + groupName + ": " + currentDB.ToString(), DebugCode.Informative, "", DebugCode.Informative, ""
                            , DebugCode.Informative, "");
        }
    }

    /// <summary>
    /// SetAudioEffect is a method that sets the audio effect for the audio manager.
    /// It checks the provided snapshot name and transitions the audio to the corresponding effect.
    /// The method also updates the current audio mixer snapshot and applies the transition.
    /// </summary>
    public void SetAudioEffect(AudioEffectSelection audioEffect)
    {
        // Stored before the early return so the chosen effect is kept even when the snapshot is
        // unchanged.
        audioEffectSelection = audioEffect;

        // FindSnapshot returns null when no snapshot has this name; the null is then stored and no
        // transition happens.
        AudioMixerSnapshot currentAudioEffect = audioMixerMaster.FindSnapshot(audioEffect.ToString());

        if (CurrentAudioMixerSnapshot == currentAudioEffect)
            return;

        CurrentAudioMixerSnapshot = currentAudioEffect;

        if (currentAudioEffect != null)
            currentAudioEffect.TransitionTo(transitionSnapshotSpeed);
    }

    // Update Audio Volume in real time - For Slider in pause menu - Called on onValueChange by default
    public void UpdateAudioRealTime(bool isAmbiant, bool isUI, bool isMusic, float vol)
    {
        // E.g. a slider at 0.5 gives about -6 dB and 1 gives 0 dB.
        float currentVolumeInDB = Mathf.Log10(vol) * audioCoefDB;

        // Flags are checked in order and the first true one wins; if none is set, the value goes
        // to the master parameter on both the master and nightmare mixers.
        if (isAmbiant)
        {
            audioMixerMaster.SetFloat(ambianceGroupName, currentVolumeInDB);
            if (DebugPrintManager.Instance.enableAudioDebug)
                Utils.DebugCustomDisplay(true, null, DebugCode.Audio, "SLIDER UPDATE: set AMBIANCE audio volume db: " + currentVolumeInDB.ToString() + " Slider Volume: " + vol.ToString(), DebugCode.Informative, "", DebugCode.Informative, ""                           , DebugCode.Informative, "");
        }

        else if (isUI)
        {
            audioMixerMaster.SetFloat(UIGroupName, currentVolumeInDB);
            if (DebugPrintManager.Instance.enableAudioDebug)
                Utils.DebugCustomDisplay(true, null, DebugCode.Audio, "SLIDER UPDATE: set UI audio volume db: " + currentVolumeInDB.ToString() + " Slider Volume: " + vol.ToString(), DebugCode.Informative, "", DebugCode.Informative, ""
                             , DebugCode.Informative, "");
        }

        else if (isMusic)
        {
            // The music mixer exposes its level under the same parameter name as the master mixer.
            musicMixerMaster.SetFloat(masterGroupName, currentVolumeInDB);
            if (DebugPrintManager.Instance.enableAudioDebug)
                Utils.DebugCustomDisplay(true, null, DebugCode.Audio, "SLIDER UPDATE: set Music volume db: " + currentVolumeInDB.ToString() + " Slider Volume: " + vol.ToString(), DebugCode.Informative, "", DebugCode.Informative, ""
                                , DebugCode.Informative, "");
        }

        else
        {
            audioMixerMaster.SetFloat(masterGroupName, currentVolumeInDB);
            nightmareMixerMaster.SetFloat(masterGroupName, currentVolumeInDB);

            if (DebugPrintManager.Instance.enableAudioDebug)
                Utils.DebugCustomDisplay(true, null, DebugCode.Audio, "SLIDER UPDATE: set MASTER audio volume db: " + currentVolumeInDB.ToString() + " Slider Volume: " + vol.ToString(), DebugCode.Informative, "", DebugCode.Informative, ""
                                , DebugCode.Informative, "");
        }
    }

    // Set audio Value while mixer is muted - Cause it take a few frame to load (MIXER VALUE)
    private void SetAudioFirstLaunch()
    {
        // Master stays at the mute value here while the other levels come from saved settings, so
        // only a fade-in makes the game audible.
        audioMixerMaster.SetFloat(masterGroupName, defaultMuteMasterAudioMixerValue);
        audioMixerMaster.SetFloat(ambianceGroupName, Mathf.Log10(SettingsManager.CurrentPlayerGlobalSettings.ambianceVolume) * audioCoefDB);
        audioMixerMaster.SetFloat(UIGroupName, Mathf.Log10(SettingsManager.CurrentPlayerGlobalSettings.uIVolume) * audioCoefDB);
        musicMixerMaster.SetFloat(masterGroupName, Mathf.Log10(SettingsManager.CurrentPlayerGlobalSettings.musicVolume) * audioCoefDB);
    }
}
