/*
 * Static puzzle checks on the inventory item currently being dragged, held in
 * DragHandler.ItemBeingDragged. Key and replacement checks match by item name and may consume the
 * item, lowering its stack or destroying the dragged object when only one is left. Broken-object
 * state is read from, or registered with, LockedItemManager under the given id.
 */
using UnityEngine;

public class EnableMissingPuzzleItem
{
    public static bool CanUseKey(string keyName, bool shouldConsumeItem = true)
    {
        if (DragHandler.ItemBeingDragged != null)
        {
            var inventoryItem = DragHandler.ItemBeingDragged.GetComponent<DragHandler>().Item;
            if (inventoryItem is null) return false;
            if (inventoryItem.resourcesItem.itemName == keyName)
            {
                if (shouldConsumeItem) ConsumeItem(inventoryItem);
                return true;
            }
        }

        return false;
    }
    public static bool CanLitTorchHolder()
    {
        if (DragHandler.ItemBeingDragged != null)
        {
            var inventoryItem = DragHandler.ItemBeingDragged.GetComponent<DragHandler>().Item;
            if (inventoryItem is not null)
            {
                // Passes only for a torch item that is not empty; nothing is consumed.
                if (inventoryItem.resourcesItem.ReturnIfTorchItem() && inventoryItem.resourcesItem.IsTorchEmpty() is false) {
                    return true;
                }
            }
        }

        return false;
    }
    
    /// <summary>
    /// An id unknown to LockedItemManager is registered with isItemBroken as its locked flag while
    /// isBroken stays true; a known id takes its saved locked status instead. The object is then
    /// shown only when isBroken is false.
    /// </summary>
    public static void RegisterBrokenItem(string _id, bool isItemBroken, out bool isBroken, GameObject brokenItem)
    {
        isBroken = true;
        if (!LockedItemManager.Instance.ReturnLockedItemStatus(_id, out bool isLocked, out bool isOpen))
        {
            LockedItemManager.Instance.RegisterLockedItemToManager(_id, isItemBroken, false, false);
        }
        else
        {
            isBroken = isLocked;
        }
        brokenItem.SetActive(!isBroken);
    }

    public static bool CanReplaceItem(string _id, string itemName, bool isItemBroken, GameObject missingItem, out bool isBroken)
    {
        isBroken = true;
        // A replacement is accepted only while the item is still broken and the dragged item's
        // name matches.
        if (DragHandler.ItemBeingDragged != null && isItemBroken)
        {
            var inventoryItem = DragHandler.ItemBeingDragged.GetComponent<DragHandler>().Item;
            if (inventoryItem is not null)
            {
                if (inventoryItem.resourcesItem.itemName == itemName)
                {
                    ReplaceItem(_id, missingItem, inventoryItem);
                    isBroken = false;
                    return true;
                }
            }
        }

        return false;
    }

    private static void ReplaceItem(string _id, GameObject missingItem, InventoryManager.Item item)
    {
        // Set before ConsumeItem, which may destroy the dragged object.
        UIAudioManager.Instance.DisablePlaySoundOnDestroy = true;
        ConsumeItem(item);
        LockedItemManager.Instance.RegisterLockedItemToManager(_id, false, false, false);
        missingItem.SetActive(true);
    }
    private static void ConsumeItem(InventoryManager.Item item)
    {
        // A stack of 3 drops to 2 on the dragged item; a stack of 1 removes the dragged object
        // itself.
        if (item.resourcesItem.currentStackable > 1)
        {
            UIUtils.UpdateDragHandlerItem(item.resourcesItem, item.resourcesItem.currentStackable - 1);
        }
        else
        {
            DestroyDragHandlerItem();
        }
    }
    private static void DestroyDragHandlerItem()
    {
        Utils.MoveBeforeDestroy(DragHandler.ItemBeingDragged);
        // Clearing the static reference makes later checks see no dragged item.
        DragHandler.ItemBeingDragged = null;
    }
}
