/*
 * Plays creature sounds from animation events. Events are filtered by death state and by an
 * override string. Clips are spread over several AudioSources so that overlapping sounds do not
 * cut each other off. Start gathers the sources and their largest hearing distance. For ordinary
 * sounds, PlayAudio asks CreatureAudioManager for permission, and WaitForEndClip tells the manager
 * when the clip ends. Death sounds are spawned through PoolManager at the creature's position, and
 * CreatureStopAudioOnDeath is then triggered.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CreatureAudioEvent : MonoBehaviour
{
    /// <summary>
    /// With the override on, only an event whose string equals overridingStringValue plays. With it
    /// off, that exact string is skipped, e.g. "statue" by default.
    /// </summary>
    [Tooltip(
        "If TRUE, the animation clip event will be filtered and only the corresponding string value will be executed from the audio event")][SerializeField]
    private bool shouldOverrideAudioClipAnimationEvent = false;

    [ConditionalHide(nameof(shouldOverrideAudioClipAnimationEvent), true)] [SerializeField]
    private string overridingStringValue = "statue";

    [Tooltip("As creatures could be playing multiple audio clues close to each other, we have multiple Audio Sources available")] [SerializeField]
    public List<AudioSource> AudioSources = new();

    [Tooltip("Clips that are used only for creatures that don't have animation events")] [SerializeField]
    private AudioClip[] customClips;

    [Tooltip("Only used for Creatures that don't have animations")] [SerializeField]
    private AudioSource AudioSource;

    float maxDistancePlayAudioClip;
    private Creatures.CreatureType MyCreatureType { get; set; }
    private Transform MyCreatureTr { get; set; }

    [HideInInspector]
    public bool IsCreatureDead { get; set; }

    private CreatureStopAudioOnDeath CreatureStopAudioOnDeath { get; set; }

    /// <summary>
    /// Throws if AudioSource is unset. It then appends that object's AudioSources and its
    /// children's to the list, so the list is never empty when the maximum is taken.
    /// </summary>
    private IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();

        if (AudioSource == null)
        {
            throw new MissingReferenceException("AudioSource component is missing on the creature");
        }

        AudioSources.AddRange(AudioSource.gameObject.GetComponentsInChildren<AudioSource>());

        // The largest maxDistance among the sources is passed to the audio manager as the hearing
        // range.
        maxDistancePlayAudioClip = AudioSources.Max(audioSource => audioSource.maxDistance);

        if (CreatureStopAudioOnDeath == null)
        {
            CreatureStopAudioOnDeath = transform.parent.GetComponentInChildren<CreatureStopAudioOnDeath>(true);
        }
        else
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "No CreatureStopAudioOnDeath component found!");
        }

        var creatureComponents = GetComponentInParent<CreatureComponents>();
        if (creatureComponents)
        {
            MyCreatureType = creatureComponents.creatureAbility.MyCreatureType;
            MyCreatureTr = creatureComponents.behaviorTree.transform;
        }
        else
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "There is no CreatureComponents attached to the Creature Prefab!");
        }
    }

    /// <summary>
    /// Nothing plays until the acoustics data for this object reports loaded. Once the creature is
    /// dead, only events whose string contains "Death" get through.
    /// </summary>
    public void PlayAudio(AnimationEvent animationEvent)
    {
        if (AcousticsAceFilesUpdater.Instance == null)
        {
            return;
        }

        if (!AcousticsAceFilesUpdater.Instance.IsACEAcousticsLoaded(gameObject))
        {
            return;
        }

        if (IsCreatureDead && !animationEvent.stringParameter.Contains("Death"))
        {
            return;
        }

        // The exact-match override filter applies only to non-death events. Death events are
        // filtered by substring further down.
        if (!animationEvent.stringParameter.Contains("Death"))
        {
            if (shouldOverrideAudioClipAnimationEvent && animationEvent.stringParameter != overridingStringValue)
            {
                return;
            }

            if (!shouldOverrideAudioClipAnimationEvent && animationEvent.stringParameter == overridingStringValue)
            {
                return;
            }
        }


        // The event's clip goes on the first source that is not playing. If every source is busy,
        // clipIndex stays 0 and source 0 keeps its current clip.
        int clipIndex = 0;
        if (animationEvent.objectReferenceParameter != null)
        {
            AudioClip clip = animationEvent.objectReferenceParameter as AudioClip;
            for (int i = 0; i < AudioSources.Count; i++)
            {
                if (!AudioSources[i].isPlaying)
                {
                    AudioSources[i].clip = clip;
                    clipIndex = i;
                    break;
                }
            }
        }
        else if (customClips.Length != 0)
        {
            AudioSource.clip = customClips[Random.Range(0, customClips.Length)];
        }

        if (animationEvent.stringParameter.Contains("Death"))
        {
            if (shouldOverrideAudioClipAnimationEvent && !animationEvent.stringParameter.Contains(overridingStringValue)) return;

            if (!shouldOverrideAudioClipAnimationEvent && animationEvent.stringParameter.Contains(overridingStringValue)) return;

            if (AudioSources[clipIndex].clip != null)
            {
                PoolManager.Instance.PlayClipAtPointSpawn(AudioSources[clipIndex].clip, transform.position,
                    1f, AudioPitchModifier.Instance.ReturnRandomPitchValue(AudioPitchModifier.PitchCategory.Creatures), 1f);
            }

            if (CreatureStopAudioOnDeath != null)
            {
                CreatureStopAudioOnDeath.SetAudioDeath();
            }
        }
        else
        {
            if (AudioSources == null || AudioSources.Count < 1) return;

            if (AudioSources[clipIndex].clip != null)
            {
                // The clip's name and the hearing range are passed so the manager can refuse the
                // sound, in which case nothing plays.
                if (!CreatureAudioManager.Instance.CanPlayCreatureSound(MyCreatureType, MyCreatureTr, AudioSources[clipIndex].clip.ToString(),
                        maxDistancePlayAudioClip)) return;

                PlayAudioClip(clipIndex);
            }
        }
    }

    /// <summary>
    /// A random pitch is applied, and Stop before Play restarts the source from the beginning even
    /// if it was still playing.
    /// </summary>
    private void PlayAudioClip(int clipIndex)
    {
        AudioSources[clipIndex].pitch = AudioPitchModifier.Instance.ReturnRandomPitchValue(AudioPitchModifier.PitchCategory.Creatures);
        AudioSources[clipIndex].Stop();
        AudioSources[clipIndex].Play();
        StartCoroutine(WaitForEndClip(clipIndex));
    }

    /// <summary>
    /// Polls the source once per frame and reports the sound as stopped to the manager when it
    /// finishes.
    /// </summary>
    private IEnumerator WaitForEndClip(int clipIndex)
    {
        while (AudioSources[clipIndex].isPlaying)
        {
            yield return null;
        }

        CreatureAudioManager.Instance.SetAudioClipPlayingSound(MyCreatureType, MyCreatureTr, false);
    }
}
