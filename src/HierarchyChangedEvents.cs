/*
 * Forwards Unity's children-changed callback to an inspector-set UnityEvent, but only while the
 * object is active in the hierarchy.
 */
using UnityEngine;
using UnityEngine.Events;

public class HierarchyChangedEvents : MonoBehaviour
{
    public UnityEvent TransformChildrenChanged;

    private void OnTransformChildrenChanged()
    {
        if (this.gameObject.activeInHierarchy)
        {
            TransformChildrenChanged?.Invoke();
        }
    }
}
