/*
 * When the selected character is not in the team, disables dragging of items inside this object
 * and enables slot audio only on inventory slots that hold an item.
 */
using I2.Loc;
using UnityEngine;

/// <summary>
/// Disable the drag and drop movement for the NPC
/// </summary>
public class UIDisableNPCItem : MonoBehaviour
{
    public void SetDragHandlderActivation()
    {
        var currentSelectedCharacter = PlayerManager.Instance.ReturnCurrentSelectedCharacter();
        // With no selection, or a team member selected, nothing changes, so handlers disabled
        // earlier stay disabled.
        if (currentSelectedCharacter != null && !currentSelectedCharacter.attributes.isInTeam)
        {
            var draghandlers = GetComponentsInChildren<DragHandler>();
            foreach (var dragHandler in draghandlers)
            {
                dragHandler.enabled = false;
            }

            var invSlots = Utils.FindComponentsInChildrenWithTag<Transform>(gameObject,
                TagsList.ReturnSelectedTag(TagsList.TagsLists.InventoryIconParent), false);

            foreach (var invSlot in invSlots)
            {
                // A slot counts as filled when it has any child transform; empty slots have their
                // audio component turned off.
                if (invSlot.childCount > 0)
                {
                    invSlot.GetComponent<UIButtonPlayAudio>().enabled = true;
                }
                else
                {
                    invSlot.GetComponent<UIButtonPlayAudio>().enabled = false;
                }
            }
        }
    }
}
