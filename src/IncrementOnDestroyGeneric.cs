/*
 * Extends the inherited variable counter with three routes: trigger enter and exit with their own
 * min, max and step, a custom gameplay event, and destruction. On destroy or a custom event, one
 * of two things happens. Either a single variable is bumped and a quest hook fires once it reaches
 * max, or each questAttributes entry is filtered by team and quest state. In that second case its
 * variable is incremented, its quest entry is marked Success once the compared maximum is reached,
 * and the quest is completed when all entries succeed. Unloading this object's level is handled
 * like leaving the trigger. Every route rewrites the inherited variable, increment, min, max or
 * incrementOn fields before calling the base increment.
 */
using PixelCrushers.DialogueSystem;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static QuestManagerSO;

public class IncrementOnDestroyGeneric : IncrementOnDestroy
{
    [Header("Custom OnDestroy Properties")]
    [Tooltip("If TRUE, it will ignore the quest properties and trigger the NPC Quest Controller when the variables count are met.")]
    [SerializeField] private bool shouldTriggerNPCQuestControllerOnVariableIncrease = false;
    [Tooltip("The Quest Name to trigger when the variable count is met. Useful to trigger villager tutorial message.")]
    [ConditionalHide("shouldTriggerNPCQuestControllerOnVariableIncrease", true)]
    [QuestPopup] public string questNameToTrigger = string.Empty;

    [System.Serializable]
    public class QuestAttributes
    {
        [Header("Quest Manager Properties")]
        [QuestPopup] public string questName;
        public bool shouldUpdateQuestManagerOnActiveQuestOnly;
        [Tooltip("The NPC required to activate the quest properties. Otherwise, the quest attributes will be ignored.")]
        [ActorPopup] public string requiredNPCInTeam;
        [Space(6)]
        [Tooltip("Do we want the quest to auto start?")]
        public bool shouldStartQuestAutomatically;
        [Space(6)]
        [Tooltip("Do we want the quest to auto complete?")]
        public bool shouldCompleteQuestAutomatically;
        [ConditionalHide("shouldCompleteQuestAutomatically", true, true)]
        [Tooltip("Delay the quest alert feedback set in the custom alert msg property.")]
        [Space(6)]
        public float delayQuestEntryAlertOnUpdate;

        [Tooltip("Increment on Destroy or Disable.")]
        [Space(6)]
        public IncrementOn incrementOn = IncrementOn.Destroy;
        /// <summary>
        /// A 1-based entry number, matching the completion loop, which checks entries 1 through the
        /// quest's entry count.
        /// </summary>
        public int questEntry;
        [Tooltip("Increment this Dialogue System variable."), VariablePopup] public string variable = string.Empty;
        [Tooltip("Increment the variable by this amount. Use a negative value to decrement.")] public int increment = 1;
        /// <summary>
        /// Names another variable whose current value is the target, so the goal can change at
        /// runtime instead of being a constant.
        /// </summary>
        [Tooltip("Compare the variable to increment with this Variable Max value."), VariablePopup] public string maxValueToCompare = string.Empty;
    }

    [Space(20)]
    [Tooltip("If the quest name is not defined, the alert won't play.")]
    public QuestAlertManager.CustomAlertMsgProperty customAlertMsgProperty;


    public List<QuestAttributes> questAttributes = new List<QuestAttributes>();

    [VariablePopup] public string variableToUpdate = string.Empty;
    [Tooltip("Decrement the variable by this amount (Use negative value). Can't go below Min value.")]
    [SerializeField] private int decrementVariable = 1;
    [Tooltip("Increment the variable by this amount. Can't go above Max value.")]
    [SerializeField] private int incrementVariable = 1;
    [SerializeField] private int maxValue = 1;

    [Header("Variable when using a Custom Event or a Trigger on Enter / Exit.\n--- OnTriggerExit is triggered when the level is unloaded / the player teleported / reloading --- ")]
    [Space(8)]
    [Tooltip("Force the Quest Change Callback. This will refresh the Quest Gameplay Controller to force events.")]
    [SerializeField] private bool forceQuestChangeCallback;
    [Space(8)]
    [SerializeField] private bool updateVariableOnTriggerExit;
    [SerializeField] private int minValue = 0;

