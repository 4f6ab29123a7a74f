/*
 * Lets the player pick up, carry and drop inventory item icons by clicking them. A click with
 * nothing held picks up the clicked icon, or with Shift a clone that holds one unit, and stores it
 * in the static ItemBeingDragged. Update then keeps that icon under the mouse. A later click on
 * another icon either adds one more unit to the held stack, merges the held stack into the slot,
 * or hands placement to the Slot. Setting ItemBeingDragged starts coroutines that build the save
 * snapshot and raise the pick-up events; clearing it resets the shared static state and raises the
 * release event, so only one item can be held at a time.
 */
using Dravivan.Player;
using Dravivan;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;





/// <summary>
/// Sits on each item icon and reacts to pointer clicks; all instances share the static held-item
/// state below.
/// </summary>
public class DragHandler : MonoBehaviour, IPointerClickHandler
{


    /// <summary>
    /// Backing field for ItemBeingDragged; it is static, so every icon sees the same held object.
    /// </summary>
    static private GameObject itemBeingDragged;
    /// <summary>
    /// Raised by DragHandlerWaitForFrame once a newly held item's snapshot has been built, carrying
    /// that item's inventory data.
    /// </summary>
    public delegate void OnCraftingPickUpItem(InventoryManager.Item dragHandlerItem);

    /// <summary>
    /// Raised with true when the held item is cleared and with false after a new held item has been
    /// recorded.
    /// </summary>
    public delegate void OnItemReleased(bool isReleased);
    static public event OnCraftingPickUpItem CraftingPickUpItem;
    static public event OnItemReleased ItemIsReleased;

    private Canvas Canvas
    {
        get; set;
    }

    private bool IsShiftPressed
    {
        get; set;
    }

    /// <summary>
    /// Serializable snapshot of the held item: the held GameObject's name plus a serialized copy of
    /// its resource, tagged as ProtoBuf members 1 and 6.
    /// </summary>
    [System.Serializable]
    [ProtoBuf.ProtoContract]
    public class ItemDragged
    {
        [ProtoBuf.ProtoMember(1)]
        public string name = string.Empty;
        [ProtoBuf.ProtoMember(6)]
        public ResourcesItem resourceItem;
    }


    /// <summary>
    /// Null while nothing is held. DragHandlerWaitForFrame keeps it when its resource name still
    /// matches the held object, and rebuilds it otherwise.
    /// </summary>
    [SerializeField]
    static public ItemDragged ItemDraggedToSave { get; set;}

    /// <summary>
    /// CanvasGroup of the held icon; its raycasts are switched off so the next click reaches the
    /// icon or slot underneath.
    /// </summary>
    public static CanvasGroup CanvasGroup
    {
        get; set;
    }

    /// <summary>
    /// Inventory data for this icon; the Shift paths reload it from the inventory, bank or crafting
    /// data before moving units.
    /// </summary>
    public InventoryManager.Item Item;

    /// <summary>
    /// Resource definition of the held item, looked up from the held object's name.
    /// </summary>
    public static ResourcesItem ResourcesInstanceItemDragged
    {
        get; set;
    }
    /// <summary>
    /// Sibling index of the ancestor tagged as a slot icon, written by SetCurrentSlotIndex and used
    /// as the slot index in data lookups.
    /// </summary>
    int currentItemSiblingPosition;
    private Slot MySlot
    {
        get; set;
    }

    /// <summary>
    /// Source icon left in the slot during a Shift split; UpdateStackableItemsInSlot takes units
    /// from it.
    /// </summary>
    private GameObject MyGameObjectInInventory
    {
        get; set;
    }

