/*
 * Keeps a running-behaviour count and an activated flag for one trigger, stored in
 * ActionMonitoringManager under this trigger's _Id. Disable events raise the count, enable events
 * lower it, and a success event sets the flag. UpdateProperties pushes each change back to the
 * manager. UpdateBehaviour fires when activation meets a count that has just reached zero, and
 * again on the first disable that follows activation.
 */
using UnityEngine;

public class ActionMonitoring : GameplayTrigger
{
    private ActionMonitoringManager.ActionMonitoringProperties properties;

    [SerializeField]
    private bool debugBehavior;

    public override void GameplayTriggerAfterStart()
    {
        base.GameplayTriggerAfterStart();

        // Registration hands back the properties this trigger works on, starting with the flag off
        // and the count at zero.
        properties = ActionMonitoringManager.Instance.RegisterActionMonitoring(this._Id,
        new ActionMonitoringManager.ActionMonitoringProperties { isActivated = false, currentRunningBehaviors = 0 });

        // The two states are different enum types, so they are compared by name. On a normal
        // start, a current state that already equals the required one is flipped. On a reload, the
        // current state is set to the required one instead.
        if (!IsGamePlayReadyOnReload)
        {
            if (this.currentTriggerState.ToString() == triggerStateToOperate.ToString())
            {
                this.currentTriggerState = this.currentTriggerState == TriggerStateCurrent.On ? TriggerStateCurrent.Off : TriggerStateCurrent.On;
                return;
            }
        }
        else
        {
            this.currentTriggerState = this.triggerStateToOperate == TriggerStateRequired.On ? TriggerStateCurrent.On : TriggerStateCurrent.Off;
            return;
        }
    }

    public void SuccessBehaviorEvent()
    {
        // Success fires only when no behaviour is running; otherwise activation waits for the
        // count to reach zero.
        properties.isActivated = true;
        UpdateProperties(null);
        if (properties.currentRunningBehaviors < 1)
        {
            UpdateBehaviour();
        }

        if (debugBehavior)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Informative, $"SuccessBehaviorEvent -> properties.currentRunningBehaviors: { properties.currentRunningBehaviors}", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
        }
    }

    public void EnableBehaviorEvent()
    {
        // Enable lowers the count by one and fires once it drops below 1 after activation. For
        // example, a count of 1 becomes 0 and UpdateBehaviour runs.
        UpdateProperties(-1);
        if (properties.currentRunningBehaviors < 1 && properties.isActivated)
        {
            UpdateBehaviour();
        }

        if (debugBehavior)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Informative, $"EnableBehaviorEvent -> properties.currentRunningBehaviors: { properties.currentRunningBehaviors}", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
        }
    }

    public void DisableBehaviorEvent()
    {
        UpdateProperties(1);
        // Disable raises the count and fires only on the step from 0 to 1 while activated. A
        // second disable, from 1 to 2, does nothing.
        if (properties.currentRunningBehaviors == 1 && properties.isActivated)
        {
            UpdateBehaviour();
        }

        if (debugBehavior)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Informative, $"DisableBehaviorEvent -> properties.currentRunningBehaviors: { properties.currentRunningBehaviors}", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
        }
    }

    private void UpdateProperties(int? cnt)
    {
        // A null argument leaves the count as it is, but the manager is still updated.
        if (cnt.HasValue)
        {
            properties.currentRunningBehaviors += cnt.Value;
        }

        ActionMonitoringManager.Instance.UpdateActionMonitoringActivation(this._Id, properties);

        if (debugBehavior)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Informative, $"UpdateProperties -> properties.currentRunningBehaviors: { properties.currentRunningBehaviors}", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
        }
    }
}
