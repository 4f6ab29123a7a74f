/*
 * Console commands that a developer types at runtime: each public method takes its arguments as
 * strings or bools, parses them, and hands the work to a singleton manager (quests and Dialogue
 * System Lua, inventory, lightmaps, camera, save game, creatures, resurrection, XP). Output goes
 * to textMeshInfoList: listing commands clear it and then append one line per entry, while
 * UpdateTextForDebug overwrites it with a single message. Some commands use TryParse and report
 * bad input through that text; others use Parse and throw on malformed input. Inventory and
 * creature commands delegate to the DebugMethods in debugMethods. Resurrection runs as a coroutine
 * whose start, resurrect and end steps must happen in that order.
 */
using Aura2API;
using EZCameraShake;
using PixelCrushers;
using PixelCrushers.DialogueSystem;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using static InventoryManager;
using static LevelManager;
using static PlayerManager;
using Application = UnityEngine.Application;
using Object = UnityEngine.Object;

public class ConsoleCommands : MonoBehaviour
{
    /// <summary>
    /// Shared output panel: a listing replaces its earlier content, and an error message from
    /// UpdateTextForDebug replaces the whole listing.
    /// </summary>
    [Tooltip("The text used to list all items infos")]
    public TMPro.TextMeshProUGUI textMeshInfoList;

    /// <summary>
    /// Used by the inventory and creature commands; RessurectionSequence instead looks up a
    /// DebugMethods in the scene with FindAnyObjectByType.
    /// </summary>
    protected DebugMethods debugMethods { get; set; }

    //DEBUGPRINT
    public void DebugPrintManagerState(string boolVariableName, string isEnabled)
    {

        var manager = FindAnyObjectByType<DebugPrintManager>();
        // Sets a field chosen by name through reflection, so the name must match a public field
        // exactly (DisplayVariablesDebugPrintManager lists them). An unknown name makes GetField
        // return null and SetValue throw, and bool.Parse throws on anything except "true" or
        // "false" in any letter case.
        manager.GetType().GetField(boolVariableName).SetValue(manager, bool.Parse(isEnabled));
    }


    public void DisplayVariablesDebugPrintManager()
    {

        // GetFields() returns only public fields, the same set that DebugPrintManagerState can
        // look up by name.
        FieldInfo[] fields = typeof(DebugPrintManager).GetFields();

        textMeshInfoList.text = string.Empty;

        foreach (FieldInfo field in fields)
        {
            textMeshInfoList.text += field.Name + "\n";
        }
    }

    public void DebugCollisionFrontPlayer(string distance, string raycastHeight)
    {

        if (!float.TryParse(distance, out var distanceRaycast))
        {
            UpdateTextForDebug("couldn't parse " + distance);
            return;
        }

        // Height is parsed as an int, so "1.5" is rejected while distance accepts decimals.
        if (!int.TryParse(raycastHeight, out var raycastVerticalHeight))
        {
            UpdateTextForDebug("couldn't parse " + raycastHeight);
            return;
        }



        // Example: distance "5" and height "2" draw a red ray of length 5 from two units above the
        // player's position along the player's forward direction.
        DebugInvisibleCollision.DebugDrawRaycast(
            PlayerMovement.Instance.playerTr.position + Vector3.up * raycastVerticalHeight,
            PlayerMovement.Instance.playerTr.forward,
            distanceRaycast,
            Color.red
            );
    }


    //Light Maps
    public void ClearLightMaps(string level)
    {

        // Enum.TryParse is case-sensitive here and also accepts numeric strings; an unknown level
        // name does nothing and prints no message.
        if (Enum.TryParse(level, out AllLevels levelEnum))
        {
            LightmapManager.Instance.ClearLightMaps(levelEnum);
        }
    }

    public void ClearLightMapsOnly()
    {
        LightmapManager.Instance.ClearLightMapsOnly();
    }

    public void RefreshProbes()
    {
        LightmapManager.Instance.ForceRefreshProbes();
    }

    //Light Maps
    public void LoadLightMaps(string level)
    {

        if (Enum.TryParse(level, out AllLevels levelEnum))
        {
            // Fetches the stored lightmap data for the level and passes it back into the same
            // manager together with the level.
            LightmapManager.Instance.LoadLightmaps(LightmapManager.Instance.GetLightmapsData(levelEnum), levelEnum);
        }

    }

