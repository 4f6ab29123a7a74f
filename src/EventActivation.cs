/*
 * Invokes every non-null UnityEvent in eventsToExecute, in array order, when the gameplay trigger
 * updates, but only while the GameObject is active in the hierarchy.
 */
using UnityEngine;
using UnityEngine.Events;

public class EventActivation : GameplayTrigger
{
    [Tooltip("List of events that will be triggered")]
    public UnityEvent[] eventsToExecute;
    

    public override void UpdateGamePlay()
    {
        if (gameObject.activeInHierarchy)
        {
            ExecuteEvent();
        }
    }

    ///<summary>
    ///Execute event list when the requirement is completed
    ///</summary>
    public void ExecuteEvent()
    {
        foreach (UnityEvent ev in eventsToExecute)
        {
            if (ev != null)
            {
                ev.Invoke();
            }
        }
    }
}
