/*
 * On click, sets the recipe tabs' default toggle for this building type. It then finds the
 * crafting tier category that matches the player's current building tier and enables all lower
 * tiers in it.
 */
using System.Linq;
using UnityEngine;

public class UIButtonOpenCraftStation : UIButtonBase
{
    public BuildingClass.BuildingType buildingType;

    [SerializeField] bool addFireCampStationFilterByDefault = true;

    public override void ButtonClicked()
    {
        #region Set Default Toggle
        UICraftingRecipeTabs.Instance.SetDefaultToggle(buildingType, addFireCampStationFilterByDefault);
        #endregion

        #region Unlock all previous lists
        ResourcesEnum.CraftingTier currentCraftingTier = BuildingClass.ReturnCraftingTierFromBuildingLevel(PlayerCraftingLocation.instance.CurrentBuildingTier);

        // Includes inactive objects, since the category can be hidden; if no category matches the
        // tier, nothing is unlocked.
        var currentCraftingTierCategory = FindObjectsByType<UICraftingTierCategory>(FindObjectsInactive.Include, FindObjectsSortMode.None)
           .Where(x => x.resourceTier == currentCraftingTier)
           .FirstOrDefault();

        if (currentCraftingTierCategory)
           currentCraftingTierCategory.EnableAllLowerCraftingTiers();
        #endregion
    }
}
