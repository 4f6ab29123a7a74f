/*
 * Decides which quest from its quest list an NPC or UI team character should offer right now, and
 * sets its conversation trigger, usable, chat bubble, highlight and quest indicator to match. On
 * enable it registers a Lua function and subscribes to level-up, new-quest, quest-state, location,
 * entry-completed and custom-variable events. Each of these handlers schedules SetCurrentQuest
 * after a short delay, except that a new quest only does so when its flag is true. A startup
 * coroutine waits for characters and the QuestManager, resolves the quest list by character name
 * if none is assigned, sets the dialogue actor, then runs the first SetCurrentQuest. Conversation
 * trigger and usable changes are applied at the end of the frame.
 */
using System;
using System.Collections;
using PixelCrushers.DialogueSystem;
using UnityEngine;

/// <summary>
/// Quest NPC Controller
/// 
/// Manages the quests visibility and properties.
/// </summary>
public class QuestNPCController : MonoBehaviour
{
    #region Properties

    #region Serialized properties

    /// <summary>
    /// This object is shown and hidden by SetNPCVisibility. When isQuestControllerOnNonNPC is true,
    /// its name is also the key used to look up the quest list.
    /// </summary>
    [Header("The Modular Character Properties")]
    [SerializeField]
    private GameObject NPC;
    [SerializeField]
    private NPCPatrolBehaviour npcPatrolBehavior;

    /// <summary>
    /// If this is left empty, WaitForCharacterCreation fills it from QuestManager.ReturnNPCQuestSO
    /// using ReturnCurrentPlayerName. If it is still null, SetCurrentQuest hides the chat and
    /// stops.
    /// </summary>
    [Header("Quest Properties")]
    [Tooltip("Filled dynamically when spawning the NPC, based on the player class attribute name.\n" +
        "If you want to force the NPC, you NEED to add the SO in the inspector.")]
    public MyNPCQuestsSO nPCQuestsSO;
    /// <summary>
    /// When true, the name comes from NPC.name, the portrait is null, and startup does not wait for
    /// playerNPC.
    /// </summary>
    [SerializeField]
    [Tooltip("TRUE if the script is on a NPC that cannot be used by the player (no team, etc, custom visual)")]
    private bool isQuestControllerOnNonNPC;
    /// <summary>
    /// When true, uICharacterInGame supplies the name and sprite. This is also the only mode in
    /// which SetCharacterChat can make the chat visible.
    /// </summary>
    [SerializeField]
    [Tooltip("TRUE if the script is on the character (team template) prefab UI ")]
    private bool isQuestControllerOnUICharacter;
    /// <summary>
    /// Used when neither mode flag is set; startup waits until its CurrentPlayer is non-null.
    /// </summary>
    [ConditionalHide(nameof(isQuestControllerOnUICharacter), true, true)]
    public PlayerNPC playerNPC;
    [SerializeField]
    [ConditionalHide(nameof(isQuestControllerOnUICharacter), true)]
    private UICharacterInGame uICharacterInGame;
    /// <summary>
    /// ToggleQuestProperties turns this on when the applied quest is Offered, or Active with its
    /// entries reported complete, and forces it off whenever a conversational quest is passed.
    /// </summary>
    [SerializeField]
    [ConditionalHide(nameof(isQuestControllerOnUICharacter), true)]
    private CustomEvents chatHightlightCustomEvent;

    [SerializeField]
    [ConditionalHide(nameof(isQuestControllerOnUICharacter), true)]
    [Header("Quest Scripts Properties")]
    private UIcharacterChat uICharacterChat;
    [SerializeField]
    private DialogueActor dialogueActor;
    [SerializeField]
    private QuestStateListener questStateListener;
    /// <summary>
    /// QUESTNAME is replaced with the current quest name and written into every Lua condition of
    /// every indicator level. For example, quest FindSword gives
    /// AreAllQuestEntriesSuccess("FindSword")  == true.
    /// </summary>
    [SerializeField]
    private string questLuaStringToUpdateIcon = "AreAllQuestEntriesSuccess(\"QUESTNAME\")  == true";
    /// <summary>
    /// Taken at startup from the listener's GameObject. It is used only to hide the indicators for
    /// conversational quests.
    /// </summary>
    private QuestStateIndicator questStateIndicator;
    [SerializeField]
    private DialogueSystemTrigger dialogueSystemTrigger;
    [SerializeField]
    private Usable usable;
    [SerializeField]
    private QuestEvents questEvents;

