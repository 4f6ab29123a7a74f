/*
 * Plays clips picked at random from two lists on the object's audio sources, each after a random
 * delay, and repeats for as long as the component runs. Setup in EnableAudioSetup finds the audio
 * sources and stores the largest maxDistance among them. It runs in Start, or in OnEnable when
 * shouldRestartOnEnable is set. Playback begins in StartAudio, called directly or from
 * SyncAudioWithAceManager after the AudioManager delay; that sync runs on enable when restart is
 * set, and when the acoustics updater reports a level change in this object's scene. Each
 * StartRandomAudio coroutine picks a clip, applies one gating check, plays the clip, waits for it
 * to end and then starts itself again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static Creatures;
using UnityEngine;
using Random = UnityEngine.Random;

public class AudioRandom : MonoBehaviour
{
    [Tooltip("Disable the Audio Manager Ambiance in the Main Menu")]
    public bool shutDownAudioAmbianceManagerInMainMenu;

    [Tooltip(
        "If TRUE, The audio will be prioritized through the CreatureAudioManager which allow the closest creature (of each type) to play the footstep sounds")]
    public bool isAudioPrioritizedOnCreature;

    [Tooltip("The distance from the player to the audio source to play the audio, if TRUE")]
    [ConditionalHide("isAudioPrioritizedOnCreature", true, true)]
    public bool isAudioPrioritized;

    [ConditionalHide("isAudioPrioritizedOnCreature", true, true)]
    [Tooltip("if TRUE, the sound will only play if both Objects are in the same Container.")]
    public bool isAudioPlayingWithinSameContainerOnly;

    [Tooltip(
        "Idle List should be used by default")]
    public List<AudioClip> idlesList = new();

    public List<AudioClip> randomsList = new();
    public float minTimeDelay = 5.0f;
    public float maxTimeDelay = 15.0f;

    [SerializeField]
    [Tooltip(
        "If TRUE, when the script is enabled, we restart the random play on the audio source.\nWe don't need to enable it on the creatures, as the Acoustics Manager will trigger it each time we enter a new area.")]
    private bool shouldRestartOnEnable;

    [SerializeField]
    [Tooltip(
        "If the array is empty, the script will search for audio sources on the gameobject + children")]
    private AudioSource[] AudioSource;

    /// <summary>
    /// Largest maxDistance among the found sources, set in EnableAudioSetup and used as the range
    /// for the creature-priority and player-distance checks.
    /// </summary>
    private float maxDistancePlayAudioClip;

    private CreatureType MyCreatureType { get; set; }
    private Transform MyCreatureTr { get; set; }
    private Transform MyTransform { get; set; }
    /// <summary>
    /// When true, the delayed sync coroutine skips StartAudio; a direct StartAudio call ignores
    /// this flag.
    /// </summary>
    public bool IsCreatureHiddenOnStart { get; set; }

    private void OnEnable()
    {
        // Removing the handler before adding it keeps a single subscription even if the handler is
        // already attached.
        AcousticsAceFilesUpdater.AcousticsAceFileChanged -= AcousticsAceFileChanged;
        AcousticsAceFilesUpdater.AcousticsAceFileChanged += AcousticsAceFileChanged;

        if (shouldRestartOnEnable)
        {
            EnableAudioSetup();
            // Playback is not started here but by the delayed sync.
            StartCoroutine(SyncAudioWithAceManager());
        }
    }

    private void OnDisable()
    {
        AcousticsAceFilesUpdater.AcousticsAceFileChanged -= AcousticsAceFileChanged;
        // Stops every coroutine on this component, including the self-restarting play loops and
        // any pending sync.
        StopAllRunningCoroutines();
    }

    private void Start()
    {
        // When restart on enable is set, setup has already run in OnEnable, which Unity calls
        // before Start.
        if (!shouldRestartOnEnable)
        {
            EnableAudioSetup();
        }

        // Creature type and transform are only filled here; without a CreatureComponents parent
        // MyCreatureTr stays null and the end-of-clip reset in StartRandomAudio is skipped.
        if (isAudioPrioritizedOnCreature)
        {
            CreatureComponents foundCreatureComponent = GetComponentInParent<CreatureComponents>();
            if (foundCreatureComponent)
            {
                MyCreatureType = foundCreatureComponent.creatureAbility.MyCreatureType;
                MyCreatureTr = foundCreatureComponent.behaviorTree.transform;
            }
            else
            {
                Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error,
                    "There is no CreatureComponents attached to the Creature Prefab!");
            }
        }
    }

    /// <summary>
    /// Returns true when at least one source is available; the serialized array is filled from this
    /// object and its children only when it was left empty, and a found array is kept for later
    /// calls.
    /// </summary>
    private bool GetAllAudioSources()
    {
        if (AudioSource.Length < 1)
        {
            AudioSource = GetComponentsInChildren<AudioSource>();
        }

        if (AudioSource == null || AudioSource.Length < 1)
        {
            return false;
        }
        else
        {
            return AudioSource.Length > 0;
        }
    }

    private void EnableAudioSetup()
    {
        if (AudioLevelAmbianceManager.Instance != null && shutDownAudioAmbianceManagerInMainMenu)
        {
            AudioLevelAmbianceManager.Instance.DisableAmbiance();
        }

        MyTransform = transform;

        if (!GetAllAudioSources())
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error,
                "No AudioSource found on the creature? gameObject.name: " + gameObject.name +
                " gameObject.transform.parent.name: " + gameObject.transform.parent.name);
            return;
        }

        // With both lists empty, setup returns before maxDistancePlayAudioClip is computed, so it
        // stays at zero.
        if (randomsList.Count < 1 && idlesList.Count < 1)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Audio,
                "No sound assigned to the audio random script!");
            return;
        }

        // Counts the non-empty lists: with both filled this gives 2, so a single source logs the
        // error below, and StartAudio then plays only the idle list on it.
        int nbOfNonEmptyClipLists = randomsList.Count > 0 ? 1 : 0;
        nbOfNonEmptyClipLists += idlesList.Count > 0 ? 1 : 0;

        if (AudioSource.Length < nbOfNonEmptyClipLists)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error,
                "AudioSources are < from the available lists of random audios.");
        }

        // Max over the array, which is non-empty here because GetAllAudioSources returned true.
        maxDistancePlayAudioClip = AudioSource.Max(audioSource => audioSource.maxDistance);
    }

    /// <summary>
    /// Only level-change notifications for the scene this object belongs to restart the audio.
    /// </summary>
    private void AcousticsAceFileChanged(bool levelHasChanged, string levelName)
    {
        if (levelHasChanged)
        {
            if (gameObject.scene.name == levelName)
            {
                StartCoroutine(SyncAudioWithAceManager());
            }
        }
    }

    private IEnumerator SyncAudioWithAceManager()
    {
        yield return new WaitForSeconds(AudioManager.instance.delaySyncAceAcousticsForAudioSource);

        if (!IsCreatureHiddenOnStart)
        {
            StartAudio();
        }
    }

    /// <summary>
    /// Assigns lists to sources. With one source, idles play if there are any, otherwise randoms.
    /// With two or more, idles go to the first source and randoms to the second, and any further
    /// sources stay unused.
    /// </summary>
    public void StartAudio()
    {
        if (!GetAllAudioSources())
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error,
                "No AudioSource found on the creature? gameObject.name: " + gameObject.name +
                " gameObject.transform.parent.name: " + gameObject.transform.parent.name);
            return;
        }

        // Clearing the running loops first stops a repeated call from stacking a second loop on
        // the same source.
        StopAllRunningCoroutines();

        // StartCoroutine cannot run on an inactive or disabled component, so the method returns
        // here.
        if (!isActiveAndEnabled)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.HighWarning,
                "The script is not enabled! " + name);
            return;
        }

        if (AudioSource.Length == 1)
        {
            StartCoroutine(StartRandomAudio(idlesList.Count > 0 ? idlesList : randomsList, AudioSource[0]));
        }
        else if (AudioSource.Length > 1)
        {
            if (idlesList.Count > 0)
            {
                StartCoroutine(StartRandomAudio(idlesList, AudioSource[0]));
            }

            if (randomsList.Count > 0)
            {
                StartCoroutine(StartRandomAudio(randomsList, AudioSource[1]));
            }
        }
    }

    /// <summary>
    /// One playback loop for one list on one source; it never ends by itself and stops only when
    /// this component's coroutines are stopped.
    /// </summary>
    private IEnumerator StartRandomAudio(List<AudioClip> audioClips, AudioSource audioSource)
    {
        // The float overload of Random.Range includes both ends, so with the defaults the wait
        // falls between 5 and 15 seconds.
        float delay = Random.Range(minTimeDelay, maxTimeDelay);

        // Random Delay playing 
        yield return new WaitForSeconds(delay);

        // DEBUG INSTANCE
        if (audioSource.clip != null && DebugPrintManager.Instance.enableAudioDebug)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Audio,
                $"Audio clip is playing now : {delay.ToString()} {audioSource.clip.name}");
        }

        if (audioSource != null)
        {
            // The integer overload of Random.Range excludes the upper bound, so the index runs
            // from 0 to Count - 1.
            audioSource.clip = audioClips[Random.Range(0, audioClips.Count)];

            bool canPlayAudio = true;

            // Check if we should prioritized the sound of the creature. If OK, set the playing audio on the creature type component, then play the audio random
            if (isAudioPrioritizedOnCreature)
            {
                // The creature manager decides whether this creature may play now; it receives the
                // clip name and the range found during setup.
                if (!CreatureAudioManager.Instance.CanPlayCreatureSound(MyCreatureType, MyCreatureTr,
                        audioSource.clip.ToString(),
                        maxDistancePlayAudioClip, true))
                {
                    canPlayAudio = false;
                }
            }
            else if (isAudioPrioritized && MyTransform != null)
            {
                // For example, sources with maxDistance 10 and 25 give a range of 25 for this
                // check.
                canPlayAudio = Utils.IsPlayerCloseToDistance(MyTransform.position, maxDistancePlayAudioClip);
            }
            else if (isAudioPlayingWithinSameContainerOnly && MyTransform != null)
            {
                canPlayAudio = ScenesManager.Instance.ReturnIfSameContainerThanPlayer(MyTransform.position);
            }

            if (canPlayAudio)
            {
                audioSource.Play();
            }
        }

        // Wait until the audio is finished playing to play another sounds
        while (audioSource.isPlaying)
        {
            yield return null;
        }

        // Set the creature's playing sound bool in the audio creature manager component to false
        if (MyCreatureTr != null)
        {
            CreatureAudioManager.Instance.SetAudioClipPlayingSound(MyCreatureType, MyCreatureTr, false);
        }

        // Play a new clip after we have reset the audio source's playing audio
        StartCoroutine(StartRandomAudio(audioClips, audioSource));
        yield return null;
    }

    public void StopAllRunningCoroutines()
    {
        StopAllCoroutines();
    }
}
