/*
 * Keeps the craft button's label and the shared manual crafting state in step with the recipe and
 * ingredients currently shown. Three events (manual ingredient change, recipe displayed, resource
 * crafting completed) all lead to UpdateText. UpdateText first resets the state to None, then
 * picks the label and state from the selected station and the contents of the manual slots.
 * Subscriptions are made in Awake and removed in OnDestroy, so a disabled but living instance
 * still reacts to these events.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;

public class UICraftingButtonSwitchText : MonoBehaviour
{
    [SerializeField] private Button buttonCraft;
    private TextMeshProUGUI TextMeshProUGUI { get; set; }
    private UICraftingManualSlots UICraftingManualSlots { get; set; }


    private void Awake()
    {
        // The true argument finds the label even when its child object is inactive.
        TextMeshProUGUI = buttonCraft.GetComponentInChildren<TextMeshProUGUI>(true);

        // The scene is expected to hold an UICraftingManualSlots instance when Awake runs, since
        // the next line subscribes to it without a null check.
        UICraftingManualSlots = FindObjectOfType<UICraftingManualSlots>();
        // These handlers are removed in OnDestroy.
        UICraftingManualSlots.CraftingIngredientChanged += CraftingIngredientChanged;
        UICraftingSlots.RecipeDisplayed += RecipeDisplayed;

        ResourceInProgress.ResourceCraftingIsCompleted += UpdateText;
    }

    private void OnDestroy()
    {
        UICraftingManualSlots.CraftingIngredientChanged -= CraftingIngredientChanged;
        UICraftingSlots.RecipeDisplayed -= RecipeDisplayed;

        ResourceInProgress.ResourceCraftingIsCompleted -= UpdateText;
    }

    /// <summary>
    /// The recipe details are ignored; UpdateText reads everything it needs from shared static
    /// state.
    /// </summary>
    private void RecipeDisplayed(Dictionary<string, int> craftingInfo, string recipeName, InventoryManager.Item item)
    {
        UpdateText(string.Empty);
    }

    /// <summary>
    /// hasIngredients is not used, so any ingredient change leads to a full recompute.
    /// </summary>
    private void CraftingIngredientChanged(bool hasIngredients)
    {
        UpdateText(string.Empty);
    }

    /// <summary>
    /// craftedItemName is never read, so the completion event and the two handlers above give the
    /// same result. Outcomes: a repair station gives Repair. A manual recipe with one ingredient at
    /// an enchanting station gives Disenchanting or Enchanting; with one ingredient elsewhere it
    /// gives Uncrafting. With several ingredients it gives Enchanting or BlindCraft.
    /// </summary>
    private void UpdateText(string craftedItemName)
    {
        // The state is reset first, so a recipe that is neither manual nor repair ends with state
        // None and the plain crafting label.
        UIManualCrafting.ManualCraftingState = UIManualCrafting.ManualCraftingEnumState.None;

        bool isRepair = UICraftingCategory.CraftingToolRequirement == ResourcesEnum.CraftingToolRequirement.Repair;

        // This sets the default label before branching; the manual branches below overwrite it.
        TextMeshProUGUI.text = isRepair ? I2.Loc.LocalizationManager.GetTranslation(UICraftingTextTemplate.instance.repairText, true) : 
            I2.Loc.LocalizationManager.GetTranslation(UICraftingTextTemplate.instance.craftingText, true);

        if (isRepair)
        {
            UIManualCrafting.ManualCraftingState = UIManualCrafting.ManualCraftingEnumState.Repair;
            return;
        }

        if (UIManualCrafting.IsRecipeManual)
        {
            // This branch handles a single ingredient in the manual slots, e.g. one item placed at
            // a blacksmith, which leads to Uncrafting.
            if (UICraftingManualSlots.ReturnIfOnlyOneIngredient(out InventoryManager.Item item))
            {
                if (UICraftingCategory.CraftingToolRequirement == ResourcesEnum.CraftingToolRequirement.Enchanting)
                {
                    if (UICraftingManualSlots.ReturnIfOnlyOneIngredientAndDisenchant(out InventoryManager.Item recipeItem))
                    {
                        TextMeshProUGUI.text = I2.Loc.LocalizationManager.GetTranslation(UICraftingTextTemplate.instance.disenchantText, true);
                        UIManualCrafting.ManualCraftingState = UIManualCrafting.ManualCraftingEnumState.Disenchanting;
                    }
                    else
                    {
                        TextMeshProUGUI.text = I2.Loc.LocalizationManager.GetTranslation(UICraftingTextTemplate.instance.enchantText, true);
                        UIManualCrafting.ManualCraftingState = UIManualCrafting.ManualCraftingEnumState.Enchanting;
                    }
                }
                else
                {
                    TextMeshProUGUI.text = I2.Loc.LocalizationManager.GetTranslation(UICraftingTextTemplate.instance.uncraftingText, true);
                    UIManualCrafting.ManualCraftingState = UIManualCrafting.ManualCraftingEnumState.Uncrafting;
                }

                // The return keeps the several-ingredient code below from overwriting the label
                // and state just chosen.
                return;
            }

            if (UICraftingCategory.CraftingToolRequirement == ResourcesEnum.CraftingToolRequirement.Enchanting)
            {
                TextMeshProUGUI.text = I2.Loc.LocalizationManager.GetTranslation(UICraftingTextTemplate.instance.enchantText, true);
            }
            else
            {
                TextMeshProUGUI.text = I2.Loc.LocalizationManager.GetTranslation(UICraftingTextTemplate.instance.craftingText, true);
            }

            // With several ingredients the state follows the station alone: Enchanting at an
            // enchanting station, a blind craft everywhere else.
            UIManualCrafting.ManualCraftingState = UICraftingCategory.CraftingToolRequirement == ResourcesEnum.CraftingToolRequirement.Enchanting ? 
                UIManualCrafting.ManualCraftingEnumState.Enchanting : UIManualCrafting.ManualCraftingEnumState.BlindCraft;
        }
    }
}
