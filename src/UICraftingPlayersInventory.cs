/*
 * Mirrors the player's pockets and backpack as draggable icons in the crafting window. It also
 * keeps a hidden copy of each broken item for the repair tab. Start waits for a selected
 * character, then spawns one slot per pocket and backpack slot, pockets first, and records each
 * one in inventoryCraftingClasses. Inventory, bank, manual-slot, character and damage events each
 * start a redraw at the end of the frame. DisplayItems compares InventoryManager's crafting list
 * with the slot records: it clears slots whose item left, refreshes stack counts of kept items and
 * instantiates icons for new ones. Broken items are rebuilt and handed to UICraftingTabManager
 * before CraftingInventoryChanged is raised.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using static InventoryManager;

/// <summary>
/// UIDisableNPCItem is fetched in EnableCraftingInventory and called after every event-driven
/// redraw, so it must sit on the same object.
/// </summary>
[RequireComponent(typeof(UIDisableNPCItem))]
public class UICraftingPlayersInventory : MonoBehaviour
{
    /// <summary>
    /// Cloned under a slot's icon parent for each newly shown item, and under this object's parent
    /// for broken items that have no slot icon.
    /// </summary>
    [Tooltip("The item instance prefab (with drag handler) that is added to the slot prefab instance (the button)")]
    [SerializeField]
    GameObject iconSlotInstance;
    /// <summary>
    /// Spawned once per pocket and backpack slot under this object; only instances with at least
    /// one child become slot records.
    /// </summary>
    [Tooltip("The slot prefab we need to spawn in order to add items")]
    [SerializeField]
    GameObject slotInstance;
    /// <summary>
    /// Searched for below the first child of each spawned slot; the first match becomes the
    /// record's inventorySlot, where icons are parented.
    /// </summary>
    [Tooltip("The parent that wll receive the icon for the inventory. Must have a tag")]
    [SerializeField]
    string inventoryParentTag = "InventoryIconParent";
    /// <summary>
    /// Copied into every spawned Slot when shouldSetInventorySection is true.
    /// </summary>
    public InventorySection inventorySection;
    /// <summary>
    /// When false, each Slot keeps its prefab sections, and the record still reads inventorySection
    /// back from the Slot.
    /// </summary>
    [Header("Set the inventory slot type dynamically")]
    public bool shouldSetInventorySection = true;

    /// <summary>
    /// Replaced by InventoryManager.UpdateCraftingList on every redraw that passes the early
    /// checks.
    /// </summary>
    [Tooltip("All items that can be used to craft - equipped items are not included")]
    [SerializeField]
    private List<Item> allItems = new List<Item>();

    /// <summary>
    /// Rebuilt from UpdateRepairList on each redraw; each entry pairs a broken item with its hidden
    /// icon copy.
    /// </summary>
    [Tooltip("All items that can be repaired - equipped items are included")]
    [SerializeField]
    private List<BrokenItemsReference> allBrokenItems = new List<BrokenItemsReference>();

    /// <summary>
    /// One record per spawned slot, with pockets at indices 0 to pocket count minus one and
    /// backpack records after them; DisplayItems relies on this order to map an item's section and
    /// slotIndex to a record.
    /// </summary>
    [SerializeField]
    public List<InventoryCraftingClass> inventoryCraftingClasses = new List<InventoryCraftingClass>();
    /// <summary>
    /// A reference for UICraftingInventory to generate the UI
    /// </summary>
    [System.Serializable]
    public class InventoryCraftingClass
    {
        /// <summary>
        /// Tagged transform inside the slot that icons are parented to and that ResetSlotContainer
        /// empties.
        /// </summary>
        public Transform inventorySlot;
        public InventorySection inventorySection;
        /// <summary>
        /// Section passed to SpawnSlotInstance for this slot.
        /// </summary>
        public InventorySection inventorySectionPickedUp;
        /// <summary>
        /// Item currently shown here, or null when the slot is empty; matched with == against the
        /// crafting list.
        /// </summary>
        public Item item;
        public GameObject itemGO;
        public GameObject slotGO;
        public UISetSlotIndex uISetSlotIndex;
        /// <summary>
        /// Position within its own section, restarting at 0 for backpack slots.
        /// </summary>
        public int slotIndex;
    }
    /// <summary>
    /// Receives every broken-item icon and is cleared before each rebuild.
    /// </summary>
    [Tooltip("Reference to the Recipe section to be able to spawn the broken item button")]
    [SerializeField]
    UICraftingTabManager uICraftingTabManager;

    /// <summary>
    /// Set by the first instance to wake; later instances leave it unchanged.
    /// </summary>
    public static UICraftingPlayersInventory Instance { get; set; }
    /// <summary>
    /// Overwritten in Start with the character's pocket count; DisplayItems adds it to a backpack
    /// item's slotIndex to find its record.
    /// </summary>
    public static int NbOfPocketsSlots { get; set; } = 4;
    /// <summary>
    /// False while DisplayItems rebuilds and true once it finishes; early returns leave the
    /// previous value.
    /// </summary>
    public bool AreCraftingItemsGenerated;
    public delegate void OnCraftingInventoryChanged();
    /// <summary>
    /// Raised at the end of each completed DisplayItems.
    /// </summary>
    public static event OnCraftingInventoryChanged CraftingInventoryChanged;
    UIDisableNPCItem uIDisableNPCItem;
    void Awake()
    {
       if (Instance == null)
        {
            Instance = this;
        }
    }

    private void OnEnable()
    {
        EnableCraftingInventory();
    }

    /// <summary>
    /// Runs after the first OnEnable; until slots are spawned here, redraws find an empty record
    /// list and return early unless records were set in the inspector.
    /// </summary>
    IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        // Polls every frame until a character is selected, since the slot counts come from its
        // attributes.
        while (PlayerManager.Instance.ReturnCurrentSelectedCharacter() == null)
        {
            yield return null;
        }
        PlayerManager.PlayerAttributes playerAttributes = PlayerManager.Instance.ReturnCurrentSelectedCharacter().attributes;
        NbOfPocketsSlots = playerAttributes.maxPocketSlots;
        // Pockets are spawned before backpack slots so backpack records start at index
        // NbOfPocketsSlots. Example: with 4 pockets, a backpack item at slotIndex 2 maps to record
        // 6.
        SpawnSlotInstance(playerAttributes.maxPocketSlots, InventorySection.Pockets);
        SpawnSlotInstance(playerAttributes.maxBackPackSlot, InventorySection.BackPack);
    }
    public void EnableCraftingInventory()
    {
        // Unsubscribing first keeps repeated calls from adding the handlers twice; removing a
        // handler that was never added does nothing.
        RemoveEvents();
        if (!uIDisableNPCItem)
        {
            uIDisableNPCItem = GetComponent<UIDisableNPCItem>();
        }
        BankManager.InventoryBankChanged += StartDisplayItemBank;
        InventoryManager.InventoryChanged += StartDisplayItem;
        UICraftingManualSlots.CraftingManualChanged += StartDisplayItem;
        UICharacterIconCreation.CharacterSelectionChanged += StartDisplayItem;
        PlayerFormulas.ItemIsDamaged += ItemIsDamaged;
        // Draws the current inventory right away instead of waiting for the next event.
        StartDisplayItem();
    }
    /// <summary>
    /// Set Buttons container information
    /// </summary>
    public void ResetSlotContainer()
    {
        // Destroys every icon under each slot's tagged parent and clears that record's item
        // fields; records whose parent has no children keep their fields. Unity defers Destroy to
        // the end of the frame, so childCount stays steady while the inner loop walks it.
        for (int i = 0; i < inventoryCraftingClasses.Count; i++)
        {
            for (int j = 0; j < inventoryCraftingClasses[i].inventorySlot.transform.childCount; j++)
            {
                inventoryCraftingClasses[i].item = null;
                inventoryCraftingClasses[i].itemGO = null;
                inventoryCraftingClasses[i].uISetSlotIndex = null;
                Destroy(inventoryCraftingClasses[i].inventorySlot.transform.GetChild(j).gameObject);
            }
        }
    }

    void SpawnSlotInstance(int nbOfSlots, InventorySection inventorySectionPickedUp)
    {
        // Creates nbOfSlots slot instances for one section and appends a record for each, with
        // slotIndex running from 0 to nbOfSlots minus one.
        for (int i = 0; i < nbOfSlots; i++)
        {
            GameObject go = Instantiate(slotInstance, transform);
            go.name = slotInstance.name;
            if (go.transform.childCount >= 1)
            {
                // Takes the first tagged transform under the slot's first child as the icon
                // parent.
                Transform inventoryParent = Utils.FindComponentsInChildrenWithTag<Transform>(go.transform.GetChild(0).gameObject, inventoryParentTag)[0].transform;
                Slot slot = inventoryParent.gameObject.GetComponentInChildren<Slot>();
                if (shouldSetInventorySection)
                {
                    // Overrides the prefab's sections so the Slot carries the configured section
                    // and the section it was spawned for.
                    slot.inventorySection = inventorySection;
                    slot.inventorySectionPickedUp = inventorySectionPickedUp;
                }
                inventoryCraftingClasses.Add(new InventoryCraftingClass()
                {
                    inventorySection = slot.inventorySection,
                    inventorySectionPickedUp = inventorySectionPickedUp,
                    inventorySlot = inventoryParent,
                    slotGO = go,
                    slotIndex = i,
                });
            }
        }
    }

    private void OnDisable()
    {
        RemoveEvents();
    }

    void RemoveEvents()
    {
        BankManager.InventoryBankChanged -= StartDisplayItemBank;
        InventoryManager.InventoryChanged -= StartDisplayItem;
        UICraftingManualSlots.CraftingManualChanged -= StartDisplayItem;
        UICharacterIconCreation.CharacterSelectionChanged -= StartDisplayItem;
        PlayerFormulas.ItemIsDamaged -= ItemIsDamaged;
    }

    /// <summary>
    /// Adapter for the bank event; isReset is ignored and a full redraw runs.
    /// </summary>
    void StartDisplayItemBank(bool isReset)
    {
        StartDisplayItem();
    }

    /// <summary>
    /// Redraws only while the crafting panel is shown, and skips the drag-handler step that
    /// StartDisplayItems adds.
    /// </summary>
    void ItemIsDamaged(Item item)
    {
        if (UIMainWindow.instance != null && UIMainWindow.instance.PanelType == UIPanelButtonSwitch.PanelType.Crafting)
        {
            StartCoroutine(DisplayItems());
        }
    }

    void StartDisplayItem()
    {
        StartCoroutine(StartDisplayItems());
    }

    /// <summary>
    /// Calls SetDragHandlderActivation only after DisplayItems finishes, so it sees the icons just
    /// created.
    /// </summary>
    IEnumerator StartDisplayItems()
    {
        yield return StartCoroutine(DisplayItems());
        uIDisableNPCItem.SetDragHandlderActivation();
    }

    IEnumerator DisplayItems()
    {
        // Resumes after rendering, so objects passed to Destroy earlier in the frame are already
        // gone before the comparison.
        yield return new WaitForEndOfFrame();
        if (inventoryCraftingClasses == null || inventoryCraftingClasses.Count < 1)
        {
            yield break;
        }
        if (UIMainWindow.instance.ReturnIfPanelTypeIsActivated(UIPanelButtonSwitch.PanelType.Crafting) == false)
        {
            yield break;
        }
        AreCraftingItemsGenerated = false;
        allItems = InventoryManager.Instance.UpdateCraftingList();

        // Broken items are rebuilt before icons are created so AssignRefToBrokenItems can match
        // each new icon against them.
        UpdateBrokenItemList();

        //Need to reset all items stack since destroyed slots one timg don't update
        if (UIMainWindow.instance.PanelType != UIPanelButtonSwitch.PanelType.Crafting)
        {
            // When the crafting panel is activated but PanelType is something else, every record
            // is cleared so all items are re-instantiated below instead of kept.
            UpdateCraftingItemStack();
        }
        int allItemCount = allItems.Count;
        //we should add +1 since the item is sent back
        //to the inventory and we need to refresh
        if (DragHandler.ItemBeingDragged != null && InventoryManager.Instance.ReturnIfInventoryFull(null, out int _) == false)
        {
            allItemCount++;
        }
        GameObject go = null;
        // Returns only items not yet shown; shown ones get their stack text refreshed, and records
        // whose item vanished are cleared.
        List<InventoryManager.Item> _items = UpdateItemsList(allItems);
        bool hasBeenAdded = false;
        if (_items != null)
        {
            for (int i = 0; i < _items.Count; i++)
            {
                hasBeenAdded = ReturnIfItemAlreadyAdded(_items[i]);
                if (hasBeenAdded == false)
                {
                    Transform iconSlot = null;
                    int index = _items[i].slotIndex;
                    if (_items[i].inventorySection == InventorySection.BackPack)
                    {
                        // Backpack items are offset past the pocket records; pocket items use
                        // slotIndex directly.
                        index += NbOfPocketsSlots;
                    }
                    iconSlot = inventoryCraftingClasses[index].inventorySlot;

                    go = Instantiate(iconSlotInstance, iconSlot);
                    go.name = _items[i].resourcesItem.itemName;
                    go.GetComponentInChildren<UISetImageBackground>(true).SetBackgroundImage(_items[i]);
                    go.GetComponent<UISetImageIcon>().SetImageIcon(go.name);
                    go.GetComponent<DragHandler>().Item = _items[i];
                    go.GetComponent<RectTransform>().sizeDelta = UIIconSizeTemplate.Instance.iconCraftingInventorySlotSize;
                    UISetSlotIndex uISetSlotIndex = go.GetComponentInParent<UISetSlotIndex>();

                    // Copies the slot's picked-up section onto the item so it records where it is
                    // shown.
                    _items[i].inventorySectionPickedUp = iconSlot.gameObject.GetComponentInChildren<Slot>().inventorySectionPickedUp;
                    if (uISetSlotIndex)
                    {
                        uISetSlotIndex.SlotIndex = _items[i].slotIndex;
                    }

                    inventoryCraftingClasses[index].itemGO = go;
                    inventoryCraftingClasses[index].item = _items[i];
                    if (uISetSlotIndex)
                    {
                        inventoryCraftingClasses[index].uISetSlotIndex = uISetSlotIndex;
                    }
                    // Non-stackable items show an empty label.
                    if (_items[i].resourcesItem.stackable)
                    {
                        go.GetComponentInChildren<TextMeshProUGUI>().text = _items[i].resourcesItem.currentStackable.ToString();
                    }
                    else
                    {
                        go.GetComponentInChildren<TextMeshProUGUI>().text = string.Empty;
                    }
                    // If this item is broken, a hidden copy of the icon just built is made for the
                    // repair tab.
                    AssignRefToBrokenItems(go, _items[i]);
                    // Stops once a new item is placed at a position that reaches the record count;
                    // with 10 records, placing an item at i = 9 ends the loop even if more remain.
                    if (i + 1 >= inventoryCraftingClasses.Count)
                    {
                        break;
                    }
                }
            }
        }
        // Broken items without an inventory icon get one built from the prefab, then every broken
        // icon goes to the tab manager.
        InstantiateMissingGO();
        InstantiateRepairItems();
        AreCraftingItemsGenerated = true;
        CraftingInventoryChanged?.Invoke();
    }

    void UpdateCraftingItemStack()
    {
        // Clears every record by passing a copy of the whole list to UpdateCraftingClass.
        UpdateCraftingClass(inventoryCraftingClasses.ToList());
    }

    bool ReturnIfItemAlreadyAdded(Item item)
    {
        // Linear search with == across all records.
        for (int i = 0; i < inventoryCraftingClasses.Count; i++)
        {
            if (inventoryCraftingClasses[i].item == item)
            {
                return true;
            }
        }
        return false;
    }

    List<Item> UpdateItemsList(List<Item> allItems)
    {
        // Uses two passes. The first finds each current item in the records, refreshing its stack
        // text or collecting it as new. The second collects records holding an item no longer in
        // the list. Example: records show A and B and the list holds B and C; B's label is
        // updated, C is returned and A's record is cleared.
        List<Item> itemToAdd = new List<Item>();
        List<InventoryCraftingClass> classToRemove = new List<InventoryCraftingClass>();
        bool found;
        for (int i = 0; i < allItems.Count; i++)
        {
            found = false;
            for (int j = 0; j < inventoryCraftingClasses.Count; j++)
            {
                //if the item in the player inventory is in the loaded in the UICrafting
                //we need to update it's stack count
                if (inventoryCraftingClasses[j].item == allItems[i])
                {
                    //Stack Can not be bellow 1
                    if (allItems[i].resourcesItem.stackable || allItems[i].resourcesItem.currentStackable > 1)
                    {
                        // The label is rewritten when the item is stackable or its stack exceeds
                        // 1.
                        inventoryCraftingClasses[j].itemGO.GetComponentInChildren<TextMeshProUGUI>().text = allItems[i].resourcesItem.currentStackable.ToString();
                    }
                    found = true;
                    break;
                }
            }
            if (found == false)
            {
                itemToAdd.Add(allItems[i]);
            }
        }
        for (int i = 0; i < inventoryCraftingClasses.Count; i++)
        {
            found = false;
            for (int j = 0; j < allItems.Count; j++)
            {
                if (inventoryCraftingClasses[i].item == allItems[j])
                {
                    found = true;
                    break;
                }
            }

            // Empty records are not collected.
            if (found == false && inventoryCraftingClasses[i].item != null)
            {
                classToRemove.Add(inventoryCraftingClasses[i]);
            }
        }
        UpdateCraftingClass(classToRemove);
        return itemToAdd;
    }

    void UpdateCraftingClass(List<InventoryCraftingClass> classesToRemove)
    {
        // For each record to clear, finds it by reference; if it has an icon, ResetCraftItemClass
        // destroys it, otherwise its fields are just nulled.
        for (int i = 0; i < classesToRemove.Count; i++)
        {
            for (int j = 0; j < inventoryCraftingClasses.Count; j++)
            {
                if (inventoryCraftingClasses[j] == classesToRemove[i])
                {
                    if (inventoryCraftingClasses[j].itemGO != null)
                    {
                        ResetCraftItemClass(j);
                    }
                    else
                    {
                        inventoryCraftingClasses[j].item = null;
                        inventoryCraftingClasses[j].itemGO = null;
                        inventoryCraftingClasses[j].uISetSlotIndex = null;
                    }
                }
            }
        }
    }

    void ResetCraftItemClass(int y)
    {
        // An icon whose item is being dragged is kept alive while the crafting panel is shown, so
        // the drag is not cut off; the record is cleared either way.
        if (DragHandler.ItemBeingDragged != null)
        {
            if (DragHandler.ItemBeingDragged.GetComponentInChildren<DragHandler>().Item != inventoryCraftingClasses[y].item || UIMainWindow.instance.PanelType != UIPanelButtonSwitch.PanelType.Crafting)
            {
                Destroy(inventoryCraftingClasses[y].itemGO);
            }
        }
        else
        {
            Destroy(inventoryCraftingClasses[y].itemGO);
        }
        inventoryCraftingClasses[y].item = null;
        inventoryCraftingClasses[y].itemGO = null;
        inventoryCraftingClasses[y].uISetSlotIndex = null;
    }

    void UpdateBrokenItemList()
    {
        // Destroys the old hidden icons and clears the tab manager first, then adds one entry per
        // broken item, each with no icon yet.
        List<Item> _items = new List<Item>();
        _items = InventoryManager.Instance.UpdateRepairList();
        DestroyRefFromBrokenItems();

        for (int i = 0; i < _items.Count; i++)
        {
            allBrokenItems.Add(new BrokenItemsReference() { itemToRepair = _items[i] });
        }
    }

    void AssignRefToBrokenItems(GameObject go, Item item)
    {
        // Each broken entry for this item gets its own clone of the icon, sized for the repair
        // tab, with dragging disabled and hidden; clones sit under the same slot parent.
        for (int i = 0; i < allBrokenItems.Count; i++)
        {
            if (allBrokenItems[i].itemToRepair == item)
            {
                GameObject go1 = Instantiate(go, go.transform.parent);
                go1.GetComponent<RectTransform>().sizeDelta = UIIconSizeTemplate.Instance.iconCraftingBrokenItemSlotSize;
                DragHandler dh = go1.GetComponent<DragHandler>();
                dh.enabled = false;
                dh.Item = item;
                go1.name = go.name;
                go1.SetActive(false);
                allBrokenItems[i].itemRepairInstanceGO = go1;
            }
        }
    }
    /* Instantiate the items that are in the repair list but are not in the inventory */
    void InstantiateMissingGO()
    {
        // Entries still without an icon after the placement loop get a fresh prefab instance under
        // this object's parent, set up like the clones.
        for (int i = 0; i < allBrokenItems.Count; i++)
        {
            if (allBrokenItems[i].itemRepairInstanceGO == null)
            {
                GameObject go1 = Instantiate(iconSlotInstance, transform.parent);
                DragHandler dh = go1.GetComponent<DragHandler>();
                go1.name = allBrokenItems[i].itemToRepair.resourcesItem.itemName;
                go1.GetComponentInChildren<UISetImageBackground>(true).SetBackgroundImage(allBrokenItems[i].itemToRepair);
                go1.GetComponent<UISetImageIcon>().SetImageIcon(go1.name);
                go1.GetComponent<RectTransform>().sizeDelta = UIIconSizeTemplate.Instance.iconCraftingBrokenItemSlotSize;
                dh.enabled = false;
                dh.Item = allBrokenItems[i].itemToRepair;
                go1.SetActive(false);
                allBrokenItems[i].itemRepairInstanceGO = go1;
            }
        }
    }

    void InstantiateRepairItems()
    {
        // Passes every broken entry's icon to the tab manager; after InstantiateMissingGO each
        // entry has one.
        for (int i = 0; i < allBrokenItems.Count; i++)
        {
            uICraftingTabManager.AddRepairItems(allBrokenItems[i].itemRepairInstanceGO);
        }
    }
    void DestroyRefFromBrokenItems()
    {
        // Destroys every hidden icon, empties the list and clears the tab manager's repair items,
        // so both are empty before UpdateBrokenItemList refills them.
        for (int i = 0; i < allBrokenItems.Count; i++)
        {
            if (allBrokenItems[i].itemRepairInstanceGO)
            {
                Destroy(allBrokenItems[i].itemRepairInstanceGO);
            }
        }
        allBrokenItems.Clear();
        uICraftingTabManager.ClearRepairItems();
    }
    /// <summary>
    /// Pairs a broken item with its hidden icon; the icon is null until a redraw assigns one.
    /// </summary>
    [System.Serializable]
    public class BrokenItemsReference
    {
        public InventoryManager.Item itemToRepair;
        public GameObject itemRepairInstanceGO;
    }
}
