/*
 * Runs one event list when its parent gameplays switch on and another when they switch off. The
 * on/off state is kept in ActionMonitoringManager under this trigger's _Id. Registration at start
 * returns the stored properties, and a stored active state replays the true events. Each
 * UpdateGamePlay recounts the satisfied parents, pushes the properties back to the manager, and
 * fires events only when the state changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;



public class EventActivationToggle : GameplayTrigger
{

    /// <summary>
    /// Record shared with the manager; isActivated holds the last state whose events were fired.
    /// </summary>
    private ActionMonitoringManager.ActionMonitoringProperties properties;

    [Tooltip("List of Gameplay that will trigger the Event Activation Toggle. Used to check if the gameplay is on/off")]
    public Gameplay[] parentsTrigger;

    [Tooltip("List of events that will be triggered")]
    public UnityEvent[] eventsToExecuteOnGameplayTrue, eventsToExecuteOnGameplayFalse;

    #region Overrides
    public override void GameplayTriggerAfterStart()
    {
        base.GameplayTriggerAfterStart();

        // The properties the manager returns, not the defaults passed in, decide whether the true
        // events replay here.
        properties = ActionMonitoringManager.Instance.RegisterActionMonitoring(_Id, new ActionMonitoringManager.ActionMonitoringProperties()
        {
            isActivated = false,
            currentRunningBehaviors = 0
        });

        if (properties.isActivated)
        {
            ExecuteEvent(true);
        }
    }


    #endregion Overrides

    #region Trigger Methods

    public override void UpdateGamePlay()
    {
        if (gameObject.activeInHierarchy)
        {
            StartBehavior();
        }
    }

    #endregion Trigger Methods

    #region Basic Mechanisms

    private void StartBehavior()
    {
        int correctRequirementCount = 0;

        //Begin by checking how many parent gameplays have their requirement completed
        foreach (Gameplay go in parentsTrigger)
        {
            // Each parent whose requirement GamePlayController confirms adds one.
            correctRequirementCount += GamePlayController.Instance.ConfirmTriggerGameplayRequirementInstance(go) ? 1 : 0;
        }

        // The count is added to currentRunningBehaviors on every update, so that field accumulates
        // across calls rather than holding the current count.
        UpdateProperties(correctRequirementCount);

        //If the origin gameplay is now ON && If the actionmonitoring is OFF.
        if (correctRequirementCount == 1 && properties.isActivated == false)
        {
            properties.isActivated = true;

            ExecuteEvent(true);
        }
        else if (correctRequirementCount < 1 && properties.isActivated == true)
        {
            properties.isActivated = false;

            ExecuteEvent(false);
        }
    }

    /// <summary>
    /// A null count only pushes the properties to the manager, leaving currentRunningBehaviors
    /// unchanged.
    /// </summary>
    private void UpdateProperties(int? cnt)
    {
        if (cnt != null)
        {
            properties.currentRunningBehaviors += cnt.Value;
        }

        ActionMonitoringManager.Instance.UpdateActionMonitoringActivation(_Id, properties);
    }

    ///<summary>
    ///Execute event list when the requirement is completed
    ///</summary>
    public void ExecuteEvent(bool isTrue)
    {
        if (isTrue)
        {
            foreach (UnityEvent trigger in eventsToExecuteOnGameplayTrue)
            {
                if (trigger != null)
                {
                    trigger.Invoke();
                }
            }
        }
        else
        {
            foreach (UnityEvent trigger in eventsToExecuteOnGameplayFalse)
            {
                if (trigger != null)
                {
                    trigger.Invoke();
                }
            }
        }
    }
    #endregion Basic Mechanisms
}