    #endregion

    #region Private properties

    /// <summary>
    /// Multiplies the delay passed to WaitForNPCFadeIn; a delay of 1.5 waits 3 seconds.
    /// </summary>
    private float delayModifierNPCFadeIn = 2;
    /// <summary>
    /// Seconds DelayQuestUpdate waits before re-evaluating quests.
    /// </summary>
    private float delayBeforeCheckingNewQuest = 1;

    #endregion

    #region Getters

    /// <summary>
    /// The setter body is empty, so the value can only change through the serialized field.
    /// </summary>
    public QuestStateListener QuestStateListener
    {
        get { return questStateListener; }
        private set { }
    }

    #endregion

    #endregion

    #region Methods

    /// <summary>
    /// Each event handler is removed before it is added, so re-enabling never subscribes the same
    /// handler twice. The startup coroutine is started again on every enable.
    /// </summary>
    private void OnEnable()
    {
        // The lambda only supplies the MethodInfo; ConversationSetCurrentQuest is not called here.
        // The Lua function is bound to this instance.
        Lua.RegisterFunction("ConversationSetCurrentQuest", this,
            SymbolExtensions.GetMethodInfo(() => ConversationSetCurrentQuest(string.Empty)));

        PlayerFormulas.PlayerLevelup -= PlayerLevelUp;
        PlayerFormulas.PlayerLevelup += PlayerLevelUp;

        QuestAlertManager.NewQuestAdded -= NewQuestAdded;
        QuestAlertManager.NewQuestAdded += NewQuestAdded;

        QuestAlertManager.QuestStateHasChanged -= QuestStateHasChanged;
        QuestAlertManager.QuestStateHasChanged += QuestStateHasChanged;

        QuestManager.LocationHasChangedQuestUpdates -= LocationHasChanged;
        QuestManager.LocationHasChangedQuestUpdates += LocationHasChanged;

        QuestManager.QuestEntryIsCompleted -= QuestEntryIsCompleted;
        QuestManager.QuestEntryIsCompleted += QuestEntryIsCompleted;

        QuestManager.CustomVariableHasReachedCount -= CustomVariableCountIsReached;
        QuestManager.CustomVariableHasReachedCount += CustomVariableCountIsReached;

        StartCoroutine(WaitForCharacterCreation());
    }

    private void OnDisable()
    {
        // Mirrors OnEnable so that no static event or Lua function keeps pointing at this
        // component after it is disabled.
        Lua.UnregisterFunction("ConversationSetCurrentQuest");
        PlayerFormulas.PlayerLevelup -= PlayerLevelUp;
        QuestAlertManager.NewQuestAdded -= NewQuestAdded;
        QuestAlertManager.QuestStateHasChanged -= QuestStateHasChanged;
        QuestManager.LocationHasChangedQuestUpdates -= LocationHasChanged;
        QuestManager.QuestEntryIsCompleted -= QuestEntryIsCompleted;
        QuestManager.CustomVariableHasReachedCount -= CustomVariableCountIsReached;
    }

    private void CustomVariableCountIsReached()
    {
        StartCoroutine(DelayQuestUpdate());
    }

    /// <summary>
    /// Returns its argument unchanged, so a Lua call gets back the conversation name it passed in.
    /// </summary>
    public string ConversationSetCurrentQuest(string conversation)
    {
        return conversation;
    }

    private void QuestStateHasChanged(string quest)
    {
        StartCoroutine(DelayQuestUpdate());
    }

    private void QuestEntryIsCompleted(string questName, int entryIndex)
    {
        StartCoroutine(DelayQuestUpdate());
    }

    /// <summary>
    /// A recheck is only scheduled when the flag is true.
    /// </summary>
    private void NewQuestAdded(bool isCompleted)
    {
        if (isCompleted)
            StartCoroutine(DelayQuestUpdate());
    }

    /// <summary>
    /// Updates the NPC quests to see if one should be available
    /// </summary>
    private void PlayerLevelUp()
    {
        StartCoroutine(DelayQuestUpdate());
    }

    private void LocationHasChanged()
    {
        StartCoroutine(DelayQuestUpdate());
    }

