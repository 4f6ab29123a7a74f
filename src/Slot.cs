/*
 * Lets an inventory slot receive the item currently being dragged, which it reads from
 * DragHandler's static fields. A click is first checked against the rules of the slot's section
 * and of the item. UpdateSlot then records the item through InventoryManager or BankManager,
 * reparents and resizes the dragged icon, and clears the drag state. The order is fixed: the item
 * is recorded before ResetDragHandler clears the references it reads.
 */
using Dravivan.Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class Slot : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// inventorySection is the section this slot belongs to and selects every rule below.
    /// inventorySectionPickedUp is the section passed on when a Crafting slot records an item.
    /// </summary>
    public InventoryManager.InventorySection inventorySection;
    public InventoryManager.InventorySection inventorySectionPickedUp;
    /// <summary>
    /// Reassigned from the dragged icon on each AddItemToInventory call.
    /// </summary>
    private UISetSlotIndex UISetSlotIndex  { get; set; }

    /// <summary>
    /// Return the Item associated with this slot, instantiate from the slotPrefab.
    /// </summary>
    public GameObject Item
    {
        // A slot holds at most one icon, as its first child, so a slot with no children counts as
        // empty.
        get
        {
            if (transform.childCount > 0)
            {
                return transform.GetChild(0).gameObject;
            }
            return null;
        }
    }

    // ReSharper disable Unity.PerformanceAnalysis

    public void OnPointerClick (PointerEventData eventData)
    {
        // Clicks while nothing is being dragged are ignored.
        if (!DragHandler.ItemBeingDragged)
        {
            return;
        }

        // Bank slots accept a drop only when HideoutManager reports the hideout of the player's
        // current level as activated, or when its debug unlock flag is set. Otherwise the
        // forbidden sound plays.
        if (inventorySection == InventoryManager.InventorySection.Bank)
        {
            bool IsHideoutLocationOn = HideoutManager.Instance.ReturnIfHideoutAlreadyActivated(ScenesManager.Instance.ReturnCurrentLevelFromAssetPosition(PlayerMovement.Instance.playerTr.position));

            if (HideoutManager.Instance.UnlockHideoutLocationDebug)
            {
                IsHideoutLocationOn = true;
            }
            
            if (!IsHideoutLocationOn)
            {
                UIAudioManager.Instance.PlayForbiddenItem();
                return;
            }

        }
            // Occupied slots accept nothing. Bank, Crafting, BackPack, Pockets and Quests slots
            // accept any item. Hand slots accept any item not in an armor or equipment class.
            // Every other section accepts an item only when the section name spells the same as
            // the item's resource class.
            if (!Item)
            {
                if (inventorySection == InventoryManager.InventorySection.Bank ||
                    inventorySection == InventoryManager.InventorySection.Crafting ||
                    inventorySection == InventoryManager.InventorySection.BackPack ||
                    inventorySection == InventoryManager.InventorySection.Pockets || 
                    inventorySection == InventoryManager.InventorySection.Quests)
                {
                    UpdateSlot(eventData);
                }
                else if (inventorySection == InventoryManager.InventorySection.LeftHand ||
                         inventorySection == InventoryManager.InventorySection.RightHand)
                {
                    if (!InventoryManager.Instance.ReturnIfItemIsArmorEquipmentClass(DragHandler.ResourcesInstanceItemDragged.resourceClass))
                    {
                        UpdateSlot(eventData);
                    }
                }
                else if (inventorySection.ToString() == DragHandler.ResourcesInstanceItemDragged.resourceClass.ToString())
                {
                    UpdateSlot(eventData);
                }
            }
    }

    /// <summary>
    /// Update the slot we're currently dragging from.
    /// </summary>
    public void UpdateSlot(PointerEventData eventData)
    {
        // Drops are refused, with the forbidden sound, unless the currently selected character is
        // in the team.
        if(!PlayerManager.Instance.ReturnCurrentSelectedCharacter().attributes.isInTeam)
        {
            UIAudioManager.Instance.PlayForbiddenItem();
            return;
        }


        if (DragHandler.ItemBeingDragged == null)
        {
            Debug.LogWarning("DragHandler.itemBeingDragged is null");
        }
        var resourceItem = DragHandler.ItemBeingDragged.GetComponent<DragHandler>().Item.resourcesItem;
        
        // Non-quest items may not enter the Quests section, and quest items may not enter the
        // Bank. Both cases play the forbidden sound.
        if ((!resourceItem.IsQuestItem() && inventorySection == InventoryManager.InventorySection.Quests) || (resourceItem.IsQuestItem() && inventorySection == InventoryManager.InventorySection.Bank))
        {
            UIAudioManager.Instance.PlayForbiddenItem();
            return;
        }

        // A two-handed weapon dropped anywhere other than BackPack or Pockets needs
        // RemoveIfWeaponInOtherHand to succeed. If it returns false, the drop stops before
        // anything is recorded or moved.
        if (ResourceManager.Instance.ReturnIfWeaponIsTwohanded(resourceItem))
        {
            if(inventorySection != InventoryManager.InventorySection.BackPack)
            {
                if(inventorySection != InventoryManager.InventorySection.Pockets)
                {
                    if (!InventoryManager.Instance.RemoveIfWeaponInOtherHand(inventorySection))
                    {
                        Utils.DebugCustomDisplay(true, transform.gameObject, Utils.DebugCode.Audio,
                            "We should add an audio cue to tell the player he can't swap the weapons",
                            Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "" );
                        return;
                    }
                }
            }
        }

        // Passing null makes AddItemToInventory read the item from the dragged icon and pass a
        // null player on.
        AddItemToInventory(null, null);
   
        // The Crafting path hands the icon to Utils.MoveBeforeDestroy and returns before the icon
        // is reparented. On this path only ItemBeingDragged is cleared.
        if (inventorySection == InventoryManager.InventorySection.Crafting)
        {
            Utils.MoveBeforeDestroy(DragHandler.ItemBeingDragged);
            DragHandler.ItemBeingDragged = null;
            return;
        }

       
        // Reparenting makes the icon this slot's first child, which the Item getter then reports.
        // A zero anchored position centres it on the slot.
        DragHandler.ItemBeingDragged.transform.SetParent(transform);
        DragHandler.ItemBeingDragged.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);

        // Icon size depends on the section: the inventory template size for BackPack, Pockets and
        // Bank, the quest template size for Quests, and 70 by 70 for every other section.
        if (inventorySection == InventoryManager.InventorySection.BackPack || inventorySection == 
            InventoryManager.InventorySection.Pockets || inventorySection == InventoryManager.InventorySection.Bank)
        {
            DragHandler.ItemBeingDragged.GetComponent<RectTransform>().sizeDelta = UIIconSizeTemplate.Instance.iconInventorySize;
        }
        else if(inventorySection == InventoryManager.InventorySection.Quests)
        {
            DragHandler.ItemBeingDragged.GetComponent<RectTransform>().sizeDelta = UIIconSizeTemplate.Instance.iconInventoryQuestSize;
        }
        else
        {
            DragHandler.ItemBeingDragged.GetComponent<RectTransform>().sizeDelta = new Vector2(70f, 70f);
        }
       

        ResetDragHandler();
    }

    /// <summary>
    /// Check for an empty inventory slot and add the item to it.
    /// </summary>
    /// <param name="item"></param>
    public void AddItemToInventory(PlayerManager.Player myPlayer, InventoryManager.Item item)
    {
        // If the dragged icon has no UISetSlotIndex, nothing is recorded, although UpdateSlot
        // still moves the icon.
        UISetSlotIndex = DragHandler.ItemBeingDragged.GetComponent<UISetSlotIndex>();
        if (!UISetSlotIndex)
        {
            return;
        }

        string tagName = TagsList.ReturnSelectedTag(TagsList.TagsLists.InventorySlotIcon);
        // The slot index is the sibling index of the tagged inventory slot object that
        // Utils.FindParentWithTag returns for this slot.
        UISetSlotIndex.SlotIndex = Utils.FindParentWithTag(gameObject, tagName).transform.GetSiblingIndex();

        if (item == null)
        {
            item = DragHandler.ItemBeingDragged.GetComponent<DragHandler>().Item;
        }

        // Crafting indices at or past NbOfPocketsSlots are shifted down by that count. For
        // example, with 8 pocket slots an index of 10 becomes 2, while 5 stays 5. The item is
        // recorded under inventorySectionPickedUp, not under Crafting.
        if (inventorySection == InventoryManager.InventorySection.Crafting)
        {
            int index = UISetSlotIndex.SlotIndex;
            if (index >= UICraftingPlayersInventory.NbOfPocketsSlots)
            {
                index = UISetSlotIndex.SlotIndex - UICraftingPlayersInventory.NbOfPocketsSlots;
            }

            InventoryManager.Instance.AddItemToInventoryAtSpecificSlot(index, InventoryManager.Instance.ReturnNewItemWithSerializedResource(item.resourcesItem), item.resourcesItem.currentStackable, inventorySectionPickedUp, myPlayer);
        }
        else if(inventorySection == InventoryManager.InventorySection.Bank)
        {
            // The bank receives the resource itself, not a new item built from it.
            BankManager.instance.AddItemToBankAtSpecificSlot(UISetSlotIndex.SlotIndex, item.resourcesItem, item.resourcesItem.currentStackable, InventoryManager.InventorySection.Bank);
        }
        else if (inventorySection != InventoryManager.InventorySection.Crafting)
        {
            // Every remaining section stores a new item built from the resource, at the slot index
            // and under this slot's own section.
            InventoryManager.Instance.AddItemToInventoryAtSpecificSlot(UISetSlotIndex.SlotIndex, InventoryManager.Instance.ReturnNewItemWithSerializedResource(item.resourcesItem), item.resourcesItem.currentStackable, inventorySection, myPlayer);
        }
    }

    /// <summary>
    /// Reset the item being dragged for the dragHandler so nothing is being drag.
    /// </summary>
    void ResetDragHandler()
    {
        // The true argument lets GetComponentInChildren find a Throw component on inactive
        // children as well. Restoring blocksRaycasts lets the canvas group receive pointer
        // raycasts again.
        DragHandler.ItemBeingDragged.GetComponentInChildren<Throw>(true).enabled = false;
        DragHandler.ItemBeingDragged.GetComponent<global::DragHandler>().Item = null;
        DragHandler.ItemBeingDragged = null;
        DragHandler.ResourcesInstanceItemDragged = null;
        if (DragHandler.CanvasGroup != null)
            DragHandler.CanvasGroup.blocksRaycasts = true;
        else
            Debug.LogWarning("There is no DragHandler.CanvasGroup so the blockraycast can't be set to true : " + name, gameObject);
    }
}
