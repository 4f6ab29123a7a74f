/*
 * Fades a group of AudioSources together. Awake finds a root transform, which is the serialized
 * one or else the first transform in this hierarchy with the RootJoint tag. It collects every
 * AudioSource under that root, including inactive ones, and sets them to setAudioVolumeOnEnable.
 * FadeAudio cancels any running fade and starts one that steps every source's volume each frame,
 * but the loop ends on the first source's volume alone. CanStartAudio guards FadeAudio and
 * OnDisable, and logs an error when no sources were found.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System.Linq;

public class AudioFadeMultiple : MonoBehaviour
{
    [Header
(
"Will search in the transform and all children for the audiosource components."
)]
    [SerializeField] private Transform audioSourceComponents;
    [Tooltip("Should we automatically play the audio source when the volume reaches 1")][SerializeField] private bool shouldPlayOnVolumeMax;
    [SerializeField] private float fadeSpeed = 1;

    [SerializeField] private float setAudioVolumeOnEnable;
    private AudioSource[] AudioSources { get; set; }
    #region

    private void Awake()
    {
        // GetComponentsInChildren includes this object's own transform, so this object itself can
        // be the match.
        var transforms = GetComponentsInChildren<Transform>()
            .Where(x => x.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.RootJoint)))
            .ToList();

        if (audioSourceComponents == null)
            audioSourceComponents = transforms.Count > 0 ? transforms[0] : null;

        if (audioSourceComponents != null)
        {
            // Sources are gathered once; with no root found AudioSources stays null, which
            // CanStartAudio reports.
            if (AudioSources == null)
                AudioSources = audioSourceComponents.GetComponentsInChildren<AudioSource>(true);
        }
        else
        {
            Utils.DebugCustomDisplay
            (
                isDebugPrintEnabled: true,
                gameObject,
                Utils.DebugCode.Error, "audioSourceComponents is not assigned!"
            );
        }
        if (!CanStartAudio())
            return;
        SetVolumeAtStart();
    }

    #region AudioSourceCalls

    private void OnDisable()
    {
        if (!CanStartAudio())
            return;
        // Disabling stops every source and cancels a fade in progress.
        SetAllAudioSourcesToPlay(false);
        StopAllCoroutines();
    }

    private void SetAllAudioSourcesToPlay(bool isStart)
    {
        for (int i = 0; i < AudioSources.Length; i++)
        {
            if (AudioSources[i] != null)
            {
                if (isStart)
                    AudioSources[i].Play();
                else
                    AudioSources[i].Stop();
            }
        }
    }

    private void SetVolumeAtStart()
    {
        SetAudioSourceVolumes(setAudioVolumeOnEnable);
    }
    #endregion

    public void FadeAudio(bool isFadeOut)
    {
        if (!CanStartAudio())
            return;

        StopAllCoroutines();
        if (isFadeOut)
            StartCoroutine(FadeOutAudio());
        else
            StartCoroutine(FadeInAudio());
    }
    
    private IEnumerator FadeInAudio()
    {
        // Without shouldPlayOnVolumeMax the sources are not started here, so the fade only raises
        // the volume of whatever is already playing.
        if (shouldPlayOnVolumeMax)
            SetAllAudioSourcesToPlay(true);

        // Exits when the first source passes 0.9, and then every source is set to exactly 1, even
        // one that started at a different volume. With fadeSpeed 1 from 0 this takes about 0.9
        // seconds.
        while (AudioSources[0].volume <= 0.9f)
        {
            for (int i = 0; i < AudioSources.Length; i++)
            {
                if (AudioSources[i] != null)
                    AudioSources[i].volume += Time.deltaTime * fadeSpeed;
            }
            yield return null;
        }

        SetAudioSourceVolumes(1f);
        yield return null;
    }

    private IEnumerator FadeOutAudio()
    {
        // Every source is ramped down together until the first one ends the loop, then every
        // source is stopped and set to 0.
        while (AudioSources[0].volume >= 0.1f)
        {
            for (int i = 0; i < AudioSources.Length; i++)
            {
                if (AudioSources[i] != null)
                    AudioSources[i].volume -= Time.deltaTime * fadeSpeed;
            }
            yield return null;
        }

        SetAllAudioSourcesToPlay(false);
        SetAudioSourceVolumes(0);
        yield return null;
    }

    /// <summary>
    /// Null entries are skipped; this sets the starting volume and the end value of each fade.
    /// </summary>
    private void SetAudioSourceVolumes(float volume)
    {
        for (int i = 0; i < AudioSources.Length; i++)
        {
            if (AudioSources[i] != null)
                AudioSources[i].volume = volume;
        }
    }

    private bool CanStartAudio()
    {
        // A null array (no root found) and an empty one (a root with no sources) are both treated
        // as unusable.
        if (AudioSources == null || AudioSources.Length < 1)
        {
            Utils.DebugCustomDisplay
            (
                isDebugPrintEnabled: true,
                gameObject,
                Utils.DebugCode.Error, "AudioSources are null or empty! Cancelling audio!"
            );
            return false;
        }
        return true;
    }
    #endregion
}
