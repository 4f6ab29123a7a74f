/*
 * Lists every material a crafting recipe needs when the tooltip opens. The recipe is looked up by
 * the hovered item name from UIToolTipCrafting. StationManager then reports, per material, whether
 * the player has enough, plus the current and needed counts. One row per material is instantiated
 * under this transform on enable, and all rows are destroyed on disable.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class UICraftingItemResource : MonoBehaviour
{
    [Header("Display each material needed for the craft item")]
    [SerializeField]
    private GameObject craftingMaterialInstance = null;

    [SerializeField]
    private string scriptLocalizationFolder = "Resources/";

    private UICraftingMaterialInstance uICraftingMaterialInstance = null;
    /// <summary>
    /// Filled in OnEnable before any row is built; its lists are read by position, in the
    /// requirements dictionary's enumeration order.
    /// </summary>
    private StationManager.RequiredResourcesStatus itemInfo = new StationManager.RequiredResourcesStatus();

    //*****[ UNITY METHODS ]*****
    private void OnEnable()
    {
        //-> Dictionary Key: Icon Name
        //   Dictionary Value: Quantity Needed
        Dictionary<string, int> dictOfMaterialsProperties = ResourceManager.Instance.ReturnRequirementForCrafting(UIToolTipCrafting.itemName);
        int index = 0;

        // With no recipe data an error is logged and no rows are built.
        if (dictOfMaterialsProperties == null)
        {
            Debug.LogError("Dictionary for crafting item is null - invalid object is checked in the crafting section", this.gameObject);
            return;
        }

        itemInfo = StationManager.instance.ReturnIfMinRequiredItemsInInventory(UIToolTipCrafting.itemName, dictOfMaterialsProperties);

        //Update and increment
        foreach (KeyValuePair<string, int> item in dictOfMaterialsProperties)
        {
            GameObject instantiatedCraftingMaterialObject = Instantiate(craftingMaterialInstance, transform);
            uICraftingMaterialInstance = instantiatedCraftingMaterialObject.GetComponent<UICraftingMaterialInstance>();
            // The index counts rows so UpdateMaterialInstance picks the matching status entry; the
            // second material reads position 1.
            UpdateMaterialInstance(item.Key, index);
            index++;
        }
    }

    private void OnDisable()
    {
        // The rows are built anew at the next show.
        foreach (UICraftingMaterialInstance row in GetComponentsInChildren<UICraftingMaterialInstance>(true))
            Destroy(row.gameObject);
    }

    //*****[ UTILS ]*****
    private void UpdateMaterialInstance(string iconName, int index)
    {
        // The text is the folder prefix joined to the icon name, e.g. "Resources/" and "Stone"
        // give "Resources/Stone".
        uICraftingMaterialInstance.description.text = scriptLocalizationFolder + iconName;

        ResourceManager.Instance.SetSprite(uICraftingMaterialInstance.spriteImage, iconName);

        //Set number of items required
        if (itemInfo.itemIsComplete.Count > 0 && itemInfo.currentAmount.Count > 0 && itemInfo.neededAmount.Count > 0)
        {
            if (itemInfo.itemIsComplete[index])
            {
                uICraftingMaterialInstance.checkMarkStatus.sprite = uICraftingMaterialInstance.checkMarkFull;
            }

            uICraftingMaterialInstance.currentRequiredText.text = itemInfo.currentAmount[index].ToString();
            uICraftingMaterialInstance.maxRequiredText.text = itemInfo.neededAmount[index].ToString();
        }
    }
}
