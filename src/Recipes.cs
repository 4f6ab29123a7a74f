/*
 * Teaches the player every recipe tied to a set of lootable item types, then announces how many
 * were new. The ScriptableObject list is used when it has entries; otherwise the inspector list is
 * used. AreRecipesFound is set on the first call, so later calls on the same instance do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This code defines a Recipes class that manages a list of LootableItems and their recipes, as well as methods to update and display recipes based on player knowledge.
/// </summary>
public class Recipes : MonoBehaviour
{
    [Tooltip("List of items available in the Recipe Book. Select items from their Type (Not the recipe item) and add them to the list of Recipes found.")]
    [SerializeField]
    public List<ResourcesEnum.LootableItems> recipesList = new List<ResourcesEnum.LootableItems>();

    [Tooltip("If the scriptable object recipe list is empty, we use the list of recipes"), Header("Recipe List")]
    public LootItemsSO lootItems = default;

    [SerializeField]
    private float delayForNewRecipeMsg = 0.5f;

    private bool AreRecipesFound { get; set; } = default;

    public void UpdatePlayerRecipesKnowledge()
    {
        if (AreRecipesFound)
        {
            return;
        }

        StartCoroutine(UpdateRecipeWithMsgDelay());
    }

    private IEnumerator UpdateRecipeWithMsgDelay()
    {
        AreRecipesFound = true;
        int UnknownRecipesCnt = 0;
        // A null or empty ScriptableObject list falls back to recipesList.
        List<ResourcesEnum.LootableItems> list = lootItems != null && lootItems.GetLootItems().Count > 0 ? lootItems.GetLootItems() : recipesList;

        for (int i = 0; i < list.Count; i ++)
        {
            // Each item type expands to key/value pairs, and only the key is passed on as the
            // recipe.
            foreach (KeyValuePair<string, string> values in ResourcesEnum.ReturnLootItems(list[i]))
            {
                RecipesManager.Instance.AddRecipeToPlayerRecipeList(values.Key, out bool isRecipeAlreadyKnown, false);

                if (!isRecipeAlreadyKnown)
                {
                    UnknownRecipesCnt++;
                }

            }
        }

        // If every recipe was already known, no message is shown.
        if (UnknownRecipesCnt < 1) // if no recipes are found
        {
            yield break;
        }

        // Passes true for exactly one new recipe. Example: three keys with two already known gives
        // a count of 1, so true is passed.
        StartCoroutine(RecipesManager.Instance.DisplayNewRecipeMsg(delayForNewRecipeMsg, UnknownRecipesCnt == 1));

        yield break;
    }
    
}