    public override void OnEnable()
    {
        base.OnEnable();

        // Removing the handler before adding it keeps a re-enabled component from being subscribed
        // twice.
        LevelManager.LevelsWillBeUnloaded -= LevelsWillBeUnloaded;
        LevelManager.LevelsWillBeUnloaded += LevelsWillBeUnloaded;
    }

    public override void OnDisable()
    {
        base.OnDisable();

        LevelManager.LevelsWillBeUnloaded -= LevelsWillBeUnloaded;
    }

    private void LevelsWillBeUnloaded(List<string> levelsToUnload)
    {
        // Reacts only when this object's own scene is among those being unloaded. The exit update
        // runs before the base unload handler.
        if (levelsToUnload.Contains(gameObject.scene.name))
        {
            DecrementOnTriggerExit();
            OnLevelWillBeUnloaded();
        }
    }

    /// <summary>
    /// This will Increment the variable value when called.
    /// </summary>
    public void IncrementOnCustomGameplayEvent()
    {
        IncrementCustomVariable();
    }

    /// <summary>
    /// This Method will Increment the Variable value when the Player has entered the Item Trigger collider.
    /// </summary>
    public void IncrementOnTriggerEnter()
    {
        // increment is inherited state shared with the destroy path, so a trigger call overwrites
        // whatever a quest attribute left there.
        increment = incrementVariable;
        IncrementTriggerVariable();
    }

    /// <summary>
    /// This Method will decrement the Variable when the Player has left the Item Trigger collider.
    /// </summary>
    public void DecrementOnTriggerExit()
    {
        // With this flag off, neither leaving the trigger nor unloading the level changes the
        // variable.
        if (!updateVariableOnTriggerExit)
        {
            return;
        }

        increment = decrementVariable;
        IncrementTriggerVariable();
    }

    private void IncrementTriggerVariable()
    {
        // Example: minValue 0, maxValue 1, incrementVariable 1. On entry the bounds become 0 and 1
        // and the step becomes 1, and TryIncrement is then called with those fields in place. A
        // later exit uses decrementVariable with the same bounds.
        min = minValue;
        max = maxValue;

        variable = variableToUpdate;
        TryIncrement();

        if (forceQuestChangeCallback)
        {
            RefreshQuestChange();
        }
    }

    private void RefreshQuestChange()
    {
        QuestManager.Instance.TriggerQuestChanges(string.Empty);
    }

    public override void OnDestroy()
    {
        // incrementOn is overwritten by each quest attribute that IncrementCustomVariable
        // processes, so the last processed entry decides whether a later destroy counts.
        if (incrementOn == IncrementOn.Destroy)
        {
            IncrementCustomVariable();
        }
    }

