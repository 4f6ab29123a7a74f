/*
 * Logs through Utils.DebugCustomDisplay whenever an object tagged as the player enters or leaves
 * this object's trigger volume, adding this object's name to the message. Logging happens only
 * while DebugPrintManager's enableTriggerDetection flag is on.
 */
using UnityEngine;

public class DebugTriggerEvent : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        // Colliders without the player tag are ignored on both entry and exit.
        if (other.CompareTag(TagsList.ReturnPlayerTag()))
        {
            if (DebugPrintManager.Instance.enableTriggerDetection)
            {
                Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Triggers, "We just entered a volume trigger!" + this.name,
                    Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag(TagsList.ReturnPlayerTag()))
        {
            if (DebugPrintManager.Instance.enableTriggerDetection)
            {
                Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Triggers, "We just exited a volume trigger!" + this.name,
                    Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            }
        }
    }
}
