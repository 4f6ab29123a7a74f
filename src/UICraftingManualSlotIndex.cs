/*
 * Holds a per-object integer index, set in the Inspector.
 */
using UnityEngine;

public class UICraftingManualSlotIndex : MonoBehaviour
{
    [Tooltip("This is the slot index for the ingredient slot in the crafting section. ")]
    public int slotIndex;
}
