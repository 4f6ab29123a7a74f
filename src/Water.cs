/*
 * A fountain that swaps a dragged empty potion for a fresh item, keeping the stack size, and shows
 * a message. After a refill, the next bark-hint check returns false and clears the flag.
 */
using TMPro;
using UnityEngine;
using static ResourceManager;
using static ResourcesEnum;

public class Water : MonoBehaviour
{
    [SerializeField]
    private float delayMessage = 0.25f;

    [Tooltip("The specific hint will be played if the player clicks on the fountain without an empty bottle.")]
    [SerializeField]
    private HintManager.HintType noEmptyBottleHintType = HintManager.HintType.FountainNoBottle;

    private bool IsPotionRefilled
    {
        get;
        set;
    }

    public void RefillPotion()
    {
        if (DragHandler.ItemDraggedToSave != null
            && DragHandler.ItemDraggedToSave.resourceItem.IsPotionEmpty(out var itemName))
        {
            IsPotionRefilled = true;

            // The stack size is read before the dragged item is destroyed on the next line.
            var oldStackSize = DragHandler.ItemDraggedToSave.resourceItem.currentStackable;
            DragHandler.ItemBeingDragged.GetComponent<DragHandler>().DestroyItem();

            // The new item comes from the name returned by IsPotionEmpty, with the old stack size
            // copied onto it.
            var newResourcesItem = (ResourcesItem)ResourceManager.Instance.ReturnResourcesItemNewSerialized(itemName);
            newResourcesItem.currentStackable = oldStackSize;
            UIUtils.CreateIconFromLoot(newResourcesItem, oldStackSize);

            // The dragged object's item is pointed at the new resource only if the object still
            // exists.
            if (DragHandler.ItemBeingDragged != null)
            {
                DragHandler.ItemBeingDragged.GetComponent<DragHandler>().Item.resourcesItem = newResourcesItem;
            }

            if (UIMessageManager.Instance)
            {
                UIMessageManager.Instance.SpawnMessage(UIMessageManager.GenericMsg.FountainAddWater, false, delayMessage,
                    false, "", 1);
            }
        }
    }

    public bool CanDisplayBarkMsg(out HintManager.HintType hintMessage, string itemName)
    {
        hintMessage = noEmptyBottleHintType;

        // Right after a refill the hint is suppressed once, and the flag is cleared.
        if (IsPotionRefilled)
        {
            IsPotionRefilled = false;
            return false;
        }

        IsPotionRefilled = false;

        // Otherwise the hint is allowed for any item whose name is not PotionEmpty.
        return itemName != RefinedType.PotionEmpty.ToString();
    }
}
