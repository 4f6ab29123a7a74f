/*
 * Drives the result area of the crafting panel, showing either one crafted or enchanted item, or
 * one slot per part obtained by uncrafting or disenchanting. It listens for ingredient changes
 * from the manual slots and for recipe displays from UICraftingSlots, decides which case applies,
 * and then resizes its list of UICraftingResultSlotInstance objects and fills each one. Slot 0 is
 * the serialized template itself and is never destroyed, so at least one slot always remains.
 * Clearing ends by raising IngredientReset, which UICraftingSlots answers by recomputing its slot
 * layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This class is used to manage the crafting result slot(s), it can uncraft an item
/// </summary>
public class UICraftingResultSlot : MonoBehaviour
{
    #region Serialized Fields

    [SerializeField]
    [Tooltip("The icon that represents the slots to craft / uncraft items")]
    private GameObject resultSlot;

    [SerializeField]
    [Tooltip("The parent that contains all the slots")]
    private Transform parentForSlots;

    #endregion

    #region Key Fields      

    /// <summary>
    /// Holds the enchant preview. It is set only when the manual slots hold runes plus an item to
    /// enchant, and every other branch of CraftingIngredientChanged resets it to null.
    /// </summary>
    public ResourcesItem ItemEnchantedResult
    {
        get;
        private set;
    }

    private UICraftingManualSlots UICraftingManualSlots
    {
        get;
        set;
    }

    private UICraftingLocationDisplayInfo UICraftingLocationDisplayInfo
    {
        get;
        set;
    }

    /// <summary>
    /// Assigned by the first instance to be enabled and never cleared, so later instances do not
    /// replace it.
    /// </summary>
    public static UICraftingResultSlot Instance
    {
        get;
        set;
    }

    public delegate void OnIngredientReset(bool forceClear);
    public static event OnIngredientReset IngredientReset;

    /// <summary>
    /// Slot objects currently shown. Index 0 is the serialized template added in Awake, and
    /// resizing never removes it.
    /// </summary>
    private List<GameObject> resultSlots = new List<GameObject>();

    #endregion

    #region Key Functions
    private void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    private void Awake()
    {
        UICraftingManualSlots = FindObjectOfType<UICraftingManualSlots>();
        UICraftingLocationDisplayInfo = FindObjectOfType<UICraftingLocationDisplayInfo>();
        // The global:: prefix is needed because the property with the same name would otherwise
        // shadow the class when reaching its static event.
        global::UICraftingManualSlots.CraftingIngredientChanged += CraftingIngredientChanged;
        UICraftingSlots.RecipeDisplayed += RecipeDisplayed;
        resultSlots.Add(resultSlot);
    }

    private void OnDestroy()
    {
        global::UICraftingManualSlots.CraftingIngredientChanged -= CraftingIngredientChanged;
        UICraftingSlots.RecipeDisplayed -= RecipeDisplayed;
    }

    /// <summary>
    /// In non-manual mode, any recipe display empties the result slots, including the null
    /// broadcast from ResetMaterials. In manual mode the slots are left to the ingredient handler.
    /// </summary>
    private void RecipeDisplayed(Dictionary<string, int> craftingInfo, string recipeName, InventoryManager.Item item)
    {
        if (UIManualCrafting.IsRecipeManual == false)
        {
            UpdateCraftingSlots(null, null);
        }
    }

    /// <summary>
    /// A lone enchanted item under enchanting is split into its runes, and a lone item under
    /// enchanting without disenchant clears the slots. A lone item in manual non-enchant mode is
    /// uncrafted into its parts, while a lone item in any other mode leaves the display untouched.
    /// Without a lone item, runes plus a target give an enchant preview; otherwise the slots are
    /// cleared.
    /// </summary>
    private void CraftingIngredientChanged(bool hasIngredients)
    {
        InventoryManager.Item item = null;

        if (UICraftingManualSlots.ReturnIfOnlyOneIngredient(out InventoryManager.Item actualItem))
        {
            item = actualItem;
            if (DebugPrintManager.Instance.enableCraftingDebug)
            {
                Utils.DebugCustomDisplay(true, null,
                    Utils.DebugCode.CustomEditorTool,
                    "Can deconstruct item!");
            }
        }
        else
        {
            if (DebugPrintManager.Instance.enableCraftingDebug)
            {
                Utils.DebugCustomDisplay(true, null,
                    Utils.DebugCode.CustomEditorTool,
                    "Cannot deconstruct item!");
            }
        }

        if (item != null)
        {
            ItemEnchantedResult = null;
            // if enchanting uncraft rune from item
            if (UICraftingCategory.CraftingToolRequirement == ResourcesEnum.CraftingToolRequirement.Enchanting &&
                UICraftingManualSlots.ReturnIfOnlyOneIngredientAndDisenchant(out _))
            {
                UpdateCraftingSlots(item.resourcesItem.ReturnEnchantedRunesFromItem(), item);
                return;
            }

            if (UICraftingCategory.CraftingToolRequirement == ResourcesEnum.CraftingToolRequirement.Enchanting)
            {
                UpdateCraftingSlots(null, item);
                return;
            }

            // uncraft item
            if (UIManualCrafting.IsRecipeManual == true && UIEnchantCrafting.IsRecipeEnchanting == false)
            {
                // Parts are requested for one unit; UpdateIcons later multiplies each count by the
                // item's current stack.
                UpdateCraftingSlots(item.resourcesItem.ReturnListOfUncraftedItems(1), item);
            }

            return;
        }

        // craft item        
        List<InventoryManager.Item> listOfRunes = UICraftingManualSlots.ReturnListOfRunesForEnchantingRecipe(out InventoryManager.Item actualItemToEnchant);
        if (listOfRunes.Count > 0 && actualItemToEnchant != null)
        {
            // The preview is built on the item returned here rather than on
            // actualItemToEnchant.resourcesItem directly, and is shown in slot 0 only.
            ResourcesItem newItemEnchanted = ResourceManager.Instance.ReturnResourcesItemNewSerialized(actualItemToEnchant.resourcesItem);
            newItemEnchanted.UpdateItemToEnchant(listOfRunes.Select(x => x.resourcesItem).ToList());
            if (newItemEnchanted != null)
            {
                UpdateCraftingResultSlot(newItemEnchanted);
                ItemEnchantedResult = newItemEnchanted;
                return;
            }
        }

        ItemEnchantedResult = null;
        UpdateCraftingSlots(null, null);
    }

    private void UpdateCraftingResultSlot(ResourcesItem resourcesItem)
    {
        if (resultSlots.Count > 0)
        {
            resultSlots[0].GetComponent<UICraftingResultSlotInstance>().UpdateItemBackgroundSlot(resourcesItem);
        }
    }

    /// <summary>
    /// Slot 0 is always reset first. A null dict then clears everything; otherwise the list grows
    /// or shrinks to one slot per entry and is filled in dictionary order. Example: 4 slots and 2
    /// parts destroy indices 3 and 2, while 1 slot and 3 parts clone the template twice under
    /// parentForSlots.
    /// </summary>
    private void UpdateCraftingSlots(Dictionary<string, int> dict, InventoryManager.Item item)
    {
        ResetTextForManualCrafting();

        if (dict == null)
        {
            ClearIcons(false);
            return;
        }

        // delete or add more crafting slot to match what is necessary
        if (resultSlots.Count > dict.Count)
        {
            // Math.Max keeps slot 0 even for an empty dict, in which case the fill loop below does
            // nothing.
            for (int i = resultSlots.Count - 1; i >= Math.Max(dict.Count, 1); i--)
            {
                Destroy(resultSlots[i]);
                resultSlots.RemoveAt(i);
            }
        }
        else
        {
            for (int i = resultSlots.Count; i < dict.Count; i++)
            {
                GameObject obj = Instantiate(resultSlot, parentForSlots);
                resultSlots.Add(obj);
            }
        }

        int index = 0;
        foreach (KeyValuePair<string, int> item1 in dict)
        {
            resultSlots[index].GetComponent<UICraftingResultSlotInstance>().UpdateIcons(item1.Key, dict, item);
            index++;
        }
    }

    public void ClearIcons(bool forceClear)
    {
        // we have one result slot by default - delete if extra
        int max = resultSlots.Count;
        // The loop runs once per original slot but removes only while more than one remains, so 3
        // slots lose indices 2 and 1 and keep the template.
        for (int i = 0; i < max; i++)
        {
            if (resultSlots.Count > 1)
            {
                Destroy(resultSlots[resultSlots.Count - 1]);
                resultSlots.RemoveAt(resultSlots.Count - 1);
            }
        }

        // only clear for manual crafting for now, we don't want to remove the actual crafting result for results
        // unless we click on the clear item button or have extra object - will be replaced when new recipe is selected
        if (resultSlots.Count > 0)
        {
            if (UIManualCrafting.IsRecipeManual == true)
            {
                resultSlots[0].GetComponent<UICraftingResultSlotInstance>().ClearIcon(true, forceClear);
            }
            else
            {
                if (forceClear && resultSlots.Count == 1)
                {
                    resultSlots[0].GetComponent<UICraftingResultSlotInstance>().ClearIcon(true, forceClear);
                }
            }
        }

        if (UICraftingLocationDisplayInfo != null)
        {
            UICraftingLocationDisplayInfo.ClearIcons();
        }

        // Raised on every clear, including those from UpdateCraftingSlots, so UICraftingSlots
        // relays out its slots each time.
        IngredientReset?.Invoke(forceClear);
    }

    /// <summary>
    /// Reset text for manual crafting to an invalid number when we are manually crafting 
    /// </summary>
    private void ResetTextForManualCrafting()
    {
        if (resultSlots.Count > 0)
        {
            // ClearIcon renames the sprite object to the default, so this shows the placeholder
            // and hides the count text.
            resultSlots[0].GetComponent<UICraftingResultSlotInstance>().ClearIcon(true, false);
        }
    }

    #endregion
}
