/*
 * Fades an audio source in and out on request, picking a random clip from the array at each
 * fade-in. Each public fade call first stops every running coroutine, so a fade-out cancels a
 * fade-in or the replay loop. With random play on and looping off, the fade-in hands off to
 * WaitForDelay. That coroutine waits for the clip to end, then for a random pause, then fades in a
 * new clip, and this repeats until it is stopped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioTriggerEvent : MonoBehaviour
{
    [SerializeField]
    private AudioSource audioSource;

    [SerializeField]
    private AudioClip[] audioClips;

    [SerializeField]
    [ConditionalHide("isRandomPlay", true)]
    [Tooltip("Will pick a value between the min and max to play an audio clip")]
    private float[] randomDelayBetweenClip = new float[2] { 2.0f, 6.0f };

    [SerializeField]
    [Tooltip("If Looping, will select a sound random from the list and make it loop while playing")]
    private bool isLooping;

    [SerializeField]
    private float fadeInTime = 5.0f;

    [SerializeField]
    private float fadeOutTime = 5.0f;

    [Tooltip("If true, will play a different clip each time. Otherwise will trigger once.")]
    [SerializeField]
    private bool isRandomPlay;

    [Tooltip("Max Audio Source Volume")]
    [SerializeField]
    [Range(0f, 1f)]
    public float maxVolume = 1f;

    private void OnEnable()
    {
        // The serialized reference is replaced on every enable by the first AudioSource found on
        // this object or its children, inactive ones included.
        audioSource = GetComponentInChildren<AudioSource>(true);

        if (audioSource == null)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Audio, "No audiosource found!");
        }

        if (audioClips.Length < 1)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Audio, "No audioclips found!");
        }
    }

    public void FadeInAudio()
    {
        StopAllCoroutines();

        // StartCoroutine cannot run on an inactive object, so nothing starts in that case.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(FadeInAudioCoroutine());
        }
    }

    public void FadeOutAudio()
    {
        StopAllCoroutines();

        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(FadeOutAudioCoroutine());
        }
    }

    private IEnumerator FadeInAudioCoroutine()
    {
        if (audioSource == null)
        {
            yield break;
        }

        if (audioClips.Length < 1)
        {
            yield break;
        }

        audioSource.volume = 0.0f;

        audioSource.clip = audioClips[Random.Range(0, audioClips.Length)];
        audioSource.Play();
        audioSource.loop = isLooping;

        // Target for the volume ramp: with maxVolume 1 the loop runs until the volume passes 0.9
        // and then snaps to 1; with maxVolume at or below 0.1 the target is 0.1.
        var reachVolumeItensity = maxVolume > 0.1f ? maxVolume - 0.1f : 0.1f;
        while (audioSource.volume <= reachVolumeItensity)
        {
            // fadeInTime acts as a rate, not a duration: with 5, volume rises by 5 per second, so
            // going from 0 to past 0.9 takes about 0.18 seconds.
            audioSource.volume += Time.deltaTime * fadeInTime;
            yield return null;
        }

        audioSource.volume = maxVolume;

        if (isRandomPlay && !isLooping)
        {
            StartCoroutine(WaitForDelay());
        }

        yield return null;
    }

    private IEnumerator WaitForDelay()
    {
        while (audioSource.isPlaying)
        {
            yield return null;
        }

        if (randomDelayBetweenClip.Length > 1)
        {
            yield return new WaitForSeconds(Random.Range(randomDelayBetweenClip[0], randomDelayBetweenClip[1]));
        }

        StartCoroutine(FadeInAudioCoroutine());
    }

    private IEnumerator FadeOutAudioCoroutine()
    {
        if (audioSource == null)
        {
            yield break;
        }

        // Fade-out always starts from maxVolume, even if the source was quieter before.
        audioSource.volume = maxVolume;

        // With fadeOutTime 5 and maxVolume 1, the volume drops below 0.1 after about 0.18 seconds.
        while (audioSource.volume >= 0.1f)
        {
            audioSource.volume -= Time.deltaTime * fadeOutTime;
            yield return null;
        }

        audioSource.volume = 0.0f;
        audioSource.Stop();
        yield return null;
    }
}
