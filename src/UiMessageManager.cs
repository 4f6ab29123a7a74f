/*
 * Turns message identifiers into localized text and hands it to the message container for display.
 * Each entry point first stores the text in the shared UiMessage property, and an
 * UpdateTextMessage overload then reads that property, so the two steps must stay in that order.
 * Translation keys are built as Script/ followed by a prefix and the enum member name, so renaming
 * an enum member changes the key looked up.
 */
using I2.Loc;
using System.Collections;
using UnityEngine;

/// <summary>
/// Unity adds a UIMessageContainer to this object along with the component, but messages are sent
/// through UIMessageContainer.Instance, not a local lookup.
/// </summary>
[RequireComponent(typeof(UIMessageContainer))]
public class UIMessageManager : MonoBehaviour
{
    private string UiMessage { get; set; } = string.Empty;
    private const string defaultPrefixMsg = "mmMessage";
    public static UIMessageManager Instance { get; set; }

    private void OnEnable()
    {
        // The first instance to be enabled becomes the shared one; later ones leave it unchanged,
        // and it is never cleared here.
        if(Instance == null)
        {
            Instance = this;
        }
    }

    public void ClearMessagesOnReload()
    {
        // With no container present, the call does nothing.
        if (UIMessageContainer.Instance != null)
        {
            UIMessageContainer.Instance.ResetAllMessages();
        }
    }

    // Create a UiMessage enum, send the enum from anywhere and it returns the corresponding string value
    public enum CraftingMsg
    {
        None,
        CraftBuildingComplete,
        CraftedDropOnGround,
        CraftedFizzle,
        Crafted,
        Repaired,
        Enchanted
    }


    public void SpawnCraftingMessage(CraftingMsg craftingMsg, string recipeName, int? cnt, bool isWarning)
    {
        // Crafting keys use the mmMessageNewItem prefix instead of the default, so
        // CraftingMsg.Crafted looks up Script/mmMessageNewItemCrafted.
        UiMessage = LocalizationManager.GetTranslation(string.Concat("Script", "/", "mmMessageNewItem", craftingMsg.ToString()));
        UpdateTextMessage(isWarning, recipeName, cnt);
    }

    public void SpawnCraftingMessage(CraftingMsg craftingMsg, bool isWarning)
    {
        UiMessage = LocalizationManager.GetTranslation(string.Concat("Script", "/", "mmMessageNewItem", craftingMsg.ToString()));
        UpdateTextMessage(isWarning);
    }

    public enum DigHoleMsg
    {
        None,
        DigHoleCombat,
        DigHolePlayerIsInAction,
        FloorToHard,
        AlreadyDug,
        DigHoleCantHere,
    }

    public enum FireCampMsg
    {
        None,
        FireCampCombat,
        FireCampNoSpace,
        FireCampNearby,
        FireCampGamePlayNearby,
        FireCampPlayerIsInAction,
        FireCampNotEnoughSpaceAround,
        FireCampInLevel,

    }

    public enum RopeMsg
    {
        None,
        RopeCombat,
        RopePlayerIsInAction,
        RopeCantHere,
    }

    public void SpawnFireCampMessage(FireCampMsg fireCampMsg, bool isWarning = true)
    {
        // For example, FireCampMsg.FireCampCombat looks up Script/mmMessageFireCampCombat; these
        // helpers default to warnings.
        UiMessage = LocalizationManager.GetTranslation(string.Concat("Script", "/", defaultPrefixMsg, fireCampMsg.ToString()));
        UpdateTextMessage(isWarning);
    }

    public void DigHoleMessage(DigHoleMsg digHoleMsg, bool isWarning = true)
    {
        UiMessage = LocalizationManager.GetTranslation(string.Concat("Script", "/", defaultPrefixMsg, digHoleMsg.ToString()));
        UpdateTextMessage(isWarning);
    }

    public void RopeMessage(RopeMsg ropeMsg, bool isWarning = true)
    {
        UiMessage = LocalizationManager.GetTranslation(string.Concat("Script", "/", defaultPrefixMsg, ropeMsg.ToString()));
        UpdateTextMessage(isWarning);
    }


