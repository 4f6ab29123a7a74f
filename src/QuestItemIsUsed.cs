/*
 * Lets a scene object react when the player, standing in its trigger volume, uses an inventory
 * item, clicks it or sends a custom event. Each QuestRequirement combines quest state, quest
 * entry, item, NPC and activation checks. ValidateItemUsage collects every requirement that passes
 * and starts their delayed events and audio events together. While a sequence runs, the team is
 * frozen and further uses are ignored. If a passing requirement asks for a flash, the first such
 * one plays a fade in and out through ResurrectionManager, then its post-flash event, then removes
 * the used item; only after that is the team released. On enable, requirements flagged for reload
 * replay OnQuestItemUsed for quests already in Success.
 */
using System.Collections;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.Events;

public class QuestItemIsUsed : MonoBehaviour
{
    public List<QuestRequirement> questRequirements =  new List<QuestRequirement>();
    /// <summary>
    /// When set, every requirement passes and all checks are skipped.
    /// </summary>
    [SerializeField] private bool debugIgnoreRequirements;
    /// <summary>
    /// Set by the trigger volume callback; all activation is ignored while false.
    /// </summary>
    bool isPlayerInsideTriggerVolume;
    /// <summary>
    /// Blocks new uses while a sequence is pending; always set together with PlayerMovement's team
    /// freeze.
    /// </summary>
    bool isSequenceRunning;
    

    [System.Serializable]
    public class QuestRequirement
    {
        [QuestPopup]
        [Header("Quest Item Settings")]
        public string requiredQuestName;
        [QuestState]
        public QuestState requiredQuestState;

        /// <summary>
        /// 0 turns the entry check off; any other value must be an entry in Success within
        /// requiredQuestName.
        /// </summary>
        [QuestEntryPopup]
        public int requiredQuestEntryCompleted;
        
        [Header("Activation Settings")]
        [Space(10)]
        [Tooltip("If true, the quest item will be activated on mouse click.")]
        public bool isActivationOnMouseClick;
        [Tooltip("If true, the quest item will be activated on custom event.")]
        public bool isActivationOnCustomEvent;


        [Space(10)]
        [Header("Item Required Settings")]
        public bool isItemRequired;
        /// <summary>
        /// Compared with the used item's name through this enum value's ToString.
        /// </summary>
        [ConditionalHide("isItemRequired",true)]
        public ResourcesEnum.QuestType requiredItemType;
            
        [Header("NPC Settings")]
        [Space(10)]
        public bool isNPCRequired;
        [ConditionalHide("isNPCRequired",true)]
        [ActorPopup]
        public string requiredNPC;
        [Tooltip("Delay before we trigger the Quest Status (Complete / Etc.)")]
        public float delayBeforeTriggeringItemEvents;

        [Space(10)]
        [Tooltip("This event is called when the quest item is used")]
        public UnityEvent OnQuestItemUsed;

        [Space(10)]
        [Tooltip("Delay before we trigger the custom audio event linked to the quest (on quest update)")] 
        public float delayBeforeTriggeringAudioEvents;
        [Tooltip("This event is called when the quest item is used")]
        public UnityEvent OnQuestItemUsedPlayAudio;


        [Tooltip("If true, will trigger a custom audio event and send an override to the whispermanager script.")]
        [Space(5)]
        public bool isTriggeringCustomAudio;


        [Tooltip("If true, will trigger a white flash like the resurrection altar.")]
        [Space(5)]
        public bool isTriggeringFlash;

        [ConditionalHide("isTriggeringFlash",true)]public float delayBeforeTriggeringFlash;
                                                   
        [ConditionalHide("isTriggeringFlash",true)]
        public Color fadeInColor = Color.white;
                                                   
        [ConditionalHide("isTriggeringFlash",true)]
        public Color fadeOutColor = Color.white;
                                                   
        [ConditionalHide("isTriggeringFlash",true)]
        public float pauseFlashDuration = 0.5f;
        
                                                   
        [ConditionalHide("isTriggeringFlash",true)]
        [Tooltip("This event is called before the Flash fades out (after the in-between delay for the flash).")]
        [Space(5)]
        public UnityEvent BetweenFlashFades;
        [Space(5)]
        public UnityEvent OnPostFlashEvent;
        
