/*
 * Shows its highlight image while a dragged item belongs to myEquippedSection and hides it on
 * release, driven by DragHandler's release event. After each event, it fires the starting or
 * stopping UnityEvent depending on whether the highlight ended up enabled.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// ----------------------------------------------------->
/// 
/// This script manages the highlight of the inventory slots depending or judging of what we are holding
/// 
/// <summary/>
/// ----------------------------------------------------->
/// </summary/>
public class UIInventoryItemHighlight : MonoBehaviour
{
    [SerializeField]
    private InventoryManager.InventorySection myEquippedSection = default;

    [SerializeField]
    private Image myHighlight = default;

    public UnityEvent myStartingEvent = default;
    public UnityEvent myStoppingEvent = default;

    private void OnEnable()
    {
        DragHandler.ItemIsReleased += ItemIsReleased;
    }
    private void OnDisable()
    {
        DragHandler.ItemIsReleased -= ItemIsReleased;
    }

    private void ItemIsReleased(bool isReleased)
    {
        // A false value means an item is still being held, so the dragged item's section is
        // compared.
        if (!isReleased)
        {
            UpdateHighlightDisplay();
        }
        else
        {
            myHighlight.enabled = false;
        }
        StartFadeEffect();
    }

    private void UpdateHighlightDisplay()
    {
        // Reads DragHandler.ItemDraggedToSave, so it depends on that item being set when the event
        // is raised.
        myHighlight.enabled = myEquippedSection == InventoryManager.Instance.ReturnItemInventorySection(DragHandler.ItemDraggedToSave.resourceItem);
    }


    private void StartFadeEffect()
    {
        // The stopping event fires on every release and for every slot whose section does not
        // match.
        if (myHighlight.enabled)
        {
            myStartingEvent?.Invoke();
        }
        else
        {
            myStoppingEvent?.Invoke();
        }
    }
}
