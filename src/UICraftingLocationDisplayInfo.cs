/*
 * Shows which crafting station and tier the selected recipe needs, using a station sprite, a
 * tooltip name and a tier label. It listens for recipe display, recipe list selection and manual
 * ingredient changes. Each redraw goes through ClearIcons, which starts
 * WaitForManualCraftingUpdate. That coroutine checks the static mode flags: manual mode without
 * repair or enchanting shows the MinCampFire station, manual enchanting shows the enchanting
 * station, and any other mode applies the sprite it was passed. Redraw entry points call
 * StopAllCoroutines first, so only the latest request finishes, and nothing is drawn while the
 * object is inactive in the hierarchy.
 */
using I2.Loc;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UICraftingLocationDisplayInfo : MonoBehaviour
{
    [Tooltip("BackgroundRequirement - Set the text to help describe the needs")]
    [SerializeField] TextMeshProUGUI ingredientDescriptionText;
    /// <summary>
    /// Appended to the station name before it is stored as the station image's object name, so a
    /// station name X becomes "XReq".
    /// </summary>
    [SerializeField] string suffixForTooltipStation = "Req";
    [SerializeField] TextMeshProUGUI tierText;
    [SerializeField] Image currentSpriteForStation;
    /// <summary>
    /// Shown when the recipe has no tier, in place of the tier label.
    /// </summary>
    [SerializeField] Image defaultNoTierIcon;

    private void OnEnable()
    {
        // Removing the handlers before adding them keeps repeated enables from subscribing the
        // same handler twice.
        UICraftingSlots.RecipeDisplayed -= RecipeDisplayed;
        UICraftingManager.CraftingRecipeListSelected -= CraftingRecipeListDisplayed;
        UICraftingManualSlots.CraftingIngredientChanged -= IngredientsHavechanged;

        UICraftingSlots.RecipeDisplayed += RecipeDisplayed;
        UICraftingManager.CraftingRecipeListSelected += CraftingRecipeListDisplayed;
        UICraftingManualSlots.CraftingIngredientChanged += IngredientsHavechanged;

        StartCoroutine(WaitForInstance());
    }
    private void OnDisable()
    {
        UICraftingSlots.RecipeDisplayed -= RecipeDisplayed;
        UICraftingManager.CraftingRecipeListSelected -= CraftingRecipeListDisplayed;
        UICraftingManualSlots.CraftingIngredientChanged -= IngredientsHavechanged;
    }
    IEnumerator WaitForInstance()
    {
        // Polls once per frame until the text template singleton exists, because the translation
        // lookup below needs it.
        while (UICraftingTextTemplate.instance == null)
        {
            yield return null;
        }

        // Only fills an empty description, so text already set is kept.
        if (ingredientDescriptionText && string.IsNullOrEmpty(ingredientDescriptionText.text))
        {
            ingredientDescriptionText.text = LocalizationManager.GetTranslation(UICraftingTextTemplate.instance.ReturnCurrentCraftingTextID());
        }
    }
    void CraftingRecipeListDisplayed(bool isRecipeManual, bool isEnchant, bool isRepair, bool forceClear)
    {
        // Only a forced clear resets the display; other list selections leave it as it is.
        if (forceClear)
        {
            ClearIcons();
        }
    }
    void RecipeDisplayed(System.Collections.Generic.Dictionary<string, int> craftingInfo, string recipeName, InventoryManager.Item item)
    {
        //set to a default sprite, then use the crafting station sprite if valid
        StopAllCoroutines();
        StartCoroutine(DelayCraftingDisplay(recipeName));
    }
    IEnumerator DelayCraftingDisplay(string recipeName)
    {
        // Runs the lookup at the end of the current frame rather than inside the event call.
        yield return new WaitForEndOfFrame();
        ResourcesItem recipeItem = ResourceManager.Instance.ReturnItemInstance(recipeName);
        // When no item is found for the recipe name, the display falls back to the default
        // station.
        if (recipeItem == null)
        {
            ClearIcons();
            yield break;
        }

        // Repair reads the durability tier and tool requirements instead of the crafting ones, and
        // names the tier through ReturnCraftingStationTierName rather than the enum's ToString.
        if (UICraftingCategory.CraftingToolRequirement == ResourcesEnum.CraftingToolRequirement.Repair)
        {
            // A tier of None hides the tier label and shows the no-tier icon; any other tier does
            // the reverse.
            bool isTextEnabled = recipeItem.durabilityTierRequirementEnum != ResourcesEnum.CraftingTier.None;
            tierText.text = ResourcesEnum.ReturnCraftingStationTierName(recipeItem.durabilityTierRequirementEnum);
            ClearIcons(ResourcesEnum.ReturnCraftingStationSprite(recipeItem.durabilityToolRequirementEnum), ResourcesEnum.ReturnCraftingStationName(recipeItem.durabilityToolRequirementEnum) + suffixForTooltipStation, !isTextEnabled, isTextEnabled);
        }
        else
        {
            bool isTextEnabled = recipeItem.craftingTierEnum != ResourcesEnum.CraftingTier.None;
            tierText.text = recipeItem.craftingTierEnum.ToString();
            ClearIcons(ResourcesEnum.ReturnCraftingStationSprite(recipeItem.craftingToolEnum), ResourcesEnum.ReturnCraftingStationName(recipeItem.craftingToolEnum) + suffixForTooltipStation, !isTextEnabled, isTextEnabled);
        }
    }
    void IngredientsHavechanged(bool haveIngredients)
    {
        // Clears only when ingredients are present and ReturnIfOnlyOneIngredient returns true.
        if (haveIngredients && UICraftingManualSlots.Instance.ReturnIfOnlyOneIngredient(out _))
        {
            ClearIcons();
        }
    }
    public void ClearIcons()
    {
        StopAllCoroutines();
        // Unity cannot start a coroutine on an inactive object, so the update is skipped while the
        // panel is hidden.
        if (gameObject.activeInHierarchy)
        {
            // The default is station None, with the no-tier icon on and the tier label off; the
            // mode check can still override it.
            StartCoroutine(WaitForManualCraftingUpdate(ResourcesEnum.ReturnCraftingStationSprite(ResourcesEnum.CraftingToolRequirement.None), ResourcesEnum.ReturnCraftingStationName(ResourcesEnum.CraftingToolRequirement.None) + suffixForTooltipStation, true, false));
        }
    }
    public void ClearIcons(Sprite sprite, string spriteStationName, bool defaultNoTierIconIsEnabled, bool tierTextIsEnabled)
    {
        StopAllCoroutines();
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(WaitForManualCraftingUpdate(sprite, spriteStationName, defaultNoTierIconIsEnabled, tierTextIsEnabled));
        }
    }
    IEnumerator WaitForManualCraftingUpdate(Sprite sprite, string spriteStationName, bool defaultNoTierIconIsEnabled, bool tierTextIsEnabled)
    {
        //if the item is being crafted as blind recipe, we need to override the display
        if (UIManualCrafting.IsRecipeManual && !UIRepairCrafting.IsRecipeRepair && !UIEnchantCrafting.IsRecipeEnchanting)
        {
            StartCoroutine(SetUncraftingIcons());
        }
        else if (UIManualCrafting.IsRecipeManual && !UIRepairCrafting.IsRecipeRepair && UIEnchantCrafting.IsRecipeEnchanting)
        {
            StartCoroutine(SetEnchantingIcons());
        }
        else
        {
            StartCoroutine(SetIcons(sprite, spriteStationName, defaultNoTierIconIsEnabled, tierTextIsEnabled));
        }

        yield return null;
    }

    IEnumerator SetIcons(Sprite sprite, string spriteStationName, bool defaultNoTierIconIsEnabled, bool tierTextIsEnabled)
    {
        // The description is refreshed on every icon update, so it follows the current crafting
        // text ID.
        if(ingredientDescriptionText)
        {
            ingredientDescriptionText.text = LocalizationManager.GetTranslation(UICraftingTextTemplate.instance.ReturnCurrentCraftingTextID());
        }

        currentSpriteForStation.sprite = sprite;
        currentSpriteForStation.name = spriteStationName;
        defaultNoTierIcon.enabled = defaultNoTierIconIsEnabled;
        tierText.gameObject.SetActive(tierTextIsEnabled);
        yield return null;
    }

    IEnumerator SetEnchantingIcons()
    {
        //clear the tier icon for enchanting
        bool isTextEnabled = false;
        tierText.text = ResourcesEnum.ReturnCraftingStationTierName(ResourcesEnum.CraftingTier.None);
        // Waits for SetIcons to finish before resetting the enchanting skill feedback icon.
        yield return StartCoroutine(SetIcons(ResourcesEnum.ReturnCraftingStationSprite(ResourcesEnum.CraftingToolRequirement.Enchanting), ResourcesEnum.ReturnCraftingStationName(ResourcesEnum.CraftingToolRequirement.Enchanting) + suffixForTooltipStation, !isTextEnabled, isTextEnabled));

        UICraftingEnchanting.Instance.ResetSkillFeedbackIcon();
        yield return null;
    }
    IEnumerator SetUncraftingIcons()
    {
        //clear the tier icon for uncrafting
        bool isTextEnabled = false;
        tierText.text = ResourcesEnum.ReturnCraftingStationTierName(ResourcesEnum.CraftingTier.None);

        // Not awaited; SetIcons has no yield before its assignments, so they are applied as soon
        // as it starts.
        StartCoroutine(SetIcons(ResourcesEnum.ReturnCraftingStationSprite(ResourcesEnum.CraftingToolRequirement.MinCampFire), ResourcesEnum.ReturnCraftingStationName(ResourcesEnum.CraftingToolRequirement.MinCampFire) + suffixForTooltipStation, !isTextEnabled, isTextEnabled));
        yield return null;
    }

    /// <summary>
    /// Pairs a crafting tool requirement with a scene object.
    /// </summary>
    public class CraftingToolReferences
    {
        public ResourcesEnum.CraftingToolRequirement craftingTool;
        public GameObject goRef;
    }
}
