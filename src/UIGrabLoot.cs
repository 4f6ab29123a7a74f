/*
 * Makes this UI object the item under drag. It copies the resource item, fills the stack label and
 * throw data, and sets its icon. It then registers itself in DragHandler's static drag state with
 * a new inventory Item holding the copy. Any object already being dragged is first passed to
 * Utils.MoveBeforeDestroy.
 */
using Dravivan.Player;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIGrabLoot : MonoBehaviour 
{
    #region CLASS PROPERTIES METHODS
    private GameObject MyselfGO { get; set; }
    #endregion

    void OnEnable()
    {
        // SetLootIcon relies on this, so the object must have been enabled once before it is
        // called.
        if (!MyselfGO) MyselfGO = gameObject;
    }

    /// <summary>
    /// Instantiate loot from the inventory and send the resource instance to the throw script
    /// </summary>
    /// <param name="resourceItem"></param>
    /// <param name="stackCount"></param>
    public void SetLootIcon(ResourcesItem resourceItem, int stackCount)
    {
        //############## MAKE NEW COPY OF RESOURCE ITEM ##############
        ResourcesItem newResourceItem = ResourceManager.Instance.ReturnResourcesItemNewSerialized(resourceItem);

        //############## SET CANVAS GROUP ##############
        MyselfGO.GetComponent<CanvasGroup>().blocksRaycasts = false;

        // Only stackable items show a count and get their Throw component set up; other items show
        // an empty label.
        if(newResourceItem.stackable)
        {
            MyselfGO.GetComponentInChildren<TextMeshProUGUI>().text = stackCount.ToString();

            Throw currentItemToThrow = MyselfGO.GetComponentInChildren<Throw>(true);
            if(!currentItemToThrow.isActiveAndEnabled)
                currentItemToThrow.enabled = true;

            currentItemToThrow.ResourcesItem = newResourceItem;
            // Set after the copy is assigned, so the copy, not the caller's item, carries the
            // stack count.
            currentItemToThrow.ResourcesItem.currentStackable = stackCount;
        }

        else MyselfGO.GetComponentInChildren<TextMeshProUGUI>().text = string.Empty;

        MyselfGO.GetComponent<UISetImageIcon>().SetImageIcon(MyselfGO.name);

        //############## Make item follow mouse cursor position ##############
        DragHandler.ResourcesInstanceItemDragged = newResourceItem;
        // Only one item is dragged at a time; the previous one goes to Utils.MoveBeforeDestroy
        // before this object takes its place.
        if (DragHandler.ItemBeingDragged != null)
            Utils.MoveBeforeDestroy(DragHandler.ItemBeingDragged);

        DragHandler.ItemBeingDragged = MyselfGO;
        DragHandler.CanvasGroup = MyselfGO.GetComponent<CanvasGroup>();

        //Set item info to retrieve during the drop
        DragHandler itemDragged = DragHandler.ItemBeingDragged.GetComponent<DragHandler>();
        itemDragged.Item = new InventoryManager.Item();
        itemDragged.Item.resourcesItem = newResourceItem;
        itemDragged.Item.inventorySection = InventoryManager.InventorySection.None;

        itemDragged.Item.resourcesItem.currentStackable = stackCount;
        if (newResourceItem.stackable)
            itemDragged.Item.resourcesItem.currentStackable = stackCount;
    }
}