    /// <summary>
    /// Delay update due to LP not being properly updated.
    /// </summary>
    private IEnumerator DelayQuestUpdate()
    {
        // Every event starts its own coroutine, so a burst of events produces several
        // SetCurrentQuest calls, each one delay after its own event.
        yield return new WaitForSeconds(delayBeforeCheckingNewQuest);

        SetCurrentQuest();
    }

    /// <summary>
    /// Wait for a character to be created.
    /// Also cancel if gameobject is not active, meaning destroyed.
    /// </summary>
    private IEnumerator WaitForCharacterCreation()
    {
        // Polls every frame until characters exist and QuestManager.Instance is set, because the
        // quest list lookup and SetCurrentQuest both use them.
        while (!PlayerManager.AreCharactersCreated)
        {
            yield return null;
        }
        while (!QuestManager.Instance)
        {
            yield return null;
        }

        yield return new WaitForEndOfFrame();

        // A missing indicator is only logged. Setup continues, and WaitForGameLoaded then skips
        // hiding indicators.
        if (QuestStateListener != null)
        {
            questStateIndicator = QuestStateListener.gameObject.GetComponent<QuestStateIndicator>();
            if (questStateIndicator == null)
            {
                Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error,
    $"QuestStateIndicator is null!");
            }
        }

        // Check if the script is on a UI character
        if (isQuestControllerOnUICharacter)
        {
            // A disabled UI character ends setup here without any quest evaluation.
            if (uICharacterInGame != null && !uICharacterInGame.enabled)
            {
                yield break;
            }

            // Waits until the UI character has been given a non-negative position in the
            // characters list.
            while (uICharacterInGame.indexPosInCharactersList < 0)
            {
                yield return null;
            }
        }
        else if (!isQuestControllerOnNonNPC)
        {
            // In plain NPC mode, a missing playerNPC ends setup after the warning.
            if (playerNPC == null)
            {
                Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.HighWarning,
    $"NPC Quest is not setup properly! Maybe an old NPC with an old setup?");

                yield break;
            }

