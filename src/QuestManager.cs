using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using System.Xml.Serialization;
using UnityEngine.Events;

public class QuestManager : MonoBehaviour
{
    [Header("Quest Properties")]
    [Tooltip("This is the quest field where we set the bool to TRUE, when the player decides to redo the crafting quest.")]
    public string questXpBoostRewardFieldName = "XpBoostReward";
    public string questXpExtraBoostRewardFieldValueName = "XpBoostRewardBonus";
    public string questRecipeNameField = "RecipeName";
    [Tooltip("When the player skips the quest, we set the bool to TRUE.")]
    public string questRecipeSkipLazyQuest = "NoXpForSkipQuest";


    [Header("Tutorials")]
    [SerializeField] DisplayTutorial tutorialQuestInProgress;
    [SerializeField] DisplayTutorial tutorialQuestAddItem;
    [Tooltip("When the player unlock the npcs at the crafting station.")]
    [SerializeField] DisplayTutorial tutorialCraftingVillagersTask;

    [Tooltip("When the player unlock the npcs at the crafting station. We can set which quest we want to trigger")]
    [QuestPopup]
    public List<string> villagerQuestsName;

    public delegate void OnLocationChangeQuestUpdates();
    public static event OnLocationChangeQuestUpdates LocationHasChangedQuestUpdates;

    public delegate void OnCustomVariableReachedCount();
    public static event OnCustomVariableReachedCount CustomVariableHasReachedCount;

    public delegate void OnQuestEntryCompleted(string questName, int entryIndex);
    public static event OnQuestEntryCompleted QuestEntryIsCompleted;

    [Tooltip("When the quest has changed anything in the behavior, we notify.")]
    public delegate void OnQuestChanges(string questName);
    public static event OnQuestChanges QuestHasChanged;


    public static QuestManager Instance;

    public string alertMsg = "Quest_Alert_VariableInc";
    public float alertDuration = 3f;
    public int maxNbOfActiveQuests = 10;

    [Tooltip("Reference to the Increment Variable Script for Quest Update in Tracker")]
    public IncrementOnDestroyQuestManager incrementOnDestroyQuestManager;

    [HideInInspector]
    public List<NPCQuestUpdateAnimation.CurrentPlayingAnimationQuestInfo> CurrentPlayingAnimationQuestsInfo = new List<NPCQuestUpdateAnimation.CurrentPlayingAnimationQuestInfo>();

    [HideInInspector]
    public List<QuestNPCUpdateStates.NPCProperty> NPCProperties = new List<QuestNPCUpdateStates.NPCProperty>();

    Dictionary<string, int> rewardsDict = new Dictionary<string, int>();

    public string CurrentSelectedQuest { get; set; }

    public enum QuestPanels
    {
        None,
        ActiveQuestsPanel,
        CompletedQuestsPanel
    }

    public QuestPanels CurrentOpenedQuestPanel { get; set; }

    [SerializeField]
    [Tooltip("Delay before we check for all quests and compare them to the enum so we can make sure all quests in the enum are valid")]
    float waitForSecond = 0.25f;

    [Tooltip("Delay before showing up the msg to tell the player items have been removed from his inventory.")]
    public float questRemovedItemMsgDelay = 0.25f;

    [SerializeField] public MyNPCQuestsManagerSO myNPCQuestsSOManager;
    [SerializeField] public QuestManagerSO allQuestsSO;

    [Header("Achievements")]
    [Tooltip("List of Quests that will trigger the achievement when completed.")]
    public List<QuestNameAchievements> questNameAchievements = new List<QuestNameAchievements>();

    [Serializable]
    public class QuestNameAchievements
    {
        [QuestPopup]
        public string questName;
        public SteamworksAchievements.AchievementEnums achievement;
    }

    [SerializeField, Space(6)]
    [Tooltip("Plays Quest Audio Feedback")]
    AudioClip questAlertAdd = null;
    [SerializeField]
    AudioClip questAlertComplete = null;
    [SerializeField]
    AudioClip questAllEntriesCompleted = null;


    AudioSource AudioSource { get; set; }

    [Header("--- Debug Only ---"), QuestPopup]
    public string questName;
    public string itemQuestName;
    public AreaLocation.AreaLocationName areaLocationName;

