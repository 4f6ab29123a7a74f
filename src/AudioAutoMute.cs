/*
 * Mutes an AudioSource while its object lies in a different scene container than the player. On
 * enable it can mute at once, subscribes to the ScenesManager container-change event, and can
 * start a coroutine that waits for the managers before it checks the object's own container. The
 * event and that first check share one handler. The handler leaves the source audible only when
 * the object's position and the given container match the player's.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class AudioAutoMute : MonoBehaviour
{
    [Tooltip("If TRUE, we mute the audio source when the container is different.")][SerializeField] private bool isMuteOnDifferentSceneContainer = true;

    [Tooltip("The audio source we mute")][SerializeField] private AudioSource audioSource;

    [SerializeField] private bool isMuteOnStart = true;

    [Tooltip("We mute the audio source automatically, but on start will check if the audio is in the same container as the player.")][SerializeField] private bool IsMutedOnEnableByDefault = true;

    private void OnEnable()
    {
        if (IsMutedOnEnableByDefault)
            MuteAudio(true);

        // Connect to event
        ScenesManager.InvokeChangedContainer -= OnInvokeChangedContainer;
        // The -= just before this keeps a repeated enable from adding the handler twice.
        ScenesManager.InvokeChangedContainer += OnInvokeChangedContainer;

        // Start to check if we need to mute after serialization
        if (isMuteOnStart)
            StartCoroutine(OnStart());
    }

    /// <summary>
    /// Waits frame by frame for each manager it needs. The first loop waits only while the
    /// serialization instance is null and serialization is not complete, so either condition alone
    /// ends it.
    /// </summary>
    private IEnumerator OnStart()
    {
        // Player data load
        while (SerializationManager.Instance == null && !SerializationManager.IsSerializationComplete)
            yield return null;

        while (PlayerMovement.Instance == null)
            yield return null;

        while (ScenesManager.Instance == null)
            yield return null;

        // The container lookup below waits until the scene manager reports a non-empty container.
        yield return StartCoroutine (ScenesManager.Instance.ReturnWhenContainerIsNotEmpty());

        // Check container
        var container = ScenesManager.Instance.ReturnContainerFromAssetPosition(transform.position);

        OnInvokeChangedContainer(container);
    }

    private void OnDisable()
    {
        ScenesManager.InvokeChangedContainer -= OnInvokeChangedContainer;
    }

    private void OnInvokeChangedContainer(ScenesManager.Container container)
    {
        if (!isMuteOnDifferentSceneContainer)
            return;

        // The value is negated: the same container as the player means unmuted.
        MuteAudio(!ScenesManager.Instance.ReturnIfSameContainerThanPlayer(transform.position, container));
    }

    private void MuteAudio (bool isMuted)
    {
        // Without an assigned source, muting does nothing.
        if (audioSource != null)
            audioSource.mute = isMuted;
    }
}