    /// <summary>
    /// DragHandler on the held object. Static code cannot start coroutines by itself, so it runs
    /// them on this instance.
    /// </summary>
    private static DragHandler CurrentInstance
    {
        get; set;
    }

   
    /// <summary>
    /// Setting this drives the whole pick-up and release flow, so assign null to release rather
    /// than touching the field.
    /// </summary>
    public static GameObject ItemBeingDragged
    {
        get
        {
            return itemBeingDragged;
        }
        set
        {
             // Captured before assignment so that on release (value null) the previously held
             // item's name is still available for the drop sound.
             string itemName = string.Empty;

            if (value == null && ItemBeingDragged != null)
            {
                itemName = ItemBeingDragged.name;
            }
            else if (value != null)
            {
                itemName = value.name;
            }



            itemBeingDragged = value;
            if (itemBeingDragged!=null)
        {
                // Coroutines and the tutorial trigger run only if the held object carries an
                // enabled DragHandler.
                CurrentInstance = itemBeingDragged.GetComponent<DragHandler>();
                if (CurrentInstance != null && CurrentInstance.enabled)
                {
                    CurrentInstance.StartCoroutine(DragHandlerWaitForFrame());
                    CurrentInstance.StartCoroutine(UpdateItemNameOnScreen());
                    if (TutorialManager.Instance)
                    {
                        TutorialManager.Instance.TriggerLootGrabTutorial(CurrentInstance.Item.resourcesItem);
                    }
                }
            }
            else
            {
                // Release path: clears ingredient segmentation, the resource lookup and the save
                // snapshot, raises ItemIsReleased(true) and hides the item info panel.
                InventoryManager.Instance.RemoveIngredientSegmentationOnCancelDrag();
                ResourcesInstanceItemDragged = null;
                ItemDraggedToSave = null;
                ItemIsReleased?.Invoke(true);
                UICanvasManager.instance.SetItemUIInfoOnScreen(null, false);
            }

            // Quests receive the held resource and its IncrementOnDestroyGeneric while something
            // is held, and nulls on release.
            if (QuestManager.Instance && itemBeingDragged!=null)
            {

                QuestManager.Instance.TriggerQuestFromLootGrab(ResourcesInstanceItemDragged, itemBeingDragged.GetComponent<IncrementOnDestroyGeneric>());
            }
            else if(QuestManager.Instance)
            {
                QuestManager.Instance.TriggerQuestFromLootGrab(null, null);
            }


            // Sound plays on both pick-up and release, but only after serialization completes,
            // with a non-empty name and a ready level. It is the ground-drop sound at the player's
            // position unless an item is being thrown.
            if (SerializationManager.IsSerializationComplete)
            {
                if (string.IsNullOrEmpty(itemName))
                        return;

                    if (!LevelManager.Instance.IsLevelReady)
                        return;

                    if (!UIAudioManager.Instance.IsThrowingItem)
                        UIAudioManager.Instance.ItemFallOnGround(itemName, PlayerMovement.Instance.playerTr.position, true, false);
                    else
                        UIAudioManager.Instance.PlayInventoryItem();
            }

        }
    }

