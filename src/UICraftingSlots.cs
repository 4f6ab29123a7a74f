/*
 * Runs the suggested-recipe panel. When a recipe button is clicked, it looks up the ingredient
 * counts for repair or crafting, fills its ingredient child images and the result icon, and
 * broadcasts RecipeDisplayed so the per-slot and result-slot components update. After each recipe,
 * category, location or reset event, it decides which child slots are locked and which are shown,
 * using the player's unlocked slot counts and the current recipe size. Work is deferred to
 * end-of-frame coroutines, and events are bound in OnEnable and unbound in OnDisable.
 */
using PixelCrushers.DialogueSystem;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This is the panel that contains the suggested recipe
/// </summary>
public class UICraftingSlots : MonoBehaviour
{
    #region Serialized Fields

    /// <summary>
    /// Direct child Images, rebuilt by GetAllDirectChildImages; index i lines up with child i.
    /// </summary>
    [field: Tooltip("Ingredients Images references for all the slots")]
    [field: SerializeField]
    Image[] Ingredients{ get; set; }

    [Tooltip("If TRUE, the slots are hidden and not locked")]
    [SerializeField]
    private bool areSlotsDisabled;

    [SerializeField]
    [Tooltip("If TRUE, the slots are hidden for the known recipes")]
    private bool areSlotsHiddenFromRecipe;

    [SerializeField]
    [Tooltip("This is the background image sprite used for items that have bonuses (epic, etc.)")]
    private Image itemBackgroundImage;

    [SerializeField]
    [Tooltip("This is the result from the crafting window, the icon is reset when we switch categories")]
    private Image spriteResult;

    [SerializeField]
    [Tooltip("This is the current stack text for the result item")]
    private TextMeshProUGUI textResult;

    [SerializeField]
    private Image defaultResultSprite;

    /// <summary>
    /// Every CanvasGroup under this object. Awake requires one per direct child, and the layout
    /// loop indexes slots through it.
    /// </summary>
    [SerializeField]
    [Tooltip("Filled Dynamically - Set to serialized to be able to debug the behavior")]
    CanvasGroup[] slotsCanvas;

    #endregion

    #region Key Fields    
    
    private UICraftingItemCreation UICraftingItemCreation
    {
        get;
        set;
    }

    private UICraftingManualSlots UICraftingManualSlots
    {
        get;
        set;
    }
    
    /// <summary>
    /// Maps ingredient name to required count for the displayed recipe. It is null until a recipe
    /// is shown, and emptied by ResetMaterials when clearing.
    /// </summary>
    private Dictionary<string, int> ItemCraftingInfo
    {
        get;
        set;
    }

    public delegate void OnRecipeDisplayed(Dictionary<string, int> craftingInfo, string recipeName, InventoryManager.Item myItem);
    public static event OnRecipeDisplayed RecipeDisplayed;

    #endregion

    #region Key Functions

    private void OnEnable()
    {
        if (!UICraftingManualSlots)
        {
            UICraftingManualSlots = FindObjectOfType<UICraftingManualSlots>();
        }

        if (!UICraftingItemCreation)
        {
            UICraftingItemCreation = FindObjectOfType<UICraftingItemCreation>();
        }

        // Unsubscribing first ensures each handler is attached once.
        RemoveEvents();
        UICraftingButtonUpdateIngredients.CraftingRecipeSelected += CraftingRecipeSelected;        
        UICraftingManager.CraftingManualRecipeChange += CraftingRecipeChange;
        UICraftingManager.CraftingRecipeListSelected += CraftingRecipeChange;
        PlayerManager.LocationHasChanged += UpdateSlots;
        UICraftingResultSlot.IngredientReset += IngredientReset;

        if (PlayerManager.Instance != null)
        {
            UpdateSlots(PlayerManager.CraftingToolRequiredForPlayer, false);
        }
    }

    private void OnDisable()
    {
        RemoveEvents();
    }

    private void RemoveEvents()
    {        
        UICraftingButtonUpdateIngredients.CraftingRecipeSelected -= CraftingRecipeSelected;       
        UICraftingManager.CraftingManualRecipeChange -= CraftingRecipeChange;
        UICraftingManager.CraftingRecipeListSelected -= CraftingRecipeChange;
        PlayerManager.LocationHasChanged -= UpdateSlots;
        UICraftingResultSlot.IngredientReset -= IngredientReset;
    }

    private void Awake()
    {
        slotsCanvas = GetComponentsInChildren<CanvasGroup>();
        // GetComponentsInChildren also counts this object and deeper active descendants that carry
        // a CanvasGroup, so the total must equal the direct child count or Awake throws.
        if (slotsCanvas.Length != transform.childCount)
        {
            throw new NotSupportedException("Inconsistent value found for slotsCanvas - slotsCanvas.Length " + " " + 
                slotsCanvas.Length.ToString() + " != transform.childCount : " + transform.childCount.ToString());
        }
    }

