/*
 * Holds the items stored in the bank and the number of slots available, and raises
 * InventoryBankChanged after each change so listeners can refresh. Each stored item carries a
 * slotIndex that may differ from its position in the bankItems list. Some methods take a slot
 * number and convert it, while others index the list directly. Stack sizes are kept between 1 and
 * the item's maxStackable by merging, clamping, carrying overflow into new entries, and removing
 * empty entries. The slot capacity comes from the current tier in HideoutManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class BankManager : MonoBehaviour
{
    public static BankManager instance;

    #region Hideout Bank Slot Datas
    [SerializeField] private int defaultCharacterBankInventoryAmount;
    [SerializeField] private int nbOfExtraSlotPerHideout = 5;

    [SerializeField]
    public int MaxBankSlots { get => HideoutManager.Instance.ReturnCurrentHideoutLevelTier() * nbOfExtraSlotPerHideout + nbOfExtraSlotPerHideout; private set { } }
    #endregion

    [SerializeField]
    public List<InventoryManager.Item> bankItems = new List<InventoryManager.Item>();

    public delegate void OnInventoryBankChanged(bool isReset);

    /// <summary>
    /// Static, so listeners subscribe without a reference to the bank. The flag is true only when
    /// raised from ResetBankSlots.
    /// </summary>
    public static event OnInventoryBankChanged InventoryBankChanged;



    #region MonoBehavior
    /// <summary>
    /// The first BankManager enabled becomes the instance. Later ones leave it unchanged.
    /// </summary>
    private void OnEnable()
    {
        if (instance == null)
        {
            instance = this;
        }
    }
    void Start()
    {
        if (MaxBankSlots < 1)
        {
            MaxBankSlots = defaultCharacterBankInventoryAmount;

        }
    }
    #endregion

    public void ResetBankSlots()
    {
        MaxBankSlots = defaultCharacterBankInventoryAmount;
        InventoryBankChanged?.Invoke(true);
    }
    public void IncreaseHideoutCapacity()
    {
        MaxBankSlots += nbOfExtraSlotPerHideout;
        InventoryBankChanged?.Invoke(false);
    }

    /// <summary>
    /// Compares the capacity with the number of list entries, not with total stack sizes. For
    /// example, at tier 1 there are 10 slots, so 10 entries gives false.
    /// </summary>
    public bool ReturnIfAvailableSlots()
    {
        if (MaxBankSlots - bankItems.Count <= 0)
        {
            return false;
        }
        return true;
    }

    public void CallCustomOnDelegateInventoryChange()
    {
        InventoryBankChanged?.Invoke(false);
    }

    /// <summary>
    /// The free slot is looked up before the placeholder item is added, so the new entry's
    /// slotIndex is not counted in the gap search. A non-null slot replaces the free slot that was
    /// found, and the method does not check whether that slot is already taken.
    /// </summary>
    public void AddItemToBankAtSpecificSlot(int? slot, ResourcesItem resourceItem, int nbOfResources, InventoryManager.InventorySection section)
    {
        int currentSlotIndex = ReturnFirstSlotEmpty();
        bankItems.Add(new InventoryManager.Item());
        ResourcesItem myResources = ResourceManager.Instance.ReturnResourcesItemNewSerialized(resourceItem);
        bankItems[bankItems.Count - 1].resourcesItem = myResources;
        bankItems[bankItems.Count - 1].resourcesItem.currentStackable = nbOfResources;
        if (slot.HasValue)
        {
            currentSlotIndex = slot.Value;
        }

        bankItems[bankItems.Count - 1].slotIndex = currentSlotIndex;
        bankItems[bankItems.Count - 1].inventorySection = section;

        InventoryBankChanged?.Invoke(false);
    }
    /// <summary>
    /// Pours count into existing stacks with the same itemName and carries any overflow forward.
    /// Example with maxStackable 10: a stack of 8 plus 5 becomes 10 and carries 3. If no other
    /// stack matches, a new bank entry holding 3 is created. If a stack absorbs the rest, nb
    /// becomes 0, the loop stops and no entry is created. With no matching stack at all, the whole
    /// count becomes a new entry.
    /// </summary>
    public void AddItemToBank(ResourcesItem resourceItem, int count)
    {

        int nb = count;
        bool shouldCreateNewItem = true;
        for (int i = 0; i < bankItems.Count; i++)
        {
            if (bankItems[i].resourcesItem.itemName == resourceItem.itemName)
            {
                bankItems[i].resourcesItem.currentStackable += nb;
                if (bankItems[i].resourcesItem.currentStackable > bankItems[i].resourcesItem.maxStackable)
                {
                    nb = bankItems[i].resourcesItem.currentStackable - bankItems[i].resourcesItem.maxStackable;
                    bankItems[i].resourcesItem.currentStackable = bankItems[i].resourcesItem.maxStackable;
                    shouldCreateNewItem = true;
                }
                else
                {
                    nb = 0;
                    shouldCreateNewItem = false;
                }
            }
            if (nb <= 0) break;
        }
        if (shouldCreateNewItem)
        {
            ResourcesItem myResources = ResourceManager.Instance.ReturnResourcesItemNewSerialized(resourceItem);
            int currentSlotIndex = ReturnFirstSlotEmpty();
            bankItems.Add(new InventoryManager.Item());
            bankItems[bankItems.Count - 1].resourcesItem = myResources;
            bankItems[bankItems.Count - 1].resourcesItem.currentStackable = nb;
            bankItems[bankItems.Count - 1].inventorySection = InventoryManager.InventorySection.Bank;
            bankItems[bankItems.Count - 1].slotIndex = currentSlotIndex;
        }
        InventoryBankChanged?.Invoke(false);
    }

    /// <summary>
    /// Sorts by slotIndex and returns the first index whose item sits above it, which is the lowest
    /// gap. Slots 0, 1, 3 return 2. Slots 0, 1, 2 have no gap and return the count, 3. An empty
    /// bank returns 0.
    /// </summary>
    public int ReturnFirstSlotEmpty()
    {
        if (bankItems.Count < 1)
        {
            return 0;
        }
        var tempBankItem = bankItems.OrderBy(o => o.slotIndex).ToList();

        for (int i = 0; i < tempBankItem.Count; i++)
        {
            if (tempBankItem[i].slotIndex > i)
            {
                return i;
            }
        }

        return bankItems.Count;
    }

    /// <summary>
    /// The argument is a position in bankItems, not a slotIndex value. The serialized copy is taken
    /// before the entry is removed.
    /// </summary>
    public InventoryManager.Item RemoveItemFromBank(int slotIndex)
    {
        InventoryManager.Item serializedItem = InventoryManager.Instance.SerializeResource(bankItems[slotIndex]);
        bankItems.Remove(bankItems[slotIndex]);
        InventoryBankChanged?.Invoke(false);
        return serializedItem;
    }
    public void RemoveItemFromBank(InventoryManager.Item item)
    {

        bankItems.Remove(item);
        InventoryBankChanged?.Invoke(false);
    }

    /// <summary>
    /// indexPos arrives as a slot number and is converted to a list position, and null is returned
    /// when no item occupies that slot. nb may be negative. A total below 1 removes the entry. A
    /// total at or above the max clamps the stack and reports the overflow. Example with max 10: 7
    /// + 5 = 12 gives RemainingCount 2, StackableValue 12, and a stack of 10.
    /// </summary>
    public InventoryManager.ItemResult UpdateBankItem(int nb, int indexPos)
    {
        InventoryManager.ItemResult returnResult = new InventoryManager.ItemResult();
        int? positionFromSlotPosition = ReturnBankItemPositionFromBankSlot(indexPos);

        if (positionFromSlotPosition == null)
        {
            return null;
        }


        indexPos = positionFromSlotPosition.Value;


        bankItems[indexPos].resourcesItem.currentStackable += nb;
        if (bankItems[indexPos].resourcesItem.currentStackable < 1)
        {
            bankItems.Remove(bankItems[indexPos]);
            returnResult.InventoryCurrentState = InventoryManager.InventoryState.IsRemoved;
        }
        else if (bankItems[indexPos].resourcesItem.currentStackable >= bankItems[indexPos].resourcesItem.maxStackable)
        {
            returnResult.InventoryCurrentState = InventoryManager.InventoryState.NoMoreSpace;
            returnResult.RemainingCount = bankItems[indexPos].resourcesItem.currentStackable - bankItems[indexPos].resourcesItem.maxStackable;
            returnResult.StackableValue = bankItems[indexPos].resourcesItem.currentStackable;
            bankItems[indexPos].resourcesItem.currentStackable = bankItems[indexPos].resourcesItem.maxStackable;
        }
        InventoryBankChanged?.Invoke(false);
        return returnResult;
    }
    /// <summary>
    /// Indexes bankItems by list position, like RemoveItemFromBank(int).
    /// </summary>
    public InventoryManager.Item ReturnSerializedItemFromBank(int currentItemSiblingPosition)
    {
        InventoryManager.Item serializedItem = InventoryManager.Instance.SerializeResource(bankItems[currentItemSiblingPosition]);
        return serializedItem;
    }

    public int? ReturnBankItemPositionFromBankSlot(int slotIndex)
    {
        for (int i = 0; i < bankItems.Count; i++)
        {
            if (bankItems[i].slotIndex == slotIndex)
            {
                return i;
            }
        }
        return null;
    }

    public InventoryManager.Item ReturnBankItem(int slotIndex)
    {
        for (int i = 0; i < bankItems.Count; i++)
        {
            if (bankItems[i].slotIndex == slotIndex)
            {
                return bankItems[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Adds up every stack with the same name, so an amount spread over several entries still
    /// counts.
    /// </summary>
    public bool ReturnIfItemInBank(string itemName, int amount, out int currentAmount)
    {
        currentAmount = 0;
        for (int i = 0; i < bankItems.Count; i++)
        {
            if (bankItems[i].resourcesItem.itemName == itemName)
            {
                currentAmount += bankItems[i].resourcesItem.currentStackable;
            }
        }
        // Greater or equal, so holding exactly the amount asked for returns true.
        return (currentAmount >= amount);
    }

    /// <summary>
    /// Takes cnt from matching stacks in list order until it is covered. Example: stacks of 3 and
    /// 10 with cnt 5. The first stack leaves 2 still owed and drops below 1, so it is marked for
    /// removal. The second stack covers the rest and keeps 8, and the method returns true. Marked
    /// entries are removed only after the loop, so the loop indices stay valid while it runs.
    /// </summary>
    public bool RemoveItemFromBank(string itemName, int cnt, out int remainingCnt)
    {
        remainingCnt = cnt;
        bool isRemovingCompleted = false;
        List<int> itemsToRemove = new List<int>(); // Keep track of items to remove after the loop



        for (int i = 0; i < bankItems.Count; i++)
        {
            if (bankItems[i].resourcesItem.itemName == itemName)
            {
                remainingCnt = cnt - bankItems[i].resourcesItem.currentStackable;
                bankItems[i].resourcesItem.currentStackable -= cnt;

                if (remainingCnt <= 0) //The bank cost is payed
                {
                    isRemovingCompleted = true;
                }


                if (bankItems[i].resourcesItem.currentStackable < 1) // The item is now null
                {
                    // Add the item to the list of items to remove
                    itemsToRemove.Add(i);

                }
                cnt = remainingCnt;
            }
            if (isRemovingCompleted) break;
        }
        // Removes the entries whose list positions were recorded during the loop.
        bankItems.RemoveAll(i => itemsToRemove.Contains(bankItems.IndexOf(i)));

        return isRemovingCompleted;
    }
}
