/*
 * Applies an AudioManager effect when the player enters this trigger and another when the player
 * leaves, and None in either slot skips that side. With the underwater flag set, the player's
 * water-trigger collider also counts as the player. isPlayerInside records the state so that
 * disabling the zone can run the exit side.
 */
using UnityEngine;

public class AudioTransitionEffect : MonoBehaviour
{
    [SerializeField]
    private bool isTransitionUnderwater;

    [SerializeField]
    [Tooltip("Setting the enum value to None will ignore it")]
    private AudioManager.AudioEffectSelection audioEffectOnEnter;

    [SerializeField]
    [Tooltip("Setting the enum value to None will ignore it")]
    private AudioManager.AudioEffectSelection audioEffectOnExit;

    /// <summary>
    /// A single bool, not a count, so when both the player and the water-trigger colliders are
    /// inside, the first one to leave sets it to false.
    /// </summary>
    private bool isPlayerInside;

    private void OnTriggerEnter(Collider other)
    {
        // && binds tighter than ||, so the water-trigger tag counts only when
        // isTransitionUnderwater is set.
        if (other.CompareTag(TagsList.ReturnPlayerTag()) || isTransitionUnderwater && other.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.PlayerWaterTrigger)))
        {
            isPlayerInside = true;
            SetEffect(true);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag(TagsList.ReturnPlayerTag()) || isTransitionUnderwater && other.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.PlayerWaterTrigger)))
        {
            isPlayerInside = false;
            SetEffect(false);
        }
    }

    private void OnDisable()
    {
        // Disabling while the player is inside applies the exit effect so the enter effect does
        // not stay after the zone disappears.
        if (isPlayerInside)
        {
            isPlayerInside = false;
            SetEffect(false);
        }
    }

    /// <summary>
    /// Both directions pass through here, and the chosen effect is applied by AudioManager.
    /// </summary>
    private void SetEffect(bool isOnEnter)
    {
        if (isOnEnter)
        {
            if (audioEffectOnEnter != AudioManager.AudioEffectSelection.None)
            {
                AudioManager.instance.SetAudioEffect(audioEffectOnEnter);
            }
        }
        else
        {
            if (audioEffectOnExit != AudioManager.AudioEffectSelection.None)
            {
                AudioManager.instance.SetAudioEffect(audioEffectOnExit);
            }
        }
    }
}
