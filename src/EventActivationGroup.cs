/*
 * On UpdateGamePlay, and only while active in the hierarchy, invokes each non-null event in
 * eventsToExecuteOnGameplayTrue in array order; it has no list for the false state.
 */
using UnityEngine;
using UnityEngine.Events;

public class EventActivationGroup : GameplayTrigger
{
    [Tooltip("List of events that will be triggered")]
    public UnityEvent[] eventsToExecuteOnGameplayTrue;

    #region Basic Mechanisms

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
        foreach (UnityEvent ev in eventsToExecuteOnGameplayTrue)
        {
            if (ev != null)
            {
                ev.Invoke();
            }
        }
    }
    #endregion Basic Mechanisms
}
