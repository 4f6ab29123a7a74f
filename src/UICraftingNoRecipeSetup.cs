using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows the panel that appears when no recipe is found, and fades the panels for the current
/// crafting mode by setting their alpha.
/// </summary>
public class UICraftingNoRecipeSetup : MonoBehaviour
{
    [SerializeField]
    [Tooltip("This Canvas is disabled when we have found at least one recipe")]
    CanvasGroup myNoRecipeCanvas;

    [Tooltip("The canvas are still visible, but can't be interacted and are faded.")]
    [SerializeField]
    List<CanvasGroup> canvasGroupsUsedInRecipesMode = new List<CanvasGroup>();

    [SerializeField]
    [Tooltip("The canvas are still visible, but can't be interacted and are faded.")]
    List<CanvasGroup> canvasGroupsUsedInCraftingManualMode = new List<CanvasGroup>();

    [SerializeField]
    [Tooltip("The canvas are Hidden.")]
    List<CanvasGroup> canvasGroupsUsedInRepairMode = new List<CanvasGroup>();

    /// <summary>
    /// Actually, setting the visibility of the panels to false. Not disabling GO with SetActive.
    /// Because the Mouse Pointer has to stay ON.
    /// </summary>
    public void SetCanvasVisibilityForRepairItems(bool isVisible)
    {
        SetCurrentCanvas(false);
        SetCanvasForRepairItems(isVisible);
    }

    /// <summary>
    /// Actually, setting the visibility of the panels to false. Not disabling GO with SetActive.
    /// Because the Mouse Pointer has to stay ON.
    /// </summary>
    public void SetCanvasVisibilityRecipeMode()
    {
        // In any manual recipe mode this method returns at once, so the recipe panels keep the
        // state that the manual mode set for them.
        if (UIManualCrafting.IsOneOfManualRecipeMode)
        {
            return;
        }

        bool hasRecipes = (ResourceManager.Instance.ReturnIfRecipeUnlocked());

        // The no-recipe panel is shown only when no recipe is unlocked. It is the opposite of the
        // recipe panels.
        SetCurrentCanvas(!hasRecipes);
        SetRecipeCanvasVisibility(hasRecipes);
    }

    /// <summary>
    /// Actually, setting the visibility of the panels to false.
    /// </summary>
    public void SetCanvasVisibilityManualCraftingMode(bool isVisible)
    {

        SetCurrentCanvas(false);
        SetManualRecipeCanvasVisibility(isVisible);
    }

    private void SetCanvasForRepairItems(bool isVisible)
    {
        for (int i = 0; i < canvasGroupsUsedInRepairMode.Count; i++)
        {
            // Only alpha changes here. Interactivity and raycast blocking are left as they are, so
            // the objects stay active.
            canvasGroupsUsedInRepairMode[i].alpha = isVisible ? 1 : 0;
        }
    }

    private void SetRecipeCanvasVisibility(bool isVisible)
    {
        for (int i = 0; i < canvasGroupsUsedInRecipesMode.Count; i++)
        {
            canvasGroupsUsedInRecipesMode[i].alpha = isVisible ? 1 : 0;
        }
    }

    private void SetManualRecipeCanvasVisibility(bool isVisible)
    {
        for (int i = 0; i < canvasGroupsUsedInCraftingManualMode.Count; i++)
        {
            canvasGroupsUsedInCraftingManualMode[i].alpha = isVisible ? 1 : 0;
        }
    }

    private void SetCurrentCanvas(bool isVisible)
    {
        // The no-recipe panel is optional. Without it, only the mode lists are updated.
        if (myNoRecipeCanvas == null)
        {
            return;
        }

        this.myNoRecipeCanvas.alpha = isVisible ? 1 : 0;
        // Turning off raycasts means the faded panel can no longer catch pointer events.
        this.myNoRecipeCanvas.blocksRaycasts = isVisible;
    }
}
