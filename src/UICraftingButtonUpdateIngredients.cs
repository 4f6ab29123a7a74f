/*
 * Makes each recipe button announce a selection through the static CraftingRecipeSelected event
 * and outline itself when it is the chosen one. A click stores the item from the child DragHandler
 * (or null) as ResourceInProgress's ItemToCraft, clears the manual recipe outline, then raises the
 * event with MyName. Every subscribed button compares that name with its own GameObject name and
 * shows its outline only on a match. Subscriptions follow AfterOnEnable and AfterOnDisable; a
 * manual recipe change or a forced reset outside manual mode hides the outline.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UICraftingButtonUpdateIngredients : UIButtonBase
{
    public static event OnCraftingRecipeSelected CraftingRecipeSelected;

    public int ItemNameID { get; set; }

    private Outline MyUIOutline { get; set; }

    private void Awake()
    {
        MyUIOutline = GetComponent<Outline>();
    }

    public override void AfterOnEnable()
    {
        base.AfterOnEnable();

        // Each handler is removed before it is added, so calling AfterOnEnable again does not
        // subscribe it twice.
        CraftingRecipeSelected -= CraftingRecipeSelectedUpdateVisualOutline;
        UICraftingResultSlot.IngredientReset -= IngredientResetOutline;
        UICraftingManager.CraftingManualRecipeChange -= CraftingManualRecipeChangeUpdateOutline;

        CraftingRecipeSelected += CraftingRecipeSelectedUpdateVisualOutline;
        UICraftingResultSlot.IngredientReset += IngredientResetOutline;
        UICraftingManager.CraftingManualRecipeChange += CraftingManualRecipeChangeUpdateOutline;
    }

    public override void AfterOnDisable()
    {
        base.AfterOnDisable();

        CraftingRecipeSelected -= CraftingRecipeSelectedUpdateVisualOutline;
        UICraftingResultSlot.IngredientReset -= IngredientResetOutline;
        UICraftingManager.CraftingManualRecipeChange -= CraftingManualRecipeChangeUpdateOutline;

        EnableOutline(false);
    }

    private void CraftingManualRecipeChangeUpdateOutline(bool enableOutline, bool isEnchant, bool isRepair, bool forceClear)
    {
        EnableOutline(false);
    }

    private void CraftingRecipeSelectedUpdateVisualOutline(string myName, InventoryManager.Item myItem)
    {
        EnableOutline(myName == name);
    }

    public override void ButtonClicked()
    {
        if (!enabled)
        {
            return;
        }

        // Clicks are ignored while a resource is in progress, so ItemToCraft cannot change during
        // a craft.
        if (ResourceInProgress.IsResourceInProgress)
        {
            return;
        }

        // Without a DragHandler child, ItemToCraft is cleared and listeners receive a null item.
        DragHandler myDragHandler = GetComponentInChildren<DragHandler>();
        if (myDragHandler)
        {
            ResourceInProgress.instance.ItemToCraft = myDragHandler.Item;
        }
        else
        {
            ResourceInProgress.instance.ItemToCraft = null;
        }

        UIManualCrafting.instance.UpdateManualRecipeConditionOutline(false);

        CraftingRecipeSelected?.Invoke(MyName, ResourceInProgress.instance.ItemToCraft);
    }

    /// <summary>
    /// The outline is cleared only on a forced reset, and never while a manual recipe is active.
    /// </summary>
    private void IngredientResetOutline(bool forceClear)
    {
        if (!enabled)
        {
            return;
        }

        if (!forceClear)
        {
            return;
        }

        if (UIManualCrafting.IsRecipeManual)
        {
            return;
        }

        if (MyUIOutline != null)
        {
            MyUIOutline.enabled = false;
        }
    }

    /// <summary>
    /// Does nothing while this component is disabled; a missing Outline is tolerated.
    /// </summary>
    private void EnableOutline(bool isEnable)
    {
        if (!enabled)
        {
            return;
        }

        if (MyUIOutline != null)
        {
            MyUIOutline.enabled = isEnable;
        }
    }

    public delegate void OnCraftingRecipeSelected(string myName, InventoryManager.Item myItem);
}
