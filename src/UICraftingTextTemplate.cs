/*
 * Provides a shared table of string keys for the crafting UI, covering default requirement and
 * slot names, button and tooltip localization keys, and tutorial overlay text. One method picks a
 * key from static mode flags on the enchant, repair and manual crafting panels. The other picks a
 * key from the name of a crafting section.
 */
using UnityEngine;

public class UICraftingTextTemplate : MonoBehaviour
{
    public static UICraftingTextTemplate instance;

    void OnEnable()
    {
        // The first enabled copy becomes the instance that other scripts use to read these keys.
        if (instance == null)
        {
            instance = this;
        }
    }
    #region Default Crafting Reqs Names
    [Header ("Default Reqs Names")]
    [Tooltip("When the station icon requirement is not updated or doesn't required any station / fire camp")]
    public string noneReqSet = "NoneReq";

    public string noTierSet = "NoTierReq";
    public string noSkillSet = "NoSkillReq";

    public string skillSuffix = "Req";
    #endregion

    #region Crafting Button Slot Default Names
    [Header ("UICraftingSlots Default Names")]
    public string ingredient = "ingredient";

    public string lockClosed = "LockClosed";
    public string manualRecipe = "manualrecipe";
    #endregion

    #region Crafting String ID SetUp
    [Header("Button String ID Text")]
    public string ingredientRecipeTextCategory = "IngredientRecipeTextCategory";

    public string ingredientRepairTextCategory = "IngredientRepairTextCategory";
    public string ingredientUncraftTextCategory = "IngredientUncraftTextCategory";
    public string ingredientEnchantTextCategory = "IngredientEnchantTextCategory";

    /// <summary>
    /// Picks the ingredient text category from the mode flags in priority order. Enchanting wins
    /// only while repair is off, so with enchant and repair both set, the repair key is returned.
    /// Manual without enchanting gives the uncraft key; that branch is checked before repair, so
    /// manual plus repair also gives uncraft. Enchant plus manual gives enchant. With no flag set,
    /// the plain recipe key is returned.
    /// </summary>
    public string ReturnCurrentCraftingTextID()
    {
        if (UIEnchantCrafting.IsRecipeEnchanting && !UIRepairCrafting.IsRecipeRepair)
        {
            return ingredientEnchantTextCategory;
        }
        else if (!UIEnchantCrafting.IsRecipeEnchanting && UIManualCrafting.IsRecipeManual)
        {
            return ingredientUncraftTextCategory;
        }
        else if (UIRepairCrafting.IsRecipeRepair)
        {
            return ingredientRepairTextCategory;
        }
        else
        {
            return ingredientRecipeTextCategory;
        }
    }

    /// <summary>
    /// Keys for the action button labels, one for each mode: craft, uncraft, repair, enchant and
    /// disenchant.
    /// </summary>
    [Header("Button String ID Text")]
    public string craftingText = "CraftButton";

    public string uncraftingText = "UncraftButton";
    public string repairText = "RepairButton";
    public string enchantText = "EnchantButton";
    public string disenchantText = "DisenchantButton";
    #endregion

    #region Localization Crafting
    [Header("Localization Crafting Station Text")]
    public string station = "Station";

    public string tier = "Tier";
    public string tierNextLevel = "TierNextLevel";

    [Header("Items Text")]
    public string resistance = "Resistance";
    #endregion

    #region Localization Tooltips Info
    [Header("Localization Tooltip Text")]
    public string coolDownText = "CoolDown";

    public string dmgRangeText = "DmgRange";
    public string armorClassText = "ArmorClass";
    public string minIntReqText = "minIntReq";
    public string treasureMapPlanText = "TreasureMapPlan";
    public string spellRuneText = "SpellRune";
    public string weightText = "Weight";
    public string canEnchantText = "CanEnchant";
    public string canEnchantItemListText = "CanEnchantItemList";

    public string pistolAttackRange = "PistolAttackRange";
    public string pistolShot = "PistolShot";
    public string pistolBullets = "PistolBullets";
    public string meters = "Meters";
    public string itemProperties = "EnchantmentProperties";
    #endregion

    #region Tutorial Overlay
    [Header ("Tutorial Overlay")]
    public string craftingInventoryDesc = "CraftingInventoryDesc";
    public string craftingRecipeListDesc = "CraftingRecipeListDesc";
    public string craftingTiersDesc = "CraftingTiersDesc";
    public string craftingFiltersDesc = "CraftingFiltersDesc";
    public string craftingReqListDesc = "CraftingReqListDesc";
    public string craftingResultDesc = "CraftingResultDesc";
    public string recipeListTooltipName = "RecipeList";
    public string recipeItem = "RecipeItem";
    public string tierFilterTooltipName = "TierFilter";
    public string stationFilterTooltipName = "StationFilter";
    public string craftingReqListTooltipName = "CraftingReqList";
    public string craftingResultListTooltipName = "CraftingResultList";

    /// <summary>
    /// Maps a section name to its tutorial description key by exact, case-sensitive comparison with
    /// the current field values, so editing a tooltip name in the inspector changes what matches.
    /// </summary>
    public string ReturnTooltipTextForCraftingSection(string currentSection)
    {

        if (currentSection == recipeListTooltipName)
        {
            // The recipe list description depends on the mode. Only with enchant, repair and
            // manual all off is the recipe list text returned. For example, repair alone gives
            // craftingInventoryDesc.
            if (!UIEnchantCrafting.IsRecipeEnchanting && !UIRepairCrafting.IsRecipeRepair && !UIManualCrafting.IsRecipeManual)
            {
                return craftingRecipeListDesc;
            }
            else
            {
                return craftingInventoryDesc;
            }
            
        }
        else if (currentSection == stationFilterTooltipName)
        {
            return craftingFiltersDesc;
        }
        else if (currentSection == tierFilterTooltipName)
        {
            return craftingTiersDesc;
        }
        else if (currentSection == craftingReqListTooltipName)
        {
            return craftingReqListDesc;
        }
        else if (currentSection == craftingResultListTooltipName)
        {
            return craftingResultDesc;
        }
        else
        {
            // Any name that matches none of the five section names falls through to here,
            // including recipeItem's default value and an empty string.
            return string.Empty;
        }
    }
    #endregion
}