    private void OnEnable()
    {        
        // The first enabled instance stays the singleton; later ones do not replace it, but they
        // still subscribe to the events.
        if (Instance == null)
        {
            Instance = this;
        }

        AudioSource = GetComponentInChildren<AudioSource>(true);

        if (!AudioSource)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "No AudioSource found!");
        }

        // Unsubscribing before subscribing stops duplicate handlers when the object is enabled
        // more than once.
        ResourceInProgress.ResourceCraftingIsCompleted -= ResourceCraftingIsCompleted;
        ResourceInProgress.ResourceCraftingIsCompleted += ResourceCraftingIsCompleted;

        AreaLocation.OnAreaLocationChanged -= LocationHasChanged;
        AreaLocation.OnAreaLocationChanged += LocationHasChanged;
    }

    private void OnDisable()
    {
        AreaLocation.OnAreaLocationChanged -= LocationHasChanged;
        ResourceInProgress.ResourceCraftingIsCompleted -= ResourceCraftingIsCompleted;
    }

    public void RemoveQuestItemsForPatchUpdate(SaveGameManager.SaveGameStats saveGame = null)
    {
        if (saveGame == null)
        {
            saveGame = SaveGameManager.ReturnCurrentSaveGameInfo();
        }

        if (saveGame == null)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "No Save Game found!");
            return;
        }

        string lastSavedRemovedIterm = SaveGameManager.Instance.ReturnAlchemistVillageRemoveItemsForUpdate();

        // A positive comparison means the save is newer than the stored version, so the removal is
        // skipped and not applied twice.
        if (SaveGameManager.Instance.CompareVersions(saveGame.currentVersion, lastSavedRemovedIterm) > 0)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Informative, "Quest Items have been already removed for the update!");
            return;
        }

        //if ALL QUESTS ARE FOUND, WE CAN REMOVE THE ITEMS
        if (QuestLog.IsQuestSuccessful("AlchemistVillagerCoffer"))
        {
            QuestLuaController luaController = FindAnyObjectByType<QuestLuaController>();

            if (luaController != null)
            {
                luaController.TakeConversationItems("LibraryInk,MummyBandages", "3,5");
            }
        }
    }

    /// <summary>
    /// This will ONLY reset the fields that we need. So we don't erase the fields of the patch. 
    /// </summary>
    /// <param name="saveGame"></param>
    /// <param name="questName">If set, only the fields of this quest are reset.</param>
    public void ResetAllQuestFieldsForCraftingQuests(SaveGameManager.SaveGameStats saveGame = null, string questName = "")
    {
        if (saveGame == null)
        {
            saveGame = SaveGameManager.ReturnCurrentSaveGameInfo();
        }

        if (saveGame == null)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "No Save Game found!");
            return;
        }

        string lastSavedRecipeVersion = SaveGameManager.Instance.ReturnDialogueManagerQuestVersionForUpdate();

        // Same version gate as above; a positive result means the fields were already refreshed
        // for this save.
        if (SaveGameManager.Instance.CompareVersions(saveGame.currentVersion, lastSavedRecipeVersion) > 0)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Informative, "Quest Fields for Crafting Quests have been already updated!");
            return;
        }

        DialogueDatabase questDB = DialogueManager.MasterDatabase;


        if (questDB != null)
        {
            // A single quest resets every text and localization field, State included; the loop
            // over all quests below skips State fields so their progress is kept.
            if (!string.IsNullOrEmpty(questName))
            {
                Item questItem = questDB.GetItem(questName);

                if (questItem != null)
                {
                    foreach (Field field in questItem.fields.Where(x => x.type == FieldType.Localization || x.type == FieldType.Text).ToList())
                    {
                        DialogueLua.SetQuestField(questName, field.title, field.value);
                    }
                }
            }
            else
            {
                for (int j = 0; j < myNPCQuestsSOManager.allNPCsQuests.Count; j++)
                {
                    for (int k = 0; k < myNPCQuestsSOManager.allNPCsQuests[j].NPCQuests.Count; k++)
                    {
                        // Only quests started through this crafting conversation are reset.
                        if (myNPCQuestsSOManager.allNPCsQuests[j].NPCQuests[k].conversationName == "GenericCrafting/CraftingRecipe")
                        {
                            Item questItem = questDB.GetItem(myNPCQuestsSOManager.allNPCsQuests[j].NPCQuests[k].questName);

                            if (questItem != null)
                            {
                                foreach (Field field in questItem.fields.Where(z => z.type == FieldType.Localization || z.type == FieldType.Text).ToList())
                                {
                                    if (field.title.Contains("State"))
                                    {
                                        Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Informative, "We skip the State field for the quest: " + field.title + " " + field.value);
                                    }
                                    else
                                    {
                                        DialogueLua.SetQuestField(myNPCQuestsSOManager.allNPCsQuests[j].NPCQuests[k].questName, field.title, field.value);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Quests, "Quest Fields for Crafting Quests have been updated!");
        }
    }

    /// <summary>
    /// Custom Variable Event.
    /// </summary>
    /// <param name="questName"></param>
    public void TriggerCustomVariableReachedCount(string questName)
    {
        if (!string.IsNullOrEmpty(questName))
        {
            CheckIfTriggerVillagerTutorial(questName);
        }

        CustomVariableHasReachedCount?.Invoke();
    }

    #region Save and Reload Status of quests happenings 

    public void AddCurrentPlayingAnimationQuestInfoToManager(NPCQuestUpdateAnimation.CurrentPlayingAnimationQuestInfo playingAnimationQuestInfo)
    {
        // Contains compares by reference unless the type defines equality, so two separate objects
        // with the same _id can both be stored.
        if (!CurrentPlayingAnimationQuestsInfo.Contains(playingAnimationQuestInfo))
        {
            CurrentPlayingAnimationQuestsInfo.Add(playingAnimationQuestInfo);
        }
    }

    public NPCQuestUpdateAnimation.CurrentPlayingAnimationQuestInfo ReturnCurrentPlayingAnimationQuestInfoToManager(string _id, out bool isFound)
    {
        // Match by _id; isFound is false and the result is null when no entry has it.
        NPCQuestUpdateAnimation.CurrentPlayingAnimationQuestInfo animationQuestInfo = CurrentPlayingAnimationQuestsInfo.Where(x => x._id == _id).FirstOrDefault();

        if (animationQuestInfo != null)
        {
            isFound = true;
            return animationQuestInfo;
        }
        else
        {
            isFound = false;
        }

        return null;
    }


    public void AddNPCPropertyToManager(QuestNPCUpdateStates.NPCProperty nPCProperty)
    {
        if (!NPCProperties.Contains(nPCProperty))
        {
            NPCProperties.Add(nPCProperty);
        }
    }

    public QuestNPCUpdateStates.NPCProperty ReturnCurrentNPCProperty(string _id, out bool isFound)
    {
        QuestNPCUpdateStates.NPCProperty nPCProperty = NPCProperties.Where(x => x._id == _id).FirstOrDefault();

        if (nPCProperty != null)
        {
            isFound = true;
            return nPCProperty;
        }
        else
        {
            isFound = false;
        }

        return null;
    }

    #endregion

    void LocationHasChanged(AreaLocation.AreaLocationName areaLocationName, AreaLocation.AreaLocationName subAreaName)
    {
        bool hasFound = false;

        //var to check if an Ink variable must be update from bool to true, when a player is in the area
        for (int i = 0; i < myNPCQuestsSOManager.allNPCsQuests.Count; i++)
        {
            for (int j = 0; j < myNPCQuestsSOManager.allNPCsQuests[i].NPCQuests.Count; j++)
            {
                for (int k = 0; k < myNPCQuestsSOManager.allNPCsQuests[i].NPCQuests[j].requiredQuestLocations.Count; k++)
                {
                    // Only the top-level area is compared; subAreaName is not used here.
                    if (myNPCQuestsSOManager.allNPCsQuests[i].NPCQuests[j].requiredQuestLocations[k].startingAreaLocation == areaLocationName)
                    {
                        DialogueLua.SetVariable(myNPCQuestsSOManager.allNPCsQuests[i].NPCQuests[j].requiredQuestLocations[k].variableToUpdateAsBool, true);
                        hasFound = true;
                    }
                }
            }
        }

        // Listeners are notified at most once per area change, and only when at least one variable
        // was set.
        if (hasFound)
        {
            LocationHasChangedQuestUpdates?.Invoke();
        }
    }

    void ResourceCraftingIsCompleted(string craftedItemName)
    {
        //check all the active quest ingredients and assign the right value
        RefreshItemsRequirementOnInventoryChange();
    }

    public void TriggerQuestFromLootGrab(ResourcesItem resource, IncrementOnDestroyGeneric destroyGeneric)
    {
        // Any non-null destroyGeneric returns at once, before the tracker update at the end.
        if (destroyGeneric != null) return;

        if (resource == null)
        {
            // With no resource, everything is recounted from inventory and bank instead of added
            // incrementally.
            RefreshItemsRequirementOnInventoryChange();
        }
        else
        {
            foreach (string activeQuestName in QuestLog.GetAllQuests(QuestState.Active))
            {
                string ingredients = DialogueLua.GetQuestField(activeQuestName, "ItemNames").asString;
                
                //ONLY make an check if it's enabled. If not, we are going to do a  refresh for items in player's inventory
                if (!string.IsNullOrEmpty(ingredients))
                {
                    foreach (string ingredient in ingredients.Split(','))
                    {
                        if (DialogueLua.GetQuestField(activeQuestName, ingredient).asString == resource.itemName)
                        {
                            //who's the current ingredient?
                            List<int> currentIngredientIDBis = ExtensionMethods.ReturnIntListFromString(ingredient);

                            if (currentIngredientIDBis.Count > 0)
                            {
                                //How much do we have already?
                                int currentAmountValue = DialogueLua.GetQuestField(activeQuestName, "ItemCurrentAmount0" + currentIngredientIDBis[0]).asInt;
                                //How much do we need of this  OWN ingredient?
                                int requiredAmountValue = DialogueLua.GetQuestField(activeQuestName, "ItemRequiredAmount0" + currentIngredientIDBis[0]).asInt;
                                
                                //Only continue if the actual ingredient is still not set as success
                                if (QuestLog.GetQuestEntryState(activeQuestName, currentIngredientIDBis[0]) != QuestState.Success)
                                {
                                    //how much of this items do we have, so we don't reach more than what is required
                                    int resourceAmount;

                                    // Clamps the running total to the requirement, e.g. 3 held + 4
                                    // picked with 5 needed stores 5, not 7.
                                    if (currentAmountValue + resource.currentStackable >= requiredAmountValue)
                                    {
                                        resourceAmount = requiredAmountValue;
                                    }
                                    else
                                    {
                                        resourceAmount = currentAmountValue + resource.currentStackable;
                                    }

                                    DialogueLua.SetQuestField(activeQuestName, "ItemCurrentAmount0" + currentIngredientIDBis[0], resourceAmount);

                                    if (resourceAmount >= requiredAmountValue)
                                    {
                                        QuestLog.SetQuestEntryState(activeQuestName, currentIngredientIDBis[0], "success");
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        //is needed to update the main items count at the end
        incrementOnDestroyQuestManager.UpdateTrackerForGenericQuest();
    }

    /// <summary>
    /// Entries 2..total-1 are scanned; remainingEntry counts down from total, so reaching 1 means
    /// every one of them succeeded and only the final entry is left, which then turns active. With
    /// 3 entries and entries 2 and 3 both done, 3 - 2 = 1.
    /// </summary>
    void SetLastQuestEntry(string quest)
    {
        int totalEntryCount = QuestLog.GetQuestEntryCount(quest);
        int remainingEntry = totalEntryCount;

        // Entry 1 is never inspected, and the last scanned index is the final entry itself.
        for (int i = 0; i < totalEntryCount - 1; ++i)
        {
            if (QuestLog.GetQuestEntryState(quest, i + 1) == QuestState.Success)
            {
                remainingEntry--;
            }
        }

        //if it's the last entry, we set the last state, otherwise, we keep it unassigned
        QuestLog.SetQuestEntryState(quest, totalEntryCount, remainingEntry == 1 ? "active" : "unassigned");
    }

    //refresh all the active quests item ingredients
    public void RefreshItemsRequirementOnInventoryChange()
    {
        foreach (string activeQuestName in QuestLog.GetAllQuests(QuestState.Active))
        {
            string ingredients = DialogueLua.GetQuestField(activeQuestName, "ItemNames").asString;

            //ONLY make an check if it's enabled. If not, we are going to do a  refresh for items in player's inventory
            if (!string.IsNullOrEmpty(ingredients))
            {
                //ingredients can be progressInk,day,12 Parts Restored
                List<string> ingredientsInQuestTitle = ingredients.Split(',').ToList();
                string currentIngredientName = string.Empty;
                string currentIngredientAmount = string.Empty;
                List<int> currentIngredientIDs = new List<int>();

                //We need to use thes string to calculate how many items we have and how many we would need
                foreach (string ingredient in ingredientsInQuestTitle)
                {
                    // Only ingredients whose quest field holds an item name are collected, so the
                    // name list and the amount list stay the same length.
                    if (!string.IsNullOrEmpty(DialogueLua.GetQuestField(activeQuestName, ingredient).asString))
                    {
                        //who's the current ingredient?
                        List<int> currentIngredientIDBis = ExtensionMethods.ReturnIntListFromString(ingredient);

                        if (currentIngredientIDBis.Count > 0)
                        {
                            currentIngredientName += DialogueLua.GetQuestField(activeQuestName, ingredient).asString + ",";
                            currentIngredientIDs.Add(currentIngredientIDBis[0]);

                            //How much do we need of this  OWN ingredient?
                            currentIngredientAmount += DialogueLua.GetQuestField(activeQuestName, "ItemRequiredAmount0" + currentIngredientIDBis[0]).asInt.ToString() + ",";
                        }
                    }
                }

                //we don't want to remove the last comma if the last item is not not filled
                if (currentIngredientName.Length > 0)
                {
                    // Drops the trailing comma added after each name; an empty string is left as
                    // is, so Split later yields one empty entry.
                    currentIngredientName = currentIngredientName.Substring(0, currentIngredientName.Length - 1);
                }
                //we don't want to remove the last comma if the last item is not not filled            
                if (currentIngredientAmount.Length > 0)
                {
                    currentIngredientAmount = currentIngredientAmount.Substring(0, currentIngredientAmount.Length - 1);
                }



                //make sure the player has an ingredient for the current slot                
                HasAllIngredients(currentIngredientName, currentIngredientAmount, out List<int> currentAmount);

                // currentAmount lines up index by index with these names, as each name is collected
                // with its amount; with no ingredient it is empty and the parse below skips slot 0.
                List<string> currentIngredientAsArray = currentIngredientName.Replace(" ", string.Empty).Split(',').ToList();
                List<string> currentIngredientsAmountToFind = currentIngredientAmount.Split(',').ToList();

                // Slot i maps to the quest entry and "ItemCurrentAmount0" field of the ingredient ID
                // collected for it.
                for (int i = 0; i < currentIngredientAsArray.Count; i++)
                {
                    //we retrieve the right info
                    if (int.TryParse(currentIngredientsAmountToFind[i], out int currentAmountToFind))
                    {
                        //if the ingredient already in the list of quest for displaying has more than we need to find
                        //or equal, then it's already finish, otherwise it's updating its value in the list. Yeah not an elegant way, but whatever works.
                        if (currentAmount[i] >= currentAmountToFind)
                        {
                            if (QuestLog.GetQuestEntryState(activeQuestName, currentIngredientIDs[i]) != QuestState.Success)
                            {
                                QuestLog.SetQuestEntryState(activeQuestName, currentIngredientIDs[i], "success");
                            }

                            DialogueLua.SetQuestField(activeQuestName, "ItemCurrentAmount0" + currentIngredientIDs[i], currentAmountToFind);
                        }
                        else
                        {
                            if (QuestLog.GetQuestEntryState(activeQuestName, currentIngredientIDs[i]) != QuestState.Active)
                            {
                                QuestLog.SetQuestEntryState(activeQuestName, currentIngredientIDs[i], "active");
                            }

                            DialogueLua.SetQuestField(activeQuestName, "ItemCurrentAmount0" + currentIngredientIDs[i], currentAmount[i]);
                        }
                    }
                }
            }
        }

        //is needed to update the main items count at the end
        incrementOnDestroyQuestManager.UpdateTrackerForGenericQuest();
    }

    /// <summary>
    /// Sums each ingredient across inventory, bank and the dragged item, so an item split over
    /// several places still counts. Returns false on a count mismatch or an unparsable amount, and
    /// stops early, leaving currentIngredientsAmount partly filled.
    /// </summary>
    public bool HasAllIngredients(string listOfingredients, string ingredientsAmount, out List<int> currentIngredientsAmount)
    {
        // Spaces are stripped from names but not from amounts, so " 3" still parses while "Mummy
        // Bandages" becomes "MummyBandages".
        string[] questIngredientsToObtain = listOfingredients.Replace(" ", string.Empty).Split(',');
        string[] ingredientsAmounts = ingredientsAmount.Split(',');

        //these are the final values
        currentIngredientsAmount = new List<int>();

        //if there is a problem with the array, the ingredient will never be found and it will return false
        if (questIngredientsToObtain.Length != ingredientsAmounts.Length)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "the nb of ingredient array and the list of ingredient are different! Aborting");
            return false;
        }

        for (int i = 0; i < questIngredientsToObtain.Length; i++)
        {
            //this is the value we are going to save and we increment everytime a match is found
            int finalValue = 0;

            //we retrieve the right info
            if (!int.TryParse(ingredientsAmounts[i], out int currentAmountToFind))
            {
                return false;
            }

            //Is the ingredient used for the quest already exists in our inventory?
            int itemOnInventory = 0;
            InventoryManager.Instance.ReturnIfItemInInventory(questIngredientsToObtain[i], currentAmountToFind, out itemOnInventory);
            finalValue += itemOnInventory;

            //Is the ingredient used for the quest already exists in our bank?
            int itemInBank = 0;
            BankManager.instance.ReturnIfItemInBank(questIngredientsToObtain[i], currentAmountToFind, out itemInBank);
            finalValue += itemInBank;

            //is the item the player holds also used for the quest?
            if (DragHandler.ItemDraggedToSave != null && DragHandler.ItemDraggedToSave.resourceItem != null && DragHandler.ItemDraggedToSave.resourceItem.itemName == questIngredientsToObtain[i])
            {
                finalValue += DragHandler.ItemDraggedToSave.resourceItem.currentStackable;
            }

            currentIngredientsAmount.Add(finalValue);
        }

        //now that we have all our info from inventory and bank, we check if we have the right values 
        for (int i = 0; i < currentIngredientsAmount.Count; i++)
        {
            //it means something went wrong!
            if (!int.TryParse(ingredientsAmount.Split(',')[i], out int myInt))
            {
                return false;
            }

            //if the count is smaller we return false;
            if (currentIngredientsAmount[i] < myInt)
            {
                return false;
            }
        }

        return true;
    }


    public MyNPCQuestsSO ReturnNPCQuestSO(string npcName)
    {
        return myNPCQuestsSOManager.allNPCsQuests.Where(x => x.npcQuestGiverName == npcName).FirstOrDefault();
    }



    /// <summary>
    /// From an interactive npc in the world or from an item being created.
    /// </summary>
    /// <param name="item"></param>
    public void StartQuestFromItemOrTrigger(ResourcesItem item, string fromName = "")
    {
        // A null item is allowed and means fromName is the quest name; a non-null item must carry
        // a quest name.
        if (item != null && string.IsNullOrEmpty(item.questName))
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "Quest item doesn't have a quest name info: " + item.itemName);
            return;
        }

        string name = item == null ? fromName : item.questName;

        // Only unassigned or grantable quests are started; active, successful or failed quests
        // keep their state, yet the item update below still runs.
        var questState = QuestLog.GetQuestState(name);

        //If an active quest is found, we don't continue to anything and wait for the player to either turn in or redo the quest
        if (questState == QuestState.Unassigned || questState == QuestState.Grantable)
        {
            QuestLog.SetQuestState(name, QuestState.Active);

            QuestAlertManager.Instance.SetQuestAlertManually(name);
        }

        if (item != null)
        {
            StartCoroutine(UpdateQuestStatusFromItem(item));
        }
    }

    IEnumerator UpdateQuestStatusFromItem(ResourcesItem item, string itemName = "", string questName = "")
    {
        //A minimum of delay is required before this. Because the recipe quest pops up so we need to wait until quest change, and then apply it to the item
        yield return new WaitForSeconds(0.1f);

        //Get the current quest                    
        string currentQuest = item != null ? item.questName : questName;

        //Try to update quest item variable 
        TryIncrementVariableFromItem(currentQuest, item, itemName);


        //check if it's time to remove the conditions for the given quest
        if (ReturnIfAllConditionsAreMet(currentQuest, out int nbOfConditionsMet))
        {
            //Finalize quest
            SetQuestCompleted(currentQuest);
        }
    }

    public void SetQuestCompleted(string questName)
    {
        //Finalize quest
        QuestLog.SetQuestState(questName, QuestState.Success);

        //don't spam alert msg. Only when it's the first time it's done
        QuestAlertManager.Instance.SetQuestAlertManually(questName);
    }


    void CheckIfTriggerVillagerTutorial(string questName)
    {
        // Only the first matching name starts the tutorial coroutine.
        if (villagerQuestsName.Count < 1) return;

        for (int i = 0; i < villagerQuestsName.Count; i++)
        {
            if (villagerQuestsName[i] == questName)
            {
                StartCoroutine(tutorialCraftingVillagersTask.DelayDisplayTutorialAsEvent());
                return;
            }
        }
    }

    void UpdateAchievements(string questName)
    {
        // The completed-quest count drives the progress achievement; the first one only needs at
        // least one completed quest.
        int unlockedQuestNb = ReturnNbOfUnlockedQuests();

        //we update all quest achievemnents
        if (unlockedQuestNb > 0)
        {
            SteamworksAchievements.Instance.UpdateAchievement(SteamworksAchievements.AchievementEnums.CompleteQuest01, true, false, 0);

            //we update all quest achievemnents
            SteamworksAchievements.Instance.UpdateAchievement(SteamworksAchievements.AchievementEnums.CompleteQuest05, true, true, unlockedQuestNb);
        }

        //let's find out if the current quest name has an achievement attached to it. If yes, we set it up! :D
        QuestNameAchievements questAchivement = questNameAchievements.Where(x => x.questName == questName).FirstOrDefault();
        if (questAchivement != null)
        {
            SteamworksAchievements.Instance.UpdateAchievement(questAchivement.achievement, true, true, 1);
        }

    }


    void TryIncrementVariableFromItem(string questName, ResourcesItem item, string itemName = "")
    {
        string currentItemName = item == null ? itemName : item.itemName;

        //Is this attached to a quest item trigger?
        allQuestsSO.ReturnSelectedQuest(questName, out QuestManagerSO.MyQuests currentQuest);

        if (currentQuest == null) return;

        for (int i = 0; i < currentQuest.myQuestConditions.Count; i++)
        {
            //Get items info
            Dictionary<string, string> itemNameFromQuest = ResourcesEnum.ReturnLootItems(currentQuest.myQuestConditions[i].questItem);

            //Boolean to check that the item is the right type. Even if the quest is turned active, if the item is not the right type, can't increment
            bool isRightItem = true;
            bool isRightCondition = true;

            if (itemNameFromQuest.Count > 1)
            {
                Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "Multiple items found for the Quest Variable Incrementation! Picking the first one.", Utils.DebugCode.HighWarning, "Current Quest:" + questName);
            }

            if (itemNameFromQuest.Count > 0)
            {
                //Check if the item is the right one for the quest       
                if (currentItemName != itemNameFromQuest.First().Key)
                {
                    isRightItem = false;
                }
            }

            //Checking the current Quest Condition. Is it the right time AND right context to trigger?
            //For Quest it's done in the DC but for the Item to Destroy, it's here it's done. In both cases it's safe!
            for (int j = 0; j < currentQuest.myQuestConditions[i].entriesRequired.Count; j++)
            {
                if (QuestLog.GetQuestEntryState(questName, currentQuest.myQuestConditions[i].entriesRequired[j]) != QuestState.Success)
                {
                    isRightCondition = false;
                    break;
                }
            }

            //is the message needs to be different from the default one
            string messageToDisplay = alertMsg;

            // The custom message is used only when it is set and displayAlertMessage is on;
            // otherwise alertMsg is used.
            if (!string.IsNullOrEmpty(currentQuest.myQuestConditions[i].alertMessageToDisplay))
            {
                if (currentQuest.myQuestConditions[i].displayAlertMessage)
                {
                    messageToDisplay = currentQuest.myQuestConditions[i].alertMessageToDisplay;
                }
            }

            if (isRightCondition && isRightItem)
            {
                incrementOnDestroyQuestManager.IncrementVariableForQuest(currentQuest, i, messageToDisplay, alertDuration, currentQuest.myQuestConditions[i].incrementQuestEntry);
            }
        }
    }

    /// <summary>
    /// This function allows us to check how many conditions did we already meet.
    /// We return as well the int so we know where we are in the quest progress
    /// </summary>
    /// <param name="questName"></param>
    /// <param name="nbOfConditionsMet"></param>
    /// <returns></returns>
    public bool ReturnIfAllConditionsAreMet(string questName, out int nbOfConditionsMet)
    {
        nbOfConditionsMet = 0;

        allQuestsSO.ReturnSelectedQuest(questName, out QuestManagerSO.MyQuests currentQuest);

        if (currentQuest == null) return false;

        int nbOfCondition = currentQuest.myQuestConditions.Count;

        // A quest is complete when every condition's questEntry is at success; a quest with no
        // conditions counts as complete.
        for (int i = 0; i < currentQuest.myQuestConditions.Count; i++)
        {
            if (QuestLog.GetQuestEntryState(questName, currentQuest.myQuestConditions[i].questEntry) == QuestState.Success)
            {
                nbOfCondition--;
            }
        }

        // E.g. 4 conditions with 3 at success leaves nbOfCondition at 1, so nbOfConditionsMet is 3
        // and the result is false.
        nbOfConditionsMet = currentQuest.myQuestConditions.Count - nbOfCondition;

        if (nbOfCondition < 1)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Return true if the player has an active or completed quest. Used mainly for music
    /// </summary>
    /// <returns></returns>
    public bool ReturnIfPlayerUnlocksQuest()
    {
        // The flags are combined, so either active or successful quests count.
        return QuestLog.GetAllQuests(QuestState.Active | QuestState.Success).Length > 0;
    }
    int ReturnNbOfUnlockedQuests()
    {
        return QuestLog.GetAllQuests(QuestState.Success).Length;
    }

    /// <summary>
    /// Helpful to make sure everything is valid for our quest setup.
    /// Logs every quest that has no description.
    /// </summary>
    /// <returns></returns>
    IEnumerator ValidateQuests()
    {
        yield return new WaitForSeconds(waitForSecond);

        string[] AllQuestsWithoutEnum = QuestLog.GetAllQuests(QuestState.Unassigned | QuestState.Active | QuestState.Success);

        for (int i = 0; i < AllQuestsWithoutEnum.Length; i++)
        {
            if (string.IsNullOrEmpty(QuestLog.GetQuestDescription(AllQuestsWithoutEnum[i], QuestState.Unassigned)))
            {
                Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "No Quest description found for: " + AllQuestsWithoutEnum[i] + "!");
            }
        }
    }


    public void GiveItemFromConversation(string itemName, int amount, bool isQuestItem)
    {
        SpawnItem(itemName, amount, isQuestItem);
        StartQuestTutorial(tutorialQuestAddItem);
    }

    public void TakeItemFromConversation(string itemName, int amount)
    {
        RemoveItem(itemName, amount);
        StartCoroutine(WaitForAlertMsg(itemName, amount));
    }

    IEnumerator WaitForAlertMsg(string itemName, int amount)
    {
        //We wait until the alert message is done, then we don't see the other alert message pop up
        if (QuestAlertManager.Instance)
        {
            // Waiting out the alert keeps the removal message from overlapping it; with no alert
            // manager there is no wait.
            yield return new WaitForSeconds(QuestAlertManager.Instance.showAlertDuration);
        }

        if (!ResourceManager.Instance)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "ResourceManager.Instance was not found!");
            yield break;
        }

        //Show a conversation message to tell the alert that the player lost the quest item.
        ResourcesItem resourceItem = ResourceManager.Instance.ReturnItemInstance(itemName);

        if (resourceItem == null)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Quests, "resource item was not found when trying to remove it: " + itemName);
        }
        else
        {
            //QuestItemRemovedFromInventory on the first one make  anotification to remove the quest item not destroying it.
            UIMessageManager.Instance.SpawnMessage(resourceItem.IsQuestItem() ?
                UIMessageManager.GenericMsg.QuestItemRemovedFromInventory :
                UIMessageManager.GenericMsg.ItemRemovedFromInventory, false, questRemovedItemMsgDelay, true, itemName, amount);
        }
    }

    public void GiveRewardItem(string questName)
    {
        allQuestsSO.ReturnSelectedQuest(questName, out QuestManagerSO.MyQuests currentQuest);

        if (currentQuest == null) return;

        for (int i = 0; i < currentQuest.questRewards.Count; i++)
        {
            //Get Quest Rewards 
            Dictionary<string, string> quesReward = ResourcesEnum.ReturnLootItems(currentQuest.questRewards[i]);

            foreach (var item in quesReward)
            {
                // Each key in a reward entry gets that entry's nbOfItem, and each one also goes
                // through the add-item tutorial.
                GiveItemFromConversation(item.Key, currentQuest.questRewards[i].nbOfItem, false);
            }
        }

        //Update XP Rewards
        UpdateXPReward(currentQuest.ReturnXPReward());

        //Update Achievements
        UpdateAchievements(questName);

        //If it's required, we map a quest panel displayer for when Game Requires all the necessary villager to be unlocked!
        CheckIfTriggerVillagerTutorial(questName);
    }

    /// <summary>
    /// Return all rewards for the UI
    /// </summary>
    /// <param name="xp"></param>
    /// <returns></returns>
    public Dictionary<string, int> ReturnRewardItems(out int xp)
    {
        xp = 0;

        // Reads CurrentSelectedQuest, so the panel's selection must be set first. Returns null
        // when the quest is unknown, while xp stays 0.
        allQuestsSO.ReturnSelectedQuest(CurrentSelectedQuest, out QuestManagerSO.MyQuests currentQuest);

        if (currentQuest == null) return null;

        GenerateQuestRewards(currentQuest.questRewards);

        xp = currentQuest.ReturnXPReward();

        // The same dictionary instance is returned on every call and cleared on the next one, so
        // callers must not keep it.
        return rewardsDict;
    }

    void GenerateQuestRewards(List<ResourcesEnum.LootableItems> rewardItems)
    {
        rewardsDict.Clear();

        for (int i = 0; i < rewardItems.Count; i++)
        {
            //Get Quest Rewards 
            Dictionary<string, string> quesReward = ResourcesEnum.ReturnLootItems(rewardItems[i]);

            foreach (var item in quesReward)
            {
                // Duplicate keys keep the first amount; later ones are logged and skipped.
                if (rewardsDict.ContainsKey(item.Key))
                {
                    Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "Multiple Key is present for the same quest reward list!");
                    continue;
                }

                rewardsDict.Add(item.Key, rewardItems[i].nbOfItem);
            }
        }
    }

    void UpdateXPReward(int xpReward)
    {
        if (DebugPrintManager.Instance.enableQuestsDebug)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Informative, "Player receives XP for his quest:" + xpReward);
        }

        PlayerFormulas.UpdateAllPlayersXP(xpReward);
    }

    void SpawnItem(string itemName, int nbOfItems, bool isQuestItem)
    {
        //easy message in case the item is not found from the bdd
        ResourcesItem queryResource = ResourceManager.Instance.ReturnItemInstance(itemName);

        if (queryResource == null)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "No resource item found! " + itemName);
            return;
        }

        //a recipe that was already found is not given again
        if (queryResource.IsRecipe())
        {
            // A recipe already found is not given again, and no message is shown.
            if (ResourceManager.Instance.IsRecipeFound(queryResource.ReturnItemNameFromRecipeName()))
            {                
                return;
            }
        }
        

        // A false result means there was no room, and the item is reported as fallen on the
        // ground.
        bool isAddedToInventory = InventoryManager.Instance.UpdateInventory(queryResource, nbOfItems, isQuestItem ? InventoryManager.InventorySection.Quests : InventoryManager.InventorySection.BackPack);

        if (DebugPrintManager.Instance.enableQuestsDebug)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.MedWarning, "Quest is found and rewards are given:" +
            "Nb of items: " + nbOfItems + " item name: " + itemName);
        }

        // Overwrites the inspector value, so later removal messages use the alert duration as
        // their delay.
        questRemovedItemMsgDelay = QuestAlertManager.Instance.showAlertDuration;

        if (isAddedToInventory)
        {                       
            UIMessageManager.Instance.SpawnMessage(UIMessageManager.GenericMsg.NewItemAddedToInventory, false, questRemovedItemMsgDelay, true, queryResource.itemName, nbOfItems);
        }
        else
        {
            UIMessageManager.Instance.SpawnMessage(UIMessageManager.GenericMsg.ItemFellOnGround, true, questRemovedItemMsgDelay, true, queryResource.itemName, nbOfItems);
        }
    }

    void RemoveItem(string itemName, int nbOfItems, bool isSilent = false)
    {
        //there's a check to quest item and redirect to another function if it's necessary to do so
        InventoryManager.Instance.RemoveItemQuestComplete(itemName, nbOfItems, isSilent);

        if (DebugPrintManager.Instance.enableQuestsDebug)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.MedWarning, "Quest Item is found and removed from the inventory:" +
            "Nb of items: " + nbOfItems + " item name: " + itemName);
        }
    }


    /// <summary>
    /// If all entries are completed but the quest is not completed, it makes sense to show a small dot when entering this panel
    /// </summary>
    /// <param name="currentQuestName"></param>
    /// <returns></returns>
    public bool ReturnQuestEntriesCompletedStatus(string currentQuestName)
    {
        bool isQuestFinished = true;

        if (string.IsNullOrEmpty(QuestLog.GetQuestTitle(currentQuestName)))
        {
            return false;
        }

        int TotalEntryCount = QuestLog.GetQuestEntryCount(currentQuestName);

        // A quest with no title or no entries never counts as entries-complete.
        if (TotalEntryCount < 1) return false;


        //if all or only one condition is false, then return false
        for (int i = 0; i < TotalEntryCount; ++i)
        {
            // Success and failure both count as finished; only unassigned or active entries keep
            // the dot off.
            if (QuestLog.GetQuestEntryState(currentQuestName, i + 1) == QuestState.Unassigned || QuestLog.GetQuestEntryState(currentQuestName, i + 1) == QuestState.Active)
            {
                isQuestFinished = false;
                break;
            }
        }
        return isQuestFinished;
    }

    public void PlayQuestAlertAdd()
    {
        PlayAudio(questAlertAdd);
        StartQuestTutorial(tutorialQuestInProgress);
    }

    public void PlayQuestAlertComplete()
    {
        PlayAudio(questAlertComplete);
    }

    public void PlayQuestEntriesComplete()
    {
        PlayAudio(questAllEntriesCompleted);
    }

    void PlayAudio(AudioClip clip)
    {
        // A clip already playing is not cut off, and the new clip is dropped rather than queued.
        if (AudioSource.isPlaying)
        {
            return;
        }

        AudioSource.clip = clip;
        AudioSource.Play();
    }



    /// <summary>
    /// This are the tutorials displayed at the very beginning of the game
    /// </summary>
    /// <param name="tutorialToDisplay"></param>
    public void StartQuestTutorial(DisplayTutorial tutorialToDisplay)
    {
        if (tutorialToDisplay)
        {
            StartCoroutine(tutorialToDisplay.DelayBeforeDisplayTutorial());
        }
    }

    /// <summary>
    /// Trigger event for the Quest Journal. When an entry was completed, refresh the UI
    /// //Fetch latest info and refresh the UI
    /// </summary>
    /// <param name="entryIndex"></param>
    public void TriggerQuestEntryEvent(string questName, int entryIndex)
    {
        QuestEntryIsCompleted?.Invoke(questName, entryIndex);
    }

    /// <summary>
    /// Trigger event for the Quest Journal. When a quest was completed, refresh the UI
    /// //Fetch latest info and refresh the UI
    /// </summary>
    public void TriggerQuestChanges(string questName)
    {
        QuestHasChanged?.Invoke(questName);
    }


    public bool ReturnIfLuaConditionIsValide(Lua.Result luaValue, string requestedQuestVariableValue)
    {
        if (luaValue.hasReturnValue)
        {
            if (luaValue.isBool)
            {
                // bool.Parse throws on text other than true or false, in any letter case.
                if (luaValue.asBool == bool.Parse(requestedQuestVariableValue))
                {
                    return true;
                }
            }
            else if (luaValue.isString)
            {
                if (luaValue.AsString == requestedQuestVariableValue)
                {
                    return true;
                }
            }
            else if (luaValue.isNumber)
            {
                // Tries the integer match first, then the float, so "2" matches 2 and "2.5"
                // matches only as a float.
                if (int.TryParse(requestedQuestVariableValue, out int numberInt))
                {
                    if (luaValue.asInt == numberInt)
                    {
                        return true;
                    }
                }

                if (float.TryParse(requestedQuestVariableValue, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float numberFloat))
                {
                    if (luaValue.asFloat == numberFloat)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    public void ReturnLuaTypeCondition(Lua.Result luaValue, out bool isBool, out bool isString, out bool isInt, out bool isFloat)
    {
        isBool = luaValue.isBool;
        isString = luaValue.isString;
        isInt = false;
        isFloat = false;

        if (luaValue.isNumber)
        {
            // Both flags can be true at once, e.g. "3" parses as int and float.
            isInt = int.TryParse(luaValue.asString, out int numberInt);
            isFloat = float.TryParse(luaValue.asString, out float numberFloat);
        }
    }

    public bool SetLuaVariable(string questVariable, string questVariableValue)
    {
        Lua.Result luaValue = DialogueLua.GetVariable(questVariable);

        if (luaValue.hasReturnValue)
        {
            ReturnLuaTypeCondition(luaValue, out bool isBool, out bool isString, out bool isInt, out bool isFloat);

            // The current value's type decides the parse; floats are checked before ints, so
            // numbers that parse as float are written as floats. A bad value text throws.
            if (isBool)
            {
                DialogueLua.SetVariable(questVariable, bool.Parse(questVariableValue));
            }
            else if (isString)
            {
                DialogueLua.SetVariable(questVariable, questVariableValue);
            }
            else if (isFloat)
            {
                DialogueLua.SetVariable(questVariable, float.Parse(questVariableValue, System.Globalization.CultureInfo.InvariantCulture));
            }
            else if (isInt)
            {
                DialogueLua.SetVariable(questVariable, int.Parse(questVariableValue));
            }
        }

        // Returns false only when the variable has no value, and then nothing is written.
        return luaValue.hasReturnValue;
    }
}
