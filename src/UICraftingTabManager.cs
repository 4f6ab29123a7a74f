using System;
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives which recipe and repair entries are visible in the crafting list; the first instance
/// enabled becomes Instance and later ones never replace it.
/// </summary>
public class UICraftingTabManager : MonoBehaviour
{
    [SerializeField] private GameObject noRecipeFoundGO;
    [SerializeField] private GameObject noRepairItemsGO;
    [SerializeField] private GameObject craftingInstanceGO;
    [SerializeField] private Scrollbar myScrollbar;
    
    [Header("Messages feedback when no recipes are available for a tier or not found.")]
    [Space(12f)]
    [SerializeField] private GameObject noRecipeForThisTierGO;
    [SerializeField] private string msgNoRecipeAtTier = "NoRecipesAtTier";
    [SerializeField] private string msgNoRecipeFoundAtTierYet = "NoRecipesFoundAtTier";
    
    //List for crafting
    [Space(12f)]
    [SerializeField] private List<CraftingItemsReference> craftingItemsReference = new List<CraftingItemsReference>();
    // List of repair items
    [SerializeField] private List<GameObject> itemsToRepair = new List<GameObject>();

    public static UICraftingTabManager Instance { get; set; }
    private TextMeshProUGUI noRecipeForThisTierText;
    private RectTransform TabManagerRect { get; set; } 

    [Serializable]
    public class CraftingItemsReference
    {
        public string name;
        public ResourcesEnum.Class resourceEnumClass;
        public ResourcesEnum.CraftingToolRequirement craftingLocation;
        public ResourcesEnum.CraftingTier CraftingTierEnum;
        public GameObject goRef;
        public Type type;
        public int itemIndex;
    }

    #region Unity Methods
    
    private void Awake()
    {
        // Runs before any recipes are generated, so on a fresh scene it only touches entries
        // already serialized into the list.
        CraftingCategoryReset(true); //Reset all resources recipe before loading data 
        noRecipeForThisTierText = noRecipeForThisTierGO.GetComponentInChildren<TextMeshProUGUI>(true);
    }

    private void OnEnable()
    {
        if (Instance == null)
            Instance = this;

        if (TabManagerRect == null)
        {
            TabManagerRect = GetComponent<RectTransform>();
        }
        
        // Unsubscribing before subscribing keeps a single handler per event even when OnEnable
        // runs again without a matching OnDisable.
        UICraftingTierCategory.CraftingTierChanged -= CraftingTierChanged;
        UICraftingCategory.CraftingCategoryChanged -= CraftingCategoryChanged;
        PlayerManager.LocationHasChanged -= LocationHasChanged;

        UICraftingTierCategory.CraftingTierChanged += CraftingTierChanged;
        UICraftingCategory.CraftingCategoryChanged += CraftingCategoryChanged;
        PlayerManager.LocationHasChanged += LocationHasChanged;

    }

    private void OnDisable()
    {
        UICraftingTierCategory.CraftingTierChanged -= CraftingTierChanged;
        UICraftingCategory.CraftingCategoryChanged -= CraftingCategoryChanged;
        PlayerManager.LocationHasChanged -= LocationHasChanged;

    }

   #endregion
   
   #region Event Callbacks
    
    /// <summary>
    /// Reset Crafting display on game load.
    /// </summary>
    public void ResetOnReload()
    {
        noRecipeForThisTierGO.SetActive(false);
        noRecipeFoundGO.SetActive(false);
        noRepairItemsGO.SetActive(false);
    }

    /// <summary>
    /// Called when reopening the crafting panel.
    /// </summary>
    public void OnCraftingPanelEnabled()
    {
        // Manual recipe mode suppresses the recipe list, so isRecipe is its negation while repair
        // state is passed through unchanged.
        CraftingCategoryChanged(!UIManualCrafting.IsOneOfManualRecipeMode, UIRepairCrafting.IsRecipeRepair);
    }
    
    /// <summary>
    /// Called when a tier has been updated.
    /// </summary>
    private void CraftingTierChanged()
    {
        // A tier change always shows recipes and hides repair entries, whatever tab was open
        // before.
        CraftingCategoryChanged(isRecipe: true, isRepair: false);
    }

    /// <summary>
    /// Called when Player has changed location or upgraded a building.
    /// </summary>
    private void LocationHasChanged(ResourcesEnum.CraftingToolRequirement craftingLocation, bool isAreaLevelChange)
    {
        // We do only this if the panel is opened
        if (!UIMainWindow.instance.IsMainUIPanelEnabled)
            return;
        
        CraftingCategoryChanged(isRecipe: !UIManualCrafting.IsOneOfManualRecipeMode, UIRepairCrafting.IsRecipeRepair);
    }

    #endregion
    
