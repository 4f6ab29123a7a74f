/*
 * Toggles an On/Off state each time UpdateBehaviour runs and passes the change to a list of target
 * Gameplay objects, either all at once or spaced out by a coroutine. At Start, a trigger-once
 * instance first restores its fired flag from SerializationManager. GameplayTriggerAfterStart then
 * registers the targets with GamePlayController and asks it whether the requirement already holds,
 * so the gameplay can be re-enabled on reload. Each later update runs SwitchCurrentState, then the
 * controller's requirement update, then UpdateAllGameplay, and finally saves through
 * SerializationManager.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using ProtoBuf;

[System.Serializable, ProtoContract]
public class GameplayTrigger : Gameplay
{
    public enum TriggerStateCurrent {
        On,
        Off
    }
    public enum TriggerStateRequired {
        On,
        Off
    }

    [Header("When the default setup is currentTriggerState == triggerStateToOperate, the objectToTrigger " +
        "arrays of items will update their state (=> gameplay is valid, so I switch / enable my current state)\n\n" +
        "For Levers: If the bool isLeverUp is set to false, by default the lever will be down but won't affect the default " +
        "behavior (The states are triggered the same way, it's only the lever position that changes.)"), Space(6)]
    [Header("This is the CURRENT / DEFAULT state - By Default it is set to ON"), Space(6)]
    [Tooltip("This state updates at runtime based on the player's interactions with the items. The gameplay is true when this " +
        "state matches the \"triggerStateToOperate\" state.")]
    public TriggerStateCurrent currentTriggerState;

    [Header("This is the REQUIRED state - The position is used when multiple levers are synced to activate a common item.\n" +
        "Also, if linked to a door, the state must be OFF for the door to be closed!"), Space(6)]
    [Space(6)]
    [Tooltip("This STATE can be changed in the editor but not at runtime - we check the \"currentTriggerState\" state against this " +
        "one to validate the gameplay.")]
    public TriggerStateRequired triggerStateToOperate;


    [Header("We need to put the target we want to trigger the trap / effect")]
    [Tooltip("If TRUE, will delay each instance of the list by [x] seconds.")]
    public bool shouldDelayObjectInList;
    [ConditionalHide(nameof(shouldDelayObjectInList), true), Tooltip("If TRUE, will ONLY delay firing the execution of the objets.")]
    public bool isDelayOnFireOnly;
    [ConditionalHide(nameof(shouldDelayObjectInList), true)] public float delayBetweenObjectInList;
    [ConditionalHide(new string[] { nameof(shouldDelayObjectInList), nameof(isDelayOnFireOnly) }, true, true), Tooltip("If TRUE, will also " +
        "delay the first item by the same value.")]
    public bool initialDelayBetweenObjectInList;

    /// <summary>
    /// Targets are updated in list order and null entries are skipped when firing; an empty array
    /// makes the trigger only toggle its own state.
    /// </summary>
    [ProtoMember(200)]
    public Gameplay[] objectToTrigger;

    [Tooltip("If set to TRUE, the interactable or any item won't perform the action if the object to trigger is animating")]
    public bool shouldCheckIfObjectIsAnimating;
    [ConditionalHide(nameof(shouldDisplayAnimatingMsg), true)] public string gameplaynimatingMsg = "GameplayIsAnimating";
    [ConditionalHide(nameof(shouldCheckIfObjectIsAnimating), true)] public bool shouldDisplayAnimatingMsg;

    [Tooltip("If we want to check if all conditions are true, we use the gameplay validator and it will return true when all conditions " +
        "are met")]
    [Header("Link to Gameplay Validator")]
    public bool isUsingGameplayValidator;
    [ConditionalHide(nameof(isUsingGameplayValidator), true)] public GameplayValidator gameplayValidator;
    [Tooltip("If gameplayValidator == null, we can use the GUID (when cross levels) to search for it.")]
    [ConditionalHide(nameof(isUsingGameplayValidator), true)] public string gameplayValidatorGUID;

    [Header("Custom Events for Failing the Puzzle")]
    public MyGameplayTriggerEvent OnGameplayFail;

    [Tooltip("if TRUE, the specific gameplay can use multiple trigger volumes to check if the player is inside / outside of the bounds.")]
    public bool isUsingMultipleTriggersForBoundsDetection;
    /// <summary>
    /// Filled in GameplayTriggerAfterStart only when multiple-trigger detection is on;
    /// GetComponentsInChildren also returns colliders on this object itself.
    /// </summary>
    protected List<Collider> MyBounds { get; set; } = new List<Collider>();

    public bool IsAnimationPlaying { get; set; }

    /// <summary>
    /// Set to true at start when objectToTrigger is empty; UpdateBehaviour then stops right after
    /// the toggle, skipping the controller update, the targets and the save.
    /// </summary>
    public bool IgnoreObjectToTrigger { get; set; }
    protected bool IsTargetInsideBounds { get; set; }

    public override void GameplayAfterOnEnable()
    {
        base.GameplayAfterOnEnable();
    }

    public override void GameplayAfterAwake()
    {
        base.GameplayAfterAwake();
    }

    void Start()
    {
        // isTriggerOnce comes from the base class; the out flag from SerializationManager restores
        // whether this trigger already fired in saved data, so a spent one-shot trigger stays
        // spent.
        if (isTriggerOnce)
        {
            var triggerOut = false;
            SerializationManager.Instance.AddItemToGameplayTriggerList(this, out triggerOut);
            IsTriggered = triggerOut;
        }

        // This virtual hook runs after the saved triggered flag has been restored above.
        GameplayTriggerAfterStart();
    }

    /// <summary>
    /// Checks the direct validator reference first, then a GUID lookup through GamePlayController
    /// for a validator in another level; with neither, it logs an error and returns false.
    /// </summary>
    public virtual bool IsGameplayValidatorFullyComplete()
    {
        if (gameplayValidator != null)
        {
            return gameplayValidator.ReturnIfAllGameplayAreValidated();
        }
        else if (!string.IsNullOrEmpty(gameplayValidatorGUID))
        {
            return GamePlayController.Instance.ReturnGameplayValidatorIsCompleted(gameplayValidatorGUID);
        }
        else if (gameplayValidator == null)
        {
            Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.Error, "gameplayValidator is null or " +
                "the GUID is not assigned!", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "",
                    Utils.DebugCode.Informative, "");
        }

        return false;
    }

   public virtual void GameplayTriggerAfterStart()
   {
        if(isUsingMultipleTriggersForBoundsDetection)
        {
            var allKids = GetComponentsInChildren<Collider>();
            foreach(var child in allKids)
            {
                MyBounds.Add(child);
            }
        }

        // Must run before registration, because a trigger with no targets is never registered with
        // GamePlayController.
        if (objectToTrigger.Length < 1) IgnoreObjectToTrigger = true;
        if (!IgnoreObjectToTrigger) GamePlayController.Instance.RegisterGameplayTrigger(this, objectToTrigger,
                                          triggerStateToOperate, currentTriggerState);

        // Asks the controller whether this trigger's requirement is already met, for example after
        // loading, and calls EnableGameplayOnReload when it is.
        IsGamePlayReadyOnReload = GamePlayController.Instance.ConfirmTriggerGameplayRequirementInstance(this);
        if (IsGamePlayReadyOnReload) EnableGameplayOnReload();
    }

    /// <summary>
    /// Returns true at the first target whose IsAnimating is set and shows the message once; when
    /// the check is disabled it returns false without looking at the targets.
    /// </summary>
    public bool ReturnIfObjectsToTriggerAreAnimating()
    {
        if (!shouldCheckIfObjectIsAnimating) return false;
        foreach (var item in objectToTrigger)
        {
            if (item.IsAnimating)
            {
                if(shouldDisplayAnimatingMsg)
                {
                    UIMessageManager.Instance.SpawnMessage(gameplaynimatingMsg, true, true);
                }

                return true;
            }
        }
        return false;
    }

    public void UpdateBehaviour()
    {
        // A one-shot trigger that has already fired ignores all further input, including the state
        // toggle.
        if(IsTriggered)
        {
            return;
        }

        SwitchCurrentState();
        if (IgnoreObjectToTrigger) return;

        // Reported before UpdateAllGameplay, so the controller already holds the new state by the
        // time the targets update.
        GamePlayController.Instance.UpdateTriggerGamePlayRequirement(this, objectToTrigger, currentTriggerState, triggerStateToOperate);
        UpdateAllGameplay();

        // With a delayed list, this flag and the save below are set before the coroutine has fired
        // any target, because UpdateAllGameplay returns as soon as it starts the coroutine.
        if (isTriggerOnce)
        {
            IsTriggered = true;
        }

        SerializationManager.Instance.UpdateItemToGameplayTriggerList(this);
    }

    public void SwitchCurrentState()
    {
        switch (currentTriggerState)
        {
            case TriggerStateCurrent.On:
                currentTriggerState = TriggerStateCurrent.Off;
                break;

            case TriggerStateCurrent.Off:
                currentTriggerState = TriggerStateCurrent.On;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Only raises ForceGamePlayReadyOnLoad on each non-null target; it does not call
    /// UpdateGamePlay itself.
    /// </summary>
    public void ForceUpdateGameplay()
    {
        foreach(var gplay in objectToTrigger)
        {
            if (gplay != null) gplay.ForceGamePlayReadyOnLoad = true;
        }
    }
    /// <summary>
    /// Updates all gameplay in the list.
    /// </summary>
    public void UpdateAllGameplay()
    {
            // The coroutine path returns at once, so the loop below runs only when no delay is
            // configured.
            if (shouldDelayObjectInList) { StartCoroutine(DelayAllGameplay()); return; }
            foreach (var gplay in objectToTrigger)
            {
                if (gplay != null)
                {
                    gplay.UpdateGamePlay();
                }
            }
    }

    /// <summary>
    /// Worked timing with a 0.5 s delay and three targets: fire-only mode fires all three together
    /// at 0.5 s. Without the initial delay they fire at 0, 0.5 and 1.0 s. With it they fire at 0.5,
    /// 1.5 and 2.5 s, because each step waits both before and after its target.
    /// </summary>
    public override IEnumerator DelayAllGameplay()
    {
        // The base coroutine finishes before any delay here starts.
        yield return base.DelayAllGameplay();
        if(isDelayOnFireOnly) yield return new WaitForSeconds(delayBetweenObjectInList);
        foreach (var gplay in objectToTrigger)
        {
            if (initialDelayBetweenObjectInList && !isDelayOnFireOnly) yield return new WaitForSeconds(delayBetweenObjectInList);
            if (gplay != null)
            {
                gplay.UpdateGamePlay();
            }
            if (!isDelayOnFireOnly) yield return new WaitForSeconds(delayBetweenObjectInList);
        }


        yield return null;
    }
}
