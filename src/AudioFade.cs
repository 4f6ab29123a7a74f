/*
 * Fades one AudioSource in or out over frames, changing the volume each frame by deltaTime times
 * fadeSpeed. FadeAudio stops any running fade before it starts the next, so the latest request
 * wins.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class AudioFade : MonoBehaviour
{
    [Tooltip("When we raise the volume we reach that value.")][SerializeField] private float defaultMaxVolume = 1;
    [SerializeField] private bool isLooping;
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private float fadeSpeed = 1;
    #region
    private void OnEnable()
    {
        if (audioSource == null)
            audioSource = GetComponent<AudioSource>();
    }

    private void OnDisable()
    {
        // Disabling stops playback and any fade in progress.
        audioSource.Stop();
        StopAllCoroutines();
    }

    public void FadeAudio(bool isFadeOut)
    {
        StopAllCoroutines();
        if (isFadeOut)
        {
            // A coroutine cannot start on an inactive object, so the source is stopped and
            // silenced at once.
            if (gameObject.activeInHierarchy)
                StartCoroutine(FadeOutAudio());
            else
                ResetVolume();
        }
        else
        {
            StartCoroutine(FadeInAudio());
        }
    }

    private IEnumerator FadeInAudio()
    {
        if (isLooping)
            audioSource.loop = true;

        audioSource.Play();
        // Volume is not reset first, so a fade-in continues from the current level; with fadeSpeed
        // 1 from 0 it reaches 1 in about one second.
        while (audioSource.volume < defaultMaxVolume)
        {
            audioSource.volume += Time.deltaTime * fadeSpeed;
            yield return null;
        }
        audioSource.volume = defaultMaxVolume;
        yield return null;
    }

    private IEnumerator FadeOutAudio()
    {
        // Ends once volume drops below 0.1, then ResetVolume stops the source and sets volume to
        // 0.
        while (audioSource.volume >= 0.1f)
        {
            audioSource.volume -= Time.deltaTime * fadeSpeed;
            yield return null;
        }
        ResetVolume();
        yield return null;
    }
    private void ResetVolume()
    {
        audioSource.Stop();
        audioSource.volume = 0;
    }
    #endregion
    }
