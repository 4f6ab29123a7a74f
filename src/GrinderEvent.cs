/*
 * Relays trigger enter and exit to inspector events together with the grinderPosition of the
 * TrapGrinderPosition on this same object, looked up again on every event.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class MyCollidersEvent : UnityEvent<Collider, TrapGrinderPosition.GrinderPosition> { }

public class ColliderGrinderEvent : MonoBehaviour
{
    [TooltipAttribute("Returns the entering collider and the grinder position")]
    public MyCollidersEvent TriggerEnterGrinderPosition;
    public MyCollidersEvent TriggerExitGrinderPosition;

    void OnTriggerEnter(Collider other)
    {
        TriggerEnterGrinderPosition?.Invoke(other, GetComponent<TrapGrinderPosition>().grinderPosition); //Fire Event from Inspector, if any
    }

    void OnTriggerExit(Collider other)
    {
        TriggerExitGrinderPosition?.Invoke(other, GetComponent<TrapGrinderPosition>().grinderPosition); //Fire Event from Inspector, if any
    }
}
