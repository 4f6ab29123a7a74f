/*
 * Decides whether the player can drop through the tile one step ahead and how far. It casts two
 * rays. The first goes forward from raycast height and blocks the drop. The second goes down from
 * a point one gridSize ahead. A long drop returns a negative rounded distance, and an opened trap
 * returns its own vertical offset. All other cases return false with fallDistance left at 0.
 */
using UnityEngine;

public class HoleDetection
{
    public static bool ReturnIfPlayerFrontHole(out float fallDistance)
    {
        fallDistance = 0;
        PlayerMovement playerMovement = PlayerMovement.Instance;
        Vector3 forwardDir = playerMovement.playerTr.TransformDirection(Vector3.forward);
        Vector3 playerPosAhead = playerMovement.playerTr.position + forwardDir * playerMovement.gridSize + Vector3.up * playerMovement.rayCastHeigth;
        Vector3 playerDirDownward = playerMovement.playerTr.TransformDirection(Vector3.down);


        // Anything within 4 units ahead blocks the drop unless it is tagged Ladder, so the player
        // can step toward a ladder over a gap.
        if(Physics.Raycast(playerMovement.playerTr.position + Vector3.up * playerMovement.rayCastHeigth, playerMovement.playerTr.TransformDirection(Vector3.forward), out RaycastHit objAhead, 4f))
        {
            if (!objAhead.collider.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Ladder)))
            {
                return false;
            }
        }

        if (Physics.Raycast(playerPosAhead, playerDirDownward, out RaycastHit hit, playerMovement.maxDetectionFallDistance, (int)playerMovement.groundLayerMask))
        {
            // A miss within maxDetectionFallDistance also returns false. As an example, with
            // rayCastHeigth 1 a hit at 7.4 gives -Round(6.4) = -6.
            if (hit.distance > 3)
            {
                //Only in the case of a real fall becomes negative since it affects reposition of player
                fallDistance = -Mathf.Round(hit.distance - playerMovement.rayCastHeigth);
                return true;
            }
            else
            {
                // Drops of 3 or less count as a hole only on a Trap whose TrapHoleSingle is
                // opened.
                if (hit.transform.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Trap)))
                {
                    TrapHoleSingle hole = hit.transform.GetComponent<TrapHoleSingle>();
                    if (hole == null || !hole.IsTrapOpened)
                    {
                        return false;
                    }

                    fallDistance = hole.Hole.offsetVertical;
                    return true;
                }
            }
        }

        return false;
    }
}
