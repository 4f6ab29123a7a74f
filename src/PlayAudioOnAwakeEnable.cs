/*
 * Plays one-shot clips on Awake, on enable and on a public custom event. Awake and the custom
 * event play through PoolManager; Awake uses this object's position, and the custom event uses the
 * player's position when isPlayingAudioOnCharacter is set. OnEnable plays through UIAudioManager
 * when playAudioFromAudioManager is set, otherwise through a child AudioSource, and otherwise
 * through the pool as a fallback. isAudioEventPlaying blocks a new custom event until the previous
 * clip's length has passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class allows the play of an audio clip on Awake. 
/// It can either be directly played through the AudioManager or it needs an AudioSource attached to play it locally at the position of the object.
/// It doesn't monitor if the AudioSource is already playing an audio clip, so be careful on its later implementation.
/// </summary>
public class PlayAudioOnAwakeEnable : MonoBehaviour
{
    [Tooltip(
        "If true, will directly play the audio clip on the audio manager. Is Forced Spacialized")]
    public bool playAudioFromAudioManager;

    [Tooltip("If true, will directly play the audio clip at the player's postion")]
    [SerializeField]
    [ConditionalHide("playAudioFromAudioManager", true, true)]
    private bool isPlayingAudioOnCharacter;

    [Header("Needs to have an AudioSource attached to the script of any child")]
    public bool playAudioOnEnable;

    public bool playAudioOnAwake = true;

    [SerializeField]
    private AudioClip audioOnAwake;

    [SerializeField]
    private AudioClip audioOnEnable;

    [SerializeField]
    [Tooltip("The Event will only re-play when the duration of the current audio clip is over. If null won't play.")]
    private AudioClip customAudioClipEvent;

    public bool isAudioSpacialized = true;

    [Space(6)]
    [SerializeField]
    [Tooltip("If TRUE, will randomize the pitch")]
    private bool isRandomPitch;

    [ConditionalHide("isRandomPitch", true)]
    [SerializeField]
    private AudioPitchModifier.PitchCategory pitchCategory;

    private bool isAudioEventPlaying;

    private AudioSource MyAudioSource { get; set; }

    public void PlayAudioOnCustomEvent()
    {
        // Calls made while a clip is still running are dropped, not queued.
        if (isAudioEventPlaying)
        {
            return;
        }

        StartCoroutine(PlayAudioOnCustomEventWithDelay());
    }

    IEnumerator PlayAudioOnCustomEventWithDelay()
    {
        if (customAudioClipEvent != null)
        {
            isAudioEventPlaying = true;
            PoolManager.Instance.PlayClipAtPointSpawn(customAudioClipEvent,
                isPlayingAudioOnCharacter ? PlayerMovement.Instance.playerTr.position : transform.position,
                1.0f,
                isRandomPitch
                    ? AudioPitchModifier.Instance.ReturnRandomPitchValue(pitchCategory, true)
                    : 1.0f,
                1.0f, isAudioSpacialized, false);
            // WaitForSeconds uses scaled time, so a 2.5 second clip blocks new events for 2.5
            // seconds of game time.
            yield return new WaitForSeconds(customAudioClipEvent.length);
        }

        // Also reached when no clip is assigned, so the flag never stays set in that case.
        isAudioEventPlaying = false;


        yield return null;
    }

    private void Awake()
    {
        // Awake runs once per instance, so this clip does not replay when the object is enabled
        // again.
        if (!playAudioOnAwake)
        {
            return;
        }

        if (audioOnAwake != null)
        {
            PoolManager.Instance.PlayClipAtPointSpawn(audioOnAwake, transform.position,
                1.0f,
                1.0f, 1.0f, isAudioSpacialized, isRandomPitch);
        }
    }

    private void OnEnable()
    {
        if (!playAudioOnEnable)
        {
            return;
        }

        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (playAudioFromAudioManager)
        {
            // The check is on AudioManager but the clip plays through UIAudioManager; when no
            // enable clip is set, the awake clip is used instead.
            if (AudioManager.instance)
            {
                UIAudioManager.Instance.PlayClip(audioOnEnable != null ? audioOnEnable : audioOnAwake);
            }

            return;
        }

        // The child source is looked up once and cached, and inactive children are included in the
        // search.
        if (MyAudioSource == null)
        {
            MyAudioSource = GetComponentInChildren<AudioSource>(true);
        }

        if (MyAudioSource != null)
        {
            // Replaces whatever clip the child source held before.
            MyAudioSource.clip = audioOnEnable;
            MyAudioSource.Play();
        }
        else
        {
            PoolManager.Instance.PlayClipAtPointSpawn(audioOnEnable,
                isPlayingAudioOnCharacter ? PlayerMovement.Instance.playerTr.position : transform.position,
                1.0f,
                1.0f, 1.0f,
                isAudioSpacialized, isRandomPitch);
        }
    }

    private void OnDisable()
    {
        // Disabling stops the coroutine before it can clear the flag, so it is reset here to let
        // the event play again after the object is re-enabled.
        isAudioEventPlaying = false;

        if (MyAudioSource != null)
        {
            MyAudioSource.Stop();
        }
    }
}
