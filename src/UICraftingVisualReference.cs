/*
 * Stores the colors and sprites used by the crafting UI, set in the Inspector and read by other
 * scripts through the static instance.
 */
using UnityEngine;

public class UICraftingVisualReference : MonoBehaviour
{
    public static UICraftingVisualReference instance;

    [Header("Text Color for Ingredients Stackable Values")]
    public Color32 notEnoughIngredientColor;

    public Color32 enoughIngredientColor;

    [Header("Sprites for Regular Crafting")]
    public Sprite fireCampCrafting;
    public Sprite minFireCampCrafting;
    public Sprite ForgeCrafting;
    public Sprite onTheRoadCrafting;
    public Sprite manualCrafting;
    public Sprite defaultUnknownIngredient;
    public Sprite TailoringCrafting;
    public Sprite EnchantingCrafting;
    public Sprite EnchantingRune;
    public Sprite WorkbenchCrafting;
    public Sprite JewellerCrafting;
    public Sprite AlchemistCrafting;

    [Header("Sprites for Enchantment Tab")] 
    public Sprite EnchantingRuneSlot;
    public Sprite EnchantingItemSlot;
    public Sprite noReqSlot;

    #region Set-up
    private void OnEnable()
    {
        // The first enabled object is kept as the instance; objects enabled later do not replace
        // it, and nothing in this file clears the field.
        if (instance == null)
            instance = this;
    }
    #endregion
}