    private void IngredientReset(bool forceClear)
    {
        UpdateSlots(PlayerManager.CraftingToolRequiredForPlayer);
    }

    private void CraftingRecipeChange(bool clearCrafting, bool isEnchant, bool isRepair, bool forceClear)
    {
        // Either flag clears the stored recipe and the result icon.
        ResetMaterials(clearCrafting || forceClear);
        UpdateSlots(PlayerManager.CraftingToolRequiredForPlayer);
    }

    private void CraftingRecipeSelected(string myName, InventoryManager.Item myItem)
    {
        // called when button is clicked
        if (this.enabled)
        {
            StartCoroutine(CraftStartCoroutine(myName, myItem));
        }
    }

    /// <summary>
    /// Waits for the whole recipe setup before the layout pass, so the slot count uses the new
    /// ItemCraftingInfo.
    /// </summary>
    private IEnumerator CraftStartCoroutine(string myName, InventoryManager.Item myItem)
    {
        if(!this.enabled)
        {
            yield break;
        }

        yield return StartCoroutine(CraftingStart(myName, myItem));
        UpdateSlots(PlayerManager.CraftingToolRequiredForPlayer);
    }

    /// <summary>
    /// Called when we enter a new trigger zone (scene, cave, building, etc.)
    /// </summary>
    /// <param name="craftingLocation"></param>
    private void UpdateSlots(ResourcesEnum.CraftingToolRequirement craftingLocation, bool isAreaLevelChange = false)
    {
        if (this.enabled)
        {
            // StopAllCoroutines stops every coroutine on this component, not only earlier layout
            // passes. That includes a CraftStartCoroutine still waiting inside CraftingStart.
            StopAllCoroutines();
            StartCoroutine(UpdateSlotsByNb());
        }
    }

    private IEnumerator UpdateSlotsByNb()
    {
        yield return new WaitForEndOfFrame();

        // While enchanting, a character that cannot enchant leaves the current layout unchanged.
        if (UIEnchantCrafting.IsRecipeEnchanting == true && PlayerManager.Instance.ReturnCurrentSelectedCharacter().CanCharacterEnchantItems() == false)
        {
            yield break;
        }

        // set the locked slots
        PlayerManager.Instance.ReturnAvailableSlotFromCraftingMenu(out int slotsAvailable, out int slotsUnavailable);

        // slots that are available for when recipe is known - if it has no recipe, only one needed
        int slotsAreAvailableForRecipeCount
            = ItemCraftingInfo == null ? 1 : ItemCraftingInfo.Count > 1 ? ItemCraftingInfo.Count : 1;

        // True only when areSlotsHiddenFromRecipe is set and no manual recipe mode is active,
        // because || binds tighter than ?:.
        bool hideSlots = !areSlotsHiddenFromRecipe || UIManualCrafting.IsOneOfManualRecipeMode ? false : true;

        // update the locks and active states accordingly
        for (int i = 0; i < slotsCanvas.Length; i++)
        {
            // set the locked image state
            if (i < slotsAvailable)
            {
                // make available                
                SetLockState(i, isEnabled: false);
            }
            else
            {                
                // make unavailable                
                SetLockState(i, isEnabled: true);
            }

            if (areSlotsDisabled == true && hideSlots == false)
            {
                // In this branch, slot i is shown when i is below slotsUnavailable.
                if (i < slotsUnavailable)
                {
                    EnableSlot(i, true);
                    continue;
                }

                // disable on purpose if still not unlocked
                EnableSlot(i, false);
                continue;
            }
            else if(areSlotsDisabled == true && hideSlots == true)
            {
                // hide slots if areSlotsHiddenFromRecipe is TRUE
                if (i < slotsAreAvailableForRecipeCount)
                {
                    EnableSlot(i, true);
                    continue;
                }

                // disable on purpose if still not unlocked
                EnableSlot(i, false);
                continue;
            }            
        }
    }

    private void EnableSlot(int slotCanvasIndex, bool isVisible)
    {
        slotsCanvas[slotCanvasIndex].gameObject.SetActive(isVisible);
    }

    private void SetLockState(int slotCanvasIndex, bool isEnabled)
    {
        // Includes inactive children and the slot itself. Only the first Transform named
        // lockClosed is toggled, and a slot without one is left as is.
        List<Transform> children = slotsCanvas[slotCanvasIndex].GetComponentsInChildren<Transform>(true).ToList();
        for (int i = 0; i < children.Count; i++)
        {
            Transform item = children[i];
            if (item.name == UICraftingTextTemplate.instance.lockClosed)
            {
                item.gameObject.SetActive(isEnabled);
                return;
            }
        }
    }

