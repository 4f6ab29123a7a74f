/*
 * Starts, replaces or stops the level ambiance held by AudioLevelAmbianceManager when the player
 * enters this object's trigger volume. Which zone owns the ambiance is tracked by comparing this
 * object's GUID with the manager's CurrentPlayingGUID. Entry is detected by OnTriggerEnter, or
 * after a level load by testing whether the player already stands inside the box bounds. In Start,
 * once serialization has completed, a zone whose GUID is stored as the current one resumes its
 * ambiance if nothing is playing. Every start goes through PlayAudio, which waits until the game
 * is unpaused and the level is ready before passing the clips and delays to the manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(GUIDGenerator))]
public class AudioSetAmbiance : MonoBehaviour
{
    [SerializeField]
    [Tooltip("If true, will slowly increase the volume to the maximum and start playing the ambiance effects")]
    private bool isStartingAmbiance = true;

    [SerializeField]
    [Tooltip("If true, will slowly decrease the volume upon entering the trigger")]
    private bool shouldDisableAmbianceSounds;

    [SerializeField]
    [Tooltip("Music type or looping audio for backgorund effect")]
    private List<AudioClip> ambianceClip = new();
    /// <summary>
    /// Level setup this zone represents; entering compares it with the manager's current setup to
    /// decide whether to switch the ambiance.
    /// </summary>
    public LevelManager.AllLevels currentLevelAmbiance;

    [Tooltip("Sounds played randomly while the player is in the level")] [SerializeField]
    private List<AudioClip> audioRandomList = new();

    [SerializeField] private float minTimeDelay = 5f;
    [SerializeField] private float maxTimeDelay = 15f;

    [SerializeField]
    [Tooltip("If TRUE, will change the default ambiance for a new one (useful for Hazard event, etc)")]
    private bool overrideLevelAudioForSpecialEvent;

    [Tooltip(
        "The trigger volume to play the ambiance. We check if the player is already inside when we (re)load a level to force trigger the audio.")]
    [SerializeField]
    private BoxCollider triggerVolume;

    /// <summary>
    /// Supplies the _id that is compared with, and stored as, the manager's CurrentPlayingGUID.
    /// </summary>
    [SerializeField] private GUIDGenerator myID;

    private void OnEnable()
    {
        // Falls back to a BoxCollider on this object when none was assigned.
        if (triggerVolume == null)
        {
            triggerVolume = GetComponent<BoxCollider>();
        }

        LevelManager.LevelIsLoaded -= LevelIsLoaded;
        LevelManager.LevelIsLoaded += LevelIsLoaded;
    }

    private void OnDisable()
    {
        LevelManager.LevelIsLoaded -= LevelIsLoaded;
        StopAllCoroutines();
    }

    /// <summary>
    /// A player already inside the box when a level loads gets no OnTriggerEnter, so containment is
    /// tested against the bounds here instead.
    /// </summary>
    private void LevelIsLoaded()
    {
        if (PlayerMovement.Instance == null || triggerVolume == null || PlayerMovement.Instance.playerTr == null)
        {
            return;
        }

        // bounds is the world-space axis-aligned box, so a rotated collider is tested against its
        // larger enclosing box.
        if (triggerVolume.bounds.Contains(PlayerMovement.Instance.playerTr.position))
        {
            StartCoroutine(ForceStartAudio());
        }
    }

    private IEnumerator ForceStartAudio()
    {
        while (!LevelManager.Instance.IsLevelReady)
        {
            yield return null;
        }

        // Reuses the trigger path with the player's own collider, so the player tag check still
        // applies.
        CheckIfPlayAudio(PlayerMovement.Instance.GetComponent<Collider>());
    }

    /// <summary>
    /// Runs as a coroutine so it can wait frame by frame until the SerializationManager exists and
    /// reports that serialization is complete.
    /// </summary>
    private IEnumerator Start()
    {
        // SERIALIZED
        while (SerializationManager.Instance == null)
        {
            yield return null;
        }

        while (!SerializationManager.IsSerializationComplete)
        {
            yield return null;
        }

        // First  behavior of the audio ambiance when the player comes into the territory.
        if (AudioLevelAmbianceManager.Instance.CurrentPlayingGUID != null &&
            myID._id == AudioLevelAmbianceManager.Instance.CurrentPlayingGUID &&
            !AudioLevelAmbianceManager.Instance.IsAmbiancePlaying)
        {
            StartCoroutine(PlayAudio());
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        CheckIfPlayAudio(other);
    }

    private void CheckIfPlayAudio(Collider other)
    {
        if (other.CompareTag(TagsList.ReturnPlayerTag()))
        {
            // Will disable the audio level ambiance sounds effect, with a slow fade out even if it's not started;
            if (shouldDisableAmbianceSounds)
            {
                AudioLevelAmbianceManager.Instance.DisableAmbiance();
                // With the GUID cleared, no zone matches it in Start, so nothing resumes on a
                // later load.
                AudioLevelAmbianceManager.Instance.CurrentPlayingGUID = string.Empty;
                return;
            }

            if (isStartingAmbiance)
            {
                // A different level setup, or the override flag, claims the ambiance for this zone
                // and restarts it; with the same setup it restarts only if playback stopped, and
                // the GUID is left unchanged.
                if (AudioLevelAmbianceManager.Instance.CurrentLevelAmbianceSetup != currentLevelAmbiance ||
                    overrideLevelAudioForSpecialEvent)
                {
                    AudioLevelAmbianceManager.Instance.CurrentPlayingGUID = myID._id;
                    StartCoroutine(PlayAudio());
                }
                else if (!AudioLevelAmbianceManager.Instance.IsAmbiancePlaying &&
                         AudioLevelAmbianceManager.Instance.CurrentLevelAmbianceSetup == currentLevelAmbiance)
                {
                    StartCoroutine(PlayAudio());
                }
            }
        }
    }

    private IEnumerator PlayAudio()
    {
        while (PauseGame.GameIsPaused || !LevelManager.Instance.IsLevelReady)
        {
            yield return null;
        }

        // Recording the setup before EnableAmbiance lets a later zone of the same level skip
        // restarting while the ambiance plays.
        AudioLevelAmbianceManager.Instance.CurrentLevelAmbianceSetup = currentLevelAmbiance;
        AudioLevelAmbianceManager.Instance.EnableAmbiance(ambianceClip, audioRandomList, minTimeDelay,
            maxTimeDelay);
    }
}
