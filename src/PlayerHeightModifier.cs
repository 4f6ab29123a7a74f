/*
 * When the player enters this trigger, it sets the PlayerMovement elevation offset to the
 * configured value. It then disables one collider and enables another, touching each only if it is
 * assigned, so crossing the trigger switches which side is active.
 */
using UnityEngine;

public class PlayerHeightModifier : MonoBehaviour
{
    [SerializeField]
    private int playerElevationOffset = 1;

    [SerializeField]
    private Collider oppositeColliderToDisable;

    [SerializeField]
    private Collider myColliderToEnable;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(TagsList.ReturnPlayerTag()))
        {

            PlayerMovement.Instance.PlayerElevationOffset = playerElevationOffset;

            if (oppositeColliderToDisable) { oppositeColliderToDisable.enabled = false; }

            if (myColliderToEnable) { myColliderToEnable.enabled = true; }
        }
    }
}
