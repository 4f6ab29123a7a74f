/*
 * Keeps the rules for placing, stacking, moving, equipping, consuming, dropping and removing items
 * in the team members' inventory lists. An entry's place is its InventorySection plus slotIndex,
 * not its position in the list. Additions go through UpdateInventory into
 * UpdateCharacterInventory, which tries an existing stack, then a free slot, then other team
 * members, and finally drops the item on the ground. A second part keeps a crafting buffer list
 * and a dictionary of ingredient segmentations per item name, fed by DragHandler pick-up events
 * and pruned by the Set, Clear and Remove methods. Static events announce changes, and Start must
 * finish scanning the UI equipment slots before equipping can find a slot index.
 */
using Dravivan.Items;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using ProtoBuf;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// The component itself carries Serializable and ProtoContract, but the ProtoMember tags that
/// decide what protobuf-net writes are on the nested Item and IngredientCraftingSegmentation
/// classes.
/// </summary>
[System.Serializable]
[ProtoContract]
public class InventoryManager : MonoBehaviour
{
    /// <summary>
    /// Static event, so subscribers do not need a reference to the instance. It is raised after
    /// most changes in this class, often more than once per operation: ConsumeItem raises it inside
    /// RemoveItemFromInventory, again when a flask is added, and once more at its end.
    /// </summary>
    public delegate void OnInventoryChanged();
    public static event OnInventoryChanged InventoryChanged;

    /// <summary>
    /// Raised by AddThrownItemBackInPlayerHandsOrInventory on each of its three exit paths, with
    /// the player that finally received the collected item.
    /// </summary>
    public delegate void OnCollectProjectileOnGround(PlayerManager.Player player);
    public static event OnCollectProjectileOnGround ProjectileOnGroundHaveBeenCollected;

    /// <summary>
    /// Raised only from CallCustomDelegateOnNakedChallengeUpdate, and always right after
    /// InventoryChanged.
    /// </summary>
    public delegate void OnNakedChallengeUpdate(bool isChallengeStarting,Transform dropppedItemsPosition);
    public static event OnNakedChallengeUpdate NakedChallengeUpdate;

    /// <summary>
    /// Raised only by TriggerCallBackNightmareInventory.
    /// </summary>
    public delegate void OnNightmareLevelEnter();
    public static event OnNightmareLevelEnter NightmareLevelEntered;

    /// <summary>
    /// Raised at the end of RemoveItemQuestComplete unless that call is silent.
    /// </summary>
    public delegate void OnQuestRemoveInventoryItem();
    public static event OnQuestRemoveInventoryItem QuestHasRemovedItemFromInventory;

    /// <summary>
    /// RemoveItemFromInventory raises this on every removal, not only for consumables. stackValue
    /// is 1 while at least one unit remains and null when the stack is gone. Other classes can
    /// raise it through CallCustomOnDelegateConsumableHaveBeenUsed.
    /// </summary>
    public delegate void OnConsumableUsed(PlayerManager.Player player, Item item, int? stackValue);
    public static event OnConsumableUsed ConsumableHaveBeenUsed;

    /// <summary>
    /// Instantiated by DropItemOnGround. SetItemOnGround then reads a ProjectileThrow and a
    /// LootRandomInstantiate from its children, so the prefab must contain both.
    /// </summary>
    [SerializeField]
    GameObject playerDropLootPrefab;

    /// <summary>
    /// Filled by GetAllIndexForCharacterItems once Start has run. Until then it is empty, and
    /// ReturnCharacterEquipmentSlot returns null for every class.
    /// </summary>
    public List<CharacterItemSlot> characterEquipmentItemSlots = new List<CharacterItemSlot>();

    public static int CharacterIndex { get; set; }
    
    /// <summary>
    /// OnEnable assigns this only while it is still null, so the first enabled component keeps the
    /// slot and later ones leave it alone.
    /// </summary>
    public static InventoryManager Instance = null;

    /// <summary>
    /// Stays null until Start has found the UIResourceUpdate in the scene.
    /// </summary>
    public static UIResourceUpdate uiResourceUpdate = null;

    //CreateFromCharacterScratch is manual dragging
    bool ShouldCreateNewItem { get; set; }

    ///<summary>
    ///In some case the resource is not serialized and we should serialize in order to create another one
    ///<summary>
    [Serializable]
    [ProtoContract]
    public class Item
    {
        /// <summary>
        /// protobuf-net reads and writes fields by these numbers, so changing or reusing one
        /// changes how existing serialized data maps onto the fields. Number 2 is not used in this
        /// class.
        /// </summary>
        [ProtoMember(1)]
        public ResourcesItem resourcesItem;
        //If Item Index, this is the position
        [ProtoMember(3)]
        public int slotIndex;
        /// <summary>
        /// Together with slotIndex this is the item's position. The slot lookups below match both
        /// fields, and the order of entries in a player's inventory list carries no position.
        /// </summary>
        [ProtoMember(4)]
        public InventorySection inventorySection;
        [ProtoMember(5)]
        public InventorySection inventorySectionPickedUp;
        /// <summary>
        /// MoveItemToCharacter sets this flag, together with the two removeItemFromInventory
        /// fields, when it moves an entry into an equipment slot. The old section and slot
        /// therefore stay known after slotIndex and inventorySection are overwritten.
        /// </summary>
        [ProtoMember(6)]
        public bool shouldRemoveFromInventory;
        /// <summary>
        /// Set by MoveItemToInventory on the fresh copy that replaces an equipped entry being sent
        /// back to the backpack or pockets.
        /// </summary>
        [ProtoMember(7)]
        public bool shouldRemoveFromEquipped;
        /// <summary>
        /// These two fields record the section and slot an entry is leaving. MoveItemToCharacter,
        /// MoveItemToInventory and RemoveItemFromInventory fill them before they change or drop the
        /// entry.
        /// </summary>
        [ProtoMember(8)]
        public int removeItemFromInventoryAtIndex;
        [ProtoMember(9)]
        public InventorySection removeItemFromInventorySection;
    }

    /// <summary>
    /// Outcome of one placement or crafting-buffer update. It is returned by
    /// UpdateCharacterInventory (which can also return null), by
    /// ReturnIfInventoryHasStackableSpaceForItem through an out parameter, and by
    /// UpdateCraftingItem.
    /// </summary>
    public class ItemResult
    {
        public InventoryState InventoryCurrentState { get; set; }
        /// <summary>
        /// Null unless a path sets it: 0 after a full merge into a stack, the overflow after a
        /// stack is clamped, or the count written into a new entry.
        /// </summary>
        public int? RemainingCount { get; set; }
        public bool IsStackable { get; set; }
        /// <summary>
        /// Its meaning depends on the path: the stack total after adding, or the leftover count in
        /// ReturnIfInventoryHasStackableSpaceForItem.
        /// </summary>
        public int StackableValue { get; set; }
        public int currentDurability { get; set; }
    }

    /// <summary>
    /// One source of a crafting ingredient: how much of it, from which section and whose it is (a
    /// character name, or Bank in UpdateCraftingSegmentation). isEnabled and manualCraftingSlot are
    /// switched by SetIngredientCraftingSegmentations and RemoveIngredientCraftingSegmentations.
    /// </summary>
    [System.Serializable]
    [ProtoContract]
    public class IngredientCraftingSegmentation
    {
        [ProtoMember(1)]
        public InventorySection inventorySection;
        [ProtoMember(2)]
        public int quantity;
        [ProtoMember(3)]
        public string owner;
        [ProtoMember(4)]
        public bool isEnabled;
        [ProtoMember(5)]
        public int manualCraftingSlot;
        [ProtoMember(6)]
        public ResourcesItem resourceItem;//actually used
    }

    /// <summary>
    /// Pairs an equipment section with the UI slot index read from a UISetSlotIndex component.
    /// ReturnCharacterEquipmentSlot looks entries up by section.
    /// </summary>
    public class CharacterItemSlot
    {
        public InventorySection mySection;
        public int slotIndex;
    }

    /// <summary>
    /// A planned stack update. indexPosInInventory is a position in the player's inventory list,
    /// not a slotIndex, and newStackValue is the count to write there.
    /// </summary>
    public class ItemStackableProperties
    {
        public int indexPosInInventory;
        public int newStackValue;
    }

    /// <summary>
    /// The three lists run in parallel, one entry per recipe ingredient in the dictionary's
    /// enumeration order. isComplete turns false as soon as any ingredient is short.
    /// </summary>
    public class RequiredResourcesStatus
    {
        public bool isInventoryEmpty = false;
        public bool isComplete = true;
        public List<int> currentAmount = new List<int>();
        public List<int> neededAmount = new List<int>();
        public List<bool> itemIsComplete = new List<bool>();
    }


    #region CraftingSection
    ///<summary>
    /// Properties
    ///<summary>
    public List<Item> CraftingItemInventoryList { get; set; }//Prepare a manual Serialization Instead of ToList avoid reference
    /// <summary>
    /// Keyed by item name; each list holds one segmentation per source of that ingredient. OnEnable
    /// replaces it with an empty dictionary.
    /// </summary>
    [SerializeField]
    public Dictionary<string, List<IngredientCraftingSegmentation>> IngredientCraftingSegmentations { get; set; }//Prepare a manual Serialization Instead of ToList avoid reference

    #endregion


