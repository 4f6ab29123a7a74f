/*
 * Activates and deactivates scene objects according to quest progress. Each QuestItemProperties
 * entry names a quest and the states it accepts, plus an optional Lua variable with an expected
 * value and an optional NPC who must be in the player's team. On enable, and whenever a quest, a
 * quest state or the team changes, a coroutine waits until the end of the frame and then
 * re-evaluates every entry. A met condition activates itemsToSpawns, deactivates itemsToUnspawns
 * and, after a delay, invokes OnExecuteQuest. Most unmet conditions do the reverse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PixelCrushers.DialogueSystem;
using UnityEngine.Events;


public class QuestGameplayController : MonoBehaviour
{
    [Tooltip("Delay before the execution of the quest event. MUST have a minimum delay when spawning creatures.As the creatures can set themselves to hidden at the same time the quest enable them")]
    public float defaultDelayBeforeExecution = 0.2f;
    [SerializeField] public List<QuestItemProperties> questItemProperties = new List<QuestItemProperties>();

    [Serializable]
    public class QuestItemProperties {
        [ActorPopup] [Tooltip("The NPC required to activate the quest properties.")]public string requiredNPCInTeam;
        [QuestPopup] public string questName;
        /// <summary>
        /// Used as a bit mask: the entry matches if the quest's current state shares any flag with
        /// this value.
        /// </summary>
        [Tooltip("The state of the current quest - Can use multiple state to execute the gameplay")] public QuestState requestedQuestState;
        [Tooltip("The variable we use to check if we can spawn the item.")] [VariablePopup] public string requestedQuestVariable;
        [Tooltip("The state of the current variable - Can be int, string or bool value")] public string requestedQuestVariableValue;
        [Tooltip("If the variable is false, then we trigger the itemsToSpawn / unspawn to set them visible / unvisible.\nBasically, when the condition is not met, the spawned items list are SetActive(FALSE) and the unspawn items list are SetActive(TRUE)")] public bool shouldReverseItemsSpawningCondictionOnFalse;
        [Tooltip("Is only executed when the conditions are TRUE")] [Space(8)] public UnityEvent OnExecuteQuest;
        public List<GameObject> itemsToSpawns = new List<GameObject>();
        public List<GameObject> itemsToUnspawns = new List<GameObject>();
        [Tooltip("Delay before the execution of the quest event. MUST have a minimum delay when spawning creatures.As the creatures can set themselves to hidden at the same time the quest enable them")]public float delayBeforeExecution = 0.2f;
    }

    private void OnEnable()
    {
        // Removing the handler before adding it keeps it from being registered twice if OnEnable
        // runs again.
        QuestAlertManager.QuestStateHasChanged -= QuestStateHasChanged;
        QuestAlertManager.QuestStateHasChanged += QuestStateHasChanged;
        QuestManager.QuestHasChanged -= QuestHasChanged;
        QuestManager.QuestHasChanged += QuestHasChanged;
        PlayerManager.CharacterGroupChange -= CharacterGroupHasChanged;
        PlayerManager.CharacterGroupChange += CharacterGroupHasChanged;

        // Evaluates once on enable, so objects match quests that progressed while this controller
        // was inactive.
        StartCoroutine(UpdateQuestOnStateChanges());
    }

    private void OnDisable()
    {
        QuestManager.QuestHasChanged -= QuestHasChanged;
        QuestAlertManager.QuestStateHasChanged -= QuestStateHasChanged;
        PlayerManager.CharacterGroupChange -= CharacterGroupHasChanged;
    }


    private void QuestHasChanged(string questName)
    {
        StartCoroutine(UpdateQuestOnStateChanges());
    }
    
    private void QuestEntryIsCompleted(string questName, int entryIndex) 
    {
        StartCoroutine(UpdateQuestOnStateChanges());
    }
    
    private void QuestStateHasChanged(string quest)
    {
        StartCoroutine(UpdateQuestOnStateChanges());
    }

    private void CharacterGroupHasChanged(bool isRemoved, PlayerManager.Player player)
    {
        StartCoroutine(UpdateQuestOnStateChanges());
    }
    
    private IEnumerator UpdateQuestOnStateChanges()
    {
        // Deferring to the end of the frame lets other changes made in the same frame be seen;
        // each triggering event starts its own full pass.
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < questItemProperties.Count; i++)
        {
            // A missing required NPC forces the disabled layout regardless of quest state.
            if (!string.IsNullOrEmpty(questItemProperties[i].requiredNPCInTeam) && !PlayerManager.Instance.ReturnIfCharacterInTeam(questItemProperties[i].requiredNPCInTeam))
            {
                SpawnItems(i,false);
                continue;
            }
            // Example: with requestedQuestState set to Active|Success and the quest in Success,
            // the AND is nonzero and the entry applies; with the quest Unassigned it is zero and
            // the objects are disabled.
            if ((QuestLog.GetQuestState(questItemProperties[i].questName) & questItemProperties[i].requestedQuestState) != 0)
            {
                if (!string.IsNullOrEmpty(questItemProperties[i].requestedQuestVariable))
                {
                    var luaResult = DialogueLua.GetVariable(questItemProperties[i].requestedQuestVariable);
                    // If the variable has no value, neither branch runs and the objects keep their
                    // current state.
                    if (luaResult.hasReturnValue)
                    {
                        if(QuestManager.Instance.ReturnIfLuaConditionIsValide(luaResult, questItemProperties[i].requestedQuestVariableValue))
                        {
                            SpawnItems(i,true);
                        }
                        else
                        {
                            // Without the reverse flag, a value mismatch leaves the objects as
                            // they are instead of disabling them.
                            if (questItemProperties[i].shouldReverseItemsSpawningCondictionOnFalse)
                            {
                                SpawnItems(i,false);
                            }
                        }
                    }
                }
                else
                {
                    SpawnItems(i,true);
                }
            }
            else
            {
                SpawnItems(i,false);
            }
        }
    }

    private void SpawnItems(int index,bool isQuestItemEnabled)
    {
        if(questItemProperties[index] == null)
        {
            return;
        }
        // Unity's null check also skips references to destroyed objects.
        questItemProperties[index].itemsToSpawns.ForEach(x => {if(x!= null){x.SetActive(isQuestItemEnabled);}});
        questItemProperties[index].itemsToUnspawns.ForEach(x => {if(x!= null){x.SetActive(!isQuestItemEnabled);}});
        if (isQuestItemEnabled)
        {
            // OnExecuteQuest fires on every pass that finds the condition met, so it can fire
            // again whenever any quest or the team changes.
            StartCoroutine(DelayOnExecuteQuest(index));
        }
    }

    private IEnumerator DelayOnExecuteQuest(int index)
    {
        // Uses this entry's own delay.
        yield return new WaitForSeconds(questItemProperties[index].delayBeforeExecution);
        questItemProperties[index].OnExecuteQuest?.Invoke();
    }
}
