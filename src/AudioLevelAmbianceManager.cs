/*
 * Plays a set of ambient clips on a pool of audio sources parented to a character object, so the
 * sound moves with it, and fades their volume in each frame. When an ambiance is already active, a
 * new request fades the old set out, waits, then fades the new set in. Alongside this, one extra
 * source plays a random clip from a second list after a random delay, at a tile-backed spot near
 * the player's last known position, and then reschedules itself. EnableAmbiance and
 * DisableAmbiance both begin by stopping every coroutine on this component, which cancels fades
 * and the random-clip chain. Losing application focus mutes every source and regaining it unmutes
 * them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static LevelManager;
using static Utils;

/// <summary>
/// AudioLevelAmbianceManager manages the ambient audio in levels, using physical audio sources linked to a character prefab.
/// Ambient sounds are played for a specified duration, influencing the player experience.
/// The manager requires audio clips to function properly and cannot operate without them.
/// </summary>
public class AudioLevelAmbianceManager : MonoBehaviour
{
    /// <summary>
    /// Set in OnEnable only while empty; a later instance leaves it unchanged.
    /// </summary>
    public static AudioLevelAmbianceManager Instance { get; set; }
    public AllLevels CurrentLevelAmbianceSetup { get; set; } // Value to check the new ambiance setup when setting up a new level
    public string CurrentPlayingGUID { get; set; } = string.Empty;

    /// <summary>
    /// Fade rate in volume units per second, used for both fading in and fading out; at 0.35,
    /// rising from 0 to 0.6 takes about 0.6 / 0.35 ≈ 1.7 seconds.
    /// </summary>
    [Range(0f, 1f)]
    [SerializeField] private float increaseAudioVolumeSpeed = 0.35f;
    /// <summary>
    /// Only waited on in the crossfade branch of StartAmbiance, between the fade-out ending and the
    /// fade-in starting.
    /// </summary>
    [Tooltip("This is the delay between two audio setups. When transitionning from the 1st one to the second one.")]
    [SerializeField] private float pauseBetweenTransition = 2.0f;
    [Range(0f, 1f)]
    [SerializeField] private float maxVolumeAmbiance = 0.6f;
    [Tooltip("The character prefab we use to attach our audio sources for ambiant sound (so the sound follow the player)")]
    [SerializeField] private GameObject characterPrefab;
    /// <summary>
    /// Single source for the random clips; it is moved to a new position before each one plays.
    /// </summary>
    [SerializeField] private AudioSource audioRandomAudioSource;
    /// <summary>
    /// Element 0 is the clone template when more sources are needed, and its volume drives the end
    /// of both fade loops.
    /// </summary>
    [SerializeField] private List<AudioSource> ambianceAudioSource = new List<AudioSource>();
    /// <summary>
    /// Offsets from the player's last known position in world units; Vector3.forward * 3 -
    /// Vector3.left * 3 works out to 3 forward and 3 to the right. ReturnPositionForClip keeps an
    /// offset only if a tile exists there.
    /// </summary>
    private List<Vector3> randomPositionsForClips = new List<Vector3>
    {
        Vector3.forward * 3.0f,
        Vector3.forward * 3.0f + Vector3.left * 3.0f,
        Vector3.forward * 3.0f - Vector3.left * 3.0f,
        Vector3.forward * 6.0f,
        Vector3.forward * 6.0f + Vector3.left * 3.0f,
        Vector3.forward * 6.0f - Vector3.left * 3.0f,
        Vector3.back * 3.0f,
        Vector3.back * 3.0f + Vector3.left * 3.0f,
        Vector3.back * 3.0f - Vector3.left * 3.0f,
        Vector3.back * 6.0f,
        Vector3.back * 6.0f + Vector3.left * 3.0f,
        Vector3.back * 6.0f - Vector3.left * 3.0f,
        Vector3.right * 3.0f,
        Vector3.right * 3.0f,
        Vector3.right * 6.0f + Vector3.forward * 3.0f,
        Vector3.right * 6.0f + Vector3.back * 3.0f,
        Vector3.left * 3.0f,
        Vector3.left * 3.0f,
        Vector3.left * 6.0f + Vector3.forward * 3.0f,
        Vector3.left * 6.0f + Vector3.back * 3.0f
    };
    /// <summary>
    /// Lifts random clip positions 1.5 units above the tile position.
    /// </summary>
    private Vector3 offsetClipY = Vector3.up * 1.5f;
    /// <summary>
    /// Bounds for the float Random.Range that sets the wait before each random clip; written by
    /// EnableAmbiance before StartRandomAudio reads them.
    /// </summary>
    public float MinTimeDelay { get; set; }
    public float MaxTimeDelay { get; set; }
    /// <summary>
    /// True selects the crossfade path in StartAmbiance; DisableAmbiance resets it so the next
    /// enable fades straight in.
    /// </summary>
    public bool IsAmbiancePlaying { get; set; } // Checker for multiple ambiance at the same time to crossfade correctly
    private IEnumerator muteAudioCoroutine;

    private void OnEnable()
    {
        if (Instance == null)
            Instance = this;
    }
    private void Awake()
    {
        // Attach our audio listeners to the character prefab
        if (characterPrefab)
        {
            // SetParent with worldPositionStays false keeps each source's local offset, now
            // measured from the character.
            for (int i = 0; i < ambianceAudioSource.Count; i++)
            {
                ambianceAudioSource[i].transform.SetParent(characterPrefab.transform, false);
            }
        }
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            // The unmute runs in the coroutine's first step, inside StartCoroutine, so sources are
            // audible again at once.
            muteAudioCoroutine = WaitForLevelReady();
            StartCoroutine(muteAudioCoroutine);
        }
        else
        {
            if (muteAudioCoroutine != null)
                StopCoroutine(muteAudioCoroutine);

            // Mutes rather than stops, so clips keep their playback state and resume audible when
            // focus returns.
            for (int i = 0; i < ambianceAudioSource.Count; i++)
            {
                ambianceAudioSource[i].mute = true;
            }
            audioRandomAudioSource.mute = true;   // true to mute
        }
    }

    /// <summary>
    /// Unmutes every ambiance source and the random source, then ends after one frame.
    /// </summary>
    IEnumerator WaitForLevelReady()
    {
        for (int i = 0; i < ambianceAudioSource.Count; i++)
        {
            ambianceAudioSource[i].mute = false;
        }
        audioRandomAudioSource.mute = false;
        yield return null;
    }

    /// <summary>
    /// Clears clips and disables sources at volume 0 after stopping the fades and the random chain.
    /// </summary>
    public void DisableAmbiance()
    {
        StopAllRunningCoroutines();
        SetAmbianceSourceList(false, 0f);
        IsAmbiancePlaying = false;
    }

    public void EnableAmbiance(List<AudioClip> ambianceClips, List<AudioClip> randomClips, float minTime, float maxTime)
    {
        // Stopping first cancels any fade in progress and the previous random-clip chain before
        // the new delay bounds take effect.
        StopAllRunningCoroutines();
        MinTimeDelay = minTime;
        MaxTimeDelay = maxTime;
        StartCoroutine(StartAmbiance(ambianceClips, randomClips));
    }

    private void SetAmbianceSourceList(bool isEnabled, float volume)
    {
        for (int i = 0; i < ambianceAudioSource.Count; i++)
        {
            ambianceAudioSource[i].enabled = isEnabled;
            ambianceAudioSource[i].volume = volume;

            // Only the disabling path clears clips; enabling keeps whatever clip each source holds
            // until IncreaseAmbianceVolume assigns new ones.
            if (!isEnabled)
            {
                ambianceAudioSource[i].clip = null; // Set clip to null to stop the audio source to consume performances
            }
        }
    }

    private IEnumerator StartAmbiance(List<AudioClip> ambianceClips, List<AudioClip> randomClips)
    {
        if (!IsAmbiancePlaying)
        {
            StartCoroutine(IncreaseAmbianceVolume(ambianceClips));
            StartCoroutine(StartRandomAudio(randomClips));
            IsAmbiancePlaying = true;
        }
        else  // Cross Fade between ambiant sounds so the player does not feel its on or off but smoothly changing
        {
            // DecreaseAmbianceVolume must finish before the pause, and it disables the sources, so
            // the fade-in restarts from volume 0.
            yield return StartCoroutine(DecreaseAmbianceVolume());
            yield return new WaitForSeconds(pauseBetweenTransition);
            StartCoroutine(IncreaseAmbianceVolume(ambianceClips));
            StartCoroutine(StartRandomAudio(randomClips));
        }
        yield return null;
    }

    private IEnumerator IncreaseAmbianceVolume(List<AudioClip> ambianceClips)
    {
        // Instantiate audio source to be able to play multiple clips at the same time
        int missingSources = ambianceClips.Count - ambianceAudioSource.Count;
        // When there are more clips than sources, source 0 is cloned and parented under it; e.g. 3
        // clips and 1 source gives 2 clones. With fewer clips the count is negative and nothing is
        // added.
        for (int i = 0; i < missingSources; i++)
        {
            var AudioSouceInstance = Instantiate(ambianceAudioSource[0]);
            AudioSouceInstance.transform.SetParent(ambianceAudioSource[0].transform);
            ambianceAudioSource.Add(AudioSouceInstance.GetComponentInChildren<AudioSource>());
        }

        // Every source, including any without a new clip, is enabled at volume 0 so all fades
        // start from silence.
        SetAmbianceSourceList(true, 0f);  // Init the mix audio sources avail

        for (int i = 0; i < ambianceClips.Count; i++)
        {
            ambianceAudioSource[i].clip = ambianceClips[i];
            ambianceAudioSource[i].Play();
        }

        // Source 0 stands in for all sources since they rise at the same rate; the loop ends on
        // the frame its volume passes maxVolumeAmbiance.
        while (ambianceAudioSource[0].volume <= maxVolumeAmbiance)
        {
            for (int i = 0; i < ambianceAudioSource.Count; i++)
            {
                ambianceAudioSource[i].volume += Time.deltaTime * increaseAudioVolumeSpeed;
            }
            yield return null;
        }

        // The last frame's step overshoots the maximum, so every source is set exactly to it.
        for (int i = 0; i < ambianceAudioSource.Count; i++)
        {
            ambianceAudioSource[i].volume = maxVolumeAmbiance;
        }
        yield return null;
    }

    private IEnumerator DecreaseAmbianceVolume()
    {
        // Fades all sources until source 0 drops below 0.1, then the list call sets volume to 0,
        // disables the sources and clears their clips.
        while (ambianceAudioSource[0].volume >= 0.1f)
        {
            for (int i = 0; i < ambianceAudioSource.Count; i++)
            {
                ambianceAudioSource[i].volume -= Time.deltaTime * increaseAudioVolumeSpeed;
            }
            yield return null;
        }
        SetAmbianceSourceList(false, 0f);
        yield return null;
    }

    private IEnumerator StartRandomAudio(List<AudioClip> audioClips)
    {
        // An empty list logs a warning and ends the random chain without touching the source.
        if (audioClips.Count < 1)
        {
            Utils.DebugCustomDisplay(true, this.gameObject, DebugCode.LowWarning, "No Audio Clips available. Stopping Random Audio Ambiance.", DebugCode.Informative, "", DebugCode.Informative, ""
                             , DebugCode.Informative, "");
            yield break;
        }
        float randomTime = UnityEngine.Random.Range(MinTimeDelay, MaxTimeDelay);
        yield return new WaitForSeconds(randomTime);
        // The integer Random.Range excludes its upper bound, so any index from 0 to Count - 1 can
        // be picked.
        AudioClip randomAudioClip = audioClips[UnityEngine.Random.Range(0, audioClips.Count)];
        audioRandomAudioSource.transform.position = ReturnPositionForClip();
        audioRandomAudioSource.clip = randomAudioClip;
        audioRandomAudioSource.Play();

        // The next delay starts only once the current clip has finished.
        while (audioRandomAudioSource.isPlaying)
        {
            yield return null;
        }

        // A fresh coroutine continues the chain, which goes on until StopAllCoroutines ends it.
        StartCoroutine(StartRandomAudio(audioClips));

        yield return null;
    }

    private Vector3 ReturnPositionForClip()
    {
        List<Vector3> avaiblePos = new List<Vector3>();

        for (int i = 0; i < randomPositionsForClips.Count; i++)
        {
            // E.g. player at (10, 0, 5) with offset forward * 3 checks (10, 0, 8) and, if a tile
            // exists, stores (10, 1.5, 8).
            if (TileManager.instance.ReturnIfTileExists(PlayerPositionManager.Instance.MyPlayer.PlayerLastKnownPosition + randomPositionsForClips[i]))
            {
                avaiblePos.Add(PlayerPositionManager.Instance.MyPlayer.PlayerLastKnownPosition + randomPositionsForClips[i] + offsetClipY); // Up Audio clips so they are not on the ground 3d real position
            }
        }

        // The list is created above, so an empty list is the case this branch handles: it logs and
        // falls back to the raised player position.
        if (avaiblePos == null || avaiblePos.Count < 1)
        {
            Utils.DebugCustomDisplay(true, null, DebugCode.Audio, "No Audio position availables!", DebugCode.Informative, "", DebugCode.Informative, ""
                             , DebugCode.Informative, "");
            return PlayerPositionManager.Instance.MyPlayer.PlayerLastKnownPosition + offsetClipY; // Up Audio clips so they are not on the ground 3d real position
        }

        return avaiblePos[UnityEngine.Random.Range(0, avaiblePos.Count)];
    }

    /// <summary>
    /// Stops every coroutine this component started, including fades and the random-clip chain.
    /// </summary>
    private void StopAllRunningCoroutines()
    {
        StopAllCoroutines();
    }
}
