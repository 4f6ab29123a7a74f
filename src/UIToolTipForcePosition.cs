/*
 * When its children change and it has at least one, sets the first UIToolTip found on itself or a
 * child to the forced offset.
 */
using UnityEngine;

public class UIToolTipForcePosition : MonoBehaviour
{
    [SerializeField]
    private Vector3 forcedPosition = Vector3.zero;

    private void OnTransformChildrenChanged()
    {
        if (transform.childCount > 0)
        {
            UIToolTip instanceComponent = GetComponentInChildren<UIToolTip>();
            if (instanceComponent != null)
            {
                instanceComponent.offsetPosition = forcedPosition;
            }
        }
    }
}