    /// <summary>
    /// Every enable throws away both crafting containers and starts them empty, so crafting state
    /// does not survive a disable/enable cycle.
    /// </summary>
    void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }


        CraftingItemInventoryList = new List<Item>();
        IngredientCraftingSegmentations = new Dictionary<string, List<IngredientCraftingSegmentation>>();

        // Removing before adding keeps a single subscription when the component is enabled more
        // than once.
        DragHandler.CraftingPickUpItem -= CraftingPickUpItem;
        DragHandler.CraftingPickUpItem += CraftingPickUpItem;
    }

    /// <summary>
    /// Unsubscribes so a disabled component no longer receives crafting pick-ups from DragHandler.
    /// </summary>
    void OnDisable()
    {
        DragHandler.CraftingPickUpItem -= CraftingPickUpItem;
    }

    /// <summary>
    /// Runs as a coroutine, yielding one frame at a time until UICanvasManager.instance exists,
    /// because GetAllIndexForCharacterItems reads its Canvas.
    /// </summary>
    IEnumerator Start()
    {
        while (UICanvasManager.instance == null)
            yield return null;

        uiResourceUpdate = FindObjectOfType<UIResourceUpdate>();
        //Only used to set the item slot inside character equipment slots in the editor for items drag and drop on Character, Equipment Slot
        GetAllIndexForCharacterItems();
    }

    /// <summary>
    /// Deep copy by a Json.NET round trip: the Item is written to JSON and read back as the same
    /// runtime type. The result and its resourcesItem are new objects, and they carry only what
    /// Json.NET writes, by default the public fields and properties.
    /// </summary>
    public Item SerializeResource(Item item)
    {
        return (Item)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(item), item.GetType());
    }


    /// <summary>
    /// Rebuilds characterEquipmentItemSlots from every UIPlayerInventory under the canvas, inactive
    /// ones included because of the true argument. Only inventories with shouldSetInventorySection
    /// false contribute. Each UISetSlotIndex must have a Slot on the same GameObject, whose section
    /// is paired with its SlotIndex.
    /// </summary>
    private void GetAllIndexForCharacterItems()
    {
        // Clearing first means a second scan does not add duplicate slots.
        characterEquipmentItemSlots.Clear();

        foreach (UIPlayerInventory ip in UICanvasManager.instance.Canvas.GetComponentsInChildren<UIPlayerInventory>(true))
        {
            if (!ip.shouldSetInventorySection)
            {
                foreach (UISetSlotIndex slot in ip.GetComponentsInChildren<UISetSlotIndex>(true))
                {
                    characterEquipmentItemSlots.Add(new CharacterItemSlot { mySection = slot.gameObject.GetComponent<Slot>().inventorySection, slotIndex = slot.SlotIndex });
                }
            }
        }
    }

    /// <summary>
    /// Passes the reload request to every UIPlayerInventory under the canvas, including inactive
    /// ones.
    /// </summary>
    public void RefreshUIPlayerInventoryOnReload()
    {
        //Refreshing All Players inventory slots for getting Persistent Index in all Equipment section for the Character Inventory
        foreach (UIPlayerInventory ip in UICanvasManager.instance.Canvas.GetComponentsInChildren<UIPlayerInventory>(true))
        {
            ip.RefreshInventoryOnReload();
        }

    }

    /// <summary>
    /// Applies the effect of the first matching category in this order: quest revive reward, spell
    /// rune, recipe, spirit, potion, consumable story item, then book or scroll. After that it
    /// removes one unit from the given slot, whichever branch ran, even when none did. A dead
    /// player gets the forbidden sound and nothing is applied or removed.
    /// </summary>
    public void ConsumeItem(Item item, int slotIndex, InventorySection section, PlayerManager.Player currentPlayer = null)
    {
        // A null player means the currently selected character.
        if(currentPlayer == null)
            currentPlayer = PlayerManager.Instance.ReturnCurrentSelectedCharacter();

        if (currentPlayer.IsPlayerDead)
        {
            UIAudioManager.Instance.PlayForbiddenItem();
            return;
        }

        // Only quest rewards with the revive flag enter here; others fall through to the later
        // checks. A group resurrection item revives everyone. Otherwise the first true flag among
        // stat remover, stat gain and spell remover is applied to the current player.
        if (item.resourcesItem.IsQuestItemReward(out bool isRevive, out bool isStatRemover, out bool isStatGain, out bool isSpellRemover, out bool shouldAddSpell) && isRevive)
        {
            if (item.resourcesItem.isResurrectionGroup)
            {
                StartCoroutine(ResurrectionManager.Instance.StartResurrectionAllPlayers());
            }
            else
            {
                if (isStatRemover)
                    currentPlayer.RemoveRandomNegativeTrait(out bool isTempTrait, out Traits removedTrait);
                else if (isStatGain)
                    currentPlayer.AddRandomPositiveTrait(out Traits addedTrait);
                else if (isSpellRemover)
                    SpellsManager.Instance.RemoveAllSecondaryEffectsOnConsumable(currentPlayer);
            }

            // The sound depends only on whether the item is a potion, not on which effect was
            // applied.
            if(item.resourcesItem.IsPotion()) 
                UIAudioManager.Instance.PlayClip(UIAudioManager.Instance.potionDrink);
            else 
                UIAudioManager.Instance.PlayClip(UIAudioManager.Instance.useMagicalItem);
        }
        else if (item.resourcesItem.IsSpellRunes())
        {
            // The rune is registered by item name in PlayerManager, not per character.
            PlayerManager.Instance.AddRuneToDict(item.resourcesItem.itemName);
            
        }
        else if (item.resourcesItem.IsRecipe())
        { 
            // The recipe is learned under the item name derived from the recipe's own name, and a
            // read-book sound follows.
            RecipesManager.Instance.AddRecipeToPlayerRecipeList(item.resourcesItem.ReturnItemNameFromRecipeName(),out bool isRecipeLearned, true, 0.25f, true);
            UIAudioManager.Instance.PlayClip(UIAudioManager.Instance.readBook);
        }
        else if (item.resourcesItem.IsSpirit())
        {
            // The spirit's XP boost goes to all players through PlayerFormulas, not only to
            // currentPlayer.
            PlayerFormulas.UpdateAllPlayersXP(item.resourcesItem.xpBoost,false, true);
            UIAudioManager.Instance.PlayClip(UIAudioManager.Instance.consumeXPSpirit);
        }
        else if (item.resourcesItem.IsPotion())
        {
            // The effect amount starts as the item's bonusStat and may be raised by the Energized
            // trait below.
            var healthPotionBonus = item.resourcesItem.bonusStat;

            if (TraitsManager.instance.ReturnPlayerTrait(currentPlayer, out int[] existingTraitIntValues, Traits.TraitsClass.Energized) && existingTraitIntValues != null && existingTraitIntValues.Length > 0)
            {
                // The trait's first value is a percentage added on top. For example, a bonus of 20
                // with Energized at 15 gives 20 + 20 * 15 / 100 = 23.
                healthPotionBonus += healthPotionBonus * existingTraitIntValues[0] / 100;
                Utils.DebugCustomDisplay(true, gameObject,Utils.DebugCode.Informative, "Player has the Trait Energized!, we increase the bonus from the drunk potion by:" + existingTraitIntValues[0]);
            }

            // affectedStat is compared with enum names as strings. Healing adds health, Mana adds
            // mana, and Poison reduces the poison effect by the amount. Any other stat applies the
            // potion's spell if spellUsed is set.
            if (item.resourcesItem.affectedStat == ResourcesEnum.AbilityType.Healing.ToString())
            {
                PlayerFormulas.UpdatePlayerHealth(currentPlayer, healthPotionBonus, false);
            }
            else if (item.resourcesItem.affectedStat == ResourcesEnum.AbilityType.Mana.ToString())
            {
                PlayerFormulas.UpdateCurrentMana(currentPlayer, healthPotionBonus);
            }
            else if (item.resourcesItem.affectedStat == ResourcesEnum.AbilityType.Poison.ToString())
            {
                SpellsManager.Instance.ReducePoisonSecondaryEffectAndRemove(currentPlayer, healthPotionBonus);
            }
            else if (!string.IsNullOrEmpty(item.resourcesItem.spellUsed))
            {
                //We have a spell, so find player, serialized it, find UISpellEffectOnCharacter and add the spell to the effect
                foreach (GameObject buffObj in GameObject.FindGameObjectsWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.CharacterPanelSlot)))
                {
                    if (buffObj.GetComponentInChildren<UICharacterInGame>().MyPlayer._Id == currentPlayer._Id)
                    {
                        // potionBonusStat takes the item's raw bonusStat, not the Energized-scaled
                        // amount computed above.
                        Spells mySpell = SpellsManager.Instance.ReturnSerializedSpell(item.resourcesItem.spellUsed);
                        //non-serialized !
                        mySpell.potionBonusStat = item.resourcesItem.bonusStat;

                        //Player drank a potion from a book, now we need to make sure that the spell have the same duration than the book
                        if (mySpell.ReturnIfPotionHasDurationFromSpellType())
                        {
                            // If the spell type says a potion keeps its own duration, bonusStat
                            // becomes both the full and the remaining duration. Otherwise both
                            // reset to the spell's baseDuration.
                            mySpell.spellDuration = item.resourcesItem.bonusStat;
                            mySpell.remainingDuration = item.resourcesItem.bonusStat;
                        }
                        else
                        {
                            mySpell.spellDuration = mySpell.baseDuration;
                            mySpell.remainingDuration = mySpell.baseDuration;
                        }

                            
                        
                        //Invoke Delegate that will add the spell to the effect on character  
                        buffObj.GetComponentInChildren<UISpellEffectOnCharacter>().AddSpellToBuff(mySpell);
                        Utils.DebugCustomDisplay(true, gameObject,Utils.DebugCode.Informative, "We just drank a potion containing a spell!: " + mySpell.spellName + " " + item.resourcesItem.spellUsed );
                        break;
                    }
                }
            }

            // The drink sound plays for every potion, including one whose stat matched no branch
            // and that has no spell.
            UIAudioManager.Instance.PlayClip(UIAudioManager.Instance.potionDrink);
        }
        else if (item.resourcesItem.IsStory() && item.resourcesItem.isConsumable)
        {
            // Only consumable story items go to the journal. Non-consumable ones fall through to
            // the book and scroll check.
            JournalManager.Instance.AddNewJournalEntryToDict(item.resourcesItem);
            UIAudioManager.Instance.PlayClip(UIAudioManager.Instance.readBook);
        }
        //Item is a green/blue/purple book
        else if (item.resourcesItem.resourceClass == ResourcesEnum.Class.Book || item.resourcesItem.resourceClass == ResourcesEnum.Class.Scroll)
        {
            // Non-consumable books and scrolls apply nothing here, but the removal step below
            // still runs for them.
            if (item.resourcesItem.isConsumable)
            {
                // A quest book starts its quest through QuestManager with an empty trigger string
                // instead of changing stats.
                if (item.resourcesItem.isQuestItem)
                {
                    QuestManager.Instance.StartQuestFromItemOrTrigger(item.resourcesItem, "");
                }
                else
                {
                    // One attribute per book: the else-if chain adds bonusStat permanently to the
                    // first matching attribute. If none matches and bookSpellRef names a spell
                    // this player has not learnt, the spell is learned and a message is shown.
                    if (item.resourcesItem.affectedStat == ResourcesEnum.AbilityType.Constitution.ToString())
                    {
                        currentPlayer.attributes.constitution += item.resourcesItem.bonusStat;
                    }
                    else if (item.resourcesItem.affectedStat == ResourcesEnum.AbilityType.Strength.ToString())
                    {
                        currentPlayer.attributes.strength += item.resourcesItem.bonusStat;
                    }
                    else if (item.resourcesItem.affectedStat == ResourcesEnum.AbilityType.Wisdom.ToString())
                    {
                        currentPlayer.attributes.wisdom += item.resourcesItem.bonusStat;
                    }
                    else if (item.resourcesItem.affectedStat == ResourcesEnum.AbilityType.Luck.ToString())
                    {
                        currentPlayer.attributes.luck += item.resourcesItem.bonusStat;
                    }
                    else if (item.resourcesItem.affectedStat == ResourcesEnum.AbilityType.Dexterity.ToString())
                    {
                        currentPlayer.attributes.dexterity += item.resourcesItem.bonusStat;
                    }
                    else if (!string.IsNullOrEmpty(item.resourcesItem.bookSpellRef) && !SpellsManager.Instance.ReturnIfSpellIsLearnt(item.resourcesItem.bookSpellRef,currentPlayer))
                        {
                        UIMessageManager.Instance.SpawnMessage(UIMessageManager.GenericMsg.NewSpellLearnt, false, -1, false, "", 1);
                        SpellsManager.Instance.AddSpellToFoundList(item.resourcesItem.bookSpellRef, currentPlayer);
                    }

                    // The magical read sound plays for every non-quest consumable book or scroll,
                    // even when no attribute matched and no spell was learned.
                    UIAudioManager.Instance.PlayClip(UIAudioManager.Instance.readBookMagical);
                }
            }
        }

        //4. Remove from inventory or reduce count if stackable
        int? invPos = ReturnInventoryItemPositionFromInventorySlot(slotIndex, section,currentPlayer);
        // invPos is null when no entry sits at that section and slot. Then nothing is removed and
        // no flask is created, but InventoryChanged still fires.
        if (invPos != null)
        {
            // Passing 1 subtracts one unit. The entry leaves the list only when its count drops
            // below 1.
            RemoveItemFromInventory(invPos.Value, currentPlayer, false, 1);

            if (item.resourcesItem.IsPotion())
            {
                // The second slot lookup runs after the removal, so it is null exactly when the
                // consumed potion was the last one. A single potion leaves its flask in the same
                // slot. A stack of 3 keeps 2 and sends the flask through UpdateInventory, which
                // stacks it onto any flask in any section or takes a free slot.
                Item newItem = new Item
                {
                    resourcesItem = (ResourcesItem)ResourceManager.Instance.ReturnResourcesItemNewSerialized(ResourcesEnum.RefinedType.PotionEmpty.ToString())
                };

                // The flask takes the slot of the last potion of a stack; while potions remain there it
                // goes where a new item goes.
                if (ReturnInventoryItemPositionFromInventorySlot(slotIndex, section, currentPlayer) == null)
                    AddItemToInventoryAtSpecificSlot(slotIndex, newItem, 1, section, currentPlayer);
                else
                    UpdateInventory(newItem.resourcesItem, 1, InventorySection.BackPack, currentPlayer);
            }
        }

        // Final notification for the whole consume operation.
        InventoryChanged?.Invoke();
    }

    /// <summary>
    /// Acts on the first entry in the list whose section matches, by list index. With nb null the
    /// entry is removed whatever its count; with nb given only that many units are subtracted.
    /// InventoryChanged is raised here only when nothing was found, because the found path raises
    /// it inside RemoveItemFromInventory.
    /// </summary>
    public Item RemoveItemFromHand(InventorySection section, PlayerManager.Player currentPlayer, int? nb = null)
    {
        if(currentPlayer == null)
            currentPlayer = PlayerManager.Instance.ReturnCurrentSelectedCharacter();

        for (int i = 0; i < currentPlayer.inventory.Count; i++)
        {
            if (currentPlayer.inventory[i].inventorySection == section)
            {
                return RemoveItemFromInventory(i, currentPlayer,false,nb);
            }
        }

        InventoryChanged?.Invoke();
        return null;
    }

    /// <summary>
    /// On Dragging Item to potential slot, we check if Weapon is equipped on the other hand
    /// If it is, we remove it!
    /// </summary> 
    public bool RemoveIfWeaponInOtherHand(InventorySection inventorySection)
    {
        // Returns false only when the selected character's backpack and pockets are full.
        // Otherwise it returns true, including when no weapon is held. With two weapons held, the
        // one not in the target section goes back to the inventory. With one weapon held in the
        // other hand, that one goes back. With one held in the target hand itself, nothing moves.
        List<Item> current = ReturnEquippedWeapons();

        if (current.Count > 0)
        {
            if (ReturnIfInventoryFull(null, out int newPostRemoval))
                return false;

            for (int i = 0; i < current.Count; i++)
            {
                if (current[i].inventorySection == inventorySection)
                {
                    // With both hands filled, current has two entries. tempPos picks the entry
                    // that is not the one at i: index 0 when i is 1, index 1 when i is 0.
                    if (current.Count > 1)
                    {
                        int tempPos;
                        
                        if(i != 0)
                            tempPos  = 0;
                        else
                        {
                            tempPos = 1;
                        }

                        MoveItemToInventory(current[tempPos]);
                        return true;
                    }
                }
                else if (current.Count == 1)
                {
                    MoveItemToInventory(current[0]);
                    return true;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// When Right Clicking to equip an item from inventory, we should remove from character and inventory if any other weapon is equipped
    /// or put back to inventory if player is dragging to inventory
    /// </summary>
    public void SwapOrRemoveEquipedItem(Item item)
    {

        // Equips an item coming from BackPack or Pockets, sends an equipped item back to the
        // inventory, and refuses quest items. ReturnEquippedItem gives the piece already in the
        // destination and the item in the other hand. It also reports a busy right hand, which
        // aborts with the forbidden sound before anything changes.
        Item equippedItem = ReturnEquippedItem(item, out Item secondHand, out bool areHandsBusy);
        
        if (areHandsBusy)
        {
            UIAudioManager.Instance.PlayForbiddenItem();
            return;
        }

        bool tempSwap;

        if(item.inventorySection == InventorySection.BackPack || item.inventorySection == InventorySection.Pockets)
        {
            // The destination is empty. If the other hand holds something and either item is
            // two-handed, that item must move to the inventory first; a full inventory aborts the
            // equip.
            if(equippedItem == null)
            {
                if(secondHand != null)
                {
                    if (ResourceManager.Instance.ReturnIfWeaponIsTwohanded(secondHand.resourcesItem) || 
                        ResourceManager.Instance.ReturnIfWeaponIsTwohanded(item.resourcesItem))
                    {
                        if(!CanMoveItemToInventory(secondHand))
                        {
                            Utils.DebugCustomDisplay(true, gameObject,Utils.DebugCode.Audio,"We should add an audio cue to tell the player he can't swap the weapons");
                            return;
                        }
                    }
                }

                // tempSwap is false when no equipment slot index is known for the class or the
                // item is not in the selected character's list. In that case no sound plays below.
                tempSwap = MoveItemToCharacter(item);
            }
            else
            {
                // The destination is occupied. A two-handed item first needs the other hand
                // emptied into the inventory, then it trades places with the equipped piece. A
                // one-handed item or armor just trades places.
                if(ResourceManager.Instance.ReturnIfWeaponIsTwohanded(item.resourcesItem))
                {
                    if(secondHand != null)
                    {
                        tempSwap = CanMoveItemToInventory(secondHand);

                        if (!tempSwap)
                        {
                            Utils.DebugCustomDisplay(true, gameObject,Utils.DebugCode.Audio,"We should add an audio cue to tell the player he can't swap the weapons");
                            return;
                        }

                        tempSwap = SwapItems(equippedItem, item);
                    }
                    else
                        tempSwap = SwapItems(equippedItem, item);
                }
                else
                {
                    tempSwap = SwapItems(equippedItem, item);
                }

            }
        }
        else if(item.inventorySection != InventorySection.Quests)
        {
            // An equipped item goes back to the inventory when there is room.
            // CanMoveItemToInventory performs the move itself; otherwise the forbidden sound
            // plays.
            tempSwap = CanMoveItemToInventory(item);

            if (tempSwap == false)
            {
                UIAudioManager.Instance.PlayForbiddenItem();
                Utils.DebugCustomDisplay(true, gameObject,Utils.DebugCode.Audio,"We should add an audio cue to tell the player he can't swap the weapons");
                return;
            }
        }
        else //if quests item, can't move
        {
            UIAudioManager.Instance.PlayForbiddenItem();
            return;
        }

        if (tempSwap)
        {
            // The fall sound is chosen by item name and played at the player's position once an
            // equip, swap or unequip went through.
            UIAudioManager.Instance.ItemFallOnGround(item.resourcesItem.itemName, PlayerMovement.Instance.playerTr.position, true, false);
        }

        InventoryChanged?.Invoke();
    }

    /// <summary>
    /// Not a pure check: when the selected character has space, the item is moved at once and true
    /// is returned. When the inventory is full, the item is left untouched.
    /// </summary>
    bool CanMoveItemToInventory(Item item)
    {   
        if(ReturnIfInventoryFull(PlayerManager.Instance.charactersInfo[PlayerManager.CurrentSelectedPlayer], out int newPostRemoval))
            return false;

        MoveItemToInventory(item);
        return true;
    }

    /// <summary>
    /// Matches the entry by reference in the selected character's list, so a copy with equal values
    /// is not found. Before the entry moves to the equipment slot from
    /// ReturnCharacterEquipmentSlot, its old section and slot are recorded and
    /// shouldRemoveFromInventory is set. Every non-armor class targets RightHand.
    /// </summary>
    bool MoveItemToCharacter(Item item)
    {   
        List<Item> items = PlayerManager.Instance.charactersInfo[PlayerManager.CurrentSelectedPlayer].inventory;

        int? index = ReturnCharacterEquipmentSlot(item.resourcesItem.resourceClass, out InventorySection newInventorySection);

        if (index == null)
            return false;

        InventorySection inventorySection = newInventorySection;

        for (int i = 0; i < items.Count; i++)
        {
            if (items[i] == item)
            {
                items[i].removeItemFromInventorySection = items[i].inventorySection;
                items[i].removeItemFromInventoryAtIndex = items[i].slotIndex;
                items[i].shouldRemoveFromInventory = true;

                items[i].slotIndex = (int)index;
                items[i].inventorySection = inventorySection;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Armor classes map to the InventorySection of the same name through Enum.TryParse. Boots
    /// becomes InventorySection.Boots, while Armor has no section of that name, so it returns null.
    /// Any other class targets RightHand. The slot index is taken from the first collected UI slot
    /// of that section; the out section is set even when null is returned.
    /// </summary>
    public int? ReturnCharacterEquipmentSlot(ResourcesEnum.Class myClass, out InventorySection inventorySectionEnum)
    {
        string myCategory = myClass.ToString();

        if (ReturnIfItemIsArmorEquipmentClass(myClass))
        {
            if (!Enum.TryParse(myCategory, out inventorySectionEnum))
                return null;
        }
        else
        {
            inventorySectionEnum = InventorySection.RightHand;
            myCategory = InventorySection.RightHand.ToString();
        }

        for (int i = 0; i < characterEquipmentItemSlots.Count; i++)
        {
            if (characterEquipmentItemSlots[i].mySection.ToString() == myCategory)
            {
                return characterEquipmentItemSlots[i].slotIndex;
            }
        }

        return null;
    }



    /// <summary>
    /// True only when every team member's backpack and pockets are full. An empty team also gives
    /// true, because the loop never runs.
    /// </summary>
    public bool ReturnIfAllInventoryAreFull()
    {
        //We first check if player is in team or not
        List<PlayerManager.Player> playersInTeam = PlayerManager.Instance.charactersInfo.Where(o => o.attributes.isInTeam).ToList();

        
        for (int i = 0; i < playersInTeam.Count; i++)
        {
            if (!ReturnIfInventoryFull(playersInTeam[i], out int newPostRemoval))
            {
                return false;
            }
        }

        return true;
    }
    
    //Return remaining spots in inventory
    public bool ReturnIfInventoryFull(PlayerManager.Player currentPlayer, out int remainingSpots)
    {
        if(currentPlayer == null)
            currentPlayer = PlayerManager.Instance.ReturnCurrentSelectedCharacter();

        int existingCount= 0;
        remainingSpots = (currentPlayer.attributes.maxBackPackSlot + currentPlayer.attributes.maxPocketSlots);

        for (int i = 0; i < currentPlayer.inventory.Count; i++)
        {
            if(currentPlayer.inventory[i].inventorySection == InventorySection.BackPack || currentPlayer.inventory[i].inventorySection == InventorySection.Pockets)
            {
                existingCount++;
            }
        }

        remainingSpots = remainingSpots - existingCount;
        if (existingCount >= (currentPlayer.attributes.maxBackPackSlot + currentPlayer.attributes.maxPocketSlots))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Plans a merge into partial stacks of the same name without changing anything. Stacks are
    /// filled in list order and each planned count is recorded. Example: 7 incoming, stacks at 8/10
    /// and 5/10 plan 10 and 10, the remainder hits 0 and true is returned. Against a single 8/10
    /// stack the plan is 10 with 5 left over, reported as NoMoreSpace and still true. With no
    /// partial stack the result is false.
    /// </summary>
    public bool ReturnIfInventoryHasStackableSpaceForItem(PlayerManager.Player currentPlayer, ResourcesItem resourcesItem, out List<ItemStackableProperties> itemStackableProperties, out ItemResult itemResult)
    {
        itemStackableProperties = new List<ItemStackableProperties>();
        itemResult = null;

        if (currentPlayer == null)
            return false;

        if (!resourcesItem.stackable)
        {
            return false;
        }

        //Check if there's some same stacking item and if we have some space to add all of it, otherwise create another 
            int remainder = resourcesItem.currentStackable;

            for (int x = 0; x < currentPlayer.inventory.Count; x++)
            {
                if (currentPlayer.inventory[x].resourcesItem.itemName == resourcesItem.itemName
                    && currentPlayer.inventory[x].resourcesItem.currentStackable < currentPlayer.inventory[x].resourcesItem.maxStackable)
                {
                    int count = currentPlayer.inventory[x].resourcesItem.currentStackable + remainder;

                    // A negative remainder means everything fit into this stack. For example, 3
                    // incoming onto 4/10 gives count 7 and remainder -3.
                    remainder = count - currentPlayer.inventory[x].resourcesItem.maxStackable;

                    if (count > currentPlayer.inventory[x].resourcesItem.maxStackable)
                    {
                        count = currentPlayer.inventory[x].resourcesItem.maxStackable;
                    }

                    itemStackableProperties.Add(new ItemStackableProperties { newStackValue = count, indexPosInInventory = x });
                }

                
                // This check runs after every entry, matching or not, so the method returns as
                // soon as the incoming count is used up.
                if (remainder < 1)
                {
                    return true;
                }
            }

        // Part of the count found room but some is left. The caller gets the leftover in
        // StackableValue while the planned stack values stay in the out list.
        if (remainder != resourcesItem.currentStackable)
        {
            itemResult = new ItemResult();
            itemResult.StackableValue = remainder;
            itemResult.IsStackable = true;
            itemResult.InventoryCurrentState = InventoryState.NoMoreSpace;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Replaces an equipped entry with a fresh copy. The copy records the old section and slot and
    /// sets shouldRemoveFromEquipped. The old reference leaves the list, and the copy is added with
    /// no slot and section None, so AddItemToInventoryAtSpecificSlot picks the selected character's
    /// first free backpack, then pocket slot, or another team member's. Returning right after the
    /// removal keeps the shifted list from being read.
    /// </summary>
    void MoveItemToInventory(Item item)
    {
        List<Item> items = PlayerManager.Instance.charactersInfo[PlayerManager.CurrentSelectedPlayer].inventory;

        for (int i = 0; i < items.Count; i++)
        {
            if (items[i] == item)
            {
                //Create a new item to be th right instance while returning the equipped one
                Item newItem = ReturnNewItemWithSerializedResource(items[i].resourcesItem);

                newItem.removeItemFromInventorySection = items[i].inventorySection;
                newItem.removeItemFromInventoryAtIndex = items[i].slotIndex;
                newItem.shouldRemoveFromEquipped = true;

                //equipped item remove
                items.Remove(items[i]);

                AddItemToInventoryAtSpecificSlot(null, newItem, newItem.resourcesItem.currentStackable, InventorySection.None, null);
                return;
            }
        }
    }

    /// <summary>
    /// Maps an item class to the section it belongs in. Every weapon-like class, Shield included,
    /// maps to Weapon, and any class not listed maps to BackPack.
    /// </summary>
    public InventorySection ReturnItemInventorySection(ResourcesItem item)
    {
        switch (item.resourceClass)
        {
            case ResourcesEnum.Class.Necklace:
                return InventorySection.Necklace;
            case ResourcesEnum.Class.Ring:
                return InventorySection.Ring;
            case ResourcesEnum.Class.Boots:
                return InventorySection.Boots;
            case ResourcesEnum.Class.Trousers:
                return InventorySection.Trousers;
            case ResourcesEnum.Class.Gloves:
                return InventorySection.Gloves;
            case ResourcesEnum.Class.Chest:
                return InventorySection.Chest;
            case ResourcesEnum.Class.Helmet:
                return InventorySection.Helmet;
            case ResourcesEnum.Class.Bracers:
                return InventorySection.Bracers;
            case ResourcesEnum.Class.Shield:
            case ResourcesEnum.Class.Staff:
            case ResourcesEnum.Class.OneHandWeapon:
            case ResourcesEnum.Class.TwoHandWeapon:
            case ResourcesEnum.Class.RangeWeapon:
            case ResourcesEnum.Class.ThrowingWeapon:
            case ResourcesEnum.Class.Projectile:
                return InventorySection.Weapon;
            default:
                return InventorySection.BackPack;
        }
    }

    /// <summary>
    /// Exchanges section and slot between two entries of the selected character, matched by
    /// reference. Both positions are read before the loop, so the second assignment does not see
    /// the first. With no equipped item, the new item goes to the hand section passed in, at
    /// ReturnIndexSlotForHands' fixed index, so inventorySection must then be given. Returns true
    /// if at least one entry moved.
    /// </summary>
    public bool SwapItems(Item equippedItem, Item newItem, InventorySection? inventorySection = null)
    {
        List<Item> items = PlayerManager.Instance.charactersInfo[PlayerManager.CurrentSelectedPlayer].inventory;

        int? handPos = 0;
        if (inventorySection != null)
        {
            handPos = ReturnIndexSlotForHands(inventorySection.Value);
        }

        //Depending on the swap we want placement of the item swapped to the same position and reverse
        InventorySection inventorySect1 = equippedItem != null ? equippedItem.inventorySection : inventorySection.Value;
        int invetorySlot1 = equippedItem != null ? equippedItem.slotIndex : handPos.Value;

        InventorySection inventorySect2 = newItem.inventorySection;
        int invetorySlot2 = newItem.slotIndex;

        bool hasSwapped = false;
        for (int i = 0; i < items.Count; i++)
        {
            if (equippedItem != null && items[i] == equippedItem)
            {
                items[i].slotIndex = invetorySlot2;
                items[i].inventorySection = inventorySect2;

                hasSwapped = true;
            }
            else if (items[i] == newItem)
            {
                items[i].slotIndex = invetorySlot1;
                items[i].inventorySection = inventorySect1;
                hasSwapped = true;
            }

        }

        return hasSwapped;
    }

    /// <summary>
    /// Works on the given player. It first overwrites equippedItem.resourcesItem with whatever that
    /// player holds in the given hand, so inventorySection and equippedItem must both be non-null.
    /// The equipped side is then matched by resourcesItem reference, so every entry holding that
    /// resource instance is moved.
    /// </summary>
    public bool SwapQuickSlotItems(PlayerManager.Player player, Item equippedItem, Item newItem, InventorySection? inventorySection = null)
    {
        List<Item> items = player.inventory;

        equippedItem.resourcesItem = ReturnItemFromHandPosition(player, inventorySection.Value);

        int? handPos = 0;
        if (inventorySection != null)
        {
            handPos = ReturnIndexSlotForHands(inventorySection.Value);
        }

        //Depending on the swap we want placement of the item swapped to the same position and reverse
        InventorySection inventorySect1 = equippedItem != null ? equippedItem.inventorySection : inventorySection.Value;
        int invetorySlot1 = equippedItem != null ? equippedItem.slotIndex : handPos.Value;

        InventorySection inventorySect2 = newItem.inventorySection;
        int invetorySlot2 = newItem.slotIndex;

        bool hasSwapped = false;

        for (int i = 0; i < items.Count; i++)
        {
            if (equippedItem != null && items[i].resourcesItem == equippedItem.resourcesItem)
            {
                items[i].slotIndex = invetorySlot2;
                items[i].inventorySection = inventorySect2;

                hasSwapped = true;
            }
            else if (items[i] == newItem)
            {
                items[i].slotIndex = invetorySlot1;
                items[i].inventorySection = inventorySect1;
                hasSwapped = true;
            }

        }

        return hasSwapped;
    }

    /// <summary>
    /// Entries held in RightHand or LeftHand by the selected character, in list order.
    /// </summary>
    List<Item> ReturnEquippedWeapons()
    {
        List<Item> items = PlayerManager.Instance.charactersInfo[PlayerManager.CurrentSelectedPlayer].inventory;
        List<Item> itemFound = new List<Item>();


        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].inventorySection == InventorySection.RightHand
                || items[i].inventorySection == InventorySection.LeftHand)
            {
                itemFound.Add(items[i]);
            }
        }

        return itemFound;
    }

    /// <summary>
    /// For an armor class, returns the first equipped piece outside the hands with the same class.
    /// For a weapon, the right-hand entry becomes the result, unless that hand is busy:
    /// areHandsBusy is then set and null returned. A two-handed left-hand entry also becomes the
    /// result; any other left-hand entry is reported as the second hand. Entries in BackPack,
    /// Pockets or Quests are skipped.
    /// </summary>
    Item ReturnEquippedItem(Item item, out Item secondHandItem, out bool areHandsBusy)
    {
        List<Item> items = PlayerManager.Instance.charactersInfo[PlayerManager.CurrentSelectedPlayer].inventory;

        secondHandItem = null;
        Item itemFound = null;
        areHandsBusy = false;
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].inventorySection != InventorySection.BackPack && items[i].inventorySection != InventorySection.Pockets && items[i].inventorySection != InventorySection.Quests)//Not in First inventory (nor second), hence equipped
            {
                if (ReturnIfItemIsArmorEquipment(items[i]))//First check armor equipped
                {
                    if (items[i].resourcesItem.resourceClass == item.resourcesItem.resourceClass)
                    {
                        itemFound = items[i];
                        return items[i];
                    }
                }
                else if (!ReturnIfItemIsArmorEquipmentClass(item.resourcesItem.resourceClass))//It's Weapons, first check left or right hand
                {
                    if (items[i].inventorySection == InventorySection.RightHand)
                    {
                        if (UICharacterBusyHandManager.Instance.ReturnIfHandsAreBusy(InventorySection.RightHand, out UICharacterInGameUpdate.PlayerUsingHands usedByType))
                        {
                            areHandsBusy = true;

                            return null;
                        }
                        itemFound = items[i];
                    }
                    else if (items[i].inventorySection == InventorySection.LeftHand)
                    {
                        if (ResourceManager.Instance.ReturnIfWeaponIsTwohanded(items[i].resourcesItem))
                            itemFound = items[i];
                        else
                            secondHandItem = items[i];
                    }
                }
            }
        }
        return itemFound;
    }

    /// <summary>
    /// Equipped entries that the ResourceManager allows to be compared, with the same class as the
    /// item but a different section. An equipped item is therefore never compared with the entry in
    /// its own section.
    /// </summary>
    public List<Item> ReturnSameItemTypeEquippedToCompare(Item item, PlayerManager.Player myPlayer = null)
    {
        PlayerManager.Player player;
        List<Item> itemList = new List<Item>();

        if (myPlayer != null)
            player = myPlayer;
        else
            player = PlayerManager.Instance.ReturnCurrentSelectedCharacter();

        List<Item> items = ReturnAllEquippedItems(player);

        for (int i = 0; i < items.Count; i++)
        {
            if (ResourceManager.Instance.ReturnIfItemCanBeCompared(items[i].resourcesItem) && items[i].resourcesItem.resourceClass == item.resourcesItem.resourceClass
                && items[i].inventorySection != item.inventorySection)
            {

                itemList.Add(items[i]);
            }
        }

        return itemList;
    }

    /// <summary>
    /// Section based, unlike ReturnIfItemIsArmorEquipmentClass: anything outside the two hands
    /// counts as armor, including the Weapon, Bank or Crafting sections.
    /// </summary>
    bool ReturnIfItemIsArmorEquipment(Item item)
    {
        if (item.inventorySection != InventorySection.LeftHand && item.inventorySection != InventorySection.RightHand)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Shield is not in this list, so shields follow the weapon path and
    /// ReturnCharacterEquipmentSlot sends them to RightHand.
    /// </summary>
    public bool ReturnIfItemIsArmorEquipmentClass(ResourcesEnum.Class myClass)
    {
        switch (myClass)
        {
            case ResourcesEnum.Class.Armor:
            case ResourcesEnum.Class.Boots:
            case ResourcesEnum.Class.Chest:
            case ResourcesEnum.Class.Gloves:
            case ResourcesEnum.Class.Helmet:
            case ResourcesEnum.Class.Necklace:
            case ResourcesEnum.Class.Ring:
            case ResourcesEnum.Class.Bracers:
            case ResourcesEnum.Class.Trousers:
                return true;
        }

        return false;
    }

    /// <summary>
    /// Each overload sets ShouldCreateNewItem first, because UpdateCharacterInventory uses it to
    /// choose between creating an entry for leftover units and only reporting them. This one
    /// targets the current character in the given section. It returns false only when nothing could
    /// be placed and the item was dropped on the ground.
    /// </summary>
    public bool UpdateInventory(ResourcesItem item, int nb, InventorySection section = InventorySection.BackPack)
    {
        ShouldCreateNewItem = true;
        UpdateCharacterInventory(item, nb, null, section,null,false, out bool isSpaceFound);
        InventoryChanged?.Invoke();
        return isSpaceFound;
    }

    /// <summary>
    /// For a given player, and marked as coming from the character icon. That enables the
    /// cross-section stacking plan when the section is None, and the first-free-slot search across
    /// backpack and pockets.
    /// </summary>
    public void UpdateInventory(ResourcesItem item, int nb, InventorySection section, PlayerManager.Player myPlayer)
    {
        ShouldCreateNewItem = true;
        UpdateCharacterInventory(item, nb, null, section, myPlayer,true, out bool isSpaceFound);
        InventoryChanged?.Invoke();
    }

    /// <summary>
    /// Drag-and-drop path: the target is a specific slot and ShouldCreateNewItem is false, so
    /// overflow comes back in the ItemResult instead of becoming a new entry. The result can be
    /// null.
    /// </summary>
    public ItemResult UpdateInventory(ResourcesItem item, int nb, int indexPos, InventorySection section)
    {
        ShouldCreateNewItem = false;
        ItemResult result = UpdateCharacterInventory(item, nb, indexPos, section, null, false, out bool isSpaceFound);

        InventoryChanged?.Invoke();
        return result;
    }
    
    /// <summary>
    /// Adds quantity, which may be negative, to the entry at that section and slot. The entry is
    /// removed once it drops below 1.
    /// </summary>
    public void UpdateInventoryFromUnstackingItem(PlayerManager.Player myPlayer,int slotPos,InventorySection section,int quantity)
    {
        for (int i = 0; i < myPlayer.inventory.Count; i++)
        {
            if(myPlayer.inventory[i].inventorySection == section && myPlayer.inventory[i].slotIndex == slotPos)
            {
                myPlayer.inventory[i].resourcesItem.currentStackable += quantity;

                if(myPlayer.inventory[i].resourcesItem.currentStackable < 1)
                {
                    myPlayer.inventory.Remove(myPlayer.inventory[i]);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Quests always read from ReturnCharacterPlayer, whatever player is passed. The returned entry
    /// is the live one, so changing it changes the inventory.
    /// </summary>
    public Item ReturnItemFromSectionSlot(int slotIndex, InventorySection section, PlayerManager.Player myPlayer = null)
    {
        if (section == InventorySection.Quests)
            myPlayer = PlayerManager.Instance.ReturnCharacterPlayer();

        PlayerManager.Player usedPlayer;

        if (myPlayer != null)
            usedPlayer = myPlayer;
        else
            usedPlayer = PlayerManager.Instance.ReturnCurrentSelectedCharacter();

        for (int i = 0; i < usedPlayer.inventory.Count; i++)
        {
            if (usedPlayer.inventory[i].inventorySection == section && usedPlayer.inventory[i].slotIndex == slotIndex)
            {
                return usedPlayer.inventory[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Same lookup as ReturnItemFromSectionSlot, but returns the entry's position in that player's
    /// list, which is what RemoveItemFromInventory expects.
    /// </summary>
    public int? ReturnInventoryItemPositionFromInventorySlot(int slotIndex, InventorySection section, PlayerManager.Player myPlayer = null)
    {
        if(section == InventorySection.Quests)
            myPlayer = PlayerManager.Instance.ReturnCharacterPlayer();

        PlayerManager.Player usedPlayer;

        if (myPlayer != null)
            usedPlayer = myPlayer;
        else
            usedPlayer = PlayerManager.Instance.ReturnCurrentSelectedCharacter();

        for (int i = 0; i < usedPlayer.inventory.Count; i++)
        {
            if (usedPlayer.inventory[i].inventorySection == section && usedPlayer.inventory[i].slotIndex == slotIndex)
            {
                return i;
            }
        }

        return null;
    }


    /// <summary>
    /// Returns a JSON copy, so the caller can change it without touching the inventory. It always
    /// reads the selected character, or the character player for Quests.
    /// </summary>
    public Item ReturnSerializedInventoryItemFromInventorySlot(int slotIndex, InventorySection section)
    {
        PlayerManager.Player currentPlayer = PlayerManager.Instance.ReturnCurrentSelectedCharacter();

        if (section == InventorySection.Quests)
            currentPlayer = PlayerManager.Instance.ReturnCharacterPlayer();

        for (int i = 0; i < currentPlayer.inventory.Count; i++)
        {
            if (currentPlayer.inventory[i].inventorySection == section && currentPlayer.inventory[i].slotIndex == slotIndex)
            {
                return SerializeResource( currentPlayer.inventory[i]);
            }
        }

        return null;
    }
    /// <summary>
    /// Core of placement. Quests resolve to the character player and null to the selected one. A
    /// plain stack or a free slot is looked for first. If neither exists, a team member's stack
    /// that takes the full count is tried. Overflow past maxStackable either becomes a new entry
    /// or, when ShouldCreateNewItem is false, is reported back. Example: a 8/10 stack plus 5 is
    /// clamped to 10 and 3 go to a new entry, with state IsCreated and RemainingCount 3.
    /// </summary>
    ItemResult UpdateCharacterInventory(ResourcesItem resourceItem, int nbOfResources, int? forcedIndexItemPosition,
        InventorySection section, PlayerManager.Player myPlayer,  bool isFromCharacterIcon, out bool isSpaceFound)
    {
        if (section == InventorySection.Quests)
            myPlayer = PlayerManager.Instance.ReturnCharacterPlayer();

        if (myPlayer == null)
            myPlayer = PlayerManager.Instance.ReturnCurrentSelectedCharacter();

        ItemResult itemResult = new ItemResult();
        isSpaceFound = true;

        int? itemPosOnGround;
        // Set when the remaining count needs a new entry: no stack was found, a free slot exists,
        // or a stack overflowed.
        bool effectuateCreationStringent = false;

        //Getting inside stacking place holder if any
        if (isFromCharacterIcon && section == InventorySection.None)
        {
            if(ReturnIfInventoryHasStackableSpaceForItem(myPlayer,resourceItem,out List<ItemStackableProperties> stackableResult, out ItemResult stackableRemainingResult))
            {
                for (int index = 0; index < stackableResult.Count; index++)
                {
                    myPlayer.inventory[stackableResult[index].indexPosInInventory].resourcesItem.currentStackable = stackableResult[index].newStackValue;
                }

                return null;
            }
        }

        // The forced-slot lookup passes a null player, so it resolves against the selected
        // character (or the character player for Quests), not myPlayer.
        if (forcedIndexItemPosition != null)
        {
            itemPosOnGround = ReturnInventoryItemPositionFromInventorySlot((int)forcedIndexItemPosition, section,null);
        }
        else
        {
            // Finds the first same-name stack with room, in this section or in any section on the
            // icon path. The free-slot probe only sets the flag here; the slot itself is looked up
            // again when the entry is created.
            itemPosOnGround = ReturnItemIndexInInventoryWithStackableSpace(resourceItem.itemName, section, isFromCharacterIcon, myPlayer);

            if (itemPosOnGround == null)
            {
                int? firstEmptySlot = ReturnFirstSlotEmpty(myPlayer,resourceItem, out InventorySection sectionRef);
                effectuateCreationStringent = firstEmptySlot != null;
            }
        }

        //Check if the player has another character with more space in his inventory and the same item
        if(itemPosOnGround == null && !effectuateCreationStringent)
        {

            //Obtaining the empty pos (in the stack)
            int? tempPos = ReturnSlotForStackAvailableSpace(resourceItem.itemName, nbOfResources, out PlayerManager.Player playerFound);

            // Only a stack that can take the whole count qualifies (current + count ≤ max). The
            // index belongs to that member's list, which is why myPlayer switches with it.
            if(tempPos != null)
            {
                itemPosOnGround = tempPos;
                myPlayer = playerFound;
            }
        }

        //Item is already in hands or Object is already registered or object is being dragged from registered list and already registered
        if (itemPosOnGround != null)
        {
            // A negative nbOfResources takes units away through the same path.
            myPlayer.inventory[itemPosOnGround.Value].resourcesItem.currentStackable += nbOfResources;

            //If item destroyed caues no amount left
            if (myPlayer.inventory[itemPosOnGround.Value].resourcesItem.currentStackable < 1)
            {
                itemResult.InventoryCurrentState = InventoryState.IsRemoved;
                // The removal is passed myPlayer, so it targets the owner of the stack even when
                // myPlayer was switched to another team member above.
                RemoveItemFromInventory(itemPosOnGround.Value, myPlayer, false, null);
                
                return itemResult;
            }

            //Reduce pos to match max Stackable
            if (myPlayer.inventory[itemPosOnGround.Value].resourcesItem.currentStackable > myPlayer.inventory[itemPosOnGround.Value].resourcesItem.maxStackable)
            {
                // Overflow example: 8 in a 10 stack plus 5 makes 13, so 3 carry on as
                // nbOfResources and the stack is set to 10.
                nbOfResources = myPlayer.inventory[itemPosOnGround.Value].resourcesItem.currentStackable - myPlayer.inventory[itemPosOnGround.Value].resourcesItem.maxStackable;
                myPlayer.inventory[itemPosOnGround.Value].resourcesItem.currentStackable = myPlayer.inventory[itemPosOnGround.Value].resourcesItem.maxStackable;

                effectuateCreationStringent = true;
            }
            else
            {
                // Everything fit into the stack, so nothing is left (RemainingCount 0) and
                // StackableValue holds the new total.
                itemResult.InventoryCurrentState = InventoryState.IsStacked;
                itemResult.StackableValue = myPlayer.inventory[itemPosOnGround.Value].resourcesItem.currentStackable;
                itemResult.RemainingCount = 0;
                return itemResult;
            }
        }
        else
            effectuateCreationStringent = true;

        //Returning quantity remaining on ground pos when we create from drag
        if (!ShouldCreateNewItem)
        {
            // Drag path: the overflow goes back in RemainingCount together with the stack's count,
            // and no new entry is made here.
            if (effectuateCreationStringent)
            {
                itemResult.StackableValue = myPlayer.inventory[itemPosOnGround.Value].resourcesItem.currentStackable;
                itemResult.RemainingCount = nbOfResources;
                return itemResult;
            }
        }


        //Item isn't existing on character pos, create new one
        if (effectuateCreationStringent)
        {
            // Stays false until some slot is found, and decides between creating the entry and
            // dropping the item.
            isSpaceFound = false;

            // From the icon the search covers the player's backpack, then pockets. Otherwise it
            // covers the requested section. The fallback with a null player searches the selected
            // character, and its section replaces the requested one.
            int? index = isFromCharacterIcon ? ReturnFirstSlotEmpty(myPlayer,null, out InventorySection inventorySec): ReturnFreeSlotInSpecificInventorySection(myPlayer, section);

            int? indexFinal;

            if (index == null)
            {
                //get first slot empty in all inventory
                indexFinal = ReturnFirstSlotEmpty(null, null, out InventorySection newSection);
                section = newSection;
            }
            else
                indexFinal = index.Value;


            //Applying new Placement if current section completely full
            if (indexFinal == null)
            {
                // Last resort: another team member, in characterInGameSlot order and skipping
                // myPlayer. Success switches both the player and the section.
                indexFinal = ReturnAnyAvailableSlotFromInventory(myPlayer, out InventorySection inventorySection, out PlayerManager.Player playerFound);

                if (indexFinal != null)
                {
                    section = inventorySection;
                    myPlayer = playerFound;
                    isSpaceFound = true;
                }
            }
            else
            {
                isSpaceFound = true;
            }
            

            //No space in Inventory
            if (!isSpaceFound)
            {
                // No room anywhere: the whole remaining count is dropped in front of the player
                // with the drop sound, and null is returned, so callers must handle a null result.
                DropItemOnGround(resourceItem, nbOfResources,true);

                return null;
            }

            // The new entry wraps a fresh resource copy, and its count is the overflow or the full
            // amount when no stack existed.
            AddItemToInventoryAtSpecificSlot(indexFinal.Value, ReturnNewItemWithSerializedResource(resourceItem), nbOfResources,section, myPlayer);

            itemResult.InventoryCurrentState = InventoryState.IsCreated;
            itemResult.StackableValue = myPlayer.inventory[indexFinal.Value].resourcesItem.currentStackable;
            itemResult.RemainingCount = nbOfResources;

            return itemResult;
        }

        itemResult.InventoryCurrentState = InventoryState.None;
        return itemResult;
    }

    ///<summary>
    ///We return a new object using ResourceManager verification (Tooltip shouldn't affect player items list)
    ///<summary>
    public Item ReturnNewItemWithSerializedResource(ResourcesItem resourceItem)
    {
        // Only resourcesItem is set; the new Item starts with section None, slot 0 and all flags
        // false.
        return new Item { resourcesItem = ResourceManager.Instance.ReturnResourcesItemNewSerialized(resourceItem) };
    }

    /// <summary>
    /// The Clumsy trait's single value is a drop chance in percent. Random.Range(0, 101) returns 0
    /// to 100, so a value of 10 drops on 11 of 101 rolls. A random hand is chosen; if it holds a
    /// non-quest item, one unit is dropped on the ground and removed from that hand.
    /// </summary>
    public void DropItemFromHand(PlayerManager.Player player)
    {
        if (TraitsManager.instance.ReturnPlayerTrait(player, out int[] existingTraitIntValues, Traits.TraitsClass.Clumsy) &&
               existingTraitIntValues != null && existingTraitIntValues.Length == 1)
        {
            var dropProb = existingTraitIntValues[0];

            if (UnityEngine.Random.Range(0, 101) <= dropProb)
            {
                if(player == null)
                    player = PlayerManager.Instance.ReturnCharacterPlayer();

                var randomEquipHand = UnityEngine.Random.Range(0, 2) == 0? InventorySection.RightHand : InventorySection.LeftHand ;
                var resourceToDrop = ReturnItemFromHandPosition(player, randomEquipHand);

                if (resourceToDrop != null && !resourceToDrop.IsQuestItem())
                {
                    DropItemOnGround(resourceToDrop, 1,true);
                    RemoveItemFromHand(randomEquipHand, player, 1);
                    Utils.DebugCustomDisplay(true, gameObject,Utils.DebugCode.LowWarning, "Player is clumsy and has dropped an item on the ground!");
                }
            }
        }
    }

    /// <summary>
    /// The ground item gets a cloned resource. It is placed one gridSize ahead of the player,
    /// shifted by up to ±0.5 along the transform's right and forward axes, and raised 0.1 along its
    /// up axis. A given dropPosition replaces that whole position.
    /// </summary>
    public void DropItemOnGround(ResourcesItem resourcesItem, int nbOfResources,bool shouldPlayInventoryDropSound,Vector3? dropPosition = null)
    {
        ResourcesItem resourcesItemClone = ResourceManager.Instance.ReturnResourcesItemNewSerialized(resourcesItem);

        //Vector in front of player
        Transform playerTr = PlayerMovement.Instance.playerTr;
        Vector3 forward = playerTr.TransformDirection(Vector3.right);

        // Reseeding changes Unity's global random state, which every later UnityEngine.Random call
        // shares.
        UnityEngine.Random.InitState(System.DateTime.Now.Millisecond);
        var valX = UnityEngine.Random.Range(-0.5f, 0.5f);

        UnityEngine.Random.InitState(System.DateTime.Now.Millisecond);
        var valZ = UnityEngine.Random.Range(-0.5f, 0.5f);

        Vector3 up = playerTr.TransformDirection(Vector3.up) * 0.1f;
        Vector3 position = playerTr.position + playerTr.TransformDirection(Vector3.forward) * PlayerMovement.Instance.gridSize
            + forward * valX + playerTr.TransformDirection(Vector3.forward) * valZ + up;

        if(dropPosition != null)
            position = dropPosition.Value;

        //Non Serialized!
        var go = Instantiate(playerDropLootPrefab, position, Quaternion.identity);

        // Code before a coroutine's first yield runs inside StartCoroutine, so the loot is
        // configured before this method returns.
        StartCoroutine(SetItemOnGround(go, resourcesItemClone, nbOfResources));


        if (shouldPlayInventoryDropSound)
            UIAudioManager.Instance.ItemFallOnGround(resourcesItem.itemName, position, true, true);
    }

    /// <summary>
    /// Marks the ProjectileThrow as a drop, names the GameObject after the item, and assigns the
    /// resource. The resource's count is overwritten with nbOfResources.
    /// </summary>
    public IEnumerator SetItemOnGround(GameObject item, ResourcesItem resourcesItem, int nbOfResources)
    {
        item.GetComponentInChildren<ProjectileThrow>().DropItemOnGround = true;
        item.name = resourcesItem.itemName;

        var loot = item.GetComponentInChildren<LootRandomInstantiate>();
        loot.ResourceItemAssigned = resourcesItem;

        loot.ResourceItemAssigned.currentStackable = nbOfResources;

        Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Informative, "We just dropped an item on the ground!");
        yield return null;
    }

    /// <summary>
    /// Finds the player in charactersInfo by _Id, not by reference. Returns that player's first
    /// entry in the section, or null when the id or the section has no match.
    /// </summary>
    public Item ReturnItemInInventorySection(PlayerManager.Player player, InventorySection inventorySection)
    {
        for (int i = 0; i < PlayerManager.Instance.charactersInfo.Count; i++)
        {
            if (PlayerManager.Instance.charactersInfo[i]._Id == player._Id)
            {
                for (int x = 0; x < PlayerManager.Instance.charactersInfo[i].inventory.Count; x++)
                {
                    if (PlayerManager.Instance.charactersInfo[i].inventory[x].inventorySection == inventorySection)
                    {
                        return PlayerManager.Instance.charactersInfo[i].inventory[x];
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the slotIndex of the first entry in the section, or null; a null player means the
    /// selected character.
    /// </summary>
    public int? ReturnItemSlotFromHandPosition(PlayerManager.Player player, InventorySection inventorySection)
    {
        if(player == null)
            player = PlayerManager.Instance.ReturnCurrentSelectedCharacter();

        for (int i = 0; i < player.inventory.Count; i++)
        {
            if (player.inventory[i].inventorySection == inventorySection)
            {
                return player.inventory[i].slotIndex;
            }
        }

        return null;
    }

    /// <summary>
    /// Fixed slot indexes used by SwapItems when nothing is equipped: LeftHand gives 2, RightHand
    /// gives 7, and any other section -1.
    /// </summary>
    public int ReturnIndexSlotForHands(InventorySection inventorySection)
    {
        if (inventorySection == InventorySection.LeftHand)
        {
            return 2;
        }
        else if (inventorySection == InventorySection.RightHand)
        {
            return 7;
        }


        return -1;
    }

    /// <summary>
    /// A player out of the team or dead is replaced by the first living team member. The right
    /// hand, then the left, is checked for a stack with the same name. Example: 18/20 in hand and 5
    /// collected fills the hand to 20 and sends 3 through UpdateInventory. The collected event
    /// fires on every path.
    /// </summary>
    public void AddThrownItemBackInPlayerHandsOrInventory(PlayerManager.Player player, ResourcesItem resourcesItem)
    {
        if (!player.attributes.isInTeam || player.attributes.isPlayerDead)
        {
            player = PlayerManager.Instance.ReturnAllCharacterInTeamAlive().FirstOrDefault();
        }

        List<ResourcesItem> resources = new List<ResourcesItem>();
        ResourcesItem item1, item2;

        item1 = ReturnItemFromHandPosition(player, InventorySection.RightHand);
        item2 = ReturnItemFromHandPosition(player, InventorySection.LeftHand);
    
        resources.Add(item1);
        resources.Add(item2);

        for (int i = 0; i < resources.Count; i++)
        {
            //Updating item inside hand 
            if (resources[i] != null)
                if (resources[i].itemName == resourcesItem.itemName)
                {

                    // Everything fits into the held stack, so the count is added in place and no
                    // new entry is made.
                    if (resources[i].currentStackable + resourcesItem.currentStackable <= resources[i].maxStackable)
                    {
                        resources[i].currentStackable += resourcesItem.currentStackable;
                        InventoryChanged?.Invoke();

                        ProjectileOnGroundHaveBeenCollected?.Invoke(player);
                        return;
                    }
                    else
                    {
                        // Overflow past the hand stack's maximum. Only this remainder continues,
                        // in a separate copy, while the hand is filled to maxStackable.
                        int remainder = resources[i].currentStackable + resourcesItem.currentStackable - resources[i].maxStackable;
                        resources[i].currentStackable = resources[i].maxStackable;

                        // Only the remainder is passed on, as a fresh copy holding that count.
                        ResourcesItem remainderItem = ResourceManager.Instance.ReturnResourcesItemNewSerialized(resourcesItem);
                        remainderItem.currentStackable = remainder;
                        UpdateInventory(remainderItem, remainder, InventorySection.None, player);

                        ProjectileOnGroundHaveBeenCollected?.Invoke(player);
                        return;
                    }
                }
        }

        Utils.DebugCustomDisplay(true, gameObject,Utils.DebugCode.LowWarning, "Player that was assigned to the projectiles haven't been found!");

        // No held stack matched: the whole count goes through the icon path of UpdateInventory,
        // which stacks, takes a free slot or drops it.
        UpdateInventory(resourcesItem, resourcesItem.currentStackable, InventorySection.None, player);
        ProjectileOnGroundHaveBeenCollected?.Invoke(player);
    }

    /// <summary>
    /// Works for any section, not only the hands. It returns the live resource of the first
    /// matching entry, or null when there is no player or no entry.
    /// </summary>
    public ResourcesItem ReturnItemFromHandPosition(PlayerManager.Player player, InventorySection inventorySection)
    {
        if(player == null)
            player = PlayerManager.Instance.ReturnCurrentSelectedCharacter();
            
        if(player == null)
        {
            return null;
        }

        for (int i = 0; i < player.inventory.Count; i++)
        {
            if (player.inventory[i].inventorySection == inventorySection)
            {
                return player.inventory[i].resourcesItem;
            }
        }

        return null;
    }

    /// <summary>
    /// Sets item to the first equipped Shield and returns true, or sets it to null and returns
    /// false.
    /// </summary>
    public bool ReturnIfShieldEquipped(PlayerManager.Player currentPlayer,ref Item item)
    {
        List<Item> equippedItems = ReturnAllEquippedItems(currentPlayer);

        for (int i = 0; i < equippedItems.Count; i++)
        {
            if (equippedItems[i].resourcesItem.resourceClass == ResourcesEnum.Class.Shield)
            {
                item = equippedItems[i];
                return true;
            }
        }

        item = null;
        return false;
    }

    /// <summary>
    /// Sums counts over every team member's entries whose name contains itemName as a
    /// case-insensitive substring, in any section, equipped and quest entries included.
    /// </summary>
    public bool ReturnIfItemInInventory(string itemName, int amountRequired, out int currentAmount)
    {
        List<PlayerManager.Player> players = PlayerManager.Instance.ReturnAllCharacterInTeam();
        currentAmount = 0;
        //Don't need to return player, because only the amount is asked for
        for (int i = 0; i < players.Count; i++)
        {
            for (int x = 0; x < players[i].inventory.Count; x++)
            {
                if (players[i].inventory[x].resourcesItem.itemName.Contains(itemName, StringComparison.OrdinalIgnoreCase))
                {
                    currentAmount += players[i].inventory[x].resourcesItem.currentStackable;
                }
            }
        }

        if (currentAmount >= amountRequired)
            return true;

        return false;
    }


    /// <summary>
    /// Builds a removal plan while counting. Whole stacks are taken until the next one would
    /// overshoot, then only the part still needed. Example: 10 required and stacks of 4 and 8 give
    /// entries of 4 and 6, and true is returned.
    /// </summary>
    public bool ReturnIfItemInInventory(string itemName, int amountRequired, out int currentAmount, out List<NightmareManager.ItemToRemoveProperty> itemToRemoveProperties)
    {
        List<PlayerManager.Player> players = PlayerManager.Instance.ReturnAllCharacterInTeam();
        currentAmount = 0;
        itemToRemoveProperties = new List<NightmareManager.ItemToRemoveProperty>();

        for (int i = 0; i < players.Count; i++)
        {
            for (int x = 0; x < players[i].inventory.Count; x++)
            {
                if (players[i].inventory[x].resourcesItem.itemName.Contains(itemName, StringComparison.OrdinalIgnoreCase))
                {
                    int itemCnt = 0;
                    if (players[i].inventory[x].resourcesItem.currentStackable + currentAmount <= amountRequired)
                    {
                        currentAmount += players[i].inventory[x].resourcesItem.currentStackable;
                        itemCnt = players[i].inventory[x].resourcesItem.currentStackable;
                    }
                    else
                    {
                        itemCnt = amountRequired - currentAmount; ;
                        currentAmount = amountRequired;
                    }

                    itemToRemoveProperties.Add(new NightmareManager.ItemToRemoveProperty { player = players[i],itemName = players[i].inventory[x].resourcesItem.itemName,
                    cnt = itemCnt,inventorySection = players[i].inventory[x].inventorySection});

                    if (currentAmount >= amountRequired)
                    {
                        return true;
                    }
                }
            }
        }

        return currentAmount >= amountRequired;
    }

    /// <summary>
    /// Entries are ordered by slotIndex across all sections, so entries from different sections are
    /// interleaved. They are filtered by weapon type, and hand items are dropped when
    /// excludeHandItems is set; isEmpty is true when nothing is left.
    /// </summary>
    public List<Item> ReturnSelectedInventoryItems(PlayerManager.Player currentPlayer, ResourcesEnum.WeaponType weaponType, bool excludeHandItems, out bool isEmpty)
    {
        List<Item> itemsToReturn = new List<Item>();

        List<Item> items = currentPlayer.inventory.OrderBy(o => o.slotIndex).ToList();

        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].resourcesItem.weaponTypeEnum == weaponType && (!excludeHandItems || (items[i].inventorySection != InventorySection.RightHand && items[i].inventorySection != InventorySection.LeftHand)))
            {
                itemsToReturn.Add(items[i]);
            }
        }

        isEmpty = (itemsToReturn.Count < 1);
        return itemsToReturn;
    }

    /// <summary>
    /// Equipped non-weapon classes are filtered out first. Bow, crossbow, staff or two-hander
    /// assign their style, replacing what was gathered so far. One-hand weapons and shields add
    /// their hand flag to the current value, so the result depends on list order. A shield in the
    /// left hand plus a sword in the right set both flags and become DualHands.
    /// </summary>
    public Player3DCustomization.WeaponStyleEquipped ReturnEquippedWeaponStyle(PlayerManager.Player currentPlayer, out List<Item> items)
    {
        //Only equipped items
        items = ReturnAllEquippedItems(currentPlayer).Where(x => x.resourcesItem.resourceClass != ResourcesEnum.Class.Projectile
        && x.resourcesItem.resourceClass != ResourcesEnum.Class.ThrowingWeapon
        && x.resourcesItem.resourceClass != ResourcesEnum.Class.Potion
        && x.resourcesItem.resourceClass != ResourcesEnum.Class.Spirits
        && x.resourcesItem.resourceClass != ResourcesEnum.Class.Organics
        && x.resourcesItem.resourceClass != ResourcesEnum.Class.Raw
        && x.resourcesItem.resourceClass != ResourcesEnum.Class.Refined
        && x.resourcesItem.resourceClass != ResourcesEnum.Class.Raw
        && x.resourcesItem.resourceClass != ResourcesEnum.Class.Refined
        && x.resourcesItem.resourceClass != ResourcesEnum.Class.Ring
        && x.resourcesItem.resourceClass != ResourcesEnum.Class.SpellRune
        && x.resourcesItem.resourceClass != ResourcesEnum.Class.Key
        && x.resourcesItem.resourceClass != ResourcesEnum.Class.Quest
        && x.resourcesItem.resourceClass != ResourcesEnum.Class.Book
        && x.resourcesItem.resourceClass != ResourcesEnum.Class.Scroll
        && x.resourcesItem.resourceClass != ResourcesEnum.Class.Bags).ToList();

        Player3DCustomization.WeaponStyleEquipped tempWeaponStyle = Player3DCustomization.WeaponStyleEquipped.None;

        for (int i = 0; i < items.Count; i++)
        {
            if(items[i].resourcesItem.weaponTypeEnum == ResourcesEnum.WeaponType.Bow)
            {
                tempWeaponStyle = Player3DCustomization.WeaponStyleEquipped.Bow;
            }
            else if (items[i].resourcesItem.weaponTypeEnum == ResourcesEnum.WeaponType.CrossBow)
            {
                tempWeaponStyle = Player3DCustomization.WeaponStyleEquipped.Crossbow;
            }
            else if (items[i].resourcesItem.weaponTypeEnum == ResourcesEnum.WeaponType.Staff)
            {
                tempWeaponStyle = Player3DCustomization.WeaponStyleEquipped.Staff;
            }
            else if (items[i].resourcesItem.resourceClass == ResourcesEnum.Class.TwoHandWeapon)
            {
                tempWeaponStyle = Player3DCustomization.WeaponStyleEquipped.TwoHands;
            }
            else if (items[i].resourcesItem.resourceClass == ResourcesEnum.Class.OneHandWeapon
                || items[i].resourcesItem.resourceClass == ResourcesEnum.Class.Shield)
            {
                if (items[i].inventorySection == InventorySection.RightHand)
                {
                    tempWeaponStyle |= Player3DCustomization.WeaponStyleEquipped.OneHandR;
                }
                if (items[i].inventorySection == InventorySection.LeftHand)
                {
                    tempWeaponStyle |= Player3DCustomization.WeaponStyleEquipped.OneHandL;
                }
            }
        }

        if (tempWeaponStyle.HasFlag(Player3DCustomization.WeaponStyleEquipped.OneHandL) && tempWeaponStyle.HasFlag(Player3DCustomization.WeaponStyleEquipped.OneHandR))
        {
            tempWeaponStyle = Player3DCustomization.WeaponStyleEquipped.DualHands;
        }

        return tempWeaponStyle;
    }

    /// <summary>
    /// Every entry outside BackPack, Pockets and Crafting counts as equipped, so Quests, Bank or
    /// None entries are included too.
    /// </summary>
    public List<Item> ReturnAllEquippedItems(PlayerManager.Player currentPlayer)
    {
        List<Item> items = new List<Item>();

        for (int i = 0; i < currentPlayer.inventory.Count; i++)
        {
            if (currentPlayer.inventory[i].inventorySection != InventorySection.BackPack && currentPlayer.inventory[i].inventorySection != InventorySection.Pockets && currentPlayer.inventory[i].inventorySection != InventorySection.Crafting)
            {
                items.Add(currentPlayer.inventory[i]);
            }
        }

        return items;
    }

    /// <summary>
    /// Checks team members in list order for any entry whose resource is marked as second chance.
    /// When asked, one unit is consumed from the first owner found. A null team list gives false.
    /// </summary>
    public bool ReturnIfSecondChance(bool shouldConsumeItem)
    {
        List<PlayerManager.Player> players = PlayerManager.Instance.ReturnAllCharacterInTeam();
        
        if (players == null)
            return false;

        foreach (var player in players)
        {
            var itemFound = player.inventory.Where(x => x.resourcesItem.IsSecondChance()).FirstOrDefault();

            if(itemFound != null)
            {
                if(shouldConsumeItem)
                    RemoveItemFromPlayerInventory(player, itemFound, 1);

                return true;
            }
        }

        return false;
    }


    //We don't Use RemoveItemFromInventory, because we've already gathered the player
    void RemoveItemFromPlayerInventory(PlayerManager.Player player,Item item ,int nb)
    {
        // Matches by item name, not by reference, so the first entry with that name loses nb units
        // even if it is not the stack that was passed. InventoryChanged fires only when a match
        // was found.
        for (int i = 0; i < player.inventory.Count; i++)
        {
            if (player.inventory[i].resourcesItem.itemName == item.resourcesItem.itemName)
            {
                player.inventory[i].resourcesItem.currentStackable -= nb;

                //If item destroyed caues no amount left
                if (player.inventory[i].resourcesItem.currentStackable < 1)
                {
                    player.inventory.Remove(player.inventory[i]);
                }

                InventoryChanged?.Invoke();
                return;
            }
        }
    }

    /// <summary>
    /// Same name-based subtraction as the private overload: the first stack named itemName loses nb
    /// units and is removed when it drops below 1.
    /// </summary>
    public void RemoveItemFromPlayerInventory(PlayerManager.Player player, string itemName,int nb)
    {
        for (int i = 0; i < player.inventory.Count; i++)
        {
            if (player.inventory[i].resourcesItem.itemName == itemName)
            {
                player.inventory[i].resourcesItem.currentStackable -= nb;

                //If item destroyed caues no amount left
                if (player.inventory[i].resourcesItem.currentStackable < 1)
                {
                    player.inventory.Remove(player.inventory[i]);
                }

                InventoryChanged?.Invoke();
                return;
            }
        }

    }

    /// <summary>
    /// Lets other classes raise NightmareLevelEntered, since an event can only be invoked inside
    /// its declaring class.
    /// </summary>
    public void TriggerCallBackNightmareInventory()
    {
        NightmareLevelEntered?.Invoke();
    }
    
    /// <summary>
    /// Collects every quest item of the leaving player, removes them all, then adds each one again
    /// through UpdateInventory with the Quests section. That section resolves to the character
    /// player. The message says transferred when placement succeeded and fell on ground when the
    /// item had to be dropped.
    /// </summary>
    public void TransferQuestItemOnCharacterDrop(PlayerManager.Player currentPlayer)
    {
        List<int> itemsToRemove = new List<int>();
        List<ResourcesItem> resourcesItems = new List<ResourcesItem>();

        for (int i = 0; i < currentPlayer.inventory.Count; i++)
        {
            if (currentPlayer.inventory[i].resourcesItem.IsQuestItem())
            {
                itemsToRemove.Add(i);
                resourcesItems.Add(currentPlayer.inventory[i].resourcesItem);
            }
        }

        //Remove the item
        if (itemsToRemove.Count > 0)
        {
            currentPlayer.inventory.RemoveAll(i => itemsToRemove.Contains(currentPlayer.inventory.IndexOf(i)));
        }

        //Transfer
        for (int i = 0; i < resourcesItems.Count; i++)
        {
            if(UpdateInventory(resourcesItems[i], resourcesItems[i].currentStackable, InventorySection.Quests))
            {
                UIMessageManager.Instance.SpawnMessage(UIMessageManager.GenericMsg.ItemQuestTransferToInventory, false, 0.25f,true, resourcesItems[i].itemName, resourcesItems[i].currentStackable);
            }
            else
            {
                UIMessageManager.Instance.SpawnMessage(UIMessageManager.GenericMsg.ItemFellOnGround, true, 0.25f, true, resourcesItems[i].itemName, resourcesItems[i].currentStackable);
            }
        }


        //then update ui
        InventoryChanged?.Invoke();
    }

    //Used in quest manager only, we only count connected users
    public void RemoveItemQuestComplete(string itemName, int cnt, bool isSilent = false)
    {
        //We can select any charcater, since we ignore the inventorySection of Quest, the dict will give us all characters 
        List<PlayerManager.Player> players = PlayerManager.Instance.ReturnAllCharacterInTeam();
        // Walks team members in list order, subtracting from stacks named itemName until cnt is
        // covered. Example: cnt 5 with stacks of 3 and 4 removes the first stack (3 - 5 = -2) and
        // leaves the second at 2. Anything not covered is taken from the bank, and whatever the
        // bank lacks is taken from the dragged item.
        bool hasFinished = false;
        List<int> itemsToRemove = new List<int>();

        for (int i = 0; i < players.Count; i++)
        {
            if (hasFinished)
                break;

            // Indexes refer to one player's list, so they are reset before each player.
            itemsToRemove.Clear();

            for (int x = 0; x < players[i].inventory.Count; x++)
            {
                if (players[i].inventory[x].resourcesItem.itemName == itemName)
                {
                    // tempCnt is what is still owed after this stack; zero or below means the
                    // request is covered and the walk stops.
                    int tempCnt = (cnt - players[i].inventory[x].resourcesItem.currentStackable);
                    players[i].inventory[x].resourcesItem.currentStackable -= cnt;

                    if (tempCnt <= 0)
                        hasFinished = true;

                    //If item destroyed caues no amount left
                    if (players[i].inventory[x].resourcesItem.currentStackable < 1)
                    {
                        itemsToRemove.Add(x);
                    }

                    cnt = tempCnt;
                }

                if (hasFinished)
                    break;
            }

            if (itemsToRemove.Count > 0)
            {
                players[i].inventory.RemoveAll(item => itemsToRemove.Contains(players[i].inventory.IndexOf(item)));
            }
        }

        //If Player hasn't fullfilled the whole cnt, we check in player Bank if any quest item
        bool hasSucceeded = true;
        int returnCnt = 0;
        int outErrorCalculus = 0;

        // hasSucceeded stays true when the inventories covered everything, so the bank and the
        // dragged item are only used for a shortfall.
        if (!hasFinished)
        {
            hasSucceeded = BankManager.instance.RemoveItemFromBank(itemName, cnt, out returnCnt);
        }

        //If that failed, we have dug from inventory and the ground through bank and the player didn't have enough or nothing, we should also check if on cursor
        if (!hasSucceeded)
        {
            // The dragged item loses the count returned by the bank call and is destroyed once it
            // drops below 1. A positive outErrorCalculus means it held fewer units than that.
            if (DragHandler.ItemDraggedToSave != null)
            {
                if (DragHandler.ItemDraggedToSave.resourceItem.itemName == itemName)
                {
                    outErrorCalculus = (returnCnt - DragHandler.ItemDraggedToSave.resourceItem.currentStackable);
                    DragHandler.ItemDraggedToSave.resourceItem.currentStackable -= returnCnt;

                    UIUtils.UpdateDragHandlerItem(DragHandler.ItemDraggedToSave.resourceItem, DragHandler.ItemDraggedToSave.resourceItem.currentStackable);
                    if (DragHandler.ItemDraggedToSave.resourceItem.currentStackable < 1)
                    {
                        DragHandler.ItemBeingDragged.GetComponent<DragHandler>().DestroyItem();

                    }
                }
            }
        }

        // Negative shortfalls are treated as zero, so the error is logged only when the dragged
        // item could not cover what was still owed.
        outErrorCalculus = (outErrorCalculus < 1 ? 0 : outErrorCalculus);

        if (outErrorCalculus > 0)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "No Quest item found or not enough items found! itemName: "
            + itemName + " cnt: " + cnt + " remainingCnt: " + outErrorCalculus, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
        }

        // A silent call changes the inventories but raises neither InventoryChanged nor
        // QuestHasRemovedItemFromInventory.
        if (isSilent)
            return;

        //InventoryUpdate
        InventoryChanged?.Invoke();

        //Quest Panel Update if any Quest is In Progress
        QuestHasRemovedItemFromInventory?.Invoke();
    }

    /// <summary>
    /// Drops the whole dragged stack without the drop sound, at the given or the computed position,
    /// then destroys the dragged UI object. Nothing happens when no item is being dragged.
    /// </summary>
    public void DropItemFromDragHandler(Vector3? dropPosition = null)
    {
        if (DragHandler.ItemDraggedToSave != null)
        {
            DropItemOnGround(DragHandler.ItemDraggedToSave.resourceItem, DragHandler.ItemDraggedToSave.resourceItem.currentStackable,false,dropPosition);
            DragHandler.ItemBeingDragged.GetComponent<DragHandler>().DestroyItem();
        }
    }

    /// <summary>
    /// indexInList is a list position, not a slotIndex. From the crafting panel it indexes the
    /// BackPack and Pockets entries in list order, but removal still happens on the full list by
    /// reference. With nb null the entry is removed whatever its count; with nb given, 3 minus 1
    /// leaves 2 in place, while 1 minus 1 removes it. The previous slot is recorded and the item
    /// returned either way.
    /// </summary>
    public Item RemoveItemFromInventory(int indexInList, PlayerManager.Player currentSelectedPlayer,bool isFromCraftingPanel, int? nb = null,bool isFromQuestPanel = false)
    {
        if (isFromQuestPanel)
            currentSelectedPlayer = PlayerManager.Instance.ReturnCharacterPlayer();

        PlayerManager.Player usedPlayer;

        if (currentSelectedPlayer != null)
            usedPlayer = currentSelectedPlayer;
        else
            usedPlayer = PlayerManager.Instance.ReturnCurrentSelectedCharacter();

        Item item = new Item();
        List<Item> items = new List<Item>();

        if (isFromCraftingPanel)
        {
            items = usedPlayer.inventory.Where(o => o.inventorySection == InventorySection.BackPack || o.inventorySection == InventorySection.Pockets).ToList();
        }
        else
        {
            items = usedPlayer.inventory;
        }

        if(indexInList >= items.Count)
        {
            Debug.LogError("RemoveItemFromInventory - indexInList : " + indexInList);
        }

        item = items[indexInList];

        if(nb != null)
            item.resourcesItem.currentStackable -= (int)nb;

        item.removeItemFromInventorySection = item.inventorySection;
        item.removeItemFromInventoryAtIndex = item.slotIndex;

        //Delegate is used in Triggers to trigger action
        ConsumableHaveBeenUsed?.Invoke(usedPlayer, item, item.resourcesItem.currentStackable >= 1 ? 1 : null);

        //Remove item if stackableCount is lower than 1 or if it's supposed to be destroyed
        if (item.resourcesItem.currentStackable < 1 || nb == null)
            usedPlayer.inventory.Remove(item);

        InventoryChanged?.Invoke();

        return item;//Needed for potions to create other items
    }

    /// <summary>
    /// Removes the entry by reference, with no count check, and raises InventoryChanged once per
    /// call.
    /// </summary>
    public void RemoveItemInventoryFromCraftingRecipe(PlayerManager.Player player,Item item)
    {
        player.inventory.Remove(item);
        InventoryChanged?.Invoke();
    }

    /// <summary>
    /// Quests resolve to the character player and null to the selected one. The first free backpack
    /// or pocket slot is found first; other team members are searched only when there is none and
    /// no slot was given. A given slot is written without checking it. Section None takes the
    /// section from that first search. The entry is appended and its count set to nbOfResources.
    /// </summary>
    public void AddItemToInventoryAtSpecificSlot(int? slot, Item item, int nbOfResources, InventorySection section, PlayerManager.Player myPlayer)
    {
        if (section == InventorySection.Quests)
            myPlayer = PlayerManager.Instance.ReturnCharacterPlayer();

        PlayerManager.Player usedPlayer;

        if (myPlayer != null)
            usedPlayer = myPlayer;
        else
            usedPlayer = PlayerManager.Instance.ReturnCurrentSelectedCharacter();

        InventorySection freeSlotSection;
        PlayerManager.Player foundPlayer = new PlayerManager.Player();
        bool spaceFound = false;

        //First Check if there's any empty slot in any character inventory
        int? invSpotFound = ReturnFirstSlotEmpty(usedPlayer, null,out freeSlotSection);

        if (invSpotFound == null && slot == null)
        {
            //We didn't found any cross character slot, we till scan other character if any slot available for stacking
            int? newSlot = ReturnAnyAvailableSlotFromInventory(usedPlayer, out InventorySection freeInvSection, out foundPlayer);
            if (newSlot != null)
            {
                section = freeInvSection;
                usedPlayer = foundPlayer;
                invSpotFound = newSlot.Value;
                spaceFound = true;
            }
        }
        else
        {
            spaceFound = true;
        }

        // With no slot found the item is not added at all; only an error is logged.
        if (!spaceFound)
        {
            //There's no space available, player have been tested when requesting this operation so there shouldn't be exception for the first slot
            Debug.LogError("AddItemToInventoryAtSpecificSlot doesn't return a valid position - operation cancelled : " + invSpotFound.HasValue);
            return;
        }

        usedPlayer.inventory.Add(item);
        item.resourcesItem.currentStackable = nbOfResources;
        
        if(slot != null)
            invSpotFound = slot.Value;

        usedPlayer.inventory[usedPlayer.inventory.Count - 1].slotIndex = invSpotFound.Value;

        if(section == InventorySection.None)
            section = freeSlotSection;

        usedPlayer.inventory[usedPlayer.inventory.Count - 1].inventorySection = section;
        InventoryChanged?.Invoke();
    }

    /// <summary>
    /// Returns the list position of the first entry with this name that is below its maximum, in
    /// the given section or in any section on the icon path.
    /// </summary>
    int? ReturnItemIndexInInventoryWithStackableSpace(string itemName, InventorySection section, bool isFromCharacterIcon, PlayerManager.Player myPlayer)
    {

        if (myPlayer == null)
            myPlayer = PlayerManager.Instance.ReturnCurrentSelectedCharacter();

        for (int i = 0; i < myPlayer.inventory.Count; i++)
        {
            if (myPlayer.inventory[i].inventorySection == section || isFromCharacterIcon)
            {
                if (myPlayer.inventory[i].resourcesItem.itemName == itemName && myPlayer.inventory[i].resourcesItem.currentStackable < myPlayer.inventory[i].resourcesItem.maxStackable)
                {
                    return i;
                }
            }
        }

        return null;
    }

    #region Crafting
    /// <summary>
    /// Searches the crafting buffer by section and slotIndex, skipping Bank entries, and returns a
    /// list position that UpdateCraftingItem then indexes with.
    /// </summary>
    public int? ReturnCraftingItemPositionFromCraftingSlot(int itemSlotPosFromInventoryList, bool createFromScratch, InventorySection inventorySection)
    {
        List<Item> items = CraftingItemInventoryList;

        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].inventorySection != InventorySection.Bank && items[i].inventorySection == inventorySection && items[i].slotIndex == itemSlotPosFromInventoryList)
            {
                return i;
            }
        }

        return null;
    }


    /// <summary>
    /// Every entry of the selected character, in any section, whose durability is below its
    /// maximum. The entries are live, so repairs on them change the inventory.
    /// </summary>
    public List<Item> UpdateRepairList()
    {

        int currentPLayerIndex = PlayerManager.CurrentSelectedPlayer;

        List<Item> items = new List<Item>();
        for (int i = 0; i < PlayerManager.Instance.charactersInfo[currentPLayerIndex].inventory.Count; i++)
        {
            if (PlayerManager.Instance.charactersInfo[currentPLayerIndex].inventory[i].resourcesItem.currentDurability < PlayerManager.Instance.charactersInfo[currentPLayerIndex].inventory[i].resourcesItem.maxDurability)
            {
                items.Add(PlayerManager.Instance.charactersInfo[currentPLayerIndex].inventory[i]);
            }
        }

        return items;
    }

    /// <summary>
    /// Rebuilds the buffer as a new list that holds the same Item references as the selected
    /// character's backpack and pocket entries. Changing a buffered item therefore changes the
    /// inventory entry.
    /// </summary>
    public List<Item> UpdateCraftingList()
    {
        //Crafting List is used as a buffer item holder used in crafting panel which is then returned in is context with RemoveCraftingItemForRecipeCreation
        CraftingItemInventoryList.Clear();

        int currentPLayerIndex = PlayerManager.CurrentSelectedPlayer;

        List<Item> items = new List<Item>();
        for (int i = 0; i < PlayerManager.Instance.charactersInfo[currentPLayerIndex].inventory.Count; i++)
        {
            if (PlayerManager.Instance.charactersInfo[currentPLayerIndex].inventory[i].inventorySection == InventorySection.BackPack
                || PlayerManager.Instance.charactersInfo[currentPLayerIndex].inventory[i].inventorySection == InventorySection.Pockets)
            {
                items.Add(PlayerManager.Instance.charactersInfo[currentPLayerIndex].inventory[i]);
            }
        }

        CraftingItemInventoryList = new List<Item>(items);
        return items;
    }

    /// <summary>
    /// Accepts only BackPack, Pockets or Bank items. The first item becomes a JSON copy keeping its
    /// slotIndex with section Crafting. Later items fill same-name buffer stacks below their
    /// maximum. Example: 5 onto 8/10 gives 10 and a new entry of 3. New entries get their list
    /// position as slotIndex.
    /// </summary>
    void AddItemToCraftingList(Item item)
    {
        if (item.inventorySection != InventorySection.BackPack && item.inventorySection != InventorySection.Pockets && item.inventorySection != InventorySection.Bank)
            return;

        if (CraftingItemInventoryList.Count < 1)
        {
            Item newItem = SerializeResource(item);
            //Add index and inventory section since these are unavailable after serialization

            CraftingItemInventoryList.Add(newItem);
            CraftingItemInventoryList[0].slotIndex = item.slotIndex;
            CraftingItemInventoryList[0].inventorySection = InventorySection.Crafting;

            return;
        }


        bool shouldEnd = true;
        int remainder = item.resourcesItem.currentStackable;


        for (int i = 0; i < CraftingItemInventoryList.Count; i++)
        {
            if (CraftingItemInventoryList[i].resourcesItem.itemName == item.resourcesItem.itemName && CraftingItemInventoryList[i].resourcesItem.currentStackable < CraftingItemInventoryList[i].resourcesItem.maxStackable)
            {
                CraftingItemInventoryList[i].resourcesItem.currentStackable += remainder;

                if (CraftingItemInventoryList[i].resourcesItem.currentStackable >= CraftingItemInventoryList[i].resourcesItem.maxStackable)
                {
                    remainder = CraftingItemInventoryList[i].resourcesItem.currentStackable - CraftingItemInventoryList[i].resourcesItem.maxStackable;
                    CraftingItemInventoryList[i].resourcesItem.currentStackable = CraftingItemInventoryList[i].resourcesItem.maxStackable;
                }
                else
                {
                    remainder = 0;
                }

                if (remainder < 1)
                {
                    shouldEnd = false;
                    break;
                }
            }
        }

        if (shouldEnd)
        {
            //Last inserted object will always be at the end of list
            Item newItem = SerializeResource(item);
            //We set all of the parameter to match original or crafting wouldn't work
            CraftingItemInventoryList.Add(newItem);
            CraftingItemInventoryList[CraftingItemInventoryList.Count - 1].slotIndex = CraftingItemInventoryList.Count - 1;
            CraftingItemInventoryList[CraftingItemInventoryList.Count - 1].inventorySection = InventorySection.Crafting;
            CraftingItemInventoryList[CraftingItemInventoryList.Count - 1].resourcesItem.currentStackable = remainder;

        }
    }

    /// <summary>
    /// slotIndex is used directly as a list position here. The copy lets the caller work without
    /// changing the buffer.
    /// </summary>
    public Item ReturnSerializedCraftingItemFromCraftingSlot(int slotIndex)
    {
        Item item = new Item();
        return SerializeResource(CraftingItemInventoryList[slotIndex]);
    }

    /// <summary>
    /// Returns the live buffered entry at that list position.
    /// </summary>
    public Item ReturnCraftingItem(int slotIndex)
    {
        return CraftingItemInventoryList[slotIndex];
    }

    /// <summary>
    /// Resolves slot and section to a list position, then adds nb. Below 1 the entry is removed. At
    /// or above max, the overflow goes in RemainingCount, the unclamped total in StackableValue,
    /// and the stack is clamped. Example: 9/10 plus 3 gives RemainingCount 2, StackableValue 12 and
    /// 10 stored. Otherwise the state stays None.
    /// </summary>
    public ItemResult UpdateCraftingItem(int nb, int slotIndex,bool isShiftPressed, InventorySection section)
    {
        ItemResult itemResult = new ItemResult();

        int? itemPos = ReturnCraftingItemPositionFromCraftingSlot(slotIndex, false, section);
        if (itemPos == null)
            return null;
        else
        {
            slotIndex = itemPos.Value;
        }

        CraftingItemInventoryList[slotIndex].resourcesItem.currentStackable += nb;


        if (CraftingItemInventoryList[slotIndex].resourcesItem.currentStackable < 1)
        {
            CraftingItemInventoryList.Remove(CraftingItemInventoryList[slotIndex]);
            itemResult.InventoryCurrentState = InventoryState.IsRemoved;
        }
        else if (CraftingItemInventoryList[slotIndex].resourcesItem.currentStackable >= CraftingItemInventoryList[slotIndex].resourcesItem.maxStackable)
        {
            itemResult.InventoryCurrentState = InventoryState.NoMoreSpace;
            itemResult.RemainingCount = CraftingItemInventoryList[slotIndex].resourcesItem.currentStackable - CraftingItemInventoryList[slotIndex].resourcesItem.maxStackable;
            itemResult.StackableValue = CraftingItemInventoryList[slotIndex].resourcesItem.currentStackable;
            CraftingItemInventoryList[slotIndex].resourcesItem.currentStackable = CraftingItemInventoryList[slotIndex].resourcesItem.maxStackable;
        }

        return itemResult;
    }

    /// <summary>
    /// Appends a disabled segmentation under the item name, owned by the selected character's name
    /// and holding the resource reference passed in.
    /// </summary>
    public void AddDictOfItemsInSegmentation(InventorySection section, int quantity, ResourcesItem resourceItem)
    {
        //for history log we add the ingredient crafting name + the Character owner who places this ingredient
        string name = PlayerManager.Instance.charactersInfo[PlayerManager.CurrentSelectedPlayer].attributes.name;

        if(DebugPrintManager.Instance.enableCraftingDebug)
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.CustomEditorTool, "AddDictOfItemsInSegmentation - section: " + section + " resourceItem.itemName: " + resourceItem.itemName);

        if (IngredientCraftingSegmentations.ContainsKey(resourceItem.itemName))
        {
            IngredientCraftingSegmentations[resourceItem.itemName].Add( new InventoryManager.IngredientCraftingSegmentation
            {
                inventorySection = section,
                quantity = quantity,
                owner = name,
                isEnabled = false,
                resourceItem = resourceItem
            });
        }
        else
        {
            IngredientCraftingSegmentations.Add(resourceItem.itemName,new List<IngredientCraftingSegmentation>
                { new InventoryManager.IngredientCraftingSegmentation
                {
                inventorySection = section,
                quantity = quantity,
                owner = name,
                isEnabled = false,
                resourceItem = resourceItem
                }
            });
        }
    }

    /// <summary>
    /// Handler for DragHandler.CraftingPickUpItem, subscribed in OnEnable; it only starts the
    /// coroutine below.
    /// </summary>
    void CraftingPickUpItem(Item dragHandlerItem)
    {


        StartCoroutine(CraftingPickUpItemDelay(dragHandlerItem));
    }

    /// <summary>
    /// A zero quantity counts as 1. Only items with section None are recorded, and they are
    /// recorded as BackPack. All of the work runs before the first yield, inside StartCoroutine.
    /// </summary>
    IEnumerator CraftingPickUpItemDelay(Item dragHandlerItem)
    {
        var itemName = dragHandlerItem.resourcesItem.itemName;

        int originalItemQuantity = dragHandlerItem.resourcesItem.currentStackable;

        if (originalItemQuantity == 0)
            originalItemQuantity = 1;

        if (dragHandlerItem.inventorySection == InventorySection.None)
        {
            AddDictOfItemsInSegmentation(InventorySection.BackPack, originalItemQuantity, dragHandlerItem.resourcesItem);
        }

        yield return null;
    }

    /// <summary>
    /// Enables every still-disabled entry under itemName and gives it the slot. The copied
    /// dictionary shares its lists with the original, so these changes land in the stored entries.
    /// </summary>
    public void SetIngredientCraftingSegmentations(bool isEnable, string itemName, int slot,bool shouldReplace)
    {
        Dictionary<string, List<IngredientCraftingSegmentation>> tempDict = new Dictionary<string, List<IngredientCraftingSegmentation>>(IngredientCraftingSegmentations);

        if (DebugPrintManager.Instance.enableCraftingDebug)
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.CustomEditorTool, "SetIngredientCraftingSegmentations: " + IngredientCraftingSegmentations.Count + 
                " isEnable: " + isEnable + " itemName: " + itemName + " shouldReplace: " + shouldReplace);

        if (tempDict.ContainsKey(itemName))
        {
            foreach (KeyValuePair<string, List<IngredientCraftingSegmentation>> kvp in tempDict)
            {
                if (kvp.Key == itemName)
                {
                    for (int i = 0; i < kvp.Value.Count; i++)
                    {

                        if (!kvp.Value[i].isEnabled)
                        {
                            kvp.Value[i].isEnabled = true;
                            kvp.Value[i].manualCraftingSlot = slot;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Iterates a copy of the dictionary so keys can be removed from the original meanwhile. During
    /// manual crafting, keys whose names contain a remaining resource's name are kept. While
    /// something is dragged, only the enabled entries of the dragged object's key are removed, and
    /// other keys go whole.
    /// </summary>
    public void ClearIngredientCraftingSegmentations(Dictionary<int,GameObject> remainingResources)
    {
        bool isManualCrafting = ResourceInProgress.IsResourceInProgress;

        Dictionary<string, List<IngredientCraftingSegmentation>> tempDict = new Dictionary<string, List<IngredientCraftingSegmentation>>(IngredientCraftingSegmentations);

        if(DebugPrintManager.Instance.enableCraftingDebug)
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.HighWarning, "ClearIngredientCraftingSegmentations - IngredientCraftingSegmentations.Count : " + IngredientCraftingSegmentations.Count + " remainingResources.Count: " + remainingResources.Count);
        
        if (DragHandler.ItemBeingDragged != null)
        {
            foreach (KeyValuePair<string, List<IngredientCraftingSegmentation>> kvp in tempDict)
            {
                if (kvp.Key == DragHandler.ItemBeingDragged.name)
                {
                    // The list is shared with the stored dictionary, so removals shrink it during
                    // this loop; walking backwards keeps the remaining indexes valid.
                    for (int i = kvp.Value.Count - 1; i >= 0; i--)
                    {
                        if (kvp.Value[i].isEnabled)
                        {
                            if (isManualCrafting && !ReturnIfRemainingContainsString(remainingResources,kvp.Key))
                                IngredientCraftingSegmentations[kvp.Key].Remove(kvp.Value[i]);
                            else if(!isManualCrafting)
                                IngredientCraftingSegmentations[kvp.Key].Remove(kvp.Value[i]);
                        }
                    }
                }
                else
                {
                    if (isManualCrafting && !ReturnIfRemainingContainsString(remainingResources, kvp.Key))
                        IngredientCraftingSegmentations.Remove(kvp.Key);
                    else if (!isManualCrafting)
                        IngredientCraftingSegmentations.Remove(kvp.Key);
                }

            }
        }
        else
        {
            foreach (KeyValuePair<string, List<IngredientCraftingSegmentation>> kvp in tempDict)
            {
                if(isManualCrafting && !ReturnIfRemainingContainsString(remainingResources,kvp.Key))
                    IngredientCraftingSegmentations.Remove(kvp.Key);
                else if (!isManualCrafting)
                    IngredientCraftingSegmentations.Remove(kvp.Key);
            }
        }
    }

    /// <summary>
    /// True when s contains any remaining resource GameObject's name as a substring.
    /// </summary>
    bool ReturnIfRemainingContainsString(Dictionary<int, GameObject> remainingResources,string s)
    {
        foreach (KeyValuePair<int, GameObject> kvp in remainingResources)
        {
            if (s.Contains(kvp.Value.name))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Drops every still-disabled entry in two passes. First it records their indexes per key. Then
    /// it removes them from the highest index down so earlier indexes stay valid, and finally
    /// removes keys whose list is empty. Nothing is changed while a collection is being enumerated.
    /// </summary>
    public void RemoveIngredientSegmentationOnCancelDrag()
    {
        Dictionary<string, List<IngredientCraftingSegmentation>> tempDict = new Dictionary<string, List<IngredientCraftingSegmentation>>(IngredientCraftingSegmentations);
        Dictionary<string,List<int>> itemsToRemove = new Dictionary<string, List<int>>();

        if (DebugPrintManager.Instance.enableCraftingDebug)
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.HighWarning, "RemoveIngredientSegmentationOnCancelDrag - IngredientCraftingSegmentations: " + 
                IngredientCraftingSegmentations.Count);

        foreach (KeyValuePair<string,List<IngredientCraftingSegmentation>> kvp in tempDict)
        {
            for (int i = 0; i < kvp.Value.Count; i++)
            {
                //Revert all disabled ones
                if (!kvp.Value[i].isEnabled)
                {
                    if (itemsToRemove.ContainsKey(kvp.Key))
                    {
                        itemsToRemove[kvp.Key].Add(i);
                    }
                    else
                    {
                        itemsToRemove.Add(kvp.Key, new List<int>() { i });
                    }
                }
            }
        }
        
        foreach (var item in itemsToRemove)
        {
            for (int i = item.Value.Count - 1; i >= 0; i--)
            {
                IngredientCraftingSegmentations[item.Key].RemoveAt(item.Value[i]);
            }
        }

        List<string> keysToRemove = new List<string>();
        foreach (var item in IngredientCraftingSegmentations)
        {
            if (item.Value.Count < 1)
            {
                keysToRemove.Add(item.Key);
            }
        }

        for (int i = 0; i < keysToRemove.Count; i++)
        { 
            IngredientCraftingSegmentations.Remove(keysToRemove[i]);
        }
    }

    /// <summary>
    /// Looks under itemName for entries whose manualCraftingSlot equals slot. With shouldRemove the
    /// whole key goes and true returns at once. Otherwise every matching entry is disabled and true
    /// is returned. Entries that were never enabled have slot 0, so they match a slot of 0.
    /// </summary>
    public bool RemoveIngredientCraftingSegmentations(bool shouldRemove, string itemName, int nb,int slot)
    {
        bool hasRemoved = false;

        Dictionary<string, List<IngredientCraftingSegmentation>> tempDict = new Dictionary<string, List<IngredientCraftingSegmentation>>(IngredientCraftingSegmentations);
        if (DebugPrintManager.Instance.enableCraftingDebug)
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.CustomEditorTool, "RemoveIngredientCraftingSegmentations - IngredientCraftingSegmentations: " + IngredientCraftingSegmentations.Count +
                " shouldRemove: " + shouldRemove + " itemName: " + itemName + " nb: " + nb + " slot: " + slot);

        foreach (KeyValuePair<string, List<IngredientCraftingSegmentation>> kvp in tempDict)
        {
            if (hasRemoved)
                break;

            if(kvp.Key == itemName)
            {
                for (int i = 0; i < kvp.Value.Count; i++)
                {
                    if (kvp.Value[i].manualCraftingSlot == slot)
                    {
                        if (shouldRemove)
                        {
                            IngredientCraftingSegmentations.Remove(kvp.Key);
                            return true;
                        }
                        else
                        {
                            kvp.Value[i].isEnabled = false;
                        }

                        hasRemoved = true;
                    }
                }
            }
        }

        return hasRemoved;
    }

    //Items that exist in backback and bank can't be removed from the crafting bag and aren't displayed in the crafting section list
    public Dictionary<string, List<IngredientCraftingSegmentation>> ReturnTotalIngredientInInventoryAndBank(string craftingItem)
    {
        // Builds a new dictionary, separate from the stored one. It holds one entry per team
        // member with the item in BackPack or Pockets, holding the sum of those stacks. In the
        // village a Bank entry is added for the bank's total. Example: a member with 3 and 2 and
        // another with 4 give entries of 5 and 4.
        Dictionary<string, List<IngredientCraftingSegmentation>> ingredientComponents = new Dictionary<string, List<IngredientCraftingSegmentation>>();
        List<PlayerManager.Player> players = PlayerManager.Instance.ReturnAllCharacterInTeam();

        int nbOfResourcesPerCharacter = 0;
        int nbOfResourcesInBank = 0;

        for (int i = 0; i < players.Count; i++)
        {
            nbOfResourcesPerCharacter = 0;

            for (int x = 0; x < players[i].inventory.Count; x++)
            {
                if (players[i].inventory[x].inventorySection == InventorySection.BackPack || players[i].inventory[x].inventorySection == InventorySection.Pockets)
                {
                    if (craftingItem == players[i].inventory[x].resourcesItem.itemName)
                    {
                        nbOfResourcesPerCharacter += players[i].inventory[x].resourcesItem.currentStackable;
                    }
                }
            }

            if (nbOfResourcesPerCharacter > 0)
                ingredientComponents = UpdateCraftingSegmentation(ingredientComponents, nbOfResourcesPerCharacter, players[i].attributes.name, craftingItem,false);
        }

        //We do the check only if player is in village
        if (!PlayerManager.Instance.ReturnIfPlayerIsInVillage())
        {
            return ingredientComponents;
        }

        for (int i = 0; i < BankManager.instance.bankItems.Count; i++)
        {

            if (craftingItem == BankManager.instance.bankItems[i].resourcesItem.itemName)
            {
                nbOfResourcesInBank += BankManager.instance.bankItems[i].resourcesItem.currentStackable;
            }
        }

        if (nbOfResourcesInBank > 0)
            ingredientComponents = UpdateCraftingSegmentation(ingredientComponents, nbOfResourcesInBank, null, craftingItem, true);

        return ingredientComponents;
    }

    /// <summary>
    /// If owner is not specified this is the bank item
    /// </summary>
    Dictionary<string, List<IngredientCraftingSegmentation>> UpdateCraftingSegmentation(Dictionary<string, List<IngredientCraftingSegmentation>> ingredientDict, int nbOfResourcesPerCharacter, string characterName, string itemName, bool isBank)
    {
        // Appends an entry under itemName, creating the key if needed, and returns the same
        // dictionary it changed. A bank entry gets section Bank and owner Bank. The new entries
        // stay disabled with slot 0 and no resource reference.
        InventorySection newInventorySection = InventorySection.BackPack;
        string prefixName = characterName;

        if (DebugPrintManager.Instance.enableCraftingDebug)
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.CustomEditorTool, "UpdateCraftingSegmentation - ingredientDict: " + ingredientDict.Count +  " nbOfResourcesPerCharacter: " + nbOfResourcesPerCharacter + 
                " characterName: " + characterName + " itemName: " + itemName + " isBank: " + isBank);

        if (isBank)
        {
            newInventorySection = InventorySection.Bank;
            prefixName = "Bank";
        }

        if (ingredientDict.ContainsKey(itemName))
        {
            ingredientDict[itemName].Add(new IngredientCraftingSegmentation
            {
                inventorySection = newInventorySection,
                quantity = nbOfResourcesPerCharacter,
                owner = prefixName,

            });
        }
        else
        {
            ingredientDict.Add(itemName, new List<IngredientCraftingSegmentation>
            {
                new IngredientCraftingSegmentation
                {
                    inventorySection = newInventorySection,
                    quantity = nbOfResourcesPerCharacter,
                    owner = prefixName,
                }
            });
        }

        return ingredientDict;
    }

    /// <summary>
    /// Consumes each ingredient from the bank first, when in the village, then from team members in
    /// characterInGameSlot order. The bank list and each player's inventory list are sorted in
    /// place by ascending count, so small stacks go first and list order changes while slotIndex
    /// stays. Emptied entries are collected and removed only after all ingredients are counted.
    /// </summary>
    public void RemoveCraftingItemForRecipeCreation(string craftedItem, bool isRepair, Item item)
    {
        Dictionary<string, int> dictOfCraftingInfo;

        if (isRepair)
            dictOfCraftingInfo = ResourceManager.Instance.ReturnRequirementForRepair(craftedItem, item);
        else
            dictOfCraftingInfo = ResourceManager.Instance.ReturnRequirementForCrafting(craftedItem);

        List<PlayerManager.Player> players = PlayerManager.Instance.ReturnAllCharacterInTeam();
        Dictionary<PlayerManager.Player, List<Item>> itemsToRemove = new Dictionary<PlayerManager.Player, List<Item>>();
        Dictionary<PlayerManager.Player, List<Item>> itemsToRemoveFromBank = new Dictionary<PlayerManager.Player, List<Item>>();

        //Ordering List by Higher player Order So we can dig into Bank and to Player
        players.Sort(delegate (PlayerManager.Player x, PlayerManager.Player y)
        {
            return x.attributes.characterInGameSlot.CompareTo(y.attributes.characterInGameSlot);
        });


        foreach (KeyValuePair<string, int> entry in dictOfCraftingInfo)
        {
            int cntNb = entry.Value;

            //CraftingListOperation: BankOperation
            //only when player is in village
            if (PlayerManager.Instance.ReturnIfPlayerIsInVillage())
            {
                PlayerManager.Player tempPlayerForBank = new PlayerManager.Player();


                BankManager.instance.bankItems.Sort(delegate (Item x, Item y)
                {
                    return x.resourcesItem.currentStackable.CompareTo(y.resourcesItem.currentStackable);
                });

                // A new Player object serves only as the dictionary key for these bank removals.
                cntNb = RemoveCraftingElementFromRecipe(cntNb, BankManager.instance.bankItems, itemsToRemoveFromBank, tempPlayerForBank, entry.Key);
            }


            //InventoryRemoveOperation

            for (int i = 0; i < players.Count; i++)
            {
                if (cntNb < 1)
                    break;

                players[i].inventory.Sort(delegate (Item x, Item y)
                {
                    return x.resourcesItem.currentStackable.CompareTo(y.resourcesItem.currentStackable);
                });

                // Example: 5 needed with stacks of 2 and 4: the 2 is taken whole and marked, and
                // the 4 drops to 1 and stays.
                cntNb = RemoveCraftingElementFromRecipe(cntNb, players[i].inventory, itemsToRemove, players[i], entry.Key);
            }
        }

        foreach (KeyValuePair<PlayerManager.Player, List<Item>> kvp in itemsToRemoveFromBank)
        {            
            foreach (var removedItem in kvp.Value)
            {
                BankManager.instance.RemoveItemFromBank(removedItem);
            }
        }

        foreach (KeyValuePair<PlayerManager.Player, List<Item>> kvp in itemsToRemove)
        {
            foreach (var removedItem in kvp.Value)
            {
                RemoveItemInventoryFromCraftingRecipe(kvp.Key, removedItem);
            }
        }


        //Client side update mandatory when destroying bank Item, saving is happening client side from that point
        if (PlayerManager.Instance.ReturnIfPlayerIsInVillage() && itemsToRemoveFromBank.Count < 1)
        {
            BankManager.instance.CallCustomOnDelegateInventoryChange();
        }

        // When inventory entries were removed, each RemoveItemInventoryFromCraftingRecipe call
        // already raised InventoryChanged; otherwise it is raised once here.
        if (itemsToRemove.Count < 1)
        {
            InventoryChanged?.Invoke();
        }
    }

    /// <summary>
    /// This function evolve cnt, subtract it to the currentStackable value of itemsToRemove.Value and return an int value if there is any remaining 
    /// </summary>
    int RemoveCraftingElementFromRecipe(int cnt,List<Item> sortedList, Dictionary<PlayerManager.Player,List<Item>> removedItems,PlayerManager.Player player, string Ingredientname)
    {
        // Walks the list in its current order. A stack covering the rest is reduced, and recorded
        // only if it reaches 0. A smaller stack is recorded whole without changing its count, and
        // cnt drops by its size. The leftover cnt is returned for the next source.
        for (int x = 0; x < sortedList.Count; x++)
        {
            if (sortedList[x].resourcesItem.itemName == Ingredientname)
            {
                if (sortedList[x].resourcesItem.currentStackable >= cnt)
                {
                    sortedList[x].resourcesItem.currentStackable -= cnt;
                    cnt = 0;

                    //We remove the item ref List after exiting loop We cannot remove now, but we must remove before closing this crafting panel foreach exception
                    if (sortedList[x].resourcesItem.currentStackable != 0)
                        break;

                    if (!removedItems.ContainsKey(player))
                    {
                        removedItems.Add(player, new List<Item> { sortedList[x] });
                    }
                    else
                    {
                        removedItems[player].Add(sortedList[x]);
                    }

                    break;
                }
                else
                {
                    cnt = cnt - sortedList[x].resourcesItem.currentStackable;

                    if (!removedItems.ContainsKey(player))
                    {
                        removedItems.Add(player, new List<Item> { sortedList[x] });
                    }
                    else
                    {
                        removedItems[player].Add(sortedList[x]);
                    }
                }
            }
        }

        return cnt;
    }

    /// <summary>
    /// Subtracts from the item on the cursor. Below 1 the dragged object is destroyed and the
    /// static reference cleared. Otherwise the dragged label is updated through ItemDraggedToSave.
    /// The flag picks a socket sound or the item's fall sound.
    /// </summary>
    public void UpdateStackableItemFromMouse(Item item,int nbOfItems,bool isPlayingStickItemInSocketSound = true)
    {
        item.resourcesItem.currentStackable -= nbOfItems;

        if (item.resourcesItem.currentStackable < 1)
        {
            Utils.MoveBeforeDestroy(DragHandler.ItemBeingDragged);
            DragHandler.ItemBeingDragged = null;
        }
        else
        {
            UIUtils.UpdateDragHandlerItem(DragHandler.ItemDraggedToSave.resourceItem, item.resourcesItem.currentStackable);
        }

        if (isPlayingStickItemInSocketSound)
            UIAudioManager.Instance.PlayClip(UIAudioManager.Instance.stickItemInSocket);
        else
            UIAudioManager.Instance.ItemFallOnGround(item.resourcesItem.itemName, PlayerMovement.Instance.playerTr.position, true, false);
    }
    #endregion

    /// <summary>
    /// Lets other classes raise InventoryChanged, since only the declaring class can invoke an
    /// event.
    /// </summary>
    public void CallCustomOnDelegateInventoryChange()
    {
        InventoryChanged?.Invoke();
    }

    //We know exactly when to call it, in order to avoid any conflicts, so we refresh everything (if in range)
    public void CallCustomDelegateOnNakedChallengeUpdate(bool isNakedChallengeStarting,Transform dropppedItemsPosition)
    {
        // InventoryChanged subscribers run before NakedChallengeUpdate subscribers.
        InventoryChanged?.Invoke();
        NakedChallengeUpdate?.Invoke(isNakedChallengeStarting, dropppedItemsPosition);
    }

    /// <summary>
    /// Lets other classes raise ConsumableHaveBeenUsed with their own stack value.
    /// </summary>
    public void CallCustomOnDelegateConsumableHaveBeenUsed(PlayerManager.Player player,Item item, int? stackValue)
    {
        ConsumableHaveBeenUsed?.Invoke(player, item, stackValue);
    }

    /// <summary>
    /// Search order: Quests only for quest items, then BackPack, then Pockets. The out section
    /// names the last section searched, so a full inventory returns null with Pockets. A null
    /// player means the selected character.
    /// </summary>
    public int? ReturnFirstSlotEmpty(PlayerManager.Player player, ResourcesItem resourcesItem, out InventorySection inventorySection)
    {
        PlayerManager.Player usedPlayer;

        if (player != null)
            usedPlayer = player;
        else
            usedPlayer = PlayerManager.Instance.ReturnCurrentSelectedCharacter();

        int? firstEmptySlot;

        //First we check if the item is a quest item, if this is the case, we add to dedicated ui
        if (resourcesItem != null && resourcesItem.IsQuestItem())
        {
            firstEmptySlot = ReturnFreeSlotInSpecificInventorySection(usedPlayer, InventorySection.Quests);
            inventorySection = InventorySection.Quests;

            if (firstEmptySlot != null)
                return (int)firstEmptySlot;
        }

        //First check back pack
        firstEmptySlot = ReturnFreeSlotInSpecificInventorySection(usedPlayer, InventorySection.BackPack);
        inventorySection = InventorySection.BackPack;

        if (firstEmptySlot != null)
            return (int)firstEmptySlot;

        //If no empty, check pockets
        firstEmptySlot = ReturnFreeSlotInSpecificInventorySection(usedPlayer, InventorySection.Pockets);
        inventorySection = InventorySection.Pockets;

        if (firstEmptySlot != null)
            return (int)firstEmptySlot;

        return null;
    }

    /// <summary>
    /// A null player here means the character player, not the selected one. The first gap in the
    /// sorted slot indexes is free: slots 0, 1, 3 give 2. Without a gap, the next index is returned
    /// while under capacity: slots 0, 1, 2 with capacity 5 give 3. Any section other than BackPack
    /// or Pockets uses the quest capacity.
    /// </summary>
    public int? ReturnFreeSlotInSpecificInventorySection(PlayerManager.Player player,InventorySection section)
    {

        if(player == null)
            player = PlayerManager.Instance.ReturnCharacterPlayer();

        List<Item> givenSectionItems = player.inventory.OrderBy(o => o.slotIndex).ToList().Where(o => o.inventorySection == section).ToList();

        //Allow to return a slot pos if empty non existing
        for (int i = 0; i < givenSectionItems.Count; i++)
        {
            if (givenSectionItems[i].slotIndex > i)
            {
                return i;
            }
        }

        int maxCountPerSection = 0;

        if (section == InventorySection.BackPack)
            maxCountPerSection = player.attributes.maxBackPackSlot;
        else if (section == InventorySection.Pockets)
            maxCountPerSection = player.attributes.maxPocketSlots;
        else
            maxCountPerSection = player.attributes.maxQuestSlots;


        //return numbers of element, if supp to maxcount, section is full
        if (givenSectionItems.Count < maxCountPerSection)
            return givenSectionItems.Count;
        else
            return null;
    }

    /// <summary>
    /// Looks through the other team members, in characterInGameSlot order and skipping the checked
    /// player by _Id, for the first free backpack or pocket slot. It returns the slot together with
    /// the member and the section.
    /// </summary>
    int? ReturnAnyAvailableSlotFromInventory(PlayerManager.Player myCheckedPlayer, out InventorySection inventorySection, out PlayerManager.Player playerFound)
    {
        List<PlayerManager.Player> players = PlayerManager.Instance.charactersInfo.Where(o => o.attributes.isInTeam).OrderBy(p => p.attributes.characterInGameSlot).ToList();
        InventorySection inventorySectionFound = InventorySection.None;

        for (int i = 0; i < players.Count; i++)
        {
            if (myCheckedPlayer._Id == players[i]._Id)
            {
                continue;
            }

            int? index = ReturnFirstSlotEmpty(players[i],null, out inventorySectionFound);

            if (index != null)
            {

                inventorySection = inventorySectionFound;
                playerFound = players[i];
                return index;
            }
        }

        inventorySection = InventorySection.None;
        playerFound = null;

        return null;
    }

    /// <summary>
    /// First team member, in slot order, holding an entry with this name that can take the whole
    /// count in any section. The index returned is a position in that member's list.
    /// </summary>
    int? ReturnSlotForStackAvailableSpace(string itemName,int currentStack ,out PlayerManager.Player player)
    {
        List<PlayerManager.Player> players = PlayerManager.Instance.charactersInfo.Where(o => o.attributes.isInTeam).OrderBy(p => p.attributes.characterInGameSlot).ToList();

        for (int i = 0; i < players.Count; i++)
        {
            for (int x = 0; x < players[i].inventory.Count; x++)
            {
                if (players[i].inventory[x].resourcesItem.itemName == itemName && players[i].inventory[x].resourcesItem.currentStackable  + currentStack <= players[i].inventory[x].resourcesItem.maxStackable)
                {
                    player = players[i];
                    return x;
                }
            }
        }

        player = null;
        return null;
    }

    /// <summary>
    /// To mutualise codes that requires craftingscriptableobject crafting steps DCO not slected here, need to call the function before
    /// </summary>
    public RequiredResourcesStatus ReturnIfMinRequiredItemsInInventory(Dictionary<string,int> dictOfCraftingInfo)
    {
        // A null dictionary returns null. Each ingredient's total adds bank stacks, when in the
        // village, and every team member's entries in any section. The second loop lines totals up
        // by index, relying on the unmodified dictionary enumerating in the same order twice.
        // Example: needing 4 with 6 held records 4 of 4, complete; with 1 held it records 1 of 4
        // and isComplete false.
        if (dictOfCraftingInfo == null)
            return null;

        List<PlayerManager.Player> players = PlayerManager.Instance.ReturnAllCharacterInTeam();

        RequiredResourcesStatus resourcesStatus = new RequiredResourcesStatus();

        List<int> totalCntInInv = new List<int>();

        //We require the minimum part of the recipe to be idealy obtained present in inventory
        //As soon as it is, we start the stepping, where stepping prevent other parts to be used until the colored progress bar is filled
        //this verification is called from ui and inside the CreateItem function so we need to isolate it

        foreach (var entry in dictOfCraftingInfo)
        {
            totalCntInInv.Add(0);

            if (PlayerManager.Instance.ReturnIfPlayerIsInVillage())
            {
                for (int bankIndex = 0; bankIndex < BankManager.instance.bankItems.Count; bankIndex++)
                {
                    if (entry.Key == BankManager.instance.bankItems[bankIndex].resourcesItem.itemName)
                    {
                        totalCntInInv[totalCntInInv.Count - 1] += BankManager.instance.bankItems[bankIndex].resourcesItem.currentStackable;
                    }
                }
            }

            for (int i = 0; i < players.Count; i++)
            {
                for (int x = 0; x < players[i].inventory.Count; x++)
                {
                    if (entry.Key == players[i].inventory[x].resourcesItem.itemName)
                    {
                        totalCntInInv[totalCntInInv.Count - 1] += players[i].inventory[x].resourcesItem.currentStackable;
                    }
                }
            }
        }

        int tempIndex = 0;

        //We've only obtained in order all items amount we search for integration in resources Status
        foreach (var entry in dictOfCraftingInfo)
        {            
            if (entry.Value > totalCntInInv[tempIndex])
            {
                resourcesStatus.isComplete = false;
                resourcesStatus.currentAmount.Add(totalCntInInv[tempIndex]);
                resourcesStatus.neededAmount.Add(entry.Value);
                resourcesStatus.itemIsComplete.Add(false);
            }
            else
            {
                resourcesStatus.currentAmount.Add(entry.Value);
                resourcesStatus.neededAmount.Add(entry.Value);
                resourcesStatus.itemIsComplete.Add(true);
            }

            tempIndex++;
        }

        return resourcesStatus;
    }

    /// <summary>
    /// IsStacked means fully merged, IsCreated means a new entry, IsRemoved means a count fell
    /// below 1, and NoMoreSpace reports leftovers. None is the default that UpdateCraftingItem
    /// returns when nothing else applies.
    /// </summary>
    public enum InventoryState
    {
        None, IsStacked,IsCreated, IsRemoved,NoMoreSpace
    }


    /// <summary>
    /// EnumPassthru makes protobuf-net write these as their plain integer values, so changing a
    /// number changes how stored sections are read back.
    /// </summary>
    [ProtoContract(EnumPassthru = true)]
    public enum InventorySection
    {
        [ProtoEnum(Name = nameof(None), Value = (int)None)] None = 0,
        [ProtoEnum(Name = nameof(BackPack), Value = (int)BackPack)] BackPack = 1,
        [ProtoEnum(Name = nameof(Pockets), Value = (int)Pockets)] Pockets = 2,
        [ProtoEnum(Name = nameof(Crafting), Value = (int)Crafting)] Crafting = 3,

        [ProtoEnum(Name = nameof(Helmet), Value = (int)Helmet)] Helmet = 4,
        [ProtoEnum(Name = nameof(Chest), Value = (int)Chest)] Chest = 5,
        [ProtoEnum(Name = nameof(Shield), Value = (int)Shield)] Shield = 6,
        [ProtoEnum(Name = nameof(Boots), Value = (int)Boots)] Boots = 7,
        [ProtoEnum(Name = nameof(Gloves), Value = (int)Gloves)] Gloves = 8,
        [ProtoEnum(Name = nameof(Necklace), Value = (int)Necklace)] Necklace = 9,
        [ProtoEnum(Name = nameof(Ring), Value = (int)Ring)] Ring = 10,

        [ProtoEnum(Name = nameof(Weapon), Value = (int)Weapon)] Weapon = 11,
        [ProtoEnum(Name = nameof(Trousers), Value = (int)Trousers)] Trousers = 12,
        [ProtoEnum(Name = nameof(Bag), Value = (int)Bag)] Bag = 13,
        [ProtoEnum(Name = nameof(Bank), Value = (int)Bank)] Bank = 14,
        [ProtoEnum(Name = nameof(RightHand), Value = (int)RightHand)] RightHand = 15,
        [ProtoEnum(Name = nameof(LeftHand), Value = (int)LeftHand)] LeftHand = 16,
        [ProtoEnum(Name = nameof(Bracers), Value = (int)Bracers)] Bracers = 17,
        [ProtoEnum(Name = nameof(Quests), Value = (int)Quests)] Quests = 18,
        [ProtoEnum(Name = nameof(Deactivated), Value = (int)Deactivated)] Deactivated = 19
    }

    private enum ListSortType
    {
        IndexInventorySlot,
        CurrentStackable,
        PlayerOrderList
    }
}