    /// <summary>
    /// Method called after all recipes are loaded
    /// </summary>
    public void GenerateRecipesOnLoad()
    {
        SetCraftingItemsReferences();
    }

    /// <summary>
    /// Will update current visible settings 
    /// </summary>
    public void RefreshListOfRecipes()
    {
        CraftingCategoryChanged(true, false);
    }

    #region Toggle filter based on type of crafting
    
    /// <summary>
    /// Check what Crafting type tab has been selected and reset the display accordingly
    /// We do not reset repair items
    /// </summary>
    /// <param name="isRecipe"></param>
    private void CraftingCategoryReset(bool isRecipe)
    {        
        // Shows unlocked recipes that match the selected tiers regardless of crafting station;
        // locked ones are always hidden.
        for (int i = 0; i < craftingItemsReference.Count; i++)
        {
            // If we meet the requirements, we show!
            if (ResourceManager.Instance.IsRecipeFound(craftingItemsReference[i].type, craftingItemsReference[i].itemIndex))
            {
                // Check current level - NONE default
                if (UICraftingTierCategory.CurrentSelectedTierRecipes.Contains(craftingItemsReference[i].CraftingTierEnum)
                    || UICraftingTierCategory.CurrentSelectedTierRecipes.Contains(ResourcesEnum.CraftingTier.All))
                {
                    // With isRecipe false even matching entries are hidden, so this doubles as a
                    // hide pass for unlocked recipes.
                    craftingItemsReference[i].goRef.SetActive(isRecipe);
                }
                else
                {
                    craftingItemsReference[i].goRef.SetActive(false);
                }
            }
            else
            {
                if (craftingItemsReference[i].goRef.activeSelf)
                {
                    craftingItemsReference[i].goRef.SetActive(false);
                }
            }
        }
    }
    
    /// <summary>
    /// Method called upon App reload 
    /// </summary>
    public void ResetCraftingListOnReloadGame()
    {
        ClearRepairItems();
        CraftingCategoryHideAll();
    }

    /// <summary>
    /// Method called to hide all recipes
    /// </summary>
    private void CraftingCategoryHideAll()
    {
        for (int i = 0; i < craftingItemsReference.Count; i++)
        {
            craftingItemsReference[i].goRef.SetActive(false);
        }
    }

    /// <summary>
    /// Will toggle various display if crafting or repair
    /// </summary>
    /// <param name="isRecipe"></param>
    /// <param name="isRepair"></param>
    /// <param name="isSalvage"></param>
    private void CraftingCategoryChanged(bool isRecipe, bool isRepair, bool isSalvage = false)
    {
        // Custom Crafting Mini Message 
        if (noRecipeFoundGO)
        {
            // The "no recipe found" notice appears only when nothing is unlocked at all and the
            // repair tab is not selected.
            noRecipeFoundGO.SetActive(!ResourceManager.Instance.ReturnIfRecipeUnlocked() && (isRecipe) && 
                                      UICraftingCategory.CraftingToolRequirement != ResourcesEnum.CraftingToolRequirement.Repair);
        }

        // Repair Crafting mini message
        if(noRepairItemsGO)
        {
            // Uses the repair list count at call time, so it must run after AddRepairItems or
            // ClearRepairItems to be accurate.
            noRepairItemsGO.SetActive(itemsToRepair.Count <= 0 
                && UICraftingCategory.CraftingToolRequirement == ResourcesEnum.CraftingToolRequirement.Repair
                && isRepair);
        }

        // Cleared on every call so a stale tier message never survives a switch to repair or the
        // Any station.
        noRecipeForThisTierText.text = string.Empty;
        
        //We return if recipes are not enable
        if (!isRecipe)
        {
            // Returning here also skips the scrollbar reset at the end of the method.
            return;
        }
        
        //Simple case where crafting category is on any type
        if (UICraftingCategory.CraftingToolRequirement == ResourcesEnum.CraftingToolRequirement.Any && !isRepair)
        {
            CraftingCategoryReset(true);

            ToggleRepairItems(false);
        }
        else
        {
            ToggleRepairItems(isRepair);

            // Salvage shares the repair path for hiding recipes, but repair entries follow
            // isRepair only.
            if (isRepair || isSalvage)
            {
                CraftingCategoryHideAll();
            }
            else
            {
                bool isAnyRecipeVisible = false;
                
                for (int i = 0; i < craftingItemsReference.Count; i++)
                {
                    // If the recipe is not unlocked - Hide it and skip it
                    if (!ResourceManager.Instance.IsRecipeFound(craftingItemsReference[i].type, craftingItemsReference[i].itemIndex))
                    {
                        if (craftingItemsReference[i].goRef.activeSelf)
                        {
                            craftingItemsReference[i].goRef.SetActive(false);
                        }

                        continue;
                    }
                    
                    // we show only the current selected recipes if they match the current crafting station
                    if (UICraftingCategory.CurrentCraftingToolRequirements.Contains(craftingItemsReference[i].craftingLocation))
                    {
                        // Check current level - NONE default
                        if (UICraftingTierCategory.CurrentSelectedTierRecipes.Contains(craftingItemsReference[i].CraftingTierEnum) 
                            || UICraftingTierCategory.CurrentSelectedTierRecipes.Contains(ResourcesEnum.CraftingTier.All))
                        {
                            craftingItemsReference[i].goRef.SetActive(true);
                            isAnyRecipeVisible = true;
                        }
                        else
                        {
                            craftingItemsReference[i].goRef.SetActive(false);
                        }
                    }
                    else
                    {
                        craftingItemsReference[i].goRef.SetActive(false);
                    }
                }
                
                var isRecipeExist = ReturnIfRecipeExistsForThisTier();
                // True only when something is visible and the tier has recipes; the notice shows
                // whenever either part fails.
                var bothConditionsAreTrue = isAnyRecipeVisible && isRecipeExist;
                noRecipeForThisTierGO.SetActive(!bothConditionsAreTrue);

                if (!bothConditionsAreTrue)
                {
                    // The "no recipe at tier" message wins when both parts fail, so the "not found
                    // yet" text appears only when recipes exist but none are unlocked here.
                    if (!isRecipeExist)
                    {
                        noRecipeForThisTierText.text = LocalizationManager.GetTranslation(msgNoRecipeAtTier);
                    }else if (!isAnyRecipeVisible)
                    {
                        noRecipeForThisTierText.text = LocalizationManager.GetTranslation(msgNoRecipeFoundAtTierYet);
                    }
                }
            }
        }

        // Value 1 puts a vertical Unity UI scrollbar at the top, so each refilter starts the list
        // from its first entry.
        myScrollbar.value = 1;
        var myRect = TabManagerRect.rect;
        myRect.y = 0;
        Canvas.ForceUpdateCanvases();
    }

