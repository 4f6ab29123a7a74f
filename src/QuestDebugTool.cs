/*
 * Passes the player entering or leaving this trigger collider to UnityEvents assigned in the
 * inspector, logging each crossing. Colliders without the player tag are ignored.
 */
using UnityEngine;
using UnityEngine.Events;

public class QuestDebugTool : MonoBehaviour
{
    public UnityEvent OnTriggerEnterPlayer;
    public UnityEvent OnTriggerExitPlayer;

    /// <summary>
    /// Unity calls this only when one collider is a trigger and at least one of the two objects has
    /// a Rigidbody.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(TagsList.ReturnPlayerTag()))
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Informative, "Player entered quest debug trigger.", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            OnTriggerEnterPlayer.Invoke();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag(TagsList.ReturnPlayerTag()))
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Informative, "Player left quest debug trigger.", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            OnTriggerExitPlayer.Invoke();
        }
    }
}
