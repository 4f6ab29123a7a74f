/*
 * Builds tooltip rows showing how many of the hovered crafting item the player holds in the
 * backpack and in the bank. The item name comes from the static UIToolTipCrafting.itemName. The
 * quantities come from InventoryManager: its stored segmentations in manual mode, or otherwise a
 * fresh inventory-and-bank lookup. Rows are instantiated from a template under this transform and
 * tracked by name. They are destroyed on disable or on a location change, and a location change
 * rebuilds them at once.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using static InventoryManager;
using static ResourcesEnum;

public class UICraftingItemQuantity : MonoBehaviour
{
    [Header("Display each material needed for the craft item")]
    [SerializeField]
    private GameObject craftingMaterialInstance = null;

    [SerializeField]
    private GameObject subMenuText = null;

    [Tooltip("The ordering is: 1. Inventory, 2. Bank")]
    [SerializeField]
    private Sprite[] spriteImages = null;

    private UICraftingMaterialQuantityInstance uICraftingMaterialQuantityInstance = null;
    private string[] location = new string[2] { "Available in Inventory", "Available in Bank" };

    /// <summary>
    /// Keys are row names, one per location, so a rebuild can destroy every row it made before.
    /// </summary>
    private Dictionary<string, GameObject> dictOfChildToolTip = new Dictionary<string, GameObject>();

    //*****[ UNITY METHODS ]*****
    private void OnEnable()
    {
        PlayerManager.LocationHasChanged -= LocationHasChanged;
        PlayerManager.LocationHasChanged += LocationHasChanged;

        EnableToolTip();
    }

    private void OnDisable()
    {
        PlayerManager.LocationHasChanged -= LocationHasChanged;

        // The rows are built anew at the next show.
        foreach (KeyValuePair<string, GameObject> child in dictOfChildToolTip)
            Destroy(child.Value);
        dictOfChildToolTip.Clear();
    }

    /// <summary>
    /// Destroys the current rows and rebuilds them, the same teardown OnDisable does, so no stale
    /// row survives a location change.
    /// </summary>
    private void LocationHasChanged(CraftingToolRequirement craftingLocation, bool isAreaLevelChange)
    {
        foreach (KeyValuePair<string, GameObject> child in dictOfChildToolTip)
        {
            Destroy(child.Value);
        }

        dictOfChildToolTip.Clear();
        EnableToolTip();
    }

    //*****[ METHODS ]*****
    private void EnableToolTip()
    {
        //-> We need this first to track more than 1 count of items (and potentially expand this feature in the future)
        Dictionary<string, List<IngredientCraftingSegmentation>> totalInventoryIngredients = new Dictionary<string, List<IngredientCraftingSegmentation>>();

        // In manual mode the stored segmentations are read as they are; otherwise the lookup is
        // made for the hovered item's name. Either way, only the entry whose key equals that name
        // is used below.
        if(UIManualCrafting.IsRecipeManual)
        {
            totalInventoryIngredients = InventoryManager.Instance.IngredientCraftingSegmentations;
        }
        else
        {
            totalInventoryIngredients = InventoryManager.Instance.ReturnTotalIngredientInInventoryAndBank(UIToolTipCrafting.itemName);
        }

        //Sum the quantities of the item found in the inventory, then in the bank.
        bool hide = true;
        foreach (KeyValuePair<string, List<IngredientCraftingSegmentation>> item in totalInventoryIngredients)
        {
            if (item.Key == UIToolTipCrafting.itemName)
            {
                hide = false;
                // Index 0 sums backpack entries and index 1 every other section; e.g. backpack
                // entries of 3 and 2 plus a bank entry of 4 give {5, 4}.
                int[] totalAmount = new int[2] { 0, 0 };
                for (int i = 0; i < item.Value.Count; i++)
                {
                    if (item.Value[i].inventorySection == InventorySection.BackPack)
                    {
                        totalAmount[0] += item.Value[i].quantity;
                    }
                    else
                    {
                        totalAmount[1] += item.Value[i].quantity;
                    }
                }

                for (int i = 0; i < 2; i++)
                {
                    // A location whose total is zero or less gets no row, so {5, 0} yields only
                    // the inventory row.
                    if (totalAmount[i] >= 1)
                    {
                        GameObject instantiatedCraftingMaterialObject = Instantiate(craftingMaterialInstance, transform);

                        instantiatedCraftingMaterialObject.SetActive(true);
                        instantiatedCraftingMaterialObject.name = location[i] + ": "; //Display ex: Available in Inventory: x

                        uICraftingMaterialQuantityInstance = instantiatedCraftingMaterialObject.GetComponent<UICraftingMaterialQuantityInstance>();
                        UpdateIngredientInstance(totalAmount[i], i);

                        dictOfChildToolTip.Add(instantiatedCraftingMaterialObject.name, instantiatedCraftingMaterialObject);
                    }
                }
            }
        }

        // The sub-menu heading shows whenever the item name was found, even if both totals were
        // zero and no row was built.
        if (hide)
        {
            subMenuText.SetActive(false);
        }
        else
        {
            subMenuText.SetActive(true);
        }
    }

    //*****[ UTILS ]*****
    private void UpdateIngredientInstance(int quantity, int index)
    {
        // The index picks matching entries in location and spriteImages, so spriteImages needs at
        // least two sprites, in inventory-then-bank order.
        uICraftingMaterialQuantityInstance.descriptionLocation.text = location[index];
        uICraftingMaterialQuantityInstance.spriteImage.sprite = spriteImages[index];
        uICraftingMaterialQuantityInstance.ingredientQuantity.text = quantity.ToString();
    }
}