    public enum GenericMsg
    {
        None,
        IsCharacterPlayer,
        CantDropCharacter,
        IsSaveConfirmed,
        NoMoreSpaceInTeam,
        NewSpellLearnt,
        NewSpellFound,
        CantSaveDuringCombat,
        CantSaveHere,
        CanUseWorldMap,
        CantSaveCrafting,
        NewJournalEntry,
        NewRuneAdded,
        NoMoreInventorySpaceInCharacter,
        NoMoreInventorySpaceInAllCharacters,
        CantSaveDuringAction,
        CantInteractDuringCombat,
        NewItemAddedToInventory,
        CantInteractTriggerOnce,
        NoMoreSpaceCharacterVillage,
        ItemRemovedFromInventory,
        QuestItemRemovedFromInventory,
        FountainClick,
        FountainAddWater,
        CantGeneric,
        ItemFellOnGround,
        ItemQuestTransferToInventory,
        MessageSettingsWorldMapDisabled,
        CantDropCharacterDuringCombat,
        CantDropCharacterDead,

        CantDestroyCampFire,
        NoQuickLoadAvailable,

        LockedMvtDuringRecital,
    }

    public enum RecipeMsg
    {
        None,
        NewRecipeFound,
        NewRecipesFound,
    }

    public enum RepairItemMsg
    {
        None,
        LadderRepair,
        CraneRepair,
        HideoutBridgeRepair,
        HideoutBridgeLinkRepair,
    }

    public enum MineCartMsg
    {
        None,
        MineCartAlreadyStarted,
        TrackNotCompleted,
    }

    public void SpawnMessage(GenericMsg genericMsg, bool isWarning = false, float delay = -1f, bool displaySpriteItem = false, string itemName = "", int itemCount = 1)
    {
        // A positive delay defers the whole call to a coroutine; the default of -1 and a delay of
        // 0 both display at once.
        if(delay > 0f)
        {
            StartCoroutine(DelayMessage(genericMsg, isWarning, delay, displaySpriteItem, itemName, itemCount));
            return;
        }

        SpawnMessage(genericMsg.ToString(), isWarning, true, displaySpriteItem, itemName, itemCount);
    }

    private IEnumerator DelayMessage(GenericMsg genericMsg, bool isWarning, float delay, bool displaySpriteItem = false, string itemName = "", int itemCount = 1)
    {
        // The enum is turned into text only after the wait, then goes through the localized string
        // overload like the immediate path.
        yield return new WaitForSeconds(delay);
        SpawnMessage(genericMsg.ToString(), isWarning, true, displaySpriteItem, itemName, itemCount);
    }

    public void SpawnRecipeMessage(RecipeMsg recipeMsg, bool isWarning = false)
    {
        // Recipe messages always go through localization with no item details.
        SpawnMessage(recipeMsg.ToString(), isWarning);
    }


    /// <summary>
    /// Returns the localized text without displaying it and without touching UiMessage.
    /// </summary>
    public string ReturnMessageLocalized(GenericMsg genericMsg)
    {
        return LocalizationManager.GetTranslation(string.Concat("Script", "/", defaultPrefixMsg, genericMsg.ToString()));
    }

    public void SpawnMessage(string genericMsg, bool isWarning = false, bool isLocalized = true, bool displaySpriteItem = false, string itemName = "", int itemCount = 1)
    {

        // With isLocalized false, the given string is shown as it is and no key is built.
        UiMessage = isLocalized ? LocalizationManager.GetTranslation(string.Concat("Script", "/", defaultPrefixMsg, genericMsg)) : genericMsg;

        // The text is already stored in UiMessage when a missing container makes this return after
        // logging an error.
        if(UIMessageContainer.Instance == null)
        {
            Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.Error, "There is no message container available", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            return;
        }
        
        if(!displaySpriteItem)
        {
            UpdateTextMessage(isWarning);
        }
        else
        {
            // The item count reaches the container as a nullable integer together with the item
            // name.
            UpdateTextMessage(isWarning, itemName, itemCount);
        }
    }

    private void UpdateTextMessage(bool isWarning)
    {
        UIMessageContainer.Instance.AddMessage(UiMessage, isWarning);
    }

    private void UpdateTextMessage(bool isWarning, string recipeName, int? cnt)
    {
        // A recipe name equal to the resource manager's fizzleName is replaced by null, so the
        // container receives no name for fizzled crafts.
        UIMessageContainer.Instance.AddMessage(UiMessage, isWarning, recipeName != ResourceManager.Instance.fizzleName ? recipeName : null, cnt);
    }
}
