/*
 * Gives rotation ability to a Movable while it is inside this trigger. On entry it finds the
 * Movable above the collider. If that Movable can rotate, it fills in the rotating transform and
 * VFX only where they are unset, and turns on the Movable's Rotate state. On exit it turns that
 * state off again.
 */
using System.Linq;
using UnityEngine;

public class MovableRotationActivator : MonoBehaviour
{
    [SerializeField]
    [Tooltip("The object that will rotate when the player triggers the rotation.")]
    private Transform rotatingTransform;

    [SerializeField]
    [Tooltip("The VFX effect for the rotation")]
    private GameObject vfxEffectForRotation;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Movable)))
        {
            SetRotationBehavior(other, true);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Movable)))
        {
            SetRotationBehavior(other, false);
        }
    }

    private void SetRotationBehavior(Collider other, bool isRotationEnabled)
    {
        // Searches the collider's object and its parents. When nothing is found, the code reports
        // an error and returns.
        Movable foundMovable = other.gameObject.GetComponentInParent<Movable>();

        if (foundMovable == null)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "No Movable Found!", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");

            return;
        }

        if (foundMovable.canRotate)
        {
            // Values that are already set are kept, so one activator's transform and VFX are not
            // replaced by another's.
            if (foundMovable.extraRotatingGroup == null)
            {
                foundMovable.extraRotatingGroup = rotatingTransform;
            }

            if(foundMovable.vfxEffectForRotation == null)
            {
                foundMovable.vfxEffectForRotation = vfxEffectForRotation;
            }

            // Includes inactive children. Only the first state marked Rotate is toggled.
            MovableState foundRotationState = foundMovable.GetComponentsInChildren<MovableState>(true).Where(x => x.movableStates == MovableState.MovableStates.Rotate).FirstOrDefault();

            if(foundRotationState != null)
            {
                foundRotationState.CanUseMovableState = isRotationEnabled;
            }
        }
    }
}
