/*
 * Whenever its children change, sizes the first child's RectTransform to the icon size that
 * UIIconSizeTemplate defines for the chosen slot type.
 */
using UnityEngine;

public class UISetSlotSize : MonoBehaviour
{
    [SerializeField]
    private SlotSizeOption slotSizeOption;

    public enum SlotSizeOption
    {
        EquippedSlotIcon,
        InventoriesSlotIcon,
        QuestSlotIcon
    }

    /// <summary>
    /// NOTES: Depends on parent UI Scale
    /// </summary>
    private void OnTransformChildrenChanged()
    {
        // Removing the last child also fires this callback, and then there is nothing to resize.
        if (transform.childCount > 0)
        {
            // Only the first child is resized, and it is expected to have a RectTransform.
            RectTransform _rectTransform = transform.GetChild(0).GetComponent<RectTransform>();

            switch (slotSizeOption)
            {
                case SlotSizeOption.EquippedSlotIcon:
                    _rectTransform.sizeDelta = UIIconSizeTemplate.Instance.iconInventoryEquippedItemSize;
                    break;
                case SlotSizeOption.InventoriesSlotIcon:
                    _rectTransform.sizeDelta = UIIconSizeTemplate.Instance.iconInventorySize;
                    break;
                case SlotSizeOption.QuestSlotIcon:
                    _rectTransform.sizeDelta = UIIconSizeTemplate.Instance.iconInventoryQuestSize;
                    break;
            }
        }
    }
}