    /// <summary>
    /// Called when one of the available recipe button is called to show the ingredients required
    /// </summary>
    /// <param name="myName"></param>
    /// <param name="myItem"></param>
    /// <returns></returns>
    IEnumerator CraftingStart(string myName, InventoryManager.Item myItem)
    {
        // The manual recipe is cleared before the end-of-frame wait, so the new recipe is drawn
        // only after that clear.
        this.UICraftingManualSlots.ClearManualRecipe(true);
        yield return new WaitForEndOfFrame();
        // so we only handle how many image slots we have
        GetAllDirectChildImages();

        // The repair category asks for the repair requirements of the given item; all other
        // categories use the crafting recipe by name.
        if (UICraftingCategory.CraftingToolRequirement == ResourcesEnum.CraftingToolRequirement.Repair)
        {
            ItemCraftingInfo = ResourceManager.Instance.ReturnRequirementForRepair(myName, myItem);
        }
        else
        {
            ItemCraftingInfo = ResourceManager.Instance.ReturnRequirementForCrafting(myName);
        }

        int index = 0;
        if (ItemCraftingInfo == null)
        {
            // A null requirement set stops here and leaves the ingredient slots and result icon as
            // they were.
            Debug.LogError("Dictionary for crafting item is null - invalid object is checked in the crafting section", this.gameObject);
            yield break;
        }

        ResourceManager.Instance.SetSprite(spriteResult, myName);
        itemBackgroundImage.color = myItem != null ? UIColorItemIconTemplate.Instance.ReturnItemSpriteColor(myItem.resourcesItem) : UIColorItemIconTemplate.Instance.defaultItemColor;

        // Clears old ingredient images without emptying the freshly loaded ItemCraftingInfo. It
        // also broadcasts a null RecipeDisplayed, so listeners clear before the full broadcast
        // below.
        ResetMaterials(false);
        foreach (KeyValuePair<string, int> item1 in ItemCraftingInfo)
        {
            UpdateMaterialInstance(item1.Key, index);
            index++;
        }

        // UI Update
        RecipeDisplayed?.Invoke(ItemCraftingInfo, myName, myItem);

        // Enable Result Icon Renderer
        itemBackgroundImage.enabled = true;
        spriteResult.enabled = true;
        spriteResult.gameObject.name = myName;

        defaultResultSprite.enabled = false;
    }

    /// <summary>
    /// This is to be able to disable and visually show the proper Ingredient slots
    /// </summary>
    private void GetAllDirectChildImages()
    {
        Ingredients = new Image[transform.childCount];
        for (int i = 0; i < transform.childCount; i++)
        {
            Ingredients[i] = transform.GetChild(i).GetComponent<Image>();
        }
    }

    /// <summary>
    /// Reset all ingredients
    /// </summary>
    public void ResetMaterials(bool clearCrafting)
    {
        if (clearCrafting && ItemCraftingInfo != null)
        {
            ItemCraftingInfo.Clear();
        }

        this.UICraftingManualSlots.ClearManualRecipe(true);
        UICraftingItemCreation.ResetCraftingInfo();

        if (Ingredients == null)
        {
            GetAllDirectChildImages();
        }

        foreach (Image item in Ingredients)
        {
            if (item.enabled)
            {
                // disable the image renderer - UI item
                Image image = item.gameObject.GetComponentsInChildren<Image>(true)[1];
                image.gameObject.name = UICraftingTextTemplate.instance.ingredient;
                if (image)
                {
                    image.enabled = false;
                }

                // In manual mode the icon's sprite is also removed and the object is renamed for
                // manual recipes.
                if (UIManualCrafting.IsRecipeManual)
                {
                    image.sprite = null;
                    image.gameObject.name = UICraftingTextTemplate.instance.manualRecipe;
                }
            }
        }

        // Only a full clear hides the result icon and shows the placeholder.
        if (clearCrafting)
        {
            itemBackgroundImage.enabled = false;
            spriteResult.enabled = false;
            defaultResultSprite.enabled = true;
            textResult.text = string.Empty;
        }

        // check against ItemIconResult
        RecipeDisplayed?.Invoke(null, null, null);
    }

    /// <summary>
    /// Update the dictionary one by one that are displayed
    /// </summary>
    /// <param name="iconName"></param>
    /// <param name="index"></param>
    void UpdateMaterialInstance(string iconName, int index)
    {
        // Indices past the last child image are ignored, so a recipe with more ingredients than
        // slots shows only the first ones.
        if (index < Ingredients.Length)
        {
            // UI Update
            Image image = Ingredients[index].gameObject.GetComponentsInChildren<Image>(true)[1];
            if (image)
            {
                image.enabled = true;
                ResourceManager.Instance.SetSprite(image, iconName);
                image.gameObject.name = iconName;
            }
        }
    }

    #endregion
}