        /// <summary>
        /// On reload, only OnQuestItemUsed is replayed, immediately, with no delay, audio or flash.
        /// </summary>
        [Tooltip("If true, the events inside \"OnQuestItemUse\" will be triggered on reload.")]
        [Space(10)]
        public bool triggerEventsOnQuestCompleted;
    }

    private void OnEnable()
    {
        UICharacterInGameUpdate.GameplayItemIsUsed -= ValidateItemUsage;
        UICharacterInGameUpdate.GameplayItemIsUsed += ValidateItemUsage;
        
        // Runs on every enable, so the scene reflects quests finished earlier, for example after
        // loading.
        ReloadEventsOnCompletedQuests();
    }

    private void OnDisable()
    {
        UICharacterInGameUpdate.GameplayItemIsUsed -= ValidateItemUsage;
        // Releases the lock and the team freeze if the object is disabled while a sequence is
        // pending.
        if (isSequenceRunning)
        {
            SetSequenceRunning(false);
        }
    }

    private void ReloadEventsOnCompletedQuests()
    {
        for (int i = 0; i < questRequirements.Count; i++)
        {
            if (questRequirements[i].triggerEventsOnQuestCompleted && 
                QuestLog.GetQuestState(questRequirements[i].requiredQuestName) == QuestState.Success)
            {
                questRequirements[i].OnQuestItemUsed?.Invoke();
            }
        }
    }

    private IEnumerator PlayFlashEffect(QuestRequirement questRequirement)
    {
        // Without either manager the flash is skipped, but DelayTriggerFlash still runs the
        // post-flash event and releases the sequence.
        if (ResurrectionManager.Instance == null || QuestManager.Instance == null)
        {
            yield break;
        }
        
        // Each fade is yielded as a nested coroutine, so it finishes before the pause and the next
        // fade start.
        yield return StartCoroutine(ResurrectionManager.Instance.StartResurrectionSequence(questRequirement.fadeInColor));
        yield return new WaitForSeconds(questRequirement.pauseFlashDuration);
        questRequirement.BetweenFlashFades?.Invoke();
        yield return StartCoroutine(ResurrectionManager.Instance.EndResurrectionSequence(questRequirement.fadeOutColor));
    }

    public void UpdatePlayerInsideTriggerVolumeEvent(bool isInside)
    {
        isPlayerInsideTriggerVolume = isInside;
        if (WhisperManager.Instance != null)
        {
            // Registers this object with WhisperManager while the player is inside and clears the
            // registration on exit.
            WhisperManager.Instance.QuestItemIsUsed = isInside? this : null;
        }
    }

    public void TriggerOnMouseClick()
    {
        for (int i = 0; i < questRequirements.Count; i++)
        {
            if (questRequirements[i].isActivationOnMouseClick)
            {
                // Runs validation once when any requirement is activated on mouse click.
                ValidateItemUsage(null);
                break;
            }
        }
    }

    public void TriggerOnCustomEvent()
    {
        for (int i = 0; i < questRequirements.Count; i++)
        {
            if (questRequirements[i].isActivationOnCustomEvent)
            {
                // No item is passed, so only requirements without an item that have click or
                // custom activation can pass; a click therefore also satisfies custom-event-only
                // requirements, and the reverse.
                ValidateItemUsage(null);
                break;
            }
        }
    }

    /// <summary>
    /// True when at least one requirement passes for this item and every passing one triggers
    /// custom audio.
    /// </summary>
    public bool ReturnIfDisableDefaultAudioItem(InventoryManager.Item item)
    {
        List<QuestRequirement> completedQuestRequirements = ReturnCompletedQuestRequirements(item);
        for (int i = 0; i <completedQuestRequirements.Count; i++)
        {
            if (!completedQuestRequirements[i].isTriggeringCustomAudio)
            {
                return false;
            }
        }
        // Rebuilds the list; when it is empty the loop above returns nothing, and this count check
        // is what yields false.
        return ReturnCompletedQuestRequirements(item).Count > 0;
    }

