/*
 * Raises EventManager's enter or exit trigger event, by enum name, whenever any collider enters or
 * leaves this trigger, without checking what it is.
 */
using UnityEngine;

public class ArtEventTrigger : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        EventManager.TriggerEvent(EventManager.EventType.PlayerEnterTrigger.ToString());
    }

    private void OnTriggerExit(Collider other)
    {
        EventManager.TriggerEvent(EventManager.EventType.PlayerExitTrigger.ToString());
    }
}
