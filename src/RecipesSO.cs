/*
 * Editor asset that lists recipe items. GetRecipesList returns the stored list itself, so changes
 * made by callers alter the asset's data.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Recipe", menuName = "ScriptableObjects/RecipesSO", order = 0)]
public class RecipesSO : ScriptableObject
{
    public List<ResourcesEnum.LootableItems> recipesList;
    public List<ResourcesEnum.LootableItems> GetRecipesList()
    {
        return recipesList;
    }
}