    private void ValidateItemUsage(InventoryManager.Item item)
    {
        if (!isPlayerInsideTriggerVolume)
        { 
            return;   
        }
        
        // A use during a pending sequence is dropped, not queued.
        if (isSequenceRunning)
        {
            return;
        }

        List<QuestRequirement> completedRequirements = ReturnCompletedQuestRequirements(item);
        if (completedRequirements.Count > 0)
        {
            // The team is frozen before any event starts; it is released at once when no flash
            // follows, otherwise at the end of DelayTriggerFlash.
            SetSequenceRunning(true);
            bool isFlashCompleted = false;
            // Kept only to remove one unit of the item after a flash; click or custom activation
            // gives null, and nothing is removed.
            string itemName = item == null || string.IsNullOrEmpty(item.resourcesItem.itemName )? null : item.resourcesItem.itemName ;
            QuestRequirement flashedQuest = null;
            for (int i = 0; i < completedRequirements.Count; i++)
            {
                // All passing requirements start together, each on its own delays; the lock does
                // not wait for these events, so without a flash they fire after the lock is
                // released.
                StartCoroutine(TriggerQuestEvent(completedRequirements[i]));
                StartCoroutine(TriggerQuestAudioEvent(completedRequirements[i]));
                // Only the first flashing requirement in list order is kept; later ones still run
                // their events but get no flash.
                if (completedRequirements[i].isTriggeringFlash && !isFlashCompleted)
                {
                   isFlashCompleted = completedRequirements[i].isTriggeringFlash;
                   flashedQuest = completedRequirements[i];
                }
            }

            if (isFlashCompleted)
            {
                StartCoroutine(DelayTriggerFlash(flashedQuest,itemName));
            }
            else
            {
                SetSequenceRunning(false);
            }
        }
    }

    private void SetSequenceRunning(bool isRunning)
    {
        isSequenceRunning = isRunning;
        PlayerMovement.Instance.IsTeamFrozen = isRunning;
    }

    private IEnumerator DelayTriggerFlash(QuestRequirement questRequirement, string itemName)
    {
        if (questRequirement == null)
        {
            yield break;
        }

        // The flash delay is counted from the use, in parallel with the event and audio delays.
        yield return new WaitForSeconds(questRequirement.delayBeforeTriggeringFlash);
        yield return StartCoroutine(PlayFlashEffect(questRequirement));
        questRequirement.OnPostFlashEvent?.Invoke();
        if (!string.IsNullOrEmpty(itemName))
        {
            // The used item is removed only on this flash path.
            QuestManager.Instance.TakeItemFromConversation(itemName,1);
        }
        SetSequenceRunning(false);
    }

    private IEnumerator TriggerQuestEvent(QuestRequirement questRequirement)
    {
        yield return new WaitForSeconds(questRequirement.delayBeforeTriggeringItemEvents);
        questRequirement.OnQuestItemUsed?.Invoke();
    }
    
    private IEnumerator TriggerQuestAudioEvent(QuestRequirement questRequirement)
    {
        yield return new WaitForSeconds(questRequirement.delayBeforeTriggeringAudioEvents);
        questRequirement.OnQuestItemUsedPlayAudio?.Invoke();
    }

    private List<QuestRequirement> ReturnCompletedQuestRequirements(InventoryManager.Item item)
    {
        List<QuestRequirement> completedRequirements = new List<QuestRequirement>();
        // Example: a requirement with no item required and isActivationOnMouseClick true passes a
        // click (item null, true == true) but fails an item use (false == true).
        for (int i = 0; i < questRequirements.Count; i++)
        {
            // A requirement passes when every enabled check holds: an empty quest name skips the
            // state check, entry 0 skips the entry check, and one without an item answers only its
            // own activation (an item's use, or a click or custom event).
            if (debugIgnoreRequirements || 
                (
            ((string.IsNullOrEmpty(questRequirements[i].requiredQuestName) || QuestLog.GetQuestState(questRequirements[i].requiredQuestName) == questRequirements[i].requiredQuestState)
             && (questRequirements[i].requiredQuestEntryCompleted == 0 || QuestLog.GetQuestEntryState(questRequirements[i].requiredQuestName, questRequirements[i].requiredQuestEntryCompleted) == QuestState.Success))
             && (!questRequirements[i].isNPCRequired || PlayerManager.Instance.ReturnIfCharacterInTeam(questRequirements[i].requiredNPC)))
             && (questRequirements[i].isItemRequired || (item == null) == (questRequirements[i].isActivationOnMouseClick || questRequirements[i].isActivationOnCustomEvent))
             && (!questRequirements[i].isItemRequired || (item != null && item.resourcesItem.itemName == (questRequirements[i].requiredItemType.ToString()))))
            {
                completedRequirements.Add(questRequirements[i]);
            }
        }

        // Keeps the order of questRequirements, which decides which requirement supplies the
        // flash.
        return completedRequirements;
    }
}
