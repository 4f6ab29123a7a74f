/*
 * For a player spell, casts a ray along the player's facing from one unit ahead of the player,
 * raised by the spawn offset, and moves this object back one unit when a collider on the mask is
 * hit within one grid size.
 */
using UnityEngine;

public class SpellCastFrontCollision : MonoBehaviour
{
    /// <summary>
    /// Avoid casting a spell through a wall
    /// </summary>
    [SerializeField] LayerMask myLayerMask;
    [Tooltip("If the spell is cast by the player, then it will be set on the player's tile if in front of a wall.")]
    public bool isSpellFromPlayer = true;

    void Start()
    {
        if (isSpellFromPlayer)
        {
            Vector3 playerPos = PlayerMovement.Instance.playerTr.position + PlayerMovement.Instance.playerTr.TransformDirection(Vector3.forward)
                                + PlayerMovement.Instance.offsetSpellSpawnUp * Vector3.up;
            Vector3 playerForward = PlayerMovement.Instance.playerTr.TransformDirection(Vector3.forward);
            RaycastHit hit;
            // The hit stays default when nothing is struck, so the collider null check below also
            // tests whether the ray hit.
            Physics.Raycast(playerPos, playerForward, out hit, PlayerMovement.Instance.gridSize, myLayerMask);
            if (hit.collider != null)
            {
                // Colliders whose tags spells ignore leave the position unchanged.
                if (TagsList.ReturnSpellsIgnoreCollidersTag(hit.collider))
                {
                    return;
                }
                transform.position -= PlayerMovement.Instance.playerTr.TransformDirection(Vector3.forward);
            }
        }
    }
}