    /// <summary>
    /// Helper to check if by any chances we have No match for a recipe yet
    /// </summary>
    /// <returns></returns>
    private bool ReturnIfRecipeExistsForThisTier()
    {
        // With nothing unlocked the answer is always false, skipping the station by tier loop.
        if (!ResourceManager.Instance.ReturnIfRecipeUnlocked())
            return false;
        
        var result = 0;
        // Counts every station and tier pair that has a recipe; e.g. 2 stations by 3 tiers makes 6
        // checks, and any single hit returns true.
        for (var i = 0; i < UICraftingCategory.CurrentCraftingToolRequirements.Count; i++)
        {
            for (var j = 0; j < UICraftingTierCategory.CurrentSelectedTierRecipes.Count; j++)
            {
                result += ResourceManager.Instance.IsRecipeAvailableAtTier(UICraftingCategory.CurrentCraftingToolRequirements[i],
                    UICraftingTierCategory.CurrentSelectedTierRecipes[j]) ? 1 : 0;   
            }            
        }

        return result > 0;
    }
    #endregion
    
    #region Logic to generate list recipes

    /// <summary>
    /// Will Return the dictionary from Resources Manager to Crafting UI
    /// </summary>
    private void SetCraftingItemsReferences()
    {
        if (craftingInstanceGO)
        {
            //Get Dictionary from Resource Manager
            var dictChecking = ResourceManager.Instance.DictOfResourcesItemRef;
            
            if (dictChecking.Count < 1)
                return;

            foreach (var items in dictChecking)
            {
                // These four item types never get a crafting entry.
                if (items.Key != typeof(Raw) && items.Key != typeof(Key) && items.Key != typeof(Building)
                    && items.Key != typeof(SpellRune))
                {
                    // Sending the list of String (Name of Recipe)
                    for (var j = 0; j < items.Value.Count; j++)
                    {
                        // Disabled or uncraftable items get no entry, so itemIndex keeps their
                        // position in the source list with gaps.
                        if (items.Value[j].isRecipeDisabled || !items.Value[j].canCraft)
                            continue;
                        
                        var go = CreateRecipeInstance(items.Key, items.Value[j], out var myClass);
                        // We check if the player has unlocked the recipe and make visible or not
                        go.SetActive(items.Value[j].isFound);
                        UpdateGameObjectRef(items.Value[j], go, myClass, items.Value[j].craftingToolEnum, j, items.Key, items.Value[j].craftingTierEnum);
                    }
                }
            }

            //Sort Recipes by Alphabetical order
            craftingItemsReference.Sort((x, y) => x.name.CompareTo(y.name));
            // Sibling order must follow the sorted list, otherwise the layout would show creation
            // order rather than alphabetical order.
            SortAllRecipesItems();
        }
    }

