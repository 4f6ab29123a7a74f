/*
 * Keeps one hand slot of the in-game character display, chosen by inventorySection, in step with
 * events raised by InventoryManager. It listens for nightmare-level, quest-removal and
 * naked-challenge events while enabled and stops when disabled. Each handler returns early when no
 * InventoryManager instance exists. Otherwise it asks the manager what the player holds in that
 * section and tells uICharacterInGameUpdate to redraw, reset or clear the matching hand.
 */
using UnityEngine;
using static InventoryManager;

public class UICharacterInGameRemoveItem : MonoBehaviour
{

    [SerializeField] InventorySection inventorySection;
    [SerializeField] UICharacterInGameUpdate uICharacterInGameUpdate;

    /// <summary>
    /// Each handler is removed before it is added, so enabling the component again leaves only one
    /// subscription per event. Removing with a new delegate works because C# delegates are equal
    /// when their target and method match.
    /// </summary>
    private void OnEnable()
    {
        InventoryManager.NightmareLevelEntered -= new OnNightmareLevelEnter(NightmareLevelEntered);
        InventoryManager.NightmareLevelEntered += new OnNightmareLevelEnter(NightmareLevelEntered);
        InventoryManager.QuestHasRemovedItemFromInventory -= new OnQuestRemoveInventoryItem(QuestRemovedItem);
        InventoryManager.QuestHasRemovedItemFromInventory += new OnQuestRemoveInventoryItem(QuestRemovedItem);
        InventoryManager.NakedChallengeUpdate -= NakedChallengeUpdated;
        InventoryManager.NakedChallengeUpdate += NakedChallengeUpdated;
    }

    /// <summary>
    /// When the challenge starts, the hand display is reset first and then the drag-handler item is
    /// dropped at the given transform's position. When it ends, the hand is rebuilt from the
    /// inventory.
    /// </summary>
    private void NakedChallengeUpdated(bool isNakedChallengeStarting, Transform dropppedItemsPosition) 
    {
        if (InventoryManager.Instance == null)
            return;

        if (isNakedChallengeStarting)
        {
            uICharacterInGameUpdate.ResetHand(inventorySection);
            InventoryManager.Instance.DropItemFromDragHandler(dropppedItemsPosition.position);
        }
        else
            RefreshPlayerHands();
    }

    public void RefreshPlayerHands()
    {
        // The result of this call is not used. The slot's contents are read again below, cached on
        // uICharacterInGameUpdate, and then drawn.
        InventoryManager.Instance.ReturnItemFromHandPosition(uICharacterInGameUpdate.UICharacterInGame.MyPlayer, inventorySection);
        // Only the two hand sections redraw the display. Any other section leaves it unchanged.
        switch (inventorySection)
        {
            case InventorySection.RightHand:
                uICharacterInGameUpdate.RightHandItem = InventoryManager.Instance.ReturnItemInInventorySection(uICharacterInGameUpdate.UICharacterInGame.MyPlayer, InventorySection.RightHand);
                uICharacterInGameUpdate.UpdateRightHandItem(uICharacterInGameUpdate.RightHandItem);
                break;

            case InventorySection.LeftHand:
                uICharacterInGameUpdate.LeftHandItem = InventoryManager.Instance.ReturnItemInInventorySection(uICharacterInGameUpdate.UICharacterInGame.MyPlayer, InventorySection.LeftHand);
                uICharacterInGameUpdate.UpdateLeftHandItem(uICharacterInGameUpdate.LeftHandItem);
                break;
        }
    }

    /// <summary>
    /// Removes the same three handlers that OnEnable adds, so a disabled component gets no
    /// inventory events.
    /// </summary>
    private void OnDisable()
    {
        InventoryManager.NightmareLevelEntered -= new OnNightmareLevelEnter(NightmareLevelEntered);
        InventoryManager.QuestHasRemovedItemFromInventory -= new OnQuestRemoveInventoryItem(QuestRemovedItem);
        InventoryManager.NakedChallengeUpdate -= NakedChallengeUpdated;
    }

    private void NightmareLevelEntered()
    {
        if (InventoryManager.Instance == null)
        {
            return;
        }

        // Only whether this is null matters here. A held item is redrawn from the cached
        // RightHandItem or LeftHandItem, not from this returned value.
        var itemResource = InventoryManager.Instance.ReturnItemFromHandPosition(uICharacterInGameUpdate.UICharacterInGame.MyPlayer, inventorySection);
        switch (inventorySection)
        {
            case InventorySection.RightHand:
                if (itemResource == null)
                {
                    // An empty hand is cleared with no item and an empty label.
                    uICharacterInGameUpdate.UpdateRightHandItem(false, null, string.Empty);
                }
                else
                {
                    uICharacterInGameUpdate.UpdateRightHandItem(uICharacterInGameUpdate.RightHandItem);
                }
                break;

            case InventorySection.LeftHand:
                if (itemResource == null)
                {
                    uICharacterInGameUpdate.UpdateLeftHandItem(false, null, string.Empty);
                }
                else
                {
                    uICharacterInGameUpdate.UpdateLeftHandItem(uICharacterInGameUpdate.LeftHandItem);
                }
                break;
        }
    }

    private void QuestRemovedItem()
    {
        if (InventoryManager.Instance == null)
        {
            return;
        }

        var itemResource = InventoryManager.Instance.ReturnItemFromHandPosition(uICharacterInGameUpdate.UICharacterInGame.MyPlayer, inventorySection);
        // The hand is only reset when it is empty; if an item is still held, the display is left
        // as it is.
        if (itemResource == null)
        {
            uICharacterInGameUpdate.ResetHand(inventorySection);
        }
    }
}
