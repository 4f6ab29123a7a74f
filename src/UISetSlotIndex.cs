/*
 * Each slot remembers its index. UpdateInventorySlotIndex moves every item at currentSlotIndex, in
 * both the selected player's inventory and the station inventory, to this slot's index.
 */
using UnityEngine;

public class UISetSlotIndex : MonoBehaviour
{
    public int SlotIndex { get => slotIndex; set => slotIndex = value; }

    [SerializeField]
    private int slotIndex;

    public void UpdateInventorySlotIndex(int currentSlotIndex)
    {
        for (int _index = 0; _index < PlayerManager.Instance.charactersInfo[PlayerManager.CurrentSelectedPlayer].inventory.Count; _index++)
        {
            // Every matching item is updated, not just the first; for example, with
            // currentSlotIndex 3 and SlotIndex 7, all items at 3 become 7.
            if (currentSlotIndex == PlayerManager.Instance.charactersInfo[PlayerManager.CurrentSelectedPlayer].inventory[_index].slotIndex)
            {
                PlayerManager.Instance.charactersInfo[PlayerManager.CurrentSelectedPlayer].inventory[_index].slotIndex = SlotIndex;
            }
        }

        for (int _index = 0; _index < StationManager.instance.stationInventory.Count; _index++)
        {
            if (currentSlotIndex == StationManager.instance.stationInventory[_index].slotIndex)
            {
                StationManager.instance.stationInventory[_index].slotIndex = SlotIndex;
            }
        }
    }
}
