/*
 * Keeps the quest section of the selected player's inventory UI sized to what it holds. When the
 * inventory changes it asks the inventory manager for a free quest slot: if none is free it adds
 * one slot object, otherwise it prunes empty slot objects after a short delay. Pruning never goes
 * below the player's maxQuestSlots. When at least one slot object is destroyed, each quest item's
 * slotIndex is rewritten to the sibling index of the slot object that now holds its icon.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIPlayerInventoryQuest : MonoBehaviour
{
    [HideInInspector]
    public List<GameObject> inventorySlots = new();

    [SerializeField]
    private GameObject inventorySlot;

    [SerializeField]
    private Transform inventoryParent;

    private void OnEnable()
    {
        // Unsubscribing before subscribing keeps the handler from being attached twice if OnEnable
        // runs again without a matching OnDisable.
        InventoryManager.InventoryChanged -= InventoryHasChanged;
        InventoryManager.InventoryChanged += InventoryHasChanged;
    }

    private void OnDisable()
    {
        InventoryManager.InventoryChanged -= InventoryHasChanged;
    }

    private void InventoryHasChanged()
    {
        if (PlayerManager.Instance is null)
            return;

        PlayerManager.Player _player = PlayerManager.Instance.ReturnCharacterPlayer();

        if (_player is null)
            return;

        // An empty result means every quest slot is occupied.
        var _freeSlot = InventoryManager.Instance.ReturnFreeSlotInSpecificInventorySection(_player, InventoryManager.InventorySection.Quests);

        if (!_freeSlot.HasValue)
        {
            IncreaseInventorySlots();
        }
        else
        {
            StartCoroutine(ReorderInventorySlots());
        }
    }

    public void IncreaseInventorySlots()
    {
        // The new slot is instantiated under inventoryParent and moved to the end, so it becomes
        // the last slot in the layout order.
        GameObject _inventorySlot = Instantiate(inventorySlot, inventoryParent);
        _inventorySlot.transform.SetAsLastSibling();

        inventorySlots.Add(_inventorySlot);

        _inventorySlot.SetActive(true);
    }

    public IEnumerator ReorderInventorySlots()
    {
        // WaitForSeconds uses scaled time, so this coroutine stays paused while Time.timeScale is
        // 0.
        yield return new WaitForSeconds(0.1f);

        PlayerManager.Player _player = PlayerManager.Instance.ReturnCharacterPlayer();

        if (_player == null)
            yield break;

        Slot[] _slots = GetComponentsInChildren<Slot>();

        // Example: with 8 Slot components and maxQuestSlots of 5, at most 3 empty slot objects are
        // removed.
        DestroyEmptySlot(_slots, _player.attributes.maxQuestSlots, out bool _removedItems);

        // Item indices are remapped only when something was destroyed, because otherwise the slot
        // order is unchanged.
        if (!_removedItems)
            yield break;

        foreach (InventoryManager.Item _item in _player.inventory.Where(x => x.inventorySection == InventoryManager.InventorySection.Quests))
        {
            _item.slotIndex = ReturnItemIndex(_slots, _item.slotIndex);
        }
    }

    private void DestroyEmptySlot(Slot[] slots, int minSlotValue, out bool removedItems)
    {
        removedItems = false;

        // Nothing is removed while the slot count is at or below the minimum, e.g. 5 slots with a
        // minimum of 5.
        if (slots.Length <= minSlotValue)
            return;

        // This is the surplus to trim, counted down as empty slots are found. Occupied slots never
        // count toward it.
        int _slotQuantityToRemove = slots.Length - minSlotValue;
        List<GameObject> _slotToBeRemoved = new();

        foreach (Slot _slot in slots)
        {
            if (_slot.transform.childCount < 1)
            {
                // The object queued for destruction is the ancestor tagged InventorySlotIcon, not
                // the Slot component's own object.
                _slotToBeRemoved.Add(_slot.gameObject.FindParentWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.InventorySlotIcon)));
                _slotQuantityToRemove -= 1;
            }

            // Stops scanning once the surplus is used up, so empty slots beyond that count stay in
            // place.
            if (_slotQuantityToRemove < 1)
                break;
        }

        removedItems = _slotToBeRemoved.Count > 0;

        for (int _index = 0; _index < _slotToBeRemoved.Count; _index++)
        {
            // Detaching first takes the object out of the hierarchy right away, because Destroy
            // only takes effect at the end of the frame.
            _slotToBeRemoved[_index].transform.SetParent(null, false);
            Destroy(_slotToBeRemoved[_index]);
        }

        _slotToBeRemoved.Clear();
    }

    /// <summary>
    /// Finds the occupied slot whose child UISetSlotIndex matches the item's current index and
    /// returns the sibling index of that slot's InventorySlotIcon ancestor.
    /// </summary>
    private int ReturnItemIndex(Slot[] slots, int itemIndexPosition)
    {
        foreach (Slot _slot in slots)
        {
            if (_slot.transform.childCount > 0)
            {
                UISetSlotIndex _slotIndex = _slot.transform.transform.GetComponentInChildren<UISetSlotIndex>();

                if (_slotIndex && _slotIndex.SlotIndex == itemIndexPosition)
                {
                    GameObject _slotToUpdate = _slot.gameObject.FindParentWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.InventorySlotIcon));

                    return _slotToUpdate.transform.GetSiblingIndex();
                }
            }
        }
        // Returns -1 when no occupied slot carries the given index.
        return -1;
    }
}