    /// <summary>
    /// Sort All items so they correspond with their sibling by index
    /// </summary>
    private void SortAllRecipesItems()
    {
        for (int i = 0; i < craftingItemsReference.Count; i++)
        {
            craftingItemsReference[i].goRef.transform.SetSiblingIndex(i);
        }   
    }
    
    /// <summary>
    /// Create the object and return it
    /// </summary>
    /// <param name="type"></param>
    /// <param name="resourceItem"></param>
    /// <param name="myClass"></param>
    /// <returns></returns>
    private GameObject CreateRecipeInstance(Type type, ResourcesItem resourceItem, out ResourcesEnum.Class myClass)
    {
        //We instantiate a new GameObject child from the Crafting List 
        var go = Instantiate(craftingInstanceGO, transform);

        //We rename it and set it active to show it
        go.name = resourceItem.itemName;
        // Assumes this object has a parent with a RectTransform and the prefab has this child
        // component; either missing throws.
        go.GetComponentInChildren<UIDisableTMPOutsideOfRect>().ParentRectTransform = transform.parent.GetComponent<RectTransform>();
       
        //We find the resource class based on type to assign what Resources enum needs to be accessed
        var hasParsed = Enum.TryParse(type.ToString(), out ResourcesEnum.Class currentResourceEnumClass);
        // Parsing works only when the type name matches an enum member exactly; otherwise the
        // class falls back to None and the component keeps its prefab value.
        if (hasParsed)
        {
            //We assign in Class the enum class value identical to the Scripts type
            go.GetComponent<UISetItemClass>().ResourceEnumClass = currentResourceEnumClass;
            myClass = currentResourceEnumClass;
        }
        else
        {
            //We did not find the Enum
            myClass = ResourcesEnum.Class.None;
        }

        // We set-up the crafting values from the resource item
        go.GetComponent<UICraftingAssignInfo>().SetPrefabInstance(go.name, resourceItem.itemName);
        
        return go;
    }

    /// <summary>
    /// Add to the list of Items for References to Crafting parameters
    /// </summary>
    private void UpdateGameObjectRef(ResourcesItem item, GameObject go, ResourcesEnum.Class resource,
        ResourcesEnum.CraftingToolRequirement craftingLocation, int index, Type itemType, ResourcesEnum.CraftingTier craftingTier)
    {
        //Use the name in the Resource Manager Script
        craftingItemsReference.Add(new CraftingItemsReference
        {
            name = item.itemName,
            goRef = go,
            resourceEnumClass = resource,
            craftingLocation = craftingLocation,
            type = itemType,
            itemIndex = index,
            CraftingTierEnum = craftingTier
        });
    }
    #endregion

    #region Repair tab
    /// <summary>
    /// This methods takes in parameter GameObject and create a recipe repair for Repair Tab
    /// </summary>
    /// <param name="repairItemGO"></param>
    public void AddRepairItems(GameObject repairItemGO)
    {
        //We add an item to the repair list
        if (itemsToRepair.Count < 1)
        {
            // Hides the empty notice before the first entry is added, since the count is still
            // zero at this point.
            noRepairItemsGO.SetActive(false);
        }
        
        //We instantiate a new GameObject child from the Crafting List 
        var go = Instantiate(craftingInstanceGO, transform);
        
        //We rename it and set it active to show it
        go.name = repairItemGO.name;
        go.GetComponentInChildren<UIDisableTMPOutsideOfRect>().ParentRectTransform = transform.parent.GetComponent<RectTransform>();

        // We Assign it and setup
        go.GetComponent<UICraftingAssignInfo>().SetRepairItemChildOfRecipe(repairItemGO);
        
        //Add it to our list
        itemsToRepair.Add(go);
        
        // if we ask for repair, we update it to be displayed imediatly
        go.SetActive(UICraftingCategory.CraftingToolRequirement == ResourcesEnum.CraftingToolRequirement.Repair);
    }
    
    /// <summary>
    /// Toggle Repair Items visibility.
    /// </summary>
    /// <param name="isVisible"></param>
    private void ToggleRepairItems(bool isVisible)
    {
        for (int i = 0; i < itemsToRepair.Count; i++)
        {
            // Null checks cover entries destroyed outside this list.
            if (itemsToRepair[i] != null)
                itemsToRepair[i].SetActive(isVisible);
        }
    }

    /// <summary>
    /// Clear Repair items when new one comes.
    /// </summary>
    public void ClearRepairItems()
    {
        for (int i = 0; i < itemsToRepair.Count; i++)
        {
            if (itemsToRepair[i] != null)
                Destroy(itemsToRepair[i]);
        }
        
        // Destroy is deferred to frame end, so the list is cleared now rather than waiting for the
        // objects to disappear.
        itemsToRepair.Clear();
    }

    #endregion
}
