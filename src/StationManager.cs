/*
 * Keeps the station's item list and answers crafting requests against it: the lowest free slot,
 * whether enough of each named resource is held, and removing those resources. The check and the
 * removal both match stacks by resourcesItem.itemName and read or change currentStackable. Removal
 * takes what it finds without checking for a shortfall, so calling
 * ReturnIfMinRequiredItemsInInventory first is what keeps a short inventory from being emptied
 * partway.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StationManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to be enabled; later instances leave it unchanged, and nothing
    /// here clears it.
    /// </summary>
    public static StationManager instance;

    private void OnEnable()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    /// <summary>
    /// Starting counts are 2 crew members, 2 ship deck slots and 25 cargo bay slots, with program
    /// operations and index material at 0.
    /// </summary>
    [System.Serializable]
    public class StationUpgrades
    {
        public int currentProgramOperations;
        public int currentIndexMaterial;
        public int currrentCrewMembers = 2;
        public int currentShipDeckSlots = 2;
        public int currentCargoBaySlots = 25;

    }

    [SerializeField] public List<InventoryManager.Item> stationInventory = new List<InventoryManager.Item>();

    int maxSlotStationInventory = 25;

    public int ReturnMaxSlotStationInventory
    {
        get { return maxSlotStationInventory; }
    }

    /// <summary>
    /// Sorts a copy by slotIndex and returns the first position whose item sits at a higher slot,
    /// which is the lowest gap: slots 0, 1, 3 reach i = 2 where 3 &gt; 2, so 2 is returned. This
    /// relies on each slotIndex being unique and non-negative.
    /// </summary>
    public int ReturnFirstSlotEmpty()
    {
        List<InventoryManager.Item> sortedInventory =
            stationInventory.OrderBy(o => o.slotIndex).ToList();

        for (int i = 0; i < stationInventory.Count; i++)
        {
            if (sortedInventory[i].slotIndex > i)
            {
                return i;
            }
        }
        // Also reached when the slots are packed with no gap (0, 1, 2) and when the inventory is
        // empty; both cases return the next index after the last item (3, or 0 when empty).
        return stationInventory.Count;
    }

    /// <summary>
    /// For each required name and amount, walks the inventory in order and takes from stacks until
    /// the amount is met: needing 7 from stacks of 4 and 5 empties the first (3 still needed, index
    /// marked) and leaves 2 in the second. A stack exactly equal to what is still needed is marked
    /// too. If the stacks fall short, every matching one is marked and the rest is dropped
    /// silently.
    /// </summary>
    public void RemoveResourcesForCraftingItem(Dictionary<string, int> items)
    {
        List<int> itemsToRemove = new List<int>();
        foreach (var item in items)
        {
            int itemAmountToRemove = item.Value;
            for (int i = 0; i < stationInventory.Count; i++)
            {
                if (stationInventory[i].resourcesItem.itemName == item.Key)
                {
                    if (stationInventory[i].resourcesItem.currentStackable > itemAmountToRemove)
                    {
                        stationInventory[i].resourcesItem.currentStackable -= itemAmountToRemove;
                        itemAmountToRemove = 0;
                        break;
                    }
                    else
                    {
                        itemAmountToRemove -= stationInventory[i].resourcesItem.currentStackable;
                        itemsToRemove.Add(i);
                        if (itemAmountToRemove <= 0)
                        {
                            break;
                        }
                    }
                }
            }
        }
        // Removal waits until every requirement is processed, so the indices recorded above still
        // point at the same items while the loops run.
        stationInventory.RemoveAll(x => itemsToRemove.Contains(stationInventory.IndexOf(x)));

    }


    public class RequiredResourcesStatus
    {
        public bool isInventoryEmpty;
        public bool isComplete = true;
        public List<int> currentAmount = new List<int>();
        public List<int> neededAmount = new List<int>();
        public List<bool> itemIsComplete = new List<bool>();
    }

    /// <summary>
    /// Returns null for a null recipe; craftingItem is not read. The first pass totals
    /// currentStackable over all stacks of each name. The second fills the parallel lists in the
    /// same order, which holds because the dictionary is not changed between the loops.
    /// </summary>
    public RequiredResourcesStatus ReturnIfMinRequiredItemsInInventory(string craftingItem, Dictionary<string, int> dict)
    {
        if (dict == null)
        {
            return null;
        }
        var requiredResourcesStatus = new RequiredResourcesStatus();
        List<int> currentAmountInventory = new List<int>();

        foreach (var item in dict)
        {
            currentAmountInventory.Add(0);
            for (int i = 0; i < stationInventory.Count; i++)
            {
                if (item.Key == stationInventory[i].resourcesItem.itemName)
                {
                    currentAmountInventory[currentAmountInventory.Count - 1] += stationInventory[i].resourcesItem.currentStackable;
                }
            }
        }
        int iter = 0;
        foreach (var item in dict)
        {
            if (item.Value > currentAmountInventory[iter])
            {
                requiredResourcesStatus.isComplete = false;
                requiredResourcesStatus.currentAmount.Add(currentAmountInventory[iter]);
                requiredResourcesStatus.neededAmount.Add(item.Value);
                requiredResourcesStatus.itemIsComplete.Add(false);
            }
            else
            {
                // When enough is held, the needed value is stored rather than the total: needing 3
                // with 10 held stores 3 and 3.
                requiredResourcesStatus.currentAmount.Add(item.Value);
                requiredResourcesStatus.neededAmount.Add(item.Value);
                requiredResourcesStatus.itemIsComplete.Add(true);
            }
            iter++;
        }
        return requiredResourcesStatus; ;
    }
}
