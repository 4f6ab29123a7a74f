/*
 * Sets the three static crafting mode flags and broadcasts mode changes through two static events
 * whose handlers receive manual, enchant, repair and force-clear flags.
 * UpdateCraftingManualModeEvent reports the current flags without forcing a clear.
 * TriggerCraftingManualRecipeChangeEvent first resets all flags to regular recipe mode, then
 * raises CraftingRecipeListSelected with force-clear set.
 */
using UnityEngine;

public class UICraftingManager : MonoBehaviour
{
    public static UICraftingManager Instance { get; set; }
    public delegate void OnCraftingManualRecipeChange(bool isManual, bool isEnchant, bool isRepair, bool forceClear);
    public static event OnCraftingManualRecipeChange CraftingManualRecipeChange;

    public delegate void OnCraftingRecipeListSelected(bool isManual, bool isEnchant, bool isRepair, bool forceClear);
    public static event OnCraftingRecipeListSelected CraftingRecipeListSelected;

    void OnEnable()
    {
        // The first enabled instance keeps the singleton, and later ones do not replace it.
        if (!Instance)
        {
            Instance = this;
        }
    }

    public void UpdateCraftingManualModeEvent()
    {
        CraftingManualRecipeChange?.Invoke(UIManualCrafting.IsRecipeManual, UIEnchantCrafting.IsRecipeEnchanting, UIRepairCrafting.IsRecipeRepair, false);
    }
    public void TriggerCraftingManualRecipeChangeEvent()
    {
        SetCraftingModeToRecipe();
        CraftingRecipeListSelected?.Invoke(false, false, false, true);
    }

    public void SetCustomCraftingMode(bool isManual, bool isEnchant, bool isRepair)
    {
        UIManualCrafting.IsRecipeManual = isManual;
        UIEnchantCrafting.IsRecipeEnchanting = isEnchant;
        UIRepairCrafting.IsRecipeRepair = isRepair;
    }

    void SetCraftingModeToRecipe()
    {
        UIManualCrafting.IsRecipeManual = false;
        UIEnchantCrafting.IsRecipeEnchanting = false;
        UIRepairCrafting.IsRecipeRepair = false;
    }
}