    public void SetLocalization(string language)
    {
        I2.Loc.LocalizationManager.CurrentLanguageCode = language;
    }


    public void QuestGetField(string questName, string field)
    {

        // Strips double quotes so a field name typed with quotes still matches the field titles.
        field = field.Replace("\"", string.Empty);

        // The Lua value is read first and printed only when the database lookup below finds no
        // matching field.
        var questValueString = DialogueLua.GetQuestField(questName, field).asString;


        var dialogManager = DialogueManager.MasterDatabase;

        if (dialogManager != null)
        {
            if (dialogManager.GetItem(questName) is PixelCrushers.DialogueSystem.Item itemQuest)
            {
                if (itemQuest.fields.ToList() is List<Field> questFields)
                {

                    // Takes the first field whose title equals the name exactly; when it exists,
                    // its value string is printed and the Lua value is ignored.
                    if (questFields.Where(x => x.title == field).FirstOrDefault() is Field fieldVarTest)
                    {

                        Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Informative, fieldVarTest.value);
                        return;
                    }

                }

            }

        }

        Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Informative, questValueString);
    }

    public void QuestResetField(string questName)
    {
        var instanceQuestManager = QuestManager.Instance;

        instanceQuestManager.ResetAllQuestFieldsForCraftingQuests(SaveGameManager.Instance.ReturnCurrentSaveGameStats(), questName);
    }

    public void QuestDisplayName()
    {

        // Quests in any state other than active, success or failure are left out of the listing.
        var listQuests = QuestLog.GetAllQuests(QuestState.Active | QuestState.Success | QuestState.Failure).ToList();
        textMeshInfoList.text = string.Empty;

        for (int i = 0; i < listQuests.Count; i++)
        {
            textMeshInfoList.text += listQuests[i] + "\n";
        }


    }

    public void QuestDisplayEntries(string questName)
    {

        var nbEntries = QuestLog.GetQuestEntryCount(questName);


        textMeshInfoList.text = string.Empty;

        // Quest entry numbers start at 1, so the loop runs from 1 up to and including the count.
        for (int i = 1; i <= nbEntries; i++)
        {

            var entrieContent = QuestLog.GetQuestEntry(questName, i);

            textMeshInfoList.text += i.ToString() + ": " + entrieContent + "\n";

        }
    }


    public void QuestDisplayVariables(string questName)
    {
        // Matches by substring, so "Q1" also lists variables containing "Q10".
        var questVariables = DialogueLua.GetAllVariables().Where(x => x.Contains(questName)).ToList();
        textMeshInfoList.text = string.Empty;

        for (int i = 0; i < questVariables.Count; i++)
        {
            textMeshInfoList.text += i.ToString() + ": " + questVariables[i] + "\n";
        }


    }

    public void QuestSetEntries(string questName, string questEntryIndex, string state)
    {
        // int.Parse throws on a non-numeric index; the state is set before the event fires, so
        // listeners read the new state.
        QuestLog.SetQuestEntryState(questName, int.Parse(questEntryIndex), state);
        QuestManager.Instance.TriggerQuestEntryEvent(questName, int.Parse(questEntryIndex));
    }


    public void QuestSetState(string questName, string state)
    {
        QuestLog.SetQuestState(questName, state);
        QuestManager.Instance.TriggerQuestChanges(questName);
    }

    public void QuestIncrementVariable(string questName, string questVariable, string minVal, string maxVal, string incrementCnt)
    {
        var instanceQuestManager = QuestManager.Instance;
        // Both bounds and the increment are parsed with int.Parse and throw on bad input; the
        // change event is then raised with an empty quest name.
        instanceQuestManager.incrementOnDestroyQuestManager.IncrementVariableForQuest(questName, questVariable, int.Parse(minVal), int.Parse(maxVal), int.Parse(incrementCnt));
        instanceQuestManager.TriggerQuestChanges(string.Empty);
    }

    public void QuestSetVariableAsInt(string questVariable, string intValue)
    {
        DialogueLua.SetVariable(questVariable, int.Parse(intValue));
        QuestManager.Instance.TriggerQuestChanges(string.Empty);
    }

    public void QuestSetVariableAsBool(string questVariable, string boolValue)
    {
        DialogueLua.SetVariable(questVariable, bool.Parse(boolValue));
        QuestManager.Instance.TriggerQuestChanges(string.Empty);
    }

    //INVENTORY 



    public void QuestGiveItem(string itemName, string amount = "1", string nbOfitems = "1", string inventorySectionEnumID = "1")
    {


        // nbOfitems is how many times the add runs and amount is the stack size per add: amount
        // "5" with nbOfitems "2" makes two UpdateInventory calls of 5 each and spawns two
        // messages.
        if (!int.TryParse(nbOfitems, out var nbOfitemsParsered))
        {
            UpdateTextForDebug("couldn't parse " + nbOfitems);
            return;
        }

        if (!int.TryParse(amount, out var amountParsered))
        {
            UpdateTextForDebug("couldn't parse " + amount);
            return;
        }

        // The section string is parsed as a name or number of InventorySection; only a failed
        // parse falls back to BackPack.
        if (!Enum.TryParse(inventorySectionEnumID, out InventorySection inventorySelection))
        {
            inventorySelection = InventorySection.BackPack;
        }



        for (int i = 0; i < nbOfitemsParsered; i++)
        {
            // Each iteration requests a fresh item instance; a false result from UpdateInventory
            // is reported as the item falling on the ground.
            if (InventoryManager.Instance.UpdateInventory(ResourceManager.Instance.ReturnItemInstance(itemName), amountParsered, inventorySelection))
            {
                UIMessageManager.Instance.SpawnMessage(UIMessageManager.GenericMsg.NewItemAddedToInventory, false, 0.25f, true, itemName, amountParsered);
            }
            else
            {

                UIMessageManager.Instance.SpawnMessage(UIMessageManager.GenericMsg.ItemFellOnGround, true, 0.25f, true, itemName, amountParsered);
            }
        }


    }

    public void InventoryShowEnumSection()
    {
        textMeshInfoList.text = string.Empty;

        textMeshInfoList.text += InventorySection.Pockets.ToString() + ' ' + InventorySection.BackPack.ToString() + ' ' + InventorySection.Quests.ToString();
    }

    public void InventoryAddItem(string itemName)
    {

        // A single new serialized item is wrapped in a one-element list because UpdateInventory
        // takes a list.
        debugMethods.UpdateInventory(new List<ResourcesItem>() { ResourceManager.Instance.ReturnResourcesItemNewSerialized(itemName) as ResourcesItem });
    }

    public void InventoryRemoveItem(string itemName, int cnt)
    {
        InventoryManager.Instance.RemoveItemQuestComplete(itemName, cnt);
    }

    public void InventoryAddIngredientsForRecipeItem(string itemName)
    {


        var recipeMats = ResourceManager.Instance.ReturnRequirementForCrafting(itemName);

        List<ResourcesItem> listOfMats = new();


        foreach (var matAndCnt in recipeMats)
        {
            // Each ingredient is a fresh serialized copy whose stack size is set to the recipe
            // count, so all ingredients reach the inventory in one UpdateInventory call.
            var item = ResourceManager.Instance.ReturnResourcesItemNewSerialized(matAndCnt.Key) as ResourcesItem;
            item.currentStackable = matAndCnt.Value;
            listOfMats.Add(item);

        }

        debugMethods.UpdateInventory(listOfMats);
    }

    public void InventoryClear(bool isAllCharacter)
    {
        if (isAllCharacter)
        {
            debugMethods.ClearAllInventories();

        }
        else
        {
            debugMethods.ClearInventory();

        }
    }

    //Creature
    public void CreatureSpawnColumn()
    {
        BossFightManager.Instance.DebugSpawnColumn();
    }



    public void CreaturesSetSpecialAbility(bool isEnabled)
    {

        if (isEnabled)
        {

            debugMethods.ForceSpecialAbilityButton();
        }
        else
        {
            debugMethods.DisableSpecialAbilityButton();

        }

    }

    public void CreaturesKillAll()
    {

        debugMethods.KillCreatures();
    }

    public void CreaturesPathFinding(bool isEnable)
    {
        debugMethods.TogglePathFinding(isEnable);
    }


    public void CreaturePathFindingDeletePrimitives()
    {
        debugMethods.DeletePathFindingDebugPrimitive();
    }

    public void NightmareToggleAtFireCamp()
    {
        debugMethods.ForceNightmare();

    }


    /// <summary>
    /// Removal runs before creation, so passing true for both replaces the dummy creature.
    /// </summary>
    public void CreatureDummyUpdate(bool isDestroy, bool isAdd)
    {
        if (isDestroy)
        {
            debugMethods.RemoveDummyCreature();

        }

        if (isAdd)
        {
            debugMethods.InstantiateDummyCreature();
        }

    }

    public void CreatureModifyRespawnDelay(string isOverriding, string modifiedTime)
    {


        var ok = int.TryParse(modifiedTime, out var time);
        var ok2 = bool.TryParse(isOverriding, out var isOverridingBool);

        // Nothing changes unless both arguments parse; a missing SerializationManager is skipped
        // with no message.
        if (ok && ok2)
        {
            if (SerializationManager.Instance != null)
            {
                SerializationManager.Instance.shouldOverrideRespawyDelay = isOverridingBool;
                // The time is added to the running modifier rather than replacing it: calling with
                // "10" twice gives 20 minutes, and negative values subtract.
                SerializationManager.Instance.addTimeModifierInMinutes += time;

            }
        }
        else
        {
            UpdateTextForDebug("reducedTime value is not in an INT format, Can have + or - values.");
        }
    }

    public void CreatureBossChangeStage(string stageNb)
    {
        if (int.TryParse(stageNb, out var stageNbParsed))
        {
            BossFightBehavior.Instance.ChangeBossFightStage(stageNbParsed);
        }
        else
        {
            UpdateTextForDebug("stageNb value is not in an INT format.");

        }
    }

    public void DisplayRecipeIngredients(string itemName)
    {
        var recipeReqs = ResourceManager.Instance.ReturnRequirementForCrafting(itemName);

        // Prints a message and stops when the lookup returns null.
        if (recipeReqs == null)
        {
            UpdateTextForDebug("No reqs found for " + itemName);
            return;
        }


        textMeshInfoList.text = string.Empty;

        foreach (var req in recipeReqs)
        {
            textMeshInfoList.text += req.Key + ' ' + req.Value + '\n';
        }


    }

    public void DisplayItemNamesForRecipe(string itemName = null)
    {
        // Flattens every item list in the dictionary and keeps names containing the filter
        // (case-sensitive); a null or empty filter lists all, and duplicate names are kept.
        var listReccipeItem = ResourceManager.Instance.DictOfResourcesItemRef.SelectMany(kv => kv.Value)
            .Where(item => string.IsNullOrEmpty(itemName) || item.itemName.Contains(itemName)).Select(item => item.itemName).ToList();

        textMeshInfoList.text = string.Empty;

        for (int i = 0; i < listReccipeItem.Count; i++)
        {
            textMeshInfoList.text += listReccipeItem[i] + "\n";
        }
    }

    public void DisplayGameplayItemNames(string itemName = null)
    {
        var listGameplay = Object.FindObjectsByType<Gameplay>(FindObjectsSortMode.None).ToList();
        var listGameplayTrigger = Object.FindObjectsByType<GameplayTrigger>(FindObjectsSortMode.None).ToList();
        // GameplayTrigger components are also Gameplay components, so they are removed here to
        // leave only plain Gameplay objects; Except also drops repeated entries.
        listGameplay = listGameplay.Except(listGameplayTrigger).ToList();

        if (!string.IsNullOrEmpty(itemName))
        {
            listGameplay = listGameplay.Where(x => x.name.Contains(itemName)).ToList();
        }


        textMeshInfoList.text = string.Empty;
        List<string> tempList = new();

        foreach (var go in listGameplay)
        {
            tempList.Add(go.name);
        }

        // Names are sorted so repeated calls list objects in a stable order regardless of scene
        // search order.
        tempList.Sort();

        for (int i = 0; i < tempList.Count; i++)
        {
            textMeshInfoList.text += tempList[i] + "\n";
        }

    }


    public void DisplayGameplayTriggerItemNames(string itemName = null)
    {
        // Same filter-sort-print flow as DisplayGameplayItemNames, restricted to trigger
        // components.
        var listTriggers = Object.FindObjectsByType<GameplayTrigger>(FindObjectsSortMode.None).ToList();



        if (!string.IsNullOrEmpty(itemName))
        {
            listTriggers = listTriggers.Where(x => x.name.Contains(itemName)).ToList();
        }


        textMeshInfoList.text = string.Empty;
        List<string> tempList = new();

        foreach (var go in listTriggers)
        {
            tempList.Add(go.name);
        }

        tempList.Sort();

        for (int i = 0; i < tempList.Count; i++)
        {
            textMeshInfoList.text += tempList[i] + "\n";
        }


    }


    public void GameplayActivation(string gameplayName)
    {
        // GameObject.Find only sees active objects; the first Gameplay on the object or its
        // children is activated, and a found object without one prints nothing.
        var gameObjectGameplay = GameObject.Find(gameplayName);

        if (gameObjectGameplay)
        {
            if (gameObjectGameplay.GetComponentInChildren<Gameplay>() is Gameplay gameplay)
            {

                gameplay.UpdateGamePlay();


            }
        }
        else
        {
            UpdateTextForDebug("Didn't find " + gameplayName);
        }

    }



    public void CameraSetOcclusion(string isEnabled)
    {
        Camera.main.useOcclusionCulling = bool.Parse(isEnabled);

    }


    public void CameraSetAura(string isEnabled)
    {

        // GetComponentInChildren also checks the main camera's own object before its children.
        Camera.main.GetComponentInChildren<AuraCamera>().enabled = bool.Parse(isEnabled);
    }

    public void CameraSetPostProcess(string isEnabled)
    {
        Camera.main.GetComponentInChildren<PostProcessLayer>().enabled = bool.Parse(isEnabled);
    }

    public void CameraSetShakeOnce(string magnitude, string roughness, string fadeIn, string fadeOut)
    {
        // Values are parsed as ints before being passed on, so decimal input such as "0.5" throws.
        CameraShaker.Instance.ShakeOnce(
            int.Parse(magnitude), int.Parse(roughness), int.Parse(fadeIn), int.Parse(fadeOut));

    }

    public void GameUnlockNightmareDifficulty()
    {
        // Includes inactive objects so settings screens that are currently hidden also get the
        // unlock.
        var listSettings = Object.FindObjectsByType<UISettingsGame>(FindObjectsInactive.Include, FindObjectsSortMode.None).ToList();

        if (listSettings != null)
        {
            listSettings.ForEach(x =>
            {
                x.IsNightmareDifficultyUnlocked = true;


            });
        }
        else
        {
            UpdateTextForDebug("No Settings Found!");

        }
    }
    public void GameEndCutscene()
    {
        PlayerEndGame.Instance.StartEndGame();

    }


    public void GameIncreaseNG()
    {
        // Only raises the New Game Plus level when a current save exists.
        if (SaveGameManager.ReturnCurrentSaveGameInfo() != null)
        {
            SaveGameManager.Instance.IncreaseNGPlus();
        }
        else
        {
            UpdateTextForDebug("No Save Game Found");
        }

    }

    public void GameSetBossFightDead()
    {
        var saveGameStats = SaveGameManager.ReturnCurrentSaveGameInfo();

        if (saveGameStats != null)
        {
            // Marks the boss as killed for the current New Game Plus level, using that level as
            // the array index.
            saveGameStats.currentBossKilledInNewGamePlus[saveGameStats.currentNewGamePlusValue] = true;
        }
        else
        {
            UpdateTextForDebug("No Save Game Found");
        }


    }

    public void NPCIsInTeam(string npcName)
    {
        // Name and result are joined with no separator, for example "GuardTrue".
        UpdateTextForDebug(npcName + PlayerManager.Instance.ReturnIfCharacterInTeam(npcName));
    }



    public void KillPlayer(string isCharacterPlayer)
    {

        if (!bool.TryParse(isCharacterPlayer, out var isCharacterPlayerBool))
        {
            // Unparsable input counts as false, so it kills a team member rather than the player
            // character.
            isCharacterPlayerBool = false;
        }

        if (isCharacterPlayerBool)
        {
            // A change of -1000 health is used to force death.
            PlayerFormulas.UpdatePlayerHealth(PlayerManager.Instance.ReturnCharacterPlayer(), -1000, false);

        }
        else
        {
            var listChar = PlayerManager.Instance.ReturnAllCharacterInTeam().Where(x => !x.IsPlayerDead).ToList();


            // The list already holds only living members, so this walks backwards, kills the last
            // one and stops: one death per call.
            for (int i = listChar.Count - 1; i >= 0; i--)
            {
                if (!listChar[i].IsPlayerDead)
                {
                    PlayerFormulas.UpdatePlayerHealth(listChar[i], -1000, false);
                    break;
                }

            }
        }
    }

    public void RessurectNPCInTeam(string addToTeam)
    {
        // Unparsable input leaves isAddTeam false, which resurrects the characters without adding
        // them to the team.
        bool.TryParse(addToTeam, out var isAddTeam);

        var listCharacters = PlayerManager.Instance.ReturnAllCharacterInTeam();

        List<string> guidsToResurrect = new();


        // Dead characters are found through items in team inventories flagged isNPCToRessurect,
        // each holding the GUID of the dead character.
        for (int i = 0; i < listCharacters.Count; i++)
        {
            var characterInventory = listCharacters[i].inventory;

            for (int j = 0; j < characterInventory.Count; j++)
            {
                if (characterInventory[j].resourcesItem.isNPCToRessurect)
                {
                    guidsToResurrect.Add(characterInventory[j].resourcesItem.deadCharacterGUID);
                }
            }
        }


        if (guidsToResurrect.Count > 0)
        {
            StartCoroutine(RessurectionSequence(guidsToResurrect, isAddTeam));
        }
        else
        {
            UpdateTextForDebug("No Dead body found!");
        }
    }


    /// <summary>
    /// Waits for the start sequence to finish, applies the resurrections, then waits for the end
    /// sequence, so effects never overlap between phases.
    /// </summary>
    IEnumerator RessurectionSequence(List<string> guidsToResurrect, bool isAddTeam = false)
    {

        yield return StartCoroutine(ResurrectionManager.Instance.StartResurrectionSequence());

        if (isAddTeam)
        {
            for (int i = 0; i < guidsToResurrect.Count; i++)
            {
                // The out value is null when no dead character matches the GUID, and that entry is
                // skipped.
                PlayerManager.Instance.ReturnIfNPCIsDeadFromGUID(guidsToResurrect[i], out var deadCharacter);

                if (deadCharacter != null)
                {
                    FindAnyObjectByType<DebugMethods>().AddNPC(deadCharacter);
                    // The team flag is set after AddNPC has received the character.
                    deadCharacter.attributes.isInTeam = true;
                }

            }
        }
        else
        {


            guidsToResurrect.ForEach(guid =>
            {
                ResurrectionManager.Instance.ResurrectPlayer(guid);

            }
                );

        }


        yield return StartCoroutine(ResurrectionManager.Instance.EndResurrectionSequence());

    }
    public void SetFrameRate(string fps)
    {
        if (int.TryParse(fps, out var fpsRate))
        {
            // Unity treats -1 as the platform default, and the target is ignored while vSync is
            // enabled in quality settings.
            Application.targetFrameRate = fpsRate;


            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Informative, "Target FPS set to " + fpsRate);
        }
        else
        {
            UpdateTextForDebug("Invalid FPS Format! " + fps);
        }


    }

    public void XPAdd(string xpToAdd)
    {
        if (int.TryParse(xpToAdd, out var xp))
        {

            PlayerFormulas.UpdateAllPlayersXP(xp);




        }
        else
        {
            UpdateTextForDebug("Invalid XP Format!");
        }



    }
    public void XPAddFromNightmare(string xpToAdd)
    {
        if (int.TryParse(xpToAdd, out var xp))
        {


            // Same as XPAdd except that true is passed as the second argument.
            PlayerFormulas.UpdateAllPlayersXP(xp, true);

        }
        else
        {
            UpdateTextForDebug("Invalid XP Format!");
        }


    }


    public void XPUpdateForNightMareLevel()
    {
        // Takes no amount; NightmareManager decides what XP to give.
        NightmareManager.Instance.GivePlayersXP();
    }

    private void UpdateTextForDebug(string txt)
    {
        // Replaces the panel's whole text instead of appending to it.
        textMeshInfoList.text = txt;
    }
}
