/*
 * Editor data that describes which quests each NPC offers and when. MyNPCQuestsManagerSO lists one
 * MyNPCQuestsSO per NPC. Each MyNPCQuestsSO names the giving actor and holds MyNPCQuests entries,
 * whose requirements (quest states, Dialogue System variables, locations, recipes, player level
 * and custom NPC events) and rewards are filled in through Dialogue System popup attributes. Only
 * the custom events are evaluated here: ReturnCustomEventsStates looks up the giver through
 * PlayerManager and compares each event with that NPC's flags.
 */
using PixelCrushers.DialogueSystem;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "NPCQuestsManager", menuName = "ScriptableObjects/NPCQuestsManager")]

public class MyNPCQuestsManagerSO : ScriptableObject
{
    [SerializeField]
    public List<MyNPCQuestsSO> allNPCsQuests;
}

[CreateAssetMenu(fileName = "NPCQuests", menuName = "ScriptableObjects/NPCQuests")]
public class MyNPCQuestsSO : ScriptableObject
{
    /// <summary>
    /// ReturnCustomEventsStates passes this name directly to PlayerManager.ReturnNPCPlayer, so it
    /// has to resolve there for any custom event check to pass.
    /// </summary>
    [ActorPopup]
    [Tooltip("The NPC that will give the quests")]
    public string npcQuestGiverName;

    [System.Serializable]

    public class MyNPCQuests
    {
        [HideInInspector] public string questNameElement;

        [Tooltip("If we want to skip the quest - we disable it.")]
        public bool isDisabled = false;

        [Tooltip("The Quest Name")]
        [QuestPopup]
        public string questName;

        [Tooltip("The Conversation Name")]
        [ConversationPopup]
        public string conversationName;

        [Tooltip("If TRUE, serves as the default dialogues when the NPC doesn't have any running quest.")]
        public bool isConversationalQuest = false;



        [Space(3)]
        [Tooltip("The conversation will play until it reaches these quests")]
        public List<QuestNames> disabledConversationOnReachedQuests = new List<QuestNames>();

        [Space(3)]
        [Tooltip("The conversation will play until it reaches these Variables")]
        public List<Variables> disabledConversationOnReachedVariables = new List<Variables>();

        [Header("Quest Requirements")]
        [Space(3)]
        [Tooltip("Required Player's level to start the Quest")]
        public int minLevelToStartQuest = 0;

        [Space(3)]
        [Tooltip("Required Location to start the quest")]
        public List<QuestLocations> requiredQuestLocations = new List<QuestLocations>();

        [Space(3)]
        [Tooltip("The Quests required to trigger the current one.")]
        public List<QuestNames> requiredQuests = new List<QuestNames>();

        public List<Variables> requiredVariables = new List<Variables>();

        [Tooltip("The Recipes required to trigger the current quest.")]
        public List<ResourcesEnum.LootableItems> requiredRecipes = new List<ResourcesEnum.LootableItems>();

        /// <summary>
        /// Evaluated by ReturnCustomEventsStates; every entry must match for it to return true.
        /// </summary>
        public List<CustomEvents> customEvents = new List<CustomEvents>();

        [Space(3)]
        [Tooltip("Is the NPC hidden before the quest requirements are valid.")]
        public bool isNPCHidden = false;

        [Tooltip("We delay the npc spawn to allow the animation to be ready")]
        [ConditionalHide("isNPCHidden", true)]
        public float delayBeforeFadeIn = 1f;

        [Space(3)]
        [Tooltip("Can we trigger multiple quests from different conditions for the Hidden NPC Behavior.")]
        [ConditionalHide("isNPCHidden", true)]
        public bool hasAlternateQuests = false;

        [ConditionalHide("hasAlternateQuests", true)]
        public List<ConditionalQuestName> alternateQuests = new List<ConditionalQuestName>();

        [Space(8)]
        public bool IsQuestAddNPCToTeam = false;

        /// <summary>
        /// Range on an int field makes the Inspector show an integer slider from 0 to 100.
        /// </summary>
        [Range(0f, 100f)]
        [Tooltip("Reward when completing the quest -> Transfered to the Quest \"Reward\" Manager. \nHow much reward at the end. Ratio based on the player's level, so it increases each time with the player's level")]
        [Space(6)]
        public int xpReward;

        [Tooltip("Do we offer reward at the end of the quest?")]
        public List<ResourcesEnum.LootableItems> questRewards = new List<ResourcesEnum.LootableItems>();

    }

