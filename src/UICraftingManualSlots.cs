/*
 * Runs the manual crafting grid. Each slot's child gets a click trigger that routes to
 * OnMouseClick with the slot index. That method places the item being dragged, merges equal
 * stacks, swaps different items, picks an item back up, or on right click returns it to the
 * inventory. Three dictionaries keyed by slot index hold the shared state: placeholder objects,
 * the icons in the slots and the icons' click events. Every placement and removal also updates
 * InventoryManager's ingredient segmentations and raises the two static events. Start rebuilds
 * icons for items already recorded in itemsInManualSlots by replaying OnMouseClick with isOverride
 * set.
 */
using Dravivan.Player;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class UICraftingManualSlots : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to be enabled; later instances leave it unchanged.
    /// </summary>
    public static UICraftingManualSlots Instance;

    /// <summary>
    /// Slot index to the icon GameObject currently sitting in that slot; its Count decides whether
    /// any ingredient is present.
    /// </summary>
    Dictionary<int, GameObject> dictOfResources = new Dictionary<int, GameObject>();
    /// <summary>
    /// Slot index to the tagged placeholder object, hidden while the slot holds an icon.
    /// </summary>
    Dictionary<int, GameObject> slots = new Dictionary<int, GameObject>();
    /// <summary>
    /// Slot index to the click event on the icon placed in that slot, kept so its listeners can be
    /// removed when the icon leaves.
    /// </summary>
    Dictionary<int, EventTrigger.TriggerEvent> triggerEvents = new Dictionary<int, EventTrigger.TriggerEvent>();


    /// <summary>
    /// Raised after every change to the slots, right after CraftingIngredientChanged.
    /// </summary>
    public static event OnCraftingManualChanged CraftingManualChanged;
    public delegate void OnCraftingManualChanged();

    /// <summary>
    /// Receives true when at least one slot holds an icon.
    /// </summary>
    public static event OnCraftingIngredientChanged CraftingIngredientChanged;
    public delegate void OnCraftingIngredientChanged(bool hasIngredients);
    /// <summary>
    /// The icon being placed by the current OnMouseClick call: either the dragged icon or the one
    /// rebuilt in Start.
    /// </summary>
    private GameObject GoToAttached { get; set; }

    [SerializeField]
    public Dictionary<int, InventoryManager.Item> itemsInManualSlots { get; set; }

    /// <summary>
    /// Scratch list that ClearManualRecipe fills and empties while returning items.
    /// </summary>
    private List<Container> MyContainer { get; set; } = new List<Container>();

    /// <summary>
    /// One pending return: how many of a resource go back, and to which inventory section.
    /// </summary>
    public class Container
    {
        public InventoryManager.InventorySection inventorySection;
        public int ingredientCnt;
        public ResourcesItem resourceInvItem;
    }

    private void OnEnable()
    {
        // The dictionary is only created together with the singleton, so a second instance keeps a
        // null itemsInManualSlots.
        if (Instance == null)
        {
            Instance = this;
            this.itemsInManualSlots = new Dictionary<int, InventoryManager.Item>();
        }
    }

    private void Awake()
    {
        // Placeholders are keyed by the order of the search result, so index 0 is the first tagged
        // slot found.
        Transform[] childTransforms = Utils.FindComponentsInChildrenWithTag<Transform>(gameObject, TagsList.ReturnSelectedTag(TagsList.TagsLists.IngredientSlot), true);

        slots.Clear();

        foreach (Transform child in childTransforms)
        {
            // Keys run 0..n-1 because the Count is read before each Add.
            slots.Add(slots.Count,child.gameObject);
        }
    }

    /// <summary>
    /// Either the player has no Ingredients in the crafting manual slots or the player has less ingredients if he previously click on undo
    /// </summary>
    void Start()
    {
        // These triggers sit on the slot children themselves and are not stored in triggerEvents;
        // clicks on an empty slot reach OnMouseClick through them.
        for (int i = 0; i < transform.childCount; i++)
        {
            int temp = i;
            AddEvent(transform.GetChild(temp).gameObject, temp);
        }

        // With isOverride set, OnMouseClick uses OverrideGOOnLoad instead of the dragged icon,
        // skips the slot-count limit and does not rewrite itemsInManualSlots.
        isOverride = true;
        
        if (itemsInManualSlots.Count > 0)
        {
            foreach (var item in itemsInManualSlots)
            {
                // Creates an icon for a stored item under its slot, copying name, icon image, item
                // data, slot index and stack text.
                GameObject item1 = Instantiate(Resources.Load("InventorySlotIconFromGround"), slots[item.Key].transform) as GameObject;
                item1.name = item.Value.resourcesItem.itemName;
                item1.GetComponent<UISetImageIcon>().SetImageIcon(item1.name);
                item1.GetComponent<DragHandler>().Item = item.Value;
                item1.GetComponentInChildren<Throw>(true).enabled = true;
                item1.GetComponentInChildren<UICraftingManualSlotIndex>(true).slotIndex = item.Key;

                if (item.Value.resourcesItem.stackable)
                {
                    item1.GetComponentInChildren<TextMeshProUGUI>().text = item1.GetComponent<DragHandler>().Item.resourcesItem.currentStackable.ToString();
                }
                else
                {
                    item1.GetComponentInChildren<TextMeshProUGUI>().text = string.Empty;
                }

                // Must be set before OnMouseClick, which reads it as the icon to attach.
                OverrideGOOnLoad = item1;

                OnMouseClick(item.Key);
            }
        }
        // Both are reset so that later clicks go back to using the dragged icon.
        OverrideGOOnLoad = null;
        isOverride = false;
    }


    /// <summary>
    /// Returns null for a slot that holds nothing.
    /// </summary>
    public InventoryManager.Item ReturnItemFromCraftingSlotIndex(int slotIndex)
    {
        if (!itemsInManualSlots.ContainsKey(slotIndex))
        {
            return null;
        }

        return itemsInManualSlots[slotIndex];
    }

    /// <summary>
    /// Clears the grid. While a resource is in progress, only slots below the available slot count
    /// are cleared, and the others keep their icons and events.
    /// </summary>
    public void ClearManualRecipe(bool returnItems)
    {
        bool isResourceInProgress = ResourceInProgress.IsResourceInProgress;
        // Example: with 3 available slots and a craft in progress, slots 0 to 2 are cleared and
        // shown, and slots 3 and higher are hidden but keep their contents.
        int currListCount = PlayerManager.Instance.ReturnAvailableSlotsForCrafting();

        //Remove the clicked events
        Dictionary<int, EventTrigger.TriggerEvent> tempDico = new Dictionary<int, EventTrigger.TriggerEvent>(triggerEvents);

        // Iterates over a copy because triggerEvents is modified inside the loop.
        foreach (var item in tempDico)
        {
            if (isResourceInProgress)
            {
                if (item.Key < currListCount)
                {
                    item.Value.RemoveAllListeners();
                    triggerEvents.Remove(item.Key);
                }
            }
            else
            {
                item.Value.RemoveAllListeners();
                triggerEvents.Remove(item.Key);
            }
        }

        //In this case, return the items to the inventory
        if (returnItems)
        {
            // Collects every enabled segmentation entry and sends its quantity back to the section
            // it came from.
            MyContainer.Clear();

            foreach (var icsList in InventoryManager.Instance.IngredientCraftingSegmentations)
            {
                for (int i = 0; i < icsList.Value.Count; i++)
                {
                    // Same slot filter as above: while a craft is in progress, only entries of
                    // slots below the available count are returned.
                    if (icsList.Value[i].isEnabled && (!isResourceInProgress || icsList.Value[i].manualCraftingSlot < currListCount))
                    {
                        MyContainer.Add(new Container
                        {
                            ingredientCnt = icsList.Value[i].quantity,
                            inventorySection = icsList.Value[i].inventorySection,
                            resourceInvItem = icsList.Value[i].resourceItem
                        });
                    }
                }

                // Runs once per segmentation list, and the list is emptied afterwards, so no entry
                // is returned twice.
                for (int j = 0; j < MyContainer.Count; j++)
                {
                    ReturnItemToInventory(MyContainer[j].resourceInvItem, MyContainer[j].inventorySection, MyContainer[j].ingredientCnt);
                }
                MyContainer.Clear();
            }
        }

        //We destroy regardless
        Dictionary<int, GameObject> tempDico2 = new Dictionary<int, GameObject>(dictOfResources);

        // Icons are destroyed whether or not they were returned, and removed from both slot
        // dictionaries.
        foreach (var item in tempDico2)
        {
            if (isResourceInProgress)
            {
                if (item.Key < currListCount)
                {
                    Destroy(item.Value);
                    dictOfResources.Remove(item.Key);
                    itemsInManualSlots.Remove(item.Key);
                }
            }
            else
            {
                Destroy(item.Value);
                dictOfResources.Remove(item.Key);
                itemsInManualSlots.Remove(item.Key);
            }
        }

        // Receives the icons that remain after clearing, which are non-empty only while a craft is
        // in progress.
        InventoryManager.Instance.ClearIngredientCraftingSegmentations(this.dictOfResources);

        // Placeholders of cleared slots are shown again. While a craft is in progress, slots
        // beyond the available count are hidden.
        foreach (var item in slots)
        {
            if (isResourceInProgress)
            {
                if (item.Key < currListCount)
                {
                    item.Value.SetActive(true);
                }
                else
                {
                    item.Value.SetActive(false);
                }
            }
            else
            {
                item.Value.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Only slots below the current available count count. Example: available 2 with items in slots
    /// 0, 1 and 3 returns the items of slots 0 and 1.
    /// </summary>
    public List<InventoryManager.Item> ReturnListOfItemsForManualRecipe()
    {
        List<InventoryManager.Item> listOfItems = new List<InventoryManager.Item>();

        int currListCount = PlayerManager.Instance.ReturnAvailableSlotsForCrafting();

        foreach (var item in itemsInManualSlots)
        {
            if (item.Key < currListCount)
            {
                listOfItems.Add(item.Value);
            }
        }
        return listOfItems;
    }

    /// <summary>
    /// Splits the usable slots into runes and the item to enchant. If several non-rune items are
    /// present, the last one enumerated is the one output.
    /// </summary>
    public List<InventoryManager.Item> ReturnListOfRunesForEnchantingRecipe(out InventoryManager.Item itemToEnchant)
    {
        List<InventoryManager.Item> listOfRunes = new List<InventoryManager.Item>();

        int currListCount = PlayerManager.Instance.ReturnAvailableSlotsForCrafting();
        itemToEnchant = null;

        foreach (var item in itemsInManualSlots)
        {
            if (item.Key < currListCount)
            {
                if (item.Value.resourcesItem.resourceClass == ResourcesEnum.Class.EnchantedRune)
                {
                    listOfRunes.Add(item.Value);
                }
                else
                {
                    itemToEnchant = item.Value;
                }
            }
        }

        return listOfRunes;
    }

    /// <summary>
    /// Bank returns work only in a village with a free bank slot; otherwise the items go to the
    /// BackPack. Example: a Bank entry of 5 while outside a village goes to the BackPack via
    /// UpdateInventory.
    /// </summary>
    private void ReturnItemToInventory(ResourcesItem resourceItem, InventoryManager.InventorySection section, int nb)
    {
        bool isAllowed = true;
        if (section == InventoryManager.InventorySection.Bank)
        {
            if (!PlayerManager.Instance.ReturnIfPlayerIsInVillage())
            {
                isAllowed = false;
            }
            else
            {
                if (BankManager.instance.ReturnIfAvailableSlots())
                {
                    BankManager.instance.AddItemToBank(resourceItem, nb);
                }
                else
                {
                    isAllowed = false;
                }
            }
        }

        // Skipped only when the bank already accepted the items; every other section goes to
        // UpdateInventory unchanged.
        if (!(section == InventoryManager.InventorySection.Bank && isAllowed))
        {
            if (!isAllowed)
            {
                section = InventoryManager.InventorySection.BackPack;
            }
            InventoryManager.Instance.UpdateInventory(resourceItem, nb, section);
        }

    }

    /// <summary>
    /// Records which mouse button went down most recently; OnMouseClick and ResetDragHandlerSetup
    /// read it to choose between picking up and returning.
    /// </summary>
    void Update()
    {
        if (Input.GetMouseButtonDown(1))
        {
            isRightClick = true;
        }
        else if (Input.GetMouseButtonDown(0))
        {
            isRightClick = false;
        }
    }
    private bool isRightClick { get; set; }

    /// <summary>
    /// There are 3 main cases
    /// </summary>
    /// <param name="id"></param>
    void OnMouseClick(int id)
    {
        // Right click on a filled slot returns its item to the inventory. The flag stays true
        // during ResetDragHandler so that ResetDragHandlerSetup takes the return path, and it is
        // cleared afterwards.
        if (isRightClick)
        {
            if (dictOfResources.ContainsKey(id))
            {
                UIAudioManager.Instance.ItemFallOnGround(dictOfResources[id].name, PlayerMovement.Instance.playerTr.position, true, false);
                ResetDragHandler(id);
            }
            isRightClick = false;
            return;
        }

        // Placing or picking up works only in manual recipe mode and while no resource is being
        // crafted.
        if (!UIManualCrafting.IsRecipeManual)
        {
            return;
        }

        if (ResourceInProgress.IsResourceInProgress)
        {
            return;
        }

        // Either an icon is on the cursor or Start is replaying a stored item; otherwise the click
        // picks the slot's item up.
        if (DragHandler.ItemBeingDragged != null || isOverride)
        {
            //We check how many current slots we can have, if the player is a Master Crafter a new slot might have been added
            int newSlotCount, maxSlotsCount;
            PlayerManager.Instance.ReturnAvailableSlotFromCraftingMenu(out newSlotCount, out maxSlotsCount);


            // Slots past the available count reject drops. Example: newSlotCount 3 accepts ids 0
            // to 2 and plays the forbidden sound for id 3.
            if (id > newSlotCount - 1 && !isOverride)
            {
                UIAudioManager.Instance.PlayForbiddenItem();
                return;
            }

            if (DragHandler.ItemBeingDragged != null && !isOverride)
            {
                GoToAttached = DragHandler.ItemBeingDragged;
            }
            else
            {
                GoToAttached = OverrideGOOnLoad;
            }


            //If the slot is empty, the player is free to drop the item in
            if (!dictOfResources.ContainsKey(id))
            {
                // Empty slot: the icon is recorded, gets its own click event and is parented into
                // the slot.
                dictOfResources.Add(id, GoToAttached);

                // While replaying, the item is already in itemsInManualSlots.
                if (!isOverride)
                {
                    UpdateItemInManualSlotsDict(GoToAttached, id);
                }

                AddEvent(id, GoToAttached);
                AttachDragHandler(id, GoToAttached);
            }
            //In that case, we need to check if the item in the slot is the same as the item being dragged
            else
            {
                // Matches the slot's item name against the dragged GameObject's name, which Start
                // and the inventory icons set to the item name.
                if (itemsInManualSlots[id].resourcesItem.itemName == DragHandler.ItemBeingDragged.name)
                {
                    //If the objects are in a non stackable category, we just do the operations with max stackable
                    int totalItemQty = DragHandler.ItemBeingDragged.GetComponent<DragHandler>().Item.resourcesItem.currentStackable + itemsInManualSlots[id].resourcesItem.currentStackable;

                    // Set only when the whole dragged stack fits, so the dragged icon can be
                    // removed.
                    bool isDestroy = false;

                    // Example: max 20, slot 15 and dragged 4 gives 19, all in the slot. Slot 15
                    // and dragged 10 gives 25, so the slot is capped at 20 and 5 stay on the
                    // cursor.
                    if (totalItemQty <= itemsInManualSlots[id].resourcesItem.maxStackable)
                    {
                        itemsInManualSlots[id].resourcesItem.currentStackable = totalItemQty;
                        dictOfResources[id].GetComponentInChildren<TextMeshProUGUI>().text = totalItemQty.ToString();
                        dictOfResources[id].GetComponent<DragHandler>().Item.resourcesItem.currentStackable = totalItemQty;
                        isDestroy = true;
                    }
                    else
                    {
                        int maxStackableQuantity = itemsInManualSlots[id].resourcesItem.maxStackable;
                        // What remains here is the amount left on the dragged icon.
                        totalItemQty -= maxStackableQuantity;

                        //We can't equip that amount, so lets update the Current Stackable to its proper value (minus the currently equipped stackable)
                        itemsInManualSlots[id].resourcesItem.currentStackable = maxStackableQuantity;
                        dictOfResources[id].GetComponentInChildren<TextMeshProUGUI>().text = maxStackableQuantity.ToString();
                        dictOfResources[id].GetComponent<DragHandler>().Item.resourcesItem.currentStackable = maxStackableQuantity;

                        //Updates the Drag handler
                        UIUtils.UpdateDragHandlerItem(DragHandler.ItemBeingDragged.GetComponent<DragHandler>().Item.resourcesItem, totalItemQty);
                        Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Recipe,
                            "We are not using the default Item from the Drag Handlder, please make sure the amount is corrctly udpated:");
                    }

                    // Records the added amount in the segmentation of this slot.
                    InventoryManager.Instance.SetIngredientCraftingSegmentations(true, DragHandler.ItemBeingDragged.name, id, false);

                    if (isDestroy)
                    {
                        Utils.MoveBeforeDestroy(DragHandler.ItemBeingDragged);
                        DragHandler.ItemBeingDragged = null;
                    }

                    RefreshIngredientList();

                }
                //Here we replace the existing Item in the the slot
                else
                {
                    // Different item: the dragged icon goes into the slot and the old icon becomes
                    // the dragged one. dictOfResources[id] must still hold the old icon here,
                    // because ResetDragHandlerSetup works on it.
                    SwitchDragHandlerItem(id);
                    dictOfResources[id] = GoToAttached;

                    // Only after the switch does the slot point at the new icon.
                    UpdateItemInManualSlotsDict(dictOfResources[id], id);
                    RefreshIngredientList();
                    // ResetDragHandlerSetup removed the slot's event, so a new one is created for
                    // the new icon.
                    AddEvent(id, GoToAttached);
                }
            }
        }
        else
        {
            // Empty-handed left click on a filled slot lifts its icon onto the cursor.
            if (dictOfResources.ContainsKey(id))
            {
                ResetDragHandler(id);
            }
        }
    }
    /// <summary>
    /// True only while Start replays stored items.
    /// </summary>
    private bool isOverride { get; set; }
    private GameObject OverrideGOOnLoad { get; set; }

    private void UpdateItemInManualSlotsDict(GameObject itemIsSlot, int id)
    {
        // Stores the icon's item data. The index component is rewritten because an icon can be
        // dragged from one slot to another.
        this.itemsInManualSlots[id] = itemIsSlot.GetComponent<DragHandler>().Item;

        // Need to update the id, since the item can also be dragged inside the slots
        itemIsSlot.GetComponentInChildren<UICraftingManualSlotIndex>(true).slotIndex = id;
    }

    private void AddEvent(int id, GameObject go)
    {
        // Prevents a second click trigger for the same slot; ResetDragHandlerSetup removes the
        // entry when the icon leaves.
        if (!triggerEvents.ContainsKey(id))
        {
            triggerEvents.Add(id, AddEvent(go, id));
        }
    }

    /// <summary>
    /// Order matters: the new icon is attached first, then the old icon in dictOfResources is
    /// turned into the dragged one.
    /// </summary>
    private void SwitchDragHandlerItem(int slotLocation)
    {
        AttachDragHandlerSetup(slotLocation, true, DragHandler.ItemBeingDragged);
        ResetDragHandlerSetup(slotLocation);
    }

    /// <summary>
    /// Removes the slot's icon (to the cursor or back to the inventory), shows the placeholder
    /// again and clears both slot entries.
    /// </summary>
    void ResetDragHandler(int slotLocation)
    {
        ResetDragHandlerSetup(slotLocation);

        slots[slotLocation].SetActive(true);

        itemsInManualSlots.Remove(slotLocation);
        dictOfResources.Remove(slotLocation);

        RefreshIngredientList();
    }

    /// <summary>
    /// The same id indexes slots and transform.GetChild, so the tagged placeholders must be in the
    /// same order as the direct children.
    /// </summary>
    void AttachDragHandler(int slotLocation, GameObject attachedGO)
    {
        if (DebugPrintManager.Instance.enableCraftingDebug)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Informative, "AttachDragHandler: " + " a: " + slotLocation + " attachedGO" + attachedGO);
        }

        AttachDragHandlerSetup(slotLocation, false, attachedGO);

        // Hides the placeholder while the icon occupies the slot.
        slots[slotLocation].SetActive(false);

        RefreshIngredientList();
    }

    void AttachDragHandlerSetup(int slotLocation, bool isSwitch, GameObject attachedGO)
    {
        if (DebugPrintManager.Instance.enableCraftingDebug)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Informative,
                "AttachDragHandlerSetup: " + " a: " + slotLocation + " isSwitch" + isSwitch + " attachedGO" + attachedGO);
        }

        // isSwitch tells InventoryManager whether an existing item is being replaced.
        InventoryManager.Instance.SetIngredientCraftingSegmentations(true, attachedGO.name, slotLocation, isSwitch);

        attachedGO.transform.SetParent(transform.GetChild(slotLocation));
        // As the first sibling the icon is drawn behind the slot's other children.
        attachedGO.transform.SetAsFirstSibling();

        attachedGO.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        attachedGO.GetComponent<RectTransform>().sizeDelta = UIIconSizeTemplate.Instance.iconCraftingManualRecipeSlotSize;
        // The icon must receive raycasts so its own click trigger fires.
        attachedGO.GetComponent<CanvasGroup>().blocksRaycasts = true;
        // Dragging and throwing stay off while the icon sits in a slot; a click on it lifts it
        // instead.
        attachedGO.GetComponent<DragHandler>().enabled = false;
        attachedGO.GetComponent<UIToolTip>().isManualCrafting = true;
        attachedGO.GetComponent<Throw>().enabled = false;

        // Placing ends the drag. During a replay the dragged icon belongs to the player and is
        // left alone.
        if (DragHandler.ItemBeingDragged != null && !isOverride)
        {
            DragHandler.ItemBeingDragged = null;
        }
    }

    /// <summary>
    /// Requires an icon and a tracked event for the slot. Otherwise the dictionary lookups throw.
    /// </summary>
    void ResetDragHandlerSetup(int slotLocation)
    {
        triggerEvents[slotLocation].RemoveAllListeners();
        triggerEvents.Remove(slotLocation);

        // Removes the click trigger from the icon so it no longer reports clicks for this slot.
        Destroy(dictOfResources[slotLocation].GetComponent<EventTrigger>());

        bool isDestroy = false;
        // Left click puts the icon back on the cursor; right click returns its item and destroys
        // it.
        if (!isRightClick)
        {

            dictOfResources[slotLocation].GetComponent<DragHandler>().enabled = true;
            dictOfResources[slotLocation].GetComponent<Throw>().enabled = true;
            DragHandler.ResourcesInstanceItemDragged = dictOfResources[slotLocation].GetComponent<DragHandler>().Item.resourcesItem;
            DragHandler.ItemBeingDragged = dictOfResources[slotLocation];
            // Reparented to the root so it can follow the mouse outside the grid.
            dictOfResources[slotLocation].transform.SetParent(transform.root);
            // The cursor icon must let raycasts through so the slot under it receives the drop
            // click.
            dictOfResources[slotLocation].GetComponent<CanvasGroup>().blocksRaycasts = false;
            dictOfResources[slotLocation].GetComponent<RectTransform>().sizeDelta = UIIconSizeTemplate.Instance.iconMouseSize;
            dictOfResources[slotLocation].GetComponent<UIToolTip>().isManualCrafting = false;
        }
        else
        {
            ReturnItem(dictOfResources[slotLocation].GetComponent<DragHandler>().Item, slotLocation);
            // Destroy is deferred until the end of the frame, so the line below can still read the
            // icon's name and stack.
            Destroy(dictOfResources[slotLocation]);
            isDestroy = true;
        }

        // isDestroy tells InventoryManager whether the item went back to the inventory or is still
        // being dragged.
        InventoryManager.Instance.RemoveIngredientCraftingSegmentations(isDestroy, dictOfResources[slotLocation].name, dictOfResources[slotLocation].GetComponent<DragHandler>().Item.resourcesItem.currentStackable, slotLocation);

    }

    /// <summary>
    /// Returns the quantities of the enabled segmentation entries recorded for this item name and
    /// slot, with a fall sound for each.
    /// </summary>
    void ReturnItem(InventoryManager.Item item, int slotId)
    {

        foreach (var sic in InventoryManager.Instance.IngredientCraftingSegmentations)
        {
            if (sic.Key != item.resourcesItem.itemName)
            {
                continue;
            }

            for (int i = 0; i < sic.Value.Count; i++)
            {
                if (sic.Value[i].manualCraftingSlot == slotId)
                {
                    if (sic.Value[i].isEnabled)
                    {
                        ReturnItemToInventory(item.resourcesItem, sic.Value[i].inventorySection, sic.Value[i].quantity);
                        UIAudioManager.Instance.ItemFallOnGround(item.resourcesItem.itemName, PlayerMovement.Instance.playerTr.position, true, false);

                    }
                }
            }
        }
    }

    /// <summary>
    /// True as soon as one slot holds an icon.
    /// </summary>
    public bool HasEnoughIngredients()
    {
        if (dictOfResources.Count > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// True only for exactly one ingredient that can be uncrafted. The item is output whenever
    /// there is exactly one ingredient, even if it can't be uncrafted.
    /// </summary>
    public bool ReturnIfOnlyOneIngredient(out InventoryManager.Item item)
    {
        bool isUnCraftable = false;
        if (dictOfResources.Count == 1)
        {
            KeyValuePair<int,GameObject> firstitem = dictOfResources.First();
            item = dictOfResources[firstitem.Key].GetComponent<DragHandler>().Item;
            isUnCraftable = item.resourcesItem.canUncraft;
        }
        else
        {
            item = null;
        }
        return (dictOfResources.Count == 1 && isUnCraftable);
    }

    /// <summary>
    /// Same pattern as above, but the test is that the single item carries a rune prefix other than
    /// None.
    /// </summary>
    public bool ReturnIfOnlyOneIngredientAndDisenchant(out InventoryManager.Item item)
    {
        bool isDisenchanteable = false;
        if (dictOfResources.Count == 1)
        {
            KeyValuePair<int, GameObject> firstitem = dictOfResources.First();
            item = dictOfResources[firstitem.Key].GetComponent<DragHandler>().Item;
            isDisenchanteable = item.resourcesItem.prefixItemName != EnchantingTables.RunePrefixQuality.None;
        }
        else
        {
            item = null;
        }
        return (dictOfResources.Count == 1 && isDisenchanteable);
    }

    /// <summary>
    /// Listeners get the ingredient state before the general change notice.
    /// </summary>
    private void RefreshIngredientList()
    {
        HasIngredients();
        CraftingManualChanged?.Invoke();

    }

    private void HasIngredients()
    {
        if (DebugPrintManager.Instance.enableCraftingDebug)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.CustomEditorTool, "HasIngredients (if TRUE invoke CraftingIngredientChanged) - dictOfResources.Count " + dictOfResources.Count);
        }

        if (this.dictOfResources.Count > 0)
        {
            CraftingIngredientChanged?.Invoke(true);
        }
        else
        {
            CraftingIngredientChanged?.Invoke(false);
        }
    }

    /// <summary>
    /// Adds an EventTrigger with a PointerClick entry whose listener calls OnMouseClick with
    /// eventID. The returned TriggerEvent lets the caller remove the listener later.
    /// </summary>
    private EventTrigger.TriggerEvent AddEvent(GameObject goEvent, int eventID)
    {
        GameObject go = goEvent;
        go.AddComponent<EventTrigger>();

        EventTrigger trigger = go.GetComponent<EventTrigger>();
        EventTrigger.TriggerEvent triggerEvent = new EventTrigger.TriggerEvent();
        EventTrigger.Entry entry = new EventTrigger.Entry
        {
            callback = triggerEvent,
            eventID = EventTriggerType.PointerClick
        };

        trigger.triggers.Add(entry);

        // The lambda captures eventID, so each trigger reports the slot it was created for.
        triggerEvent.AddListener((BaseEventData idChild) =>
        {
            this.OnMouseClick(eventID);
        });

        return triggerEvent;
    }
}
