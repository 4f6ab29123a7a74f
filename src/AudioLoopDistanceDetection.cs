/*
 * Stops a looping AudioSource while the player is away and resumes it when the player enters this
 * object's trigger. After a short delay on enable it finds the source with the chosen lookup and
 * records whether it was playing. It takes the source's maxDistance as the play range and stops
 * the source if the player is out of range or in another scene container. Trigger enter replays a
 * recorded-as-playing source when the player shares the container and is in range. Trigger exit
 * stops it and marks it for resuming.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class AudioLoopDistanceDetection : MonoBehaviour
{
    [SerializeField] private float delayToRegisterAudio = 0.25f;
    public enum AudioEnumTransform
    {
        Current, Parent, Children
    }
    [Tooltip("Select the method you want to gather the audiosource from the current Prefab")][SerializeField] private AudioEnumTransform audioEnumTransform;

    [SerializeField] private AudioSource AudioSource;

    private bool IsAudioPlaying { get; set; }

    /// <summary>
    /// Evaluated each time it is read, against the current position and range.
    /// </summary>
    private bool ShouldPlay
    {
        get
        {
            return Utils.IsPlayerCloseToDistance(MyTransform.position, MaxDistancePlayAudioClip);
        }
    }
    /// <summary>
    /// 45 applies only until StartAudio copies the source's maxDistance.
    /// </summary>
    private float MaxDistancePlayAudioClip { get; set; } = 45;
    private Transform MyTransform { get; set; }

    private void OnEnable()
    {
        StartCoroutine(StartAudio());
    }

    private IEnumerator StartAudio()
    {
        if (MyTransform == null)
            MyTransform = transform;

        // The lookup and checks below run only after this delay.
        yield return new WaitForSeconds(delayToRegisterAudio);
        if (AudioSource == null)
        {
            switch (audioEnumTransform)
            {
                case AudioEnumTransform.Children:
                    AudioSource = GetComponentInChildren<AudioSource>(true);
                    break;
                case AudioEnumTransform.Parent:
                    AudioSource = GetComponentInParent<AudioSource>();
                    break;
                case AudioEnumTransform.Current:
                    AudioSource = GetComponent<AudioSource>();
                    break;
            }
        }

        // The exception ends the coroutine before the playing state or range is recorded.
        if (AudioSource == null)
        {
            throw new MissingReferenceException("AudioSource variable is not assigned: " + this.name);
        }

        if (DebugPrintManager.Instance.enableAudioDebug)
            Utils.DebugCustomDisplay
            (
                true, null,
                Utils.DebugCode.Audio, "AudioSource: " + AudioSource.isPlaying.ToString() + " name: " + this.name + " " + transform.parent.name
            );

        // This remembered state gates resuming in OnTriggerEnter.
        IsAudioPlaying = AudioSource.isPlaying;
        MaxDistancePlayAudioClip = AudioSource.maxDistance;

        if (!ScenesManager.Instance.IsPlayerInSameContainerAsTransform(transform) || !ShouldPlay)
        {
            AudioSource.Stop();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (TagsList.CompareColliderTagWithPlayer(other))
        {
            if (ScenesManager.Instance.IsPlayerInSameContainerAsTransform(transform))
            {
                // Resumes only a source that was recorded as playing and is stopped now; one that
                // was never playing stays silent.
                if (IsAudioPlaying && !AudioSource.isPlaying)
                    if (ShouldPlay)
                        AudioSource.Play();
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (TagsList.CompareColliderTagWithPlayer(other))
        {
            if (AudioSource.isPlaying)
            {
                // Marking it as playing lets the next entry resume it.
                IsAudioPlaying = true;
                AudioSource.Stop();
            }
        }
    }
}