    /// <summary>
    /// - custom bool in DS: Provide the bool in the DS and specify the values required to trigger the conversation
    /// </summary>
    [System.Serializable]
    public class Variables
    {
        [Tooltip("The Variable Required")]
        [VariablePopup]
        public string requiredVariable;

        /// <summary>
        /// Stored as text for int, string and bool variables alike; this class does no conversion.
        /// </summary>
        [Tooltip("The state of the current variable - Can be int, string or bool value")]
        public string requestedQuestVariableValue;
    }
    [System.Serializable]
    public class CustomEvents
    {
        /// <summary>
        /// None matches none of the checks in ReturnCustomEventsStates, so an entry set to None
        /// never causes a failure.
        /// </summary>
        public CustomEvent CustomEvent;
        /// <summary>
        /// The state the event must be in: true requires the condition to hold, false requires it
        /// not to hold.
        /// </summary>
        public bool isTrue;

    }

    public enum CustomEvent
    {
        None,
        [Tooltip("NPC Is in the team.")]
        NPCInTeam,
        [Tooltip("NPC Is not Dead.")]
        NPCIsAlive,
        [Tooltip("NPC has been found (Resurrected for example).")]
        NPCIsFound,
    }
    /// <summary>
    /// Returns true only if the giver NPC is found and every listed event matches its isTrue flag.
    /// An empty customEvents list gives true once the NPC exists, while a missing NPC gives false
    /// whatever the list holds.
    /// </summary>
    public bool ReturnCustomEventsStates(MyNPCQuests myNPCQuest)
    {
        // Looked up by npcQuestGiverName on every call; the result is not cached.
        var npc = PlayerManager.Instance.ReturnNPCPlayer(npcQuestGiverName);
        if (npc == null)
        {
            return false;
        }
        // The first mismatching event returns false, so any events after it are not evaluated.
        for (int i = 0; i < myNPCQuest.customEvents.Count; i++)
        {
            if (myNPCQuest.customEvents[i].CustomEvent == CustomEvent.NPCInTeam)
            {
                if (npc.attributes.isInTeam != myNPCQuest.customEvents[i].isTrue)
                {
                    return false;
                }
            }
            if (myNPCQuest.customEvents[i].CustomEvent == CustomEvent.NPCIsAlive)
            {
                // Alive is derived as !IsPlayerDead: with isTrue set to true a dead NPC fails, and
                // with isTrue set to false a living NPC fails.
                if (!npc.IsPlayerDead != myNPCQuest.customEvents[i].isTrue)
                {
                    return false;
                }
            }
            if (myNPCQuest.customEvents[i].CustomEvent == CustomEvent.NPCIsFound)
            {
                if (npc.attributes.isNPCFound != myNPCQuest.customEvents[i].isTrue)
                {
                    return false;
                }
            }
        }

        return true;

    }

    [System.Serializable]
    public class ConditionalQuestName
    {
        [Tooltip("The Conditional Quest ")]
        [QuestPopup]
        public string conditionalQuestName;
    }

    [System.Serializable]
    public class QuestNames
    {
        [Tooltip("The Quest Prequerisites")]
        [QuestPopup]
        public string requiredQuest;

        [QuestState]
        [Tooltip("If not defined, will be ignored")]

        public PixelCrushers.DialogueSystem.QuestState questState;

        [Tooltip("If TRUE, the quest MUST NOT BE in the current state.")]
        public bool isNotQuestState;

        public bool ignoreQuestRequirement;
    }

    [System.Serializable]
    public class QuestLocations
    {
        [Tooltip("Required Location to trigger (start) the quest. \nWhen the player enters the area, the quest manager checks ALL the npcs quests that requires the startingAreaLocation and set variableToUpdateAsBool to TRUE and refresh to enable the quest.")]
        public AreaLocation.AreaLocationName startingAreaLocation;
        [Tooltip("Must be a bool Variable. When the player reaches the location the variable is set to TRUE and the quest is refreshed")]
        [VariablePopup]
        public string variableToUpdateAsBool;
        public bool ignoreQuestRequirement;
    }

    /// <summary>
    /// The per-quest entries for npcQuestGiverName. ReturnCustomEventsStates takes one entry as a
    /// parameter and does not check that it comes from this list.
    /// </summary>
    [SerializeField] public List<MyNPCQuests> NPCQuests;
}