    private void IncrementCustomVariable()
    {
        // Nothing is counted while the level is not ready or when CanIncrement refuses. A creature
        // flagged IsDeadOnReload is also skipped.
        if (!LevelManager.Instance.IsLevelReady)
        {
            return;
        }

        if (!CanIncrement())
        {
            return;
        }

        var character = GetComponent<CreatureBase>();
        if (character != null)
        {
            if (character.IsDeadOnReload)
            {
                return;
            }
        }

        if (shouldTriggerNPCQuestControllerOnVariableIncrease)
        {
            // Destroy mode goes through the base OnDestroy, and other modes call TryIncrement
            // directly. The variable is then read back and compared with the inherited max.
            if (incrementOn == IncrementOn.Destroy)
            {
                base.OnDestroy();
            }
            else
            {
                TryIncrement();
            }

            int value = DialogueLua.GetVariable(variable).asInt;
            // Example: max 3 and the variable reads 3 after the update, so the quest hook fires.
            // At 2 it does not. Either way the return means the attribute list is never reached.
            if (value >= max)
            {
                QuestManager.Instance.TriggerCustomVariableReachedCount(questNameToTrigger);
            }

            return;
        }

        for (int i = 0; i < questAttributes.Count; i++)
        {
            // An attribute that names a required NPC is skipped unless that character is in the
            // team. An empty name means there is no requirement.
            if (!string.IsNullOrEmpty(questAttributes[i].requiredNPCInTeam))
            {
                if (!PlayerManager.Instance.ReturnIfCharacterInTeam(questAttributes[i].requiredNPCInTeam))
                {
                    continue;
                }
            }

            QuestState questState = QuestLog.GetQuestState(questAttributes[i].questName);
            if (questAttributes[i].shouldUpdateQuestManagerOnActiveQuestOnly)
            {
                if (questState != QuestState.Active)
                {
                    continue;
                }
            }

            // Active and Success quests are left as they are. Any other state may be started here
            // before counting, if the attribute asks for it.
            switch (questState)
            {
                case QuestState.Active:
                    break;
                case QuestState.Success:
                    break;
                default:
                    if (questAttributes[i].shouldStartQuestAutomatically)
                    {
                        QuestManager.Instance.StartQuestFromItemOrTrigger(null, questAttributes[i].questName);
                    }
                    break;
            }


            // These assignments overwrite inherited fields for each attribute in turn, so the
            // increment below uses this entry's variable, step and mode.
            incrementOn = questAttributes[i].incrementOn;
            variable = questAttributes[i].variable;
            increment = questAttributes[i].increment;

            if (incrementOn == IncrementOn.Destroy)
            {
                base.OnDestroy();
            }
            else
            {
                TryIncrement();
            }

            int questCurrentValue = DialogueLua.GetVariable(variable).asInt;
            int questMaxValue = DialogueLua.GetVariable(questAttributes[i].maxValueToCompare).AsInt;
            int maxEntryCount = QuestLog.GetQuestEntryCount(questAttributes[i].questName);
            bool isQuestEntryCompleted = QuestLog.GetQuestEntryState(questAttributes[i].questName, questAttributes[i].questEntry) == QuestState.Success;
            // Example: current value 3, compared value 3, entry still Active. The entry becomes
            // Success and its event fires once. On the next call isQuestEntryCompleted is true, so
            // neither repeats. That flag was read before this update and is reused below to gate
            // alerts.
            if (questCurrentValue >= questMaxValue && !isQuestEntryCompleted)
            {
                QuestLog.SetQuestEntryState(questAttributes[i].questName, questAttributes[i].questEntry, QuestState.Success);
                QuestManager.Instance.TriggerQuestEntryEvent(questAttributes[i].questName, questAttributes[i].questEntry);
            }

            if (!questAttributes[i].shouldCompleteQuestAutomatically)
            {
                // The alert plays only when the alert property names a quest and the entry was not
                // complete before this call. It uses the current attribute's delay.
                if (!string.IsNullOrEmpty(customAlertMsgProperty.questName) && !isQuestEntryCompleted)
                {
                    StartCoroutine(PlayAlertMsg(questAttributes[i].delayQuestEntryAlertOnUpdate));
                }

                // Skipping to the next entry leaves later entries to be processed as well.
                continue;
            }

            bool isQuestCompleted = true;
            // Entries are 1-based, so for three entries the loop checks 1, 2 and 3 and stops at
            // the first one not in Success.
            for (int j = 0; j < maxEntryCount; j++)
            {
                var questEntryState = QuestLog.GetQuestEntryState(questAttributes[i].questName, j + 1);
                if (questEntryState != QuestState.Success)
                {
                    isQuestCompleted = false;
                    break;
                }
            }

            if (isQuestCompleted)
            {
                QuestManager.Instance.SetQuestCompleted(questAttributes[i].questName);
            }
            else
            {
                if (!string.IsNullOrEmpty(customAlertMsgProperty.questName) && !isQuestEntryCompleted)
                {
                    StartCoroutine(PlayAlertMsg(questAttributes[i].delayQuestEntryAlertOnUpdate));
                }
            }
        }
    }

    private IEnumerator PlayAlertMsg(float delay)
    {
        // The alert title comes from customAlertMsgProperty.questName, not from the attribute that
        // started the coroutine. The body is translated from "DialogueManager/" plus the alert
        // type name.
        yield return new WaitForSeconds(delay);

        QuestAlertManager.Instance.ShowAlertEntryAdded(QuestLog.GetQuestTitle(customAlertMsgProperty.questName),
            I2.Loc.LocalizationManager.GetTranslation("DialogueManager/" + customAlertMsgProperty.customAlertType.ToString()), true);
    }
}