    /// <summary>
    /// Waits for end of frame and then for serialization to finish. A saved snapshot whose resource
    /// name is empty or differs from the held object is discarded; for example, a snapshot for
    /// "Wood" while "Stone" is held gets rebuilt. When a snapshot still matches, nothing is raised;
    /// otherwise a new one is built and both events fire.
    /// </summary>
    static IEnumerator DragHandlerWaitForFrame()
    {
        yield return new WaitForEndOfFrame();


        while (!SerializationManager.IsSerializationComplete)
        {

      
            yield return null;
        }

        if (DebugPrintManager.Instance.enableDragHandlerDebug)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.CustomEditorTool, "DragHandlerWaitForFrame - ItemDraggedToSave: " + ItemDraggedToSave?.ToString() + " ItemDraggedToSave != null: " + (ItemDraggedToSave != null ? ItemDraggedToSave.name : " ItemDraggedToSave is null"), Utils.DebugCode.Informative);

        }

        if(ItemDraggedToSave != null)
        {
            if (ItemDraggedToSave.resourceItem != null)
            {
                if ((ItemDraggedToSave.resourceItem.itemName == "" || ItemDraggedToSave.resourceItem.itemName != ItemBeingDragged.name))
                {
                    ItemDraggedToSave = null;

                }
            }
        }

        if (ItemDraggedToSave == null)
        {

            // The held item may have been cleared while waiting, so this waits until something is
            // held again before reading it.
            while (ItemBeingDragged == null)
            {
                yield return null;
            }
            InventoryManager.Item itemDragged = itemBeingDragged.GetComponent<DragHandler>().Item;

            if (DebugPrintManager.Instance.enableDragHandlerDebug)
            {
                Utils.DebugCustomDisplay(true, null, Utils.DebugCode.CustomEditorTool, "DragHandlerWaitForFrame - ItemDraggedToSave - We are about to serialize a new item! " + itemDragged.resourcesItem.itemName, Utils.DebugCode.Informative);

            }

            ItemDraggedToSave = new ItemDragged();

            // Stores a newly serialized copy of the resource rather than the live resource object.
            ItemDraggedToSave.resourceItem = ResourceManager.Instance.ReturnResourcesItemNewSerialized((itemDragged.resourcesItem));
            ItemDraggedToSave.name = itemBeingDragged.name;
            CraftingPickUpItem?.Invoke(itemDragged);
            ItemIsReleased?.Invoke(false);
        }
    }

    /// <summary>
    /// Runs at end of frame, so it reads Item after the click handler that set ItemBeingDragged has
    /// finished reassigning it.
    /// </summary>
    static IEnumerator UpdateItemNameOnScreen()
    {
        yield return new WaitForEndOfFrame();
        if (itemBeingDragged != null)
        {
            UICanvasManager.instance.SetItemUIInfoOnScreen(itemBeingDragged.GetComponent<DragHandler>().Item.resourcesItem, true);
        }

  
    }

    void Start()
    {
        // Caches the UI canvas from the canvas manager.
        Canvas = UICanvasManager.instance.Canvas;


    }
    public void OnPointerClick(PointerEventData eventData)
    {
        // Icons that are not under a Slot only log the crafting mode flags and ignore the click.
        Slot currentSlot = GetComponentInParent<Slot>();

        if (currentSlot == null)
        {
            Debug.Log("OnPointerClick: " + UIManualCrafting.IsRecipeManual + " " + UIEnchantCrafting.IsRecipeEnchanting + " " + UIRepairCrafting.IsRecipeRepair);
            return;
        }

        InventoryManager.InventorySection currentInventorySection = currentSlot.inventorySection;



        // Hand slots refuse any click while those hands are busy and play the forbidden sound.
        if (currentInventorySection == InventoryManager.InventorySection.LeftHand || currentInventorySection == InventoryManager.InventorySection.RightHand)
        {
            UICharacterInGameUpdate.PlayerUsingHands playerUsINgHands;
            if (UICharacterBusyHandManager.Instance.ReturnIfHandsAreBusy(currentInventorySection, out playerUsINgHands))
            {
                // play audio error

                UIAudioManager.Instance.PlayForbiddenItem();

                return;
            }
        }


        // Right-click outside crafting and bank uses the item: consumables are consumed, anything
        // else is swapped or unequipped. A right-click while holding something does nothing but
        // still returns.
        if (eventData.button == PointerEventData.InputButton.Right && currentInventorySection != InventoryManager.InventorySection.Crafting && currentInventorySection != InventoryManager.InventorySection.Bank)
        {
            if (!ItemBeingDragged)
            {

                InventoryManager.Item itemRightClicked = gameObject.GetComponent<DragHandler>().Item;

                if (ResourceManager.Instance.ReturnIfItemCanBeConsumed(itemRightClicked.resourcesItem))
                {
                    InventoryManager.Instance.ConsumeItem(itemRightClicked, itemRightClicked.slotIndex, currentInventorySection);
                }
                else
                {
                    InventoryManager.Instance.SwapOrRemoveEquipedItem(itemRightClicked);
                }
            }
            return;
        }






        // Refreshes the held item's resource definition from its name before the class checks.
        if (ItemBeingDragged)
        {
            ResourcesInstanceItemDragged = ResourceManager.Instance.ReturnItemInstance(ItemBeingDragged.name);

        }

        // True means the held item does not fit this section. Outside the hands, the section and
        // resourceClass enum names are compared as strings, so a "Head" item on a "Head" section
        // gives false. For the hands, the inventory manager decides by armor class.
        bool isEquipmentClass = false;

        if (ResourcesInstanceItemDragged != null)
        {
            if (currentInventorySection != InventoryManager.InventorySection.RightHand && currentInventorySection != InventoryManager.InventorySection.LeftHand)
            {
                isEquipmentClass = currentInventorySection.ToString() != ResourcesInstanceItemDragged.resourceClass.ToString();
            }
            else
            {
                isEquipmentClass = InventoryManager.Instance.ReturnIfItemIsArmorEquipmentClass(ResourcesInstanceItemDragged.resourceClass);
            }
        }

        // The mismatch blocks only equipment sections; Bank, Crafting, BackPack, Pockets and
        // Quests accept any class.
        if ((currentInventorySection != InventoryManager.InventorySection.Bank && currentInventorySection != InventoryManager.InventorySection.Crafting && currentInventorySection != InventoryManager.InventorySection.BackPack && currentInventorySection != InventoryManager.InventorySection.Pockets && currentInventorySection != InventoryManager.InventorySection.Quests) && isEquipmentClass)
        {
            return;
        }





        // Shift is read from the keyboard on every click, not kept from earlier clicks.
        if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
        {
            IsShiftPressed = true;

        }
        else
        {

            IsShiftPressed = false;
        }


        // Shift splitting needs a stackable clicked icon. A held item must also be stackable and
        // below maxStackable; for example, a held count of 10 with max 10 turns Shift off, so the
        // click falls through to the merge branch. A held resource with a different name ends the
        // click even if Shift was just turned off.
        if (IsShiftPressed)
        {
             if (ResourceManager.Instance.ReturnItemInstance(eventData.pointerPress.name).stackable == false)
            {
                IsShiftPressed = false;
            }

            else if (ResourcesInstanceItemDragged != null)
            {
                if (!ResourcesInstanceItemDragged.stackable || (ResourcesInstanceItemDragged.stackable && ReturnCurrentStackableStringValue() >= ResourcesInstanceItemDragged.maxStackable))
                {
                    IsShiftPressed = false;
                }


                if (ResourcesInstanceItemDragged.itemName != this.name)
                {
                    return;
                }
            }
            else if (ItemBeingDragged != null)
            {
                if (ItemBeingDragged.name != this.name)
                {
                    IsShiftPressed = false;
                }

            }

        }






        // While holding: Shift on the same item takes one more unit, the same item with a count
        // merges stacks, and anything else goes to the slot.
        if (ItemBeingDragged)
        {
            if (ItemBeingDragged.name == this.name && IsShiftPressed)
            {
                SetCurrentSlotIndex();
                MyGameObjectInInventory = gameObject;
                MySlot = gameObject.GetComponentInParent<Slot>();

                // The bank case tests inventorySectionPickedUp, while the crafting case tests the
                // slot's own section.
                if (MySlot.inventorySectionPickedUp == InventoryManager.InventorySection.Bank)
                {
                    Item = BankManager.instance.ReturnSerializedItemFromBank(BankManager.instance.ReturnBankItemPositionFromBankSlot(currentItemSiblingPosition).Value);
                }
                else if (MySlot.inventorySection == InventoryManager.InventorySection.Crafting)
                {
                    // Crafting panel siblings list the pocket slots first. With NbOfPocketsSlots
                    // 8, sibling 10 maps to crafting slot 2.
                    int slotInCraftingIndex = currentItemSiblingPosition;

                    if (currentItemSiblingPosition >= UICraftingPlayersInventory.NbOfPocketsSlots)
                    {
                        slotInCraftingIndex = currentItemSiblingPosition - UICraftingPlayersInventory.NbOfPocketsSlots;
                    }

                    int? itemPositionInCrafting = InventoryManager.Instance.ReturnCraftingItemPositionFromCraftingSlot(slotInCraftingIndex, false, Item.inventorySection);
                    if (itemPositionInCrafting.HasValue)
                    {
                        Item = InventoryManager.Instance.ReturnSerializedCraftingItemFromCraftingSlot(itemPositionInCrafting.Value);

                    }
                    else
                    {
                        Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "No Item found in the crafting pannel for the required slot!",  Utils.DebugCode.Informative);
                    }

                }
                else
                {
                    Item = InventoryManager.Instance.ReturnSerializedInventoryItemFromInventorySlot(currentItemSiblingPosition, currentInventorySection);

                }
                // The held icon remembers which section its units came from.
                ItemBeingDragged.GetComponent<DragHandler>().Item.inventorySectionPickedUp = MySlot.inventorySectionPickedUp;
       


                // Rennvoi de la position dans celui figure dans Inventory Manager données et non la position dans les slots.
                if (currentInventorySection == InventoryManager.InventorySection.Crafting)
                {
                    UpdateStackableItemsInSlot(Item.slotIndex, currentInventorySection);

                }
                else
                {
                    UpdateStackableItemsInSlot(currentItemSiblingPosition, currentInventorySection);
                }
                // Plays the pick-up sound for each unit taken.
                UIAudioManager.Instance.ItemFallOnGround(ItemBeingDragged.name, PlayerMovement.Instance.playerTr.position, true, false);



            }
            else if (ItemBeingDragged.name == this.name && ItemBeingDragged.GetComponentInChildren<TextMeshProUGUI>().text != string.Empty)
            {

                MySlot = gameObject.GetComponentInParent<Slot>();



                InventoryManager.ItemResult dataUpdatedResult = null;

                if (!CanPlaceItem())
                {
                    return;
                }
                // Sibling index used as the slot index for bank and inventory updates.
                int indexItemSlized = SetCurrentSlotIndex();



                ResourcesItem resourcesItem = ItemBeingDragged.GetComponentInChildren<DragHandler>().Item.resourcesItem;

                if (currentInventorySection == InventoryManager.InventorySection.Crafting)
                {

                    // Check if we are over pocket or normal crafting zone.
                    int craftingSlot = (currentItemSiblingPosition >= UICraftingPlayersInventory.NbOfPocketsSlots ? (currentItemSiblingPosition - UICraftingPlayersInventory.NbOfPocketsSlots) : currentItemSiblingPosition);
                    // The held label text is parsed as the quantity to add.
                    dataUpdatedResult = InventoryManager.Instance.UpdateInventory(resourcesItem, int.Parse(ItemBeingDragged.GetComponentInChildren<TextMeshProUGUI>().text), craftingSlot, Item.inventorySection);

                }
                else if (currentInventorySection == InventoryManager.InventorySection.Bank)
                {
                    dataUpdatedResult = BankManager.instance.UpdateBankItem(int.Parse(ItemBeingDragged.GetComponentInChildren<TextMeshProUGUI>().text), indexItemSlized);

                }
                else
                {
                    dataUpdatedResult = InventoryManager.Instance.UpdateInventory(resourcesItem, int.Parse(ItemBeingDragged.GetComponentInChildren<TextMeshProUGUI>().text), indexItemSlized, MySlot.inventorySection);


                }





                TextMeshProUGUI countTextOut = gameObject.GetComponentInChildren<TextMeshProUGUI>();
                // The slot label shows the stack value returned by the data update.
                countTextOut.text = dataUpdatedResult.StackableValue.ToString();
                UIAudioManager.Instance.ItemFallOnGround(resourcesItem.itemName, PlayerMovement.Instance.playerTr.position, true, false);


                // If the update reports a positive remainder, that remainder stays on the mouse;
                // otherwise the held icon is destroyed and the held state cleared.
                if (dataUpdatedResult.RemainingCount != null && dataUpdatedResult.RemainingCount > 0)
                {
                    resourcesItem.currentStackable = dataUpdatedResult.RemainingCount.Value;
                    TextMeshProUGUI countText = ItemBeingDragged.GetComponentInChildren<TextMeshProUGUI>();
                    countText.text = dataUpdatedResult.RemainingCount.Value.ToString();
                }
                else
                {

                    DestroyItem();
                    return;
                }

            }
            else
            {
               // Any other case leaves placement to the Slot's UpdateSlot once CanPlaceItem allows
               // it.
               if(CanPlaceItem() == false)
                {
                    return;
                }
                Slot currentAlt = gameObject.transform.parent.gameObject.GetComponent<Slot>();

                // Copies the slot's picked-up section onto the held item before the slot processes
                // the event.
                ItemBeingDragged.GetComponent<DragHandler>().Item.inventorySectionPickedUp = currentAlt.inventorySectionPickedUp;
                currentAlt.UpdateSlot(eventData);

            }


        }

        // Checked again rather than written as an else, so it also runs when the branch above left
        // nothing held.
        if (!ItemBeingDragged)
        {

            MyGameObjectInInventory = gameObject;
            TextMeshProUGUI countText = null;

            MySlot = gameObject.GetComponentInParent<Slot>();

            if (IsShiftPressed)
            {

                // Shift clones this icon into the same parent and copies the name, because
                // Instantiate changes it and names drive resource lookups. The clone's label
                // starts blank and UpdateStackableItemsInSlot fills it.
                GameObject itemInSlot = Instantiate(gameObject, transform.parent);
                itemInSlot.name = name;
                ItemBeingDragged = itemInSlot;
                countText = ItemBeingDragged.GetComponentInChildren<TextMeshProUGUI>();
                countText.text = "";
            }
            else
            {
                // Without Shift, this icon itself becomes the held object.
                ItemBeingDragged = MyGameObjectInInventory;

            }
            ResourcesInstanceItemDragged = ResourceManager.Instance.ReturnItemInstance(ItemBeingDragged.name);
            // Resizes the icon to mouse size and enables its Throw component, which may be
            // inactive, so it can be thrown.
            ItemBeingDragged.GetComponent<RectTransform>().sizeDelta = UIIconSizeTemplate.Instance.iconMouseSize;
            ItemBeingDragged.GetComponentInChildren<Throw>(true).enabled = true;
            SetCurrentSlotIndex();







            // Moves the held icon to the root so it is no longer under the slot.
            ItemBeingDragged.transform.SetParent(transform.root);



            CanvasGroup = ItemBeingDragged.GetComponent<CanvasGroup>();
            // Lets clicks pass through the held icon to whatever lies underneath.
            CanvasGroup.blocksRaycasts = false;
            int? itemPosition = null;

            if (currentInventorySection == InventoryManager.InventorySection.Crafting)
            {
                int slotInCraftingIndex = currentItemSiblingPosition;

                if (currentItemSiblingPosition >= UICraftingPlayersInventory.NbOfPocketsSlots)
                {
                    slotInCraftingIndex = currentItemSiblingPosition - UICraftingPlayersInventory.NbOfPocketsSlots;
                }

                // Converts the slot to its position in the crafting data, using the same pocket
                // offset as above.
                itemPosition = InventoryManager.Instance.ReturnCraftingItemPositionFromCraftingSlot(slotInCraftingIndex, false,
     Item.inventorySection);
         
            }
            else if (currentInventorySection == InventoryManager.InventorySection.Bank)
            {
                itemPosition = BankManager.instance.ReturnBankItemPositionFromBankSlot(currentItemSiblingPosition);
            }
            else
            {
                itemPosition = InventoryManager.Instance.ReturnInventoryItemPositionFromInventorySlot(currentItemSiblingPosition, MySlot.inventorySection);
            }


            if (itemPosition.HasValue)
            {
                // Shift loads the slot's stored item into Item and then moves a single unit to the
                // held clone.
                if (IsShiftPressed)
                {
                    if (currentInventorySection == InventoryManager.InventorySection.Crafting)
                    {
                        Item = InventoryManager.Instance.ReturnSerializedCraftingItemFromCraftingSlot(itemPosition.Value);
                    }
                    else if (currentInventorySection == InventoryManager.InventorySection.Bank)
                    {
                        Item = BankManager.instance.ReturnSerializedItemFromBank(itemPosition.Value);
                    }
                    else
                    {
                        Item = InventoryManager.Instance.SerializeResource(InventoryManager.Instance.ReturnSerializedInventoryItemFromInventorySlot(currentItemSiblingPosition, MySlot.inventorySection));

                    }
                    ItemBeingDragged.GetComponent<DragHandler>().Item.inventorySectionPickedUp = MySlot.inventorySectionPickedUp;
                    UpdateStackableItemsInSlot(Item.slotIndex, currentInventorySection);
                }
                else
                {

                    // A normal pick-up removes the whole stack from the bank or inventory data and
                    // records its full count in segmentation.
                    if (currentInventorySection == InventoryManager.InventorySection.Bank)
                    {
                        Item = BankManager.instance.RemoveItemFromBank(itemPosition.Value);
                        UpdateSegmentationDict(InventoryManager.InventorySection.Bank, Item.resourcesItem.currentStackable, Item.resourcesItem);
                    }
                    else
                    {
                        Item = InventoryManager.Instance.RemoveItemFromInventory(itemPosition.Value, null, (currentInventorySection == InventoryManager.InventorySection.Crafting), null, currentInventorySection == InventoryManager.InventorySection.Quests);
                        UpdateSegmentationDict(Item.inventorySection, Item.resourcesItem.currentStackable, Item.resourcesItem);
                    }
                    ItemBeingDragged.GetComponent<DragHandler>().Item.inventorySectionPickedUp = Item.inventorySectionPickedUp;

                    if (!countText)
                    {
                        countText = ItemBeingDragged.GetComponentInChildren<TextMeshProUGUI>();
                    }
                    // When the held label shows a count, Throw gets a serialized copy of the held
                    // resource.
                    if (countText.text != "")
                    {
                        ItemBeingDragged.GetComponentInChildren<Throw>(true).ResourcesItem = ResourceManager.Instance.ReturnResourcesItemNewSerialized(ItemBeingDragged.GetComponent<DragHandler>().Item.resourcesItem);
                    }
                }

            }



        }
    }

    /// <summary>
    /// Moves the held object out of the way before destruction, then clears it through the setter,
    /// which runs the release path.
    /// </summary>
    public void DestroyItem()
    {

        Utils.MoveBeforeDestroy(ItemBeingDragged);
        ItemBeingDragged = null;
        ResourcesInstanceItemDragged = null;
    }

    /// <summary>
    /// Only Shift clicks in the crafting section can fail. They fail when the slot's count plus the
    /// held count exceeds maxStackable, for example 7 + 4 over a max of 10, or when the slot holds
    /// a different item.
    /// </summary>
    bool CanPlaceItem()
    {

        MySlot = gameObject.GetComponentInParent<Slot>();


        if (MySlot.inventorySection == InventoryManager.InventorySection.Crafting)
        {
            if (IsShiftPressed)
            {


                // The slot index is set as a side effect of this lookup.
                InventoryManager.Item currentItemOnMouse = InventoryManager.Instance.ReturnCraftingItem(SetCurrentSlotIndex());

                if (currentItemOnMouse.resourcesItem.currentStackable + ReturnCurrentStackableStringValue() > currentItemOnMouse.resourcesItem.maxStackable)
                {
                    return false;
                }


                // It is not the same item an overlap is going to occur
                if (currentItemOnMouse.resourcesItem.itemName != ItemBeingDragged.name)
                {
                    return false;
                }

            }
            else
            {

                return true;
            }

        }

        return true;

    }

    /// <summary>
    /// Held count from the held icon's label, or 0 when nothing is held or the label is empty.
    /// </summary>
    int ReturnCurrentStackableStringValue()
    {
        if (ItemBeingDragged && ItemBeingDragged.GetComponentInChildren<TextMeshProUGUI>().text != "")
        {
            return int.Parse(ItemBeingDragged.GetComponentInChildren<TextMeshProUGUI>().text);
        }

        return 0;

    }
    /// <summary>
    /// Finds the ancestor tagged as a slot icon, stores its sibling index in
    /// currentItemSiblingPosition and returns it.
    /// </summary>
    int SetCurrentSlotIndex()
    {
        string paretTag = TagsList.ReturnSelectedTag(TagsList.TagsLists.InventorySlotIcon);

        currentItemSiblingPosition = Utils.FindParentWithTag(gameObject, paretTag).transform.GetSiblingIndex();


        return currentItemSiblingPosition;
    }


    /// <summary>
    /// Moves one unit from the source slot to the held icon. It lowers the source label and data by
    /// one, adds one to segmentation, and raises the held label, which starts at 1 when blank. For
    /// example, source "5" and a blank held label become "4" and "1".
    /// </summary>
    void UpdateStackableItemsInSlot(int? indexItemSlot, InventoryManager.InventorySection inventorySection)
    {


        #region RetrieveGameObjectToUpdate

        // A blank source label means no shown count, so it is left unchanged.
        TextMeshProUGUI countTextOut = MyGameObjectInInventory.GetComponentInChildren<TextMeshProUGUI>();

        if (countTextOut.text != string.Empty)
        {

            countTextOut.text = (int.Parse(countTextOut.text) - 1).ToString();

          


        }


        MySlot = gameObject.GetComponentInParent<Slot>();

        InventoryManager.ItemResult dataResult = null;
        InventoryManager.Item itemBeingDraggedLocal = ItemBeingDragged.GetComponent<DragHandler>().Item;
        ResourcesItem resourcesItem = MyGameObjectInInventory.GetComponentInChildren<DragHandler>().Item.resourcesItem;
        if (inventorySection == InventoryManager.InventorySection.Crafting)
        {
           dataResult = InventoryManager.Instance.UpdateInventory(resourcesItem, -1, indexItemSlot.Value, Item.inventorySection);
        }
        else if (inventorySection == InventoryManager.InventorySection.Bank)
        {
            dataResult = BankManager.instance.UpdateBankItem(-1, indexItemSlot.Value);
        }
        else
        {
            dataResult = InventoryManager.Instance.UpdateInventory(resourcesItem, -1, indexItemSlot.Value, MySlot.inventorySection);
        }
        // Bank units are counted under Bank; other units are counted under Item's section.
        if (inventorySection == InventoryManager.InventorySection.Bank)
        {
            UpdateSegmentationDict(InventoryManager.InventorySection.Bank, 1, itemBeingDraggedLocal.resourcesItem);
        }
        else
        {
            UpdateSegmentationDict(Item.inventorySection, 1, itemBeingDraggedLocal.resourcesItem);
        }
        TextMeshProUGUI countTextIn = ItemBeingDragged.GetComponentInChildren<TextMeshProUGUI>();

        if (countTextIn.text != string.Empty)
        {

            countTextIn.text = (int.Parse(countTextIn.text) + 1).ToString();
        }
        else
        {
            countTextIn.text = 1.ToString();


        }
        // The label was just set, so the held icon's Throw always gets a fresh serialized copy
        // here.
        if (countTextIn.text != "")
        {
            ItemBeingDragged.GetComponentInChildren<Throw>(true).ResourcesItem = ResourceManager.Instance.ReturnResourcesItemNewSerialized(ItemBeingDragged.GetComponent<DragHandler>().Item.resourcesItem);
        }

        // Keeps the held resource's currentStackable equal to its label.
        itemBeingDraggedLocal.resourcesItem.currentStackable = int.Parse(countTextIn.text);
        itemBeingDraggedLocal.inventorySectionPickedUp = MySlot.inventorySectionPickedUp;

        #endregion

        #region UpdateSourceItem

        // Removes the source icon once the data update reports its slot emptied.
        if (dataResult.InventoryCurrentState == InventoryManager.InventoryState.IsRemoved)
        {
            Destroy(MyGameObjectInInventory);
        }

        #endregion



    }

    /// <summary>
    /// Forwards to the inventory manager's segmentation counts for the section.
    /// </summary>
    void UpdateSegmentationDict(InventoryManager.InventorySection section, int nb, ResourcesItem resourceItem)
    {

        InventoryManager.Instance.AddDictOfItemsInSegmentation(section, nb, resourceItem);
    }


    /// <summary>
    /// Every active DragHandler runs this, and each sets the same held icon to the mouse position.
    /// </summary>
    public void Update()
    {
        if (ItemBeingDragged)
        {
            ItemBeingDragged.transform.position = Input.mousePosition;

        }
    }



}
