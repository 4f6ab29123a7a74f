/*
 * Holds per-NPC quest reward and progress rules and finds them by quest name. ReturnSelectedQuest
 * scans allMYQuestsNPC in order and returns the first MyQuests whose questName matches.
 * MyQuests.ReturnXPReward reads the quest's recipe, boost and lazy-skip fields from Dialogue
 * System Lua and passes them to PlayerFormulas. QuestConditions entries describe which quest entry
 * to update, or which variable to increment within bounds, for a given quest item.
 */
using System.Collections.Generic;
using System.Linq;
using PixelCrushers.DialogueSystem;
using UnityEngine;



[CreateAssetMenu(fileName = "QuestManager", menuName = "ScriptableObjects/QuestManager")]

public class QuestManagerSO : ScriptableObject
{
    [System.Serializable]

    public class MYQuestsNPC
    {
        public string npcName;
        public List<MyQuests> allNPCQuestsRewards = new List<MyQuests>();
    }

    [System.Serializable]

    public class MyQuests
    {
        [Tooltip("The Quest")]
        [QuestPopup]
        public string questName;

        [Range(0f, 100f)]
        [Tooltip("How much reward at the end. Ratio based on the player's level, so it increases each time with the player's level")]
        public float xpReward;

        public int ReturnXPReward()
        {
            var isBoost = false;
            var isExtraBoost = false;

            // Field names are read from QuestManager.Instance, so that instance must exist before
            // this method runs.
            var recipeName = DialogueLua.GetQuestField(questName, QuestManager.Instance.questRecipeNameField).AsString;
            var isSkipLazyQuests = DialogueLua.GetQuestField(questName, QuestManager.Instance.questRecipeSkipLazyQuest).asBool;
            if (!string.IsNullOrEmpty(recipeName))
            {
                // When a recipe name is set, the boost field selects exactly one of the two flags:
                // true gives the normal boost only, false gives the extra boost only. Without a
                // recipe, extra boost stays false and the boost flag is read as it is.
                isExtraBoost = !(isBoost = DialogueLua.GetQuestField(questName, QuestManager.Instance.questXpBoostRewardFieldName).asBool);
            }
            else
            {
                isBoost = DialogueLua.GetQuestField(questName, QuestManager.Instance.questXpBoostRewardFieldName).asBool;
            }

            // Read even when isExtraBoost is false, and passed along either way.
            var extraBoostRewardValue = DialogueLua.GetQuestField(questName, QuestManager.Instance.questXpExtraBoostRewardFieldValueName).asFloat;

            // The LazyCrafter achievement is updated whenever the skip flag is set, before the
            // method returns zero XP.
            if (isSkipLazyQuests)
            {
                SteamworksAchievements.Instance.UpdateAchievement(SteamworksAchievements.AchievementEnums.LazyCrafter, true);
            }

            // --- Don't give xp if we skip the lazy quest
            if (!isSkipLazyQuests)
                return PlayerFormulas.ReturnQuestXPReward(xpReward, isBoost, isExtraBoost, extraBoostRewardValue);
            else
                return 0;
        }

        /// <summary>
        /// Do we offer reward when finishing this specific quest?
        /// </summary>
        [Tooltip("Do we offer reward at the end of the quest?")]
        public List<ResourcesEnum.LootableItems> questRewards = new List<ResourcesEnum.LootableItems>();

        [Tooltip("All the different conditions for the Quest")]
        [SerializeField]
        public List<QuestConditions> myQuestConditions = new List<QuestConditions>();
    }

    [System.Serializable]
    public class QuestConditions
    {
        [Header("--- Conditions ---")]
        public ResourcesEnum.LootableItems questItem;

        [Header("--- Entry to Update ---")]
        [Tooltip("The quest entry to update in the dialogue manager")]
        public int questEntry;

        [Tooltip("The \"successful\" quest entries required to update the current quest")]
        public List<int> entriesRequired = new List<int>();

        [Tooltip("Increment this Dialogue System variable.")]
        [ConditionalHide("incrementQuestEntry", true)]
        [VariablePopup] public string variable = string.Empty;

        [Tooltip("If TRUE, we ill increment the specified entry.")]
        public bool incrementQuestEntry;

        [Tooltip("Increment the variable by this amount. Use a negative value to decrement.")]
        [ConditionalHide("incrementQuestEntry", true)]
        public int increment = 1;

        [ConditionalHide("incrementQuestEntry", true)]
        [Tooltip("After incrementing, ensure that the variable is no more than this value.")]
        public int max = 100;

        [Tooltip("After incrementing, ensure that the variable is at least this value.")]
        [ConditionalHide("incrementQuestEntry", true)]
        public int min;

        [ConditionalHide("incrementQuestEntry", true)]
        public bool displayAlertMessage;
        [ConditionalHide("incrementQuestEntry", true)]
        public string alertMessageToDisplay;

        [QuestState]
        [Tooltip("The new status for the quest entry based on the success reqs.")]
        public PixelCrushers.DialogueSystem.QuestState entryStatus;
    }

    [System.Serializable]
    public class MyQuestNames
    {
        [QuestPopup]
        public string questNameForReward;
    }

    /// <summary>
    /// The result comes back through the out parameter, which stays null when no NPC lists the
    /// quest. A quest name listed under two NPCs resolves to the first NPC in list order, and
    /// within one NPC to its first matching entry.
    /// </summary>
    public void ReturnSelectedQuest(string questName, out MyQuests myQuest)
    {
        myQuest = null;
        for (int i = 0; i < allMYQuestsNPC.Count; i++)
        {
            // myQuest is overwritten on each pass, so the early return is what keeps a match.
            myQuest = allMYQuestsNPC[i].allNPCQuestsRewards.Where(quest => quest.questName == questName).FirstOrDefault();
            if (myQuest != null)
            {
                return;
            }

        }
    }
    [SerializeField]
    public MyNPCQuestsManagerSO npcQuestsManager;


    [SerializeField]
    public List<MYQuestsNPC> allMYQuestsNPC = new List<MYQuestsNPC>();
}
