/*
 * Tracks the loot stacks resting inside the altar's trigger volume. When they match a configured
 * offering, the altar either completes its gameplay trigger or runs an item exchange. Start and
 * reload turn the inspector lists into required counts per item name, and OnTriggerEnter and
 * OnTriggerExit keep a running count per item name. CompareOfferedItems tries the recipes in
 * itemsToExchange first: a matching recipe has its quantities removed from the counts and its
 * ExchangeItems script swaps the items. Otherwise it checks the main offering list and calls
 * UpdateBehaviour. IsSetCompleted stops further checks after a success unless isUnlimitedOffering
 * is set, and in that case removing a counted item clears it again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PixelCrushers.DialogueSystem;
using UnityEngine;

[RequireComponent(typeof(GUIDGenerator))]
public class Altar : GameplayTrigger
{
    [SerializeField]
    [Tooltip("List of items we need to place on the Altar")]
    [HeaderAttribute("-= Offering List =-")]
    public List<ResourcesEnum.LootableItems> itemsOnAltar = new List<ResourcesEnum.LootableItems>();

    [SerializeField]
    [Tooltip("If we set it to TRUE, the item will disappear and we can offer the same one again (used by resurrection)")]
    private bool isUnlimitedOffering;
    
    [SerializeField]
    public List<ItemsToExchange> itemsToExchange = new List<ItemsToExchange>();
    
    [Serializable]
    public class ItemsToExchange
    {
        /// <summary>
        /// Key into itemsToExchangeOnAltars; entries sharing a name share one requirement
        /// dictionary, filled by the last of them, and all of them run their exchange when that
        /// name matches.
        /// </summary>
        public string name;
        public List<ResourcesEnum.LootableItems> itemsOnAltar = new List<ResourcesEnum.LootableItems>();

        public ResourcesEnum.LootableItems exchangedItem;

        public ExchangeItems exchangeItemScript;
        
        public Transform exchangedItemPosition;

        /// <summary>
        /// When true, the recipe's requirements are skipped during matching, so it cannot match,
        /// unless the Dialogue System quest questName is in requestedQuestState.
        /// </summary>
        public bool requiresQuestToUnlock;

        [QuestPopup(false)]
        public string questName;

        [QuestState]
        public QuestState requestedQuestState = QuestState.Success;
    }

    [SerializeField] 
    private ExchangeItems exchangeItems;

    /// <summary>
    /// Item name to total stack count of loot currently inside the trigger; a name is removed once
    /// its count reaches zero or below.
    /// </summary>
    private Dictionary<string, int> currentDroppedItemsOnAltars = new Dictionary<string, int>();
    /// <summary>
    /// Item name to the count required by itemsOnAltar, rebuilt by SetRequiredItems.
    /// </summary>
    private Dictionary<string, int> requiredItemsOnAltars = new Dictionary<string, int>();
    /// <summary>
    /// Recipe name to that recipe's own item-name-to-count requirements.
    /// </summary>
    private Dictionary<string, Dictionary<string, int>> itemsToExchangeOnAltars = new Dictionary<string, Dictionary<string, int>>();

    /// <summary>
    /// Set after a successful comparison and on reload; while true, entering loot is only counted
    /// unless isUnlimitedOffering is set.
    /// </summary>
    public bool IsSetCompleted { get; set; }

    public override void GameplayTriggerAfterStart()
    {
        base.GameplayTriggerAfterStart();

        // Requirements are built only here and on reload, so list changes made afterwards are not
        // seen until one of these runs again.
        SetRequiredItems();
    }

    public override void EnableGameplayOnReload()
    {
        // A reloaded altar counts as completed without checking what lies on it, so only an
        // unlimited altar compares offerings again.
        SetRequiredItems();

        IsSetCompleted = true;
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only colliders under a LootRandomInstantiate count, and the whole stack
        // (currentStackable) is added under its itemName.
        LootRandomInstantiate lootRandomInstantiate = other.GetComponentInParent<LootRandomInstantiate>();

        if (lootRandomInstantiate)
        {
            if (currentDroppedItemsOnAltars.ContainsKey(lootRandomInstantiate.ResourceItemAssigned.itemName))
                currentDroppedItemsOnAltars[lootRandomInstantiate.ResourceItemAssigned.itemName] += lootRandomInstantiate.ResourceItemAssigned.currentStackable;
            else 
                currentDroppedItemsOnAltars.Add(lootRandomInstantiate.ResourceItemAssigned.itemName, lootRandomInstantiate.ResourceItemAssigned.currentStackable);
        }

        // The count above is kept even once the set is done, so a later exit still balances it.
        if (IsSetCompleted && !isUnlimitedOffering) 
            return;
        
        // Comparison is skipped while exchangeItems is mid-exchange, and nothing in this class
        // reruns it when the exchange ends; the next entering collider triggers it.
        if ((exchangeItems != null && !exchangeItems.IsExchangingItems) || exchangeItems == null)
            CompareOfferedItems();
    }

    private void OnTriggerExit(Collider other)
    {
        LootRandomInstantiate lootRandomInstantiate = other.GetComponentInParent<LootRandomInstantiate>();

        if (lootRandomInstantiate)
        {
            if (currentDroppedItemsOnAltars.ContainsKey(lootRandomInstantiate.ResourceItemAssigned.itemName))
            {
                currentDroppedItemsOnAltars[lootRandomInstantiate.ResourceItemAssigned.itemName] -= lootRandomInstantiate.ResourceItemAssigned.currentStackable;

                // Removing the key at zero or below keeps ContainsKey meaning "some of this item
                // is present" for the checks in CompareOfferedItems.
                if (currentDroppedItemsOnAltars[lootRandomInstantiate.ResourceItemAssigned.itemName] <= 0)
                    currentDroppedItemsOnAltars.Remove(lootRandomInstantiate.ResourceItemAssigned.itemName);

                // Only counted loot resets an unlimited altar, reopening it for another offering
                // of the same items.
                if (isUnlimitedOffering)
                {
                    IsSetCompleted = false;
                    UpdateBehaviour();
                    return;
                }
            }
            else if (itemsToExchange.Count < 1)
            {
                Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.Error, "Loot has been removed - it was not found in the dictionary for the altar!", Utils.DebugCode.Informative);
            }
        }
    }

    private void SetRequiredItems()
    {
        Set(itemsOnAltar, requiredItemsOnAltars);

        for (int i = 0; i < itemsToExchange.Count; i++)
        {
            // TryAdd keeps the first dictionary for a name, and Set then clears and refills it, so
            // for duplicate names the last recipe's requirements remain.
            itemsToExchangeOnAltars.TryAdd(itemsToExchange[i].name, new Dictionary<string, int>());
            
            Set(itemsToExchange[i].itemsOnAltar, itemsToExchangeOnAltars[itemsToExchange[i].name]);
        }
    }

    /// <summary>
    /// Clears currentItems, then adds each entry's nbOfItem to every name that
    /// ResourcesEnum.ReturnLootItems returns for it. Example: one entry giving A with nbOfItem 2
    /// and another giving A with nbOfItem 3 leave A = 5.
    /// </summary>
    private void Set(List<ResourcesEnum.LootableItems> itemsToCompare, Dictionary<string, int> currentItems)
    {
        currentItems.Clear();
        
        for (int i = 0; i < itemsToCompare.Count; i++)
        {
            Dictionary<string, string> myCurrentResource = ResourcesEnum.ReturnLootItems(itemsToCompare[i]);

            int nbItem = itemsToCompare[i].nbOfItem;

            foreach (KeyValuePair<string, string> p in myCurrentResource)
            {
                if (currentItems.ContainsKey(p.Key))
                    currentItems[p.Key] += nbItem;
                else
                    currentItems.Add(p.Key, nbItem);
            }
        }
    }

    /// <summary>
    /// Recipes take priority: the first recipe in dictionary enumeration order whose requirements
    /// are all met is consumed and exchanged, and the main offering list is checked only when none
    /// matches.
    /// </summary>
    private void CompareOfferedItems()
    {
        string exchangeItemName = String.Empty;
        
        Dictionary<string, int> valuesToExchange = new Dictionary<string, int>();

        if (itemsToExchange.Count > 0)
        {
            //prevents the altar from exchanging items depending if it has the necessary items it has refunding
            //then foreach item on the altar check if we have the necessary items to exchange with the items on the altar
            foreach (var itemToExchange in itemsToExchangeOnAltars.Keys)
            {
                exchangeItemName = String.Empty;
                
                foreach (var item in itemsToExchangeOnAltars[itemToExchange])
                {
                    ItemsToExchange recipe =
                        itemsToExchange.Where(x => x.name == itemToExchange).FirstOrDefault();

                    // A locked recipe skips every one of its requirements, so exchangeItemName
                    // stays empty for it.
                    if (recipe.requiresQuestToUnlock &&
                        QuestLog.GetQuestState(recipe.questName) != recipe.requestedQuestState)
                    {
                        continue;
                    }
                    
                    // A recipe is exchanged only when every one of its required items lies on the
                    // altar in the required quantity.
                    if (!currentDroppedItemsOnAltars.ContainsKey(item.Key) || currentDroppedItemsOnAltars[item.Key] < item.Value)
                    {
                        // Besides rejecting the recipe, this drops the totals gathered so far so
                        // they cannot leak into the next recipe's exchange.
                        exchangeItemName = String.Empty;
                        valuesToExchange.Clear();
                        break;
                    }

                    if (valuesToExchange.ContainsKey(item.Key))
                        valuesToExchange[item.Key] += item.Value;
                    else
                        valuesToExchange.Add(item.Key, item.Value);

                    exchangeItemName = itemToExchange;
                }

                if (!string.IsNullOrEmpty(exchangeItemName))
                    break;
            }

            // Example: a recipe needs 2 of A and a stack of 3 lies on the altar, so
            // valuesToExchange holds A = 2 and the count drops to 1, leaving the extra item
            // counted for later offerings.
            if (!string.IsNullOrEmpty(exchangeItemName))
            {
                foreach (var valueExchanged in valuesToExchange)
                {
                    currentDroppedItemsOnAltars[valueExchanged.Key] -= valueExchanged.Value;

                    if (currentDroppedItemsOnAltars[valueExchanged.Key] <= 0)
                        currentDroppedItemsOnAltars.Remove(valueExchanged.Key);
                }
            }
        }

        if (!string.IsNullOrEmpty(exchangeItemName))
        {
            // Every recipe entry sharing the matched name runs its exchange, each with its own
            // listed items, result item and spawn point.
            List<ItemsToExchange> itemsToExchanging = itemsToExchange.Where(x => x.name == exchangeItemName).ToList();

            if (itemsToExchanging != null)
            {
                for (int i = 0; i < itemsToExchanging.Count; i++)
                {
                    itemsToExchanging[i].exchangeItemScript.ExchangeItem(itemsToExchanging[i].itemsOnAltar, itemsToExchanging[i].exchangedItem, itemsToExchanging[i].exchangedItemPosition.position);
                }
            }
        }
        else
        {
            // Any missing or short item ends the check without completion, so IsSetCompleted stays
            // false and the next entering collider retries. With an empty itemsOnAltar the loop
            // passes and the altar completes on its first comparison.
            foreach (var item in requiredItemsOnAltars)
            {
                if (!currentDroppedItemsOnAltars.ContainsKey(item.Key))
                {
                    return;
                }
            
                if (currentDroppedItemsOnAltars[item.Key] < item.Value)
                {
                    return; 
                }
            }
            
            if (exchangeItems != null)
            {
                StartCoroutine(exchangeItems.UpdateItemsOnAltar(exchangeItems.ReturnResourceItemListToRemove(itemsOnAltar)));
            }
            
            UpdateBehaviour();
        }

        // Reached after an exchange or a met offering; the early returns above leave the flag
        // unchanged.
        IsSetCompleted = true;
    }
}
