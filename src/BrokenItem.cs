/*
 * Models an object that is repaired by dragging given inventory items onto it, where each
 * BrokenItemProperty is one required ingredient with its own broken and repaired parts. On start
 * it syncs the per-ingredient used flags with LockedItemManager, registering an all-false list the
 * first time or loading the stored list. Animate takes the item being dragged and matches it to
 * the first unused ingredient whose stack is large enough. It marks that ingredient used, passes
 * the count to the inventory and refreshes the parts. Once every ingredient is used, it marks the
 * object repaired, registers that, plays the sound, unblocks navigation, and at the end of the
 * frame disables the collider and shows the message.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class BrokenItem : GameplayTrigger
{
    #region - Broken Variables -
    [Tooltip("Is the item broken? If so we need to fill the broken item properties."), Header("Broken Variables")]
    public bool isBroken;

    [SerializeField, Tooltip("When the item is fixed, we display a feedback msg")]
    private UIMessageManager.RepairItemMsg repairMsg;

    [Header("Navigation Scripts"), SerializeField, Tooltip("Will enable the navigation elements if any when added. (Ladder for example)")]
    private NavigationGameplay[] myNavigations;
    [Tooltip("When placing the item, we play the sound of the item we use to repair (1 sound for now)")]
    [SerializeField]
    private AudioSource audioSource;

    #region - Broken Item Properties Class -
    [System.Serializable]
    public class BrokenItemProperty
    {
        [ConditionalHide(nameof(isKeyItem), true)]
        public ResourcesEnum.KeyType brokenItemKey;
        public bool isRawItem;

        [ConditionalHide(nameof(isRawItem), true)]
        public ResourcesEnum.RawType brokenItemRaw;
        public bool isRefinedItem;    

        [ConditionalHide(nameof(isRefinedItem), true)]
        public ResourcesEnum.RefinedType brokenItemRefined;

        [Tooltip("The specific hint will be played if the broken part is not fixed.")]
        public HintManager.HintType hintType;

        public bool isItemUsedForRepair;

        /// <summary>
        /// Units of the item needed for this ingredient. The dragged stack must hold at least this
        /// many, and the same count is passed on to the inventory.
        /// </summary>
        [Header("Item to use to repair the broken item"), Tooltip("Select one between the three in order to validate the gameplay")]
        public int nbOfItems = 1;
        public List<GameObject> brokenParts = new List<GameObject>();
        public List<GameObject> repairedParts = new List<GameObject>();

        public bool isKeyItem = true;

    }

    [SerializeField] private List<BrokenItemProperty> brokenItemProperties = new List<BrokenItemProperty>();
    #endregion


    private BoxCollider boxCollider;

    #endregion
    public override void GameplayTriggerAfterStart()
    {

        base.GameplayTriggerAfterStart();

        audioSource = GetComponentInChildren<AudioSource>(true);

        LockedItemManager.Instance.ReturnLockedItemStatusWithMultipleIngredients(_Id, out List<bool> repairItemsList, out bool isItemReg, out bool isRepaired);

        // The first registration stores an all-false list, and SetRepairItemList(null) also clears
        // every property's used flag.
        if (!isItemReg)
            LockedItemManager.Instance.RegisterLockedItemToManagerWithMultipleIngredients(_Id, isBroken, SetRepairItemList(null));
        else
        {
            // Stored flags are applied only when the serialized isBroken is true.
            if (isBroken)
            {
                SetRepairItemList(repairItemsList);
                isBroken = isRepaired;
            }
        }

        UpdateMesh();

        boxCollider = GetComponent<BoxCollider>();

        // A repaired object no longer takes interactions, because its collider is off.
        if (!isBroken)
            boxCollider.enabled = false;

        // The navigation elements are flagged broken for as long as the object is.
        SetNavigation(isBroken);

    }

    private void UpdateMesh()
    {
        for (int i = 0; i < brokenItemProperties.Count; i++)
        {
            SetPartsVisible(i);
        }

    }
    /// <summary>
    /// While broken, broken parts show until their ingredient is used and repaired parts show after
    /// it. Once the whole object is fixed, every broken part hides and every repaired part shows.
    /// Example: broken with isItemUsedForRepair true gives brokenParts inactive and repairedParts
    /// active.
    /// </summary>
    private void SetPartsVisible(int index)
    {
        if (brokenItemProperties[index].brokenParts != null)
        {
            for (int i = 0; i < brokenItemProperties[index].brokenParts.Count; i++)
            {

                brokenItemProperties[index].brokenParts[i].SetActive(isBroken ? !brokenItemProperties[index].isItemUsedForRepair : false);

            }
        }
        if (brokenItemProperties[index].repairedParts != null)
        {
            for (int i = 0; i < brokenItemProperties[index].repairedParts.Count; i++)
            {
                brokenItemProperties[index].repairedParts[i].SetActive(isBroken ? brokenItemProperties[index].isItemUsedForRepair : true);
            }
        }

    }
    /// <summary>
    /// Returns hints in list order, only for ingredients not yet used, so the list is empty once
    /// all are used.
    /// </summary>
    public List<HintManager.HintType> ReturnAllAvailableHint()
    {
        List<HintManager.HintType> listOfHint = new List<HintManager.HintType>();

        for (int i = 0; i < brokenItemProperties.Count; i++)
        {
            if (!brokenItemProperties[i].isItemUsedForRepair)
            {
                listOfHint.Add(brokenItemProperties[i].hintType);
            }
        }
return listOfHint;
    }
    /// <summary>
    /// Null gives all false. Otherwise the values are copied into the properties and a new list, so
    /// newRepairList needs at least as many entries as there are properties, or the indexing
    /// throws.
    /// </summary>
    private List<bool> SetRepairItemList(List<bool> newRepairList)
    {

        List<bool> repairList = new List<bool>();

        for (int i = 0; i < brokenItemProperties.Count; i++)
        {
            brokenItemProperties[i].isItemUsedForRepair = newRepairList != null ? newRepairList[i] : false;

            repairList.Add(newRepairList != null ? newRepairList[i] : false);
        }
        return repairList;
    }
  
    /// <summary>
    /// On reload the parts are redrawn from the current isBroken and the navigation is set to not
    /// broken.
    /// </summary>
    public override void EnableGameplayOnReload()
    {
        UpdateMesh();
        SetNavigation(false);
       
    }

    private void SetNavigation(bool isNavBroken)
    {
        for (int i = 0; i < myNavigations.Length; i++)
        {
            myNavigations[i].isBroken = isNavBroken;
        }
        
    }

    public override IEnumerator Animate()
    {

        CanAddBrokenItem();

        yield return null;

    }

    /// <summary>
    /// Acts only while something is being dragged and the object is still broken.
    /// </summary>
    private bool CanAddBrokenItem()
    {
        if (DragHandler.ItemBeingDragged != null)
        {
            if (isBroken)
            {
                InventoryManager.Item itemFromGroundRaw = DragHandler.ItemBeingDragged.GetComponent<DragHandler>().Item;

                if (!ReturnIfCanUpdateRepairItems(itemFromGroundRaw, out int nbOfItems))
                    return false;

                ItemIsAdded(itemFromGroundRaw, nbOfItems);
            }
        }
        return false;

    }

    /// <summary>
    /// The first ingredient in order that matches the name, is unused and is covered by the stack
    /// wins, and it is marked used here. Example: ingredients [Wood×2 used, Wood×3 unused] with a
    /// dragged Wood stack of 3 picks the second one and gives 3, while a stack of 2 gives false
    /// with nbOfItems 0.
    /// </summary>
    private bool ReturnIfCanUpdateRepairItems(InventoryManager.Item item, out int nbOfItems)
    {
        nbOfItems = 0;
        for (int i = 0; i < brokenItemProperties.Count; i++)
        {
            string itemNameToCompare = ReturnItemName(brokenItemProperties[i]);

            bool isNameValid = !string.IsNullOrEmpty(itemNameToCompare);

            if (isNameValid)
            {
                bool isItemValid = item.resourcesItem.itemName == itemNameToCompare;

                if (isItemValid)
                {
                    if (!brokenItemProperties[i].isItemUsedForRepair)
                    {
                        bool isItemNbContInNbOfItems = item.resourcesItem.currentStackable >= brokenItemProperties[i].nbOfItems;

                        if (isItemNbContInNbOfItems)
                        {
                            nbOfItems = brokenItemProperties[i].nbOfItems;
                            brokenItemProperties[i].isItemUsedForRepair = true;

                            LockedItemManager.Instance.UpdateLockedItemStatusWithMultipleIngredients(_Id, i);

                            return true;
                        }

                    }
                }
            }
        }

        return false;
    }

    private string ReturnItemName(BrokenItemProperty itemProperty)
    {
        // Names are tested in the order raw, refined, key. A property whose three types are all
        // None returns empty and can never be repaired.
        if (itemProperty.brokenItemRaw != ResourcesEnum.RawType.None)
            return itemProperty.brokenItemRaw.ToString();

        if (itemProperty.brokenItemRefined != ResourcesEnum.RefinedType.None)
            return itemProperty.brokenItemRefined.ToString();

        if (itemProperty.brokenItemKey != ResourcesEnum.KeyType.None)
            return itemProperty.brokenItemKey.ToString();

        return string.Empty;
    }
    
    /// <summary>
    /// True when every ingredient is used, so an empty property list counts as repaired, since 0
    /// equals 0.
    /// </summary>
    private bool IsItemRepaired()
    {
        List<BrokenItemProperty> repairedProperties = brokenItemProperties.FindAll(x => x.isItemUsedForRepair).ToList();

        return repairedProperties.Count == brokenItemProperties.Count;
    }

    private void ItemIsAdded(InventoryManager.Item item, int nbOfItems)
    {
        InventoryManager.Instance.UpdateStackableItemFromMouse(item, nbOfItems);

        UpdateMesh();

        if (!IsItemRepaired())
            return;

        // Runs only once all ingredients are in. Earlier ingredients change only the parts.
        isBroken = false;

        // Registered through the single-ingredient call, with isBroken now false.
        LockedItemManager.Instance.RegisterLockedItemToManager(_Id, isBroken, false, false);

        audioSource.Play();
        SetNavigation(false);
        UpdateBehaviour();

        StartCoroutine(WaitAFrame());
    }

    /// <summary>
    /// The collider and the message wait until the end of the frame.
    /// </summary>
    private IEnumerator WaitAFrame()
    {


        yield return new WaitForEndOfFrame();

        boxCollider.enabled = false;

        PlayUIMessage();

    }
    private void PlayUIMessage()
    {
        // The enum value's name is used as the message text.
        UIMessageManager.Instance.SpawnMessage(repairMsg.ToString());
    }

}
