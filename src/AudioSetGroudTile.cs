/*
 * Keeps the shared footstep ground-effect lists in NavigationBase in step with the tiles the
 * player stands in. On entry the tile's default effect, and its override effect when enabled, are
 * inserted at index 0, so the most recently entered tile comes first. On exit only the override
 * entry is removed, and the default entry stays in its list. A value of None is never inserted
 * into either list.
 */
using UnityEngine;

public class AudioSetGroudTile : MonoBehaviour
{
    [Tooltip("Default Ground Tile Effect for footprints. If set to None, won't be added On Trigger Enter")]
    public NavigationBase.PlayerGroundEffect playerGroundEffect;

    [Tooltip("If we need to override the Tile")]
    public bool isOverrideTile;

    [Tooltip("Override Ground Tile Effect for footprints on Special Tiles. Not added if set to None")]
    public NavigationBase.PlayerGroundEffect overridePlayerGroundEffect;

    private void OnTriggerEnter(Collider other)
    {
        PlayAudio(other, true);
    }

    private void OnTriggerExit(Collider other)
    {
        PlayAudio(other, false);
    }

    /// <summary>
    /// Handles both entry and exit; colliders without the player tag are ignored.
    /// </summary>
    private void PlayAudio(Collider other, bool isEntering)
    {
        if (other.CompareTag(TagsList.ReturnPlayerTag()))
        {
            if (isEntering)
            {
                // Don't add the current tile if it's not set to manage the audio footprint
                if (playerGroundEffect != NavigationBase.PlayerGroundEffect.None)
                {
                    // Inserting at the front keeps the newest tile first: entering grass and then
                    // stone gives the order stone, grass.
                    NavigationBase.PlayerAudioGroundEffect
                        .Insert(0, playerGroundEffect);
                }

                if (isOverrideTile)
                {
                    if (overridePlayerGroundEffect != NavigationBase.PlayerGroundEffect.None)
                    {
                        // Overrides follow the same newest-first order.
                        NavigationBase.PlayerAudioGroundEffectOverride.Insert(0, overridePlayerGroundEffect);
                    }
                    else
                    {
                        Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error,
                            "The override tile is set to None!");
                    }
                }
            }
            else
            {
                if (isOverrideTile)
                {
                    if (overridePlayerGroundEffect != NavigationBase.PlayerGroundEffect.None)
                    {
                        // List.Remove drops only the first matching entry, so with two overlapping
                        // tiles that use the same override, one entry remains until the second
                        // exit.
                        NavigationBase.PlayerAudioGroundEffectOverride.Remove(overridePlayerGroundEffect);
                    }
                    else
                    {
                        Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error,
                            "The override tile is set to None!");
                    }
                }
            }
        }
    }
}
