/*
 * Shows one material row of a building recipe. The GameObject's name is the material key, which
 * UICraftingBuilding assigns. The available amount sums every matching stack in the inventory and
 * bank; for example, stacks of 5 and 3 give 8. Against a requirement of 10, the count shows in the
 * not-enough colour. If the recipe does not list this material, the row is left unchanged.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UICraftingBuildingUpdate : MonoBehaviour
{
    public GameObject textGroup;
    public TextMeshProUGUI textAvailable, textRequired;

    public void DisplayRequirementForCraftingBuilding(string recipeName)
    {
        int availableResource = 0;
        Dictionary<string, int> requirements = ResourceManager.Instance.ReturnRequirementForCrafting(recipeName);
        foreach (var recipe in InventoryManager.Instance.ReturnTotalIngredientInInventoryAndBank(name))
        {
            for (int i = 0; i < recipe.Value.Count; i++)
            {
                if(recipe.Key == name)
                {
                    availableResource += recipe.Value[i].quantity;
                }
            }
        }

        foreach (var recipe in requirements)
        {
            if(recipe.Key == name)
            {
                ResourceManager.Instance.SetSprite(GetComponent<Image>(), name);
                textRequired.text = recipe.Value.ToString();
                textAvailable.text = availableResource.ToString();
                if (availableResource >= recipe.Value)
                {
                    textAvailable.color = UICraftingVisualReference.instance.enoughIngredientColor;
                }
                else
                {
                    textAvailable.color = UICraftingVisualReference.instance.notEnoughIngredientColor;
                }
            }
        }
    }
}
