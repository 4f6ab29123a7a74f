/*
 * Records found recipes through ResourceManager and, for a recipe not found before, shows a
 * delayed new-recipe message and refreshes the crafting tab's list. The first enabled instance
 * becomes the shared Instance.
 */
using System.Collections;
using UnityEngine;

public class RecipesManager : MonoBehaviour
{
    public static RecipesManager Instance { get; private set; }
    private UICraftingTabManager UICraftingTabManager { get; set; }

    private void OnEnable()
    {
        // Later instances leave the first one in place.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    private void Start()
    {
        // Includes inactive objects so a hidden crafting tab is still found; it may remain null.
        UICraftingTabManager = FindAnyObjectByType<UICraftingTabManager>(FindObjectsInactive.Include);
    }

    public void AddRecipeToPlayerRecipeList(string recipeName, out bool wasAlreadyFound, bool shouldNotifyPlayer = true, float notifyDelay = 0f, bool isSingleRecipe = false)
    {
        ResourceManager.Instance.UpdateFoundRecipes(recipeName, out wasAlreadyFound);

        // A recipe already found never triggers the message.
        if (shouldNotifyPlayer && wasAlreadyFound == false)
        {
            StartCoroutine(DisplayNewRecipeMsg(notifyDelay, isSingleRecipe));
        }
    }

    public IEnumerator DisplayNewRecipeMsg(float delay, bool isSingleRecipe)
    {
        yield return new WaitForSeconds(delay);

        // isSingleRecipe picks the singular or plural message.
        UIMessageManager.Instance.SpawnRecipeMessage(isSingleRecipe ? UIMessageManager.RecipeMsg.NewRecipeFound : UIMessageManager.RecipeMsg.NewRecipesFound, false);

        if (UICraftingTabManager != null)
        {
            UICraftingTabManager.RefreshListOfRecipes();
        }
    }
}