            // The name and sprite are read from CurrentPlayer, so setup waits until one is
            // assigned.
            while (playerNPC.CurrentPlayer == null)
            {
                yield return null;
            }
        }

        // Disable quest UI (chat) for a player ui character in game, quest UI are for NPC only.
        if (isQuestControllerOnUICharacter && uICharacterInGame != null && uICharacterInGame.MyPlayer != null
            && uICharacterInGame.MyPlayer.attributes.isCharacterPlayer)
        {
            // The player's own character never shows quest chat, and setup ends without resolving
            // any quests.
            SetCharacterChat(false);
            yield break;
        }

        // A quest list assigned in the inspector is kept; only a null one is looked up by
        // character name.
        if (nPCQuestsSO == null)
        {
            // Get the right NPCQuestSO based on the player class name attribute
            nPCQuestsSO = QuestManager.Instance.ReturnNPCQuestSO(ReturnCurrentPlayerName());
        }

        // Set the correct NPC dialogue task data
        if (nPCQuestsSO != null)
        {
            // The speaker name comes from the quest list, and the portrait comes from the
            // character for the current mode.
            if (dialogueActor)
            {
                dialogueActor.actor = nPCQuestsSO.npcQuestGiverName;
                dialogueActor.spritePortrait = ReturnCurrentPlayerSprite();
            }
        }
        // This is the first evaluation; later ones come from the event handlers through
        // DelayQuestUpdate.
        SetCurrentQuest();
    }

    /// <summary>
    /// Return the correct sprite image, either for the player ui or quest npcs
    /// </summary>
    private Sprite ReturnCurrentPlayerSprite()
    {
        // Non-NPC mode has no character to read, so there is no portrait.
        if (isQuestControllerOnNonNPC)
        {
            return null;
        }

        if (!isQuestControllerOnUICharacter)
        {
            return playerNPC.CurrentPlayer.attributes.SpriteImage;
        }
        else
        {
            return uICharacterInGame.MyPlayer.attributes.SpriteImage;
        }
    }

    /// <summary>
    /// Return the correct name, either for the player ui or quest npcs
    /// </summary>
    private string ReturnCurrentPlayerName()
    {
        // Uses the same three-way choice as ReturnCurrentPlayerSprite, but non-NPC mode uses the
        // GameObject's name.
        if (isQuestControllerOnNonNPC)
        {
            return NPC.name;
        }

        if (!isQuestControllerOnUICharacter)
        {
            return playerNPC.CurrentPlayer.attributes.name;
        }
        else
        {
            return uICharacterInGame.MyPlayer.attributes.name;
        }
    }

    /// <summary>
    /// Enables or disables NPC conversation and highlight based on latest quest status
    /// </summary>
    private void SetCurrentQuest()
    {
        // Unlock checks use this player character's current level.
        PlayerManager.Player player = PlayerManager.Instance.ReturnCharacterPlayer();

        if (player == null)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Quests, $"Player is null, can check quest level to start.");

            return;
        }

        // With no quest list, the chat is hidden. The message is only logged for an enabled UI
        // character when quest debugging is on.
        if (nPCQuestsSO == null)
        {
            if (isQuestControllerOnUICharacter && uICharacterInGame != null && uICharacterInGame.enabled
                && DebugPrintManager.Instance.enableQuestsDebug)
            {
                Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Quests, $"No nPCQuestsSO found! "
                    + $"Probably the nPCQuestsSO is null or no SO created for the NPC");
            }

            SetCharacterChat(false);
            return;
        }

        // Enable or Disable NPC conversation based on latest active and unlocked quest
        // Check if the npc has a quest visible
        for (int i = 0; i < nPCQuestsSO.NPCQuests.Count; i++)
        {
            // Quests already in Success are skipped. The first remaining quest that passes every
            // check is applied and ends the pass, so list order sets priority.
            if (QuestLog.GetQuestState(nPCQuestsSO.NPCQuests[i].questName) != QuestState.Success)
            {
                // Visible conversational quests are never chosen in this loop; they are handled by
                // the fallback after it. Hidden conversational quests still go through the checks.
                if (nPCQuestsSO.NPCQuests[i].isConversationalQuest && !nPCQuestsSO.NPCQuests[i].isNPCHidden)
                    continue;
                if (nPCQuestsSO.NPCQuests[i].isDisabled)
                    continue;

                bool allMyRequirementsAreDone = ReturnIfAllQuestsRequirementsAreDone(i);

                // Check if the first quest is unlocked
                if (player.attributes.currentLevel >= nPCQuestsSO.NPCQuests[i].minLevelToStartQuest && allMyRequirementsAreDone)
                {
                    // Unlocked means the level is at least minLevelToStartQuest and all
                    // requirements pass. For example, level 5 against a minimum of 5 unlocks. A
                    // hidden NPC is shown before the quest is applied.
                    if (nPCQuestsSO.NPCQuests[i].isNPCHidden)
                    {
                        SetNPCVisibility(true, nPCQuestsSO.NPCQuests[i]);
                    }
                    ToggleQuestProperties(true, nPCQuestsSO.NPCQuests[i].questName, nPCQuestsSO.NPCQuests[i].conversationName,
                        nPCQuestsSO.NPCQuests[i], nPCQuestsSO.NPCQuests[i].isConversationalQuest);
                    return;
                }
                // Check if there are some alterations to the quest's availability based onother clues
                // For instance, being personally attacked instead of optionaly searching for him
                if (nPCQuestsSO.NPCQuests[i].hasAlternateQuests)
                {
                    // For a locked quest, each alternate's conditionalQuestName is searched for
                    // across the whole list. The first matching quest that is itself unlocked is
                    // shown and applied, even if its NPC is not flagged hidden.
                    for (int j = 0; j < nPCQuestsSO.NPCQuests[i].alternateQuests.Count; j++)
                    {
                        for (int k = 0; k < nPCQuestsSO.NPCQuests.Count; k++)
                        {
                            if (nPCQuestsSO.NPCQuests[k].questName == nPCQuestsSO.NPCQuests[i].alternateQuests[j].conditionalQuestName
                                && player.attributes.currentLevel >= nPCQuestsSO.NPCQuests[k].minLevelToStartQuest
                                && ReturnIfAllQuestsRequirementsAreDone(k))
                            {
                                SetNPCVisibility(true, nPCQuestsSO.NPCQuests[k]);

                                ToggleQuestProperties(true, nPCQuestsSO.NPCQuests[k].questName, nPCQuestsSO.NPCQuests[k].conversationName,
                                    nPCQuestsSO.NPCQuests[k], nPCQuestsSO.NPCQuests[k].isConversationalQuest);

                                return;
                            }
                        }
                    }
                }

                // A locked quest with a hidden NPC hides that NPC and ends the pass, so later
                // quests are not checked.
                if (nPCQuestsSO.NPCQuests[i].isNPCHidden && NPC != null)
                {
                    SetNPCVisibility(false, null);
                    return;
                }
            }
        }

        // Reached only when no quest was applied. The first conversational quest whose
        // requirements pass is passed with isActive false, which still keeps chat and conversation
        // on. If none passes, null names disable everything.
        if (nPCQuestsSO.NPCQuests.Count > 0)
        {
            // Get last quest to disable it
            MyNPCQuestsSO.MyNPCQuests npcConversationQuest = null;

            for (int i = 0; i < nPCQuestsSO.NPCQuests.Count; i++)
            {
                if (nPCQuestsSO.NPCQuests[i].isConversationalQuest &&
                    ReturnIfAllQuestsRequirementsAreDone(i, true))
                {
                    npcConversationQuest = nPCQuestsSO.NPCQuests[i];
                    break;
                }
            }

            ToggleQuestProperties(false, npcConversationQuest != null ? npcConversationQuest.questName : null,
                npcConversationQuest != null ? npcConversationQuest.conversationName : null, null, npcConversationQuest != null);
        }
    }

    /// <summary>
    /// Enables or disables quest NPC visibility
    /// </summary>
    private void SetNPCVisibility(bool isVisible, MyNPCQuestsSO.MyNPCQuests myNPCQuests)
    {
        // Nothing happens when NPC is unassigned. When showing, myNPCQuests must be non-null; when
        // hiding, it is not read.
        if (NPC != null)
        {
            if (isVisible)
            {
                //! Set delay
                Fade fadeInScript = NPC.GetComponentInChildren<Fade>(true);

                // The inactive-included search finds Fade on an inactive NPC. Its delay is set
                // before SetActive so the fade-in uses the quest's value.
                if (fadeInScript != null)
                {
                    fadeInScript.delayBeforeFadingIn = myNPCQuests.delayBeforeFadeIn;
                }

                NPC.SetActive(true);

                npcPatrolBehavior.enabled = true;
            }
            else
            {
                // Patrol is turned off before the object is deactivated, and the conversation is
                // disabled at the end of the frame.
                npcPatrolBehavior.enabled = false;

                NPC.SetActive(false);
                EnableNPCConversation(false,false);
            }
        }
    }

    /// <summary>
    /// Check if all requirements are done for the currently analyzed quest
    /// </summary>
    private bool ReturnIfAllQuestsRequirementsAreDone(int questIndex, bool isConversation = false)
    {
        // Returns false at the first failed check, in this order: required quest states, disabling
        // quest states, disabling variables, locations, required variables, recipes, custom
        // events. Empty lists pass, so a quest with no requirements returns true.
        for (int i = 0; i < nPCQuestsSO.NPCQuests[questIndex].requiredQuests.Count; i++)
        {
            // Entries flagged to be ignored do not count.
            if (nPCQuestsSO.NPCQuests[questIndex].requiredQuests[i].ignoreQuestRequirement)
                continue;

            QuestState requiredQuestState = QuestLog.GetQuestState(nPCQuestsSO.NPCQuests[questIndex].requiredQuests[i].requiredQuest);
            QuestState requestedQuestState = nPCQuestsSO.NPCQuests[questIndex].requiredQuests[i].questState;
            bool isNotQuestState = nPCQuestsSO.NPCQuests[questIndex].requiredQuests[i].isNotQuestState;
            // isNotQuestState turns the rule into "must not be in this state". For example, with
            // requested Active and the flag set, an Active quest fails and a Success quest passes.
            if (isNotQuestState && requiredQuestState == requestedQuestState)
            {
                return false;
            }
            else if (!isNotQuestState && requiredQuestState != requestedQuestState)
            {
                return false;
            }
        }

        for (int i = 0; i < nPCQuestsSO.NPCQuests[questIndex].disabledConversationOnReachedQuests.Count; i++)
        {
            // Any listed quest reaching its listed state blocks this quest.
            if (QuestLog.GetQuestState(nPCQuestsSO.NPCQuests[questIndex].disabledConversationOnReachedQuests[i].requiredQuest)
                == nPCQuestsSO.NPCQuests[questIndex].disabledConversationOnReachedQuests[i].questState)
            {
                return false;
            }
        }

        for (int i = 0; i < nPCQuestsSO.NPCQuests[questIndex].disabledConversationOnReachedVariables.Count; i++)
        {
            Lua.Result variableState = DialogueLua.GetVariable(nPCQuestsSO.NPCQuests[questIndex].disabledConversationOnReachedVariables[i].requiredVariable);

            // A variable with no value never blocks; only a present value that meets the condition
            // does.
            if (variableState.hasReturnValue
                && QuestManager.Instance.ReturnIfLuaConditionIsValide(variableState, nPCQuestsSO.NPCQuests[questIndex].disabledConversationOnReachedVariables[i].requestedQuestVariableValue))
            {
                return false;
            }
        }

        for (int i = 0; i < nPCQuestsSO.NPCQuests[questIndex].requiredQuestLocations.Count; i++)
        {
            if (nPCQuestsSO.NPCQuests[questIndex].requiredQuestLocations[i].ignoreQuestRequirement)
                continue;

            Lua.Result variableState = DialogueLua.GetVariable(nPCQuestsSO.NPCQuests[questIndex].requiredQuestLocations[i].variableToUpdateAsBool);

            // Every location variable that is not ignored must read as true.
            if (!variableState.asBool)
            {
                return false;
            }
        }

        for (int i = 0; i < nPCQuestsSO.NPCQuests[questIndex].requiredVariables.Count; i++)
        {
            Lua.Result variableState = DialogueLua.GetVariable(nPCQuestsSO.NPCQuests[questIndex].requiredVariables[i].requiredVariable);

            // A required variable with no value passes; only a present value that fails the
            // condition blocks.
            if (variableState.hasReturnValue && !
                QuestManager.Instance.ReturnIfLuaConditionIsValide(variableState, nPCQuestsSO.NPCQuests[questIndex].requiredVariables[i].requestedQuestVariableValue))
            {
                return false;
            }
        }

        for (int i = 0; i < nPCQuestsSO.NPCQuests[questIndex].requiredRecipes.Count; i++)
        {
            // Every loot item of every required recipe must already be found.
            foreach (var recipeLootItem in
                ResourcesEnum.ReturnLootItems(nPCQuestsSO.NPCQuests[questIndex].requiredRecipes[i]))
            {
                if (!ResourceManager.Instance.IsRecipeFound(recipeLootItem.Value))
                {
                    return false;
                }
            }
        }

        for (int i = 0; i < nPCQuestsSO.NPCQuests[questIndex].customEvents.Count; i++)
        {
            // The check receives the whole quest rather than entry i, and any false result fails
            // the quest.
            if (!nPCQuestsSO.ReturnCustomEventsStates(nPCQuestsSO.NPCQuests[questIndex]))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// To give a chance to fadeIn script to fade in
    /// </summary>
    private IEnumerator WaitForNPCFadeIn(float delay)
    {
        // The wait is delay multiplied by delayModifierNPCFadeIn, after which the conversation is
        // disabled.
        yield return new WaitForSeconds(delay * delayModifierNPCFadeIn);

        EnableNPCConversation(false,false);
    }

    /// <summary>
    /// Toggle quest properties
    /// </summary>
    private void ToggleQuestProperties(bool isActive, string currentQuestName, string currentConversationName,
        MyNPCQuestsSO.MyNPCQuests nPCQuest, bool hasConversationalQuest)
    {
        if (QuestStateListener)
        {
            // The name is written even when null, which clears the listener's quest in the
            // fallback.
            QuestStateListener.questName = currentQuestName;

            // With no quest name, the indicator conditions keep their previous text.
            if ((QuestStateListener.questStateIndicatorLevels.Length > 0) && (!string.IsNullOrEmpty(currentQuestName)))
            {
                for (int i = 0; i < QuestStateListener.questStateIndicatorLevels.Length; i++)
                {
                    if (QuestStateListener.questStateIndicatorLevels[i].condition.luaConditions.Length > 0)
                    {
                        for (int j = 0; j < QuestStateListener.questStateIndicatorLevels[i].condition.luaConditions.Length; j++)
                        {
                            if (QuestStateListener.questStateIndicatorLevels[i] != null)
                            {
                                QuestStateListener.questStateIndicatorLevels[i].condition.luaConditions[j] =
                                questLuaStringToUpdateIcon.Replace("QUESTNAME", currentQuestName);
                            }
                            else
                            {
                                Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, $"questStateListener.questStateIndicatorLevels[x] is null!");
                            }
                        }
                    }
                }
            }

            // Re-evaluates the indicator with the rewritten conditions. An empty level list is
            // only reported when the quest is not conversational.
            if (QuestStateListener.questStateIndicatorLevels.Length > 0)
            {
                QuestStateListener.UpdateIndicator();
            }
            else if (!hasConversationalQuest)
            {
                Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Quests, "QuestStateListener.questStateIndicatorLevels.Length is 0! " + nPCQuestsSO.npcQuestGiverName);
            }
        }

        if (dialogueSystemTrigger)
        {
            // A null name leaves the trigger without a conversation.
            dialogueSystemTrigger.conversation = currentConversationName;
        }

        if (questEvents)
        {
            questEvents.currentNPCQuest = nPCQuest;
        }

        // Chat and conversation stay on when a quest is applied, or when a conversational quest
        // exists in the fallback.
        SetCharacterChat(isActive || hasConversationalQuest);
        EnableNPCConversation(isActive || hasConversationalQuest, hasConversationalQuest);

        // Moving an Unassigned quest to Offered lets the highlight check below see Offered within
        // the same call.
        if (isActive && QuestLog.GetQuestState(currentQuestName) == QuestState.Unassigned)
        {
            QuestLog.SetQuestState(currentQuestName, QuestState.Offered);
        }

        // Update the chat icon for the quest
        if (isActive && QuestLog.GetQuestState(currentQuestName) == QuestState.Offered)
        {
            if (chatHightlightCustomEvent)
            {
                chatHightlightCustomEvent.enabled = true;
            }
        }
        if (isActive && QuestLog.GetQuestState(currentQuestName) == QuestState.Active)
        {
            // A quest that is Active only highlights once QuestManager reports its entries
            // complete.
            if (QuestManager.Instance.ReturnQuestEntriesCompletedStatus(currentQuestName))
            {
                if (chatHightlightCustomEvent)
                {
                    chatHightlightCustomEvent.enabled = true;
                }
            }
        }
        // Disabling highlight on chat bubble no matter what when this is a conversation
        if ((chatHightlightCustomEvent && hasConversationalQuest))
        {
            chatHightlightCustomEvent.enabled = false;
            Utils.DebugCustomDisplay(true,gameObject, Utils.DebugCode.HighWarning,$"Disabling highlight for chat bubble! {dialogueSystemTrigger.conversationActor}");
        }
    }

    /// <summary>
    /// Enable or disable the npc talking chat feature
    /// </summary>
    /// <param name="isActive"></param>
    private void SetCharacterChat(bool isActive)
    {
        // Outside UI-character mode, an assigned chat is always hidden whatever isActive is.
        if (isQuestControllerOnUICharacter && uICharacterChat != null)
        {
            uICharacterChat.SetChatVisibility(isActive);
        }
        else if (uICharacterChat != null)
        {
            uICharacterChat.SetChatVisibility(false);
        }
    }

    private void EnableNPCConversation(bool isEnabled, bool hasConversationalQuest)
    {
        // The change is deferred to the end of the frame by WaitForGameLoaded rather than applied
        // immediately.
        StartCoroutine(WaitForGameLoaded(isEnabled, hasConversationalQuest));
    }

    private IEnumerator WaitForGameLoaded(bool isEnabled, bool hasConversationalQuest)
    {
        yield return new WaitForEndOfFrame();

        if (dialogueSystemTrigger)
        {
            dialogueSystemTrigger.enabled = isEnabled;
        }

        if (usable)
        {
            usable.enabled = isEnabled;
        }

        // Indicators are only hidden for conversational quests; nothing here shows them again when
        // the flag is false.
        if (QuestStateListener != null && questStateIndicator != null && hasConversationalQuest)
        {
            var indicators = questStateIndicator.indicators;
            foreach (var indicator in indicators)
            {
                if (indicator != null)
                {
                    indicator.SetActive(false);
                }
            }
        }
    }

    #endregion
}
