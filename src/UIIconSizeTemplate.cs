/*
 * Holds shared width and height pairs for item icons on the mouse, in the inventory and equipped
 * slots, and in the crafting views. Scripts read them through a static instance, which the first
 * enabled copy claims.
 */
using UnityEngine;

public class UIIconSizeTemplate : MonoBehaviour
{
    public static UIIconSizeTemplate Instance;

    void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    [Tooltip("Size of the icon on the mouse")]
    public Vector2 iconMouseSize = new Vector2(60, 60);

    [Tooltip("Size of the icon in the inventory")]
    public Vector2 iconInventorySize = new Vector2(60, 60);

    /// <summary>
    /// The quest item size is 40 by 40, smaller than the 60 by 60 regular inventory size.
    /// </summary>
    [Tooltip("Size of the icon in the inventory")]
    public Vector2 iconInventoryQuestSize = new Vector2(40, 40);

    [Tooltip("Size of the icon in the equipped section of the inventory")]
    public Vector2 iconInventoryEquippedItemSize = new Vector2(70, 70);

    [Tooltip("Size of the icon in the crafting slots")]
    public Vector2 iconCraftingManualRecipeSlotSize = new Vector2(60, 60);

    [Tooltip("Size of the icon in the crafting inventory")]
    public Vector2 iconCraftingInventorySlotSize = new Vector2(50, 50);

    /// <summary>
    /// Broken items in the crafting inventory use 45 by 45, just under the 50 by 50 used for
    /// regular crafting inventory slots.
    /// </summary>
    [Tooltip("Size of the icon in the broken section of the crafting inventory")]
    public Vector2 iconCraftingBrokenItemSlotSize = new Vector2(45, 45);
}
