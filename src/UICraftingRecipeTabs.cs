/*
 * Holds the crafting window's filter toggles and sets the static recipe filters read by
 * UICraftingCategory and UICraftingTierCategory. Visual resets use SetIsOnWithoutNotify with an
 * instant CrossFadeAlpha, so toggles change their look without firing their listeners.
 * SetDefaultToggle and ResetCraftingToggle instead assign isOn, which does notify.
 * SetDefaultToggle maps a building type to a tool requirement, turns on the matching toggle and
 * replays its click through its EventTrigger.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class UICraftingRecipeTabs : MonoBehaviour
{
    public Toggle none;
    public Toggle fireCamp;
    public Toggle blacksmith;
    public Toggle tailoring;
    public Toggle jeweller;
    public Toggle woodworking;
    public Toggle alchemist;
    public Toggle enchanting;
    public Toggle reset;
    public Toggle repair;
    public Toggle customCrafting;
    /// <summary>
    /// Set by the first instance enabled; later ones leave it unchanged.
    /// </summary>
    public static UICraftingRecipeTabs Instance { get; set; }

    private void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// Set all filters to default on Reload Game
    /// </summary>
    public void ResetFilterTogglesOnReload()
    {
        // The tool requirement, the requirement list and the tier all go back to None.
        SetFilters(ResourcesEnum.CraftingToolRequirement.None, new List<ResourcesEnum.CraftingToolRequirement> { ResourcesEnum.CraftingToolRequirement.None }, ResourcesEnum.CraftingTier.None);
        ResetCraftingRecipeToggles(true);
        ResetCustomCraftingToggles(true);
        // Leaves the none toggle off, but SetNoneToggle still shows its graphic at full alpha.
        SetNoneToggle(false);
    }

    public void SetNoneToggle(bool isOn)
    {
        // Graphic alpha is set to 1 whatever isOn is; the zero duration makes the change instant.
        none.SetIsOnWithoutNotify(isOn);
        none.graphic.CrossFadeAlpha(1, 0f, true);
    }

    void SetFilters(ResourcesEnum.CraftingToolRequirement craftingToolRequirement, List<ResourcesEnum.CraftingToolRequirement> currentCraftingToolRequirements, ResourcesEnum.CraftingTier craftingTier)
    {
        UICraftingCategory.CraftingToolRequirement = craftingToolRequirement;
        UICraftingCategory.CurrentCraftingToolRequirements = currentCraftingToolRequirements;
        UICraftingTierCategory.SelectedTierRecipe = craftingTier;
    }

    /// <summary>
    /// Set the default toggle when using Campfire and other
    /// </summary>
    /// <param name="buildingType"></param>
    /// <param name="shouldAddFireCampFilter"></param>
    public void SetDefaultToggle(BuildingClass.BuildingType buildingType, bool shouldAddFireCampFilter)
    {
        // The building type's name is parsed case-insensitively, so Campfire matches CampFire; a
        // name with no matching value gives None.
        ResourcesEnum.CraftingToolRequirement craftingToolRequirementObject = GetEnumValue(buildingType.ToString());
        // The list always starts with None, and the parsed value is added only when it differs, so
        // a None building leaves just [None].
        List<ResourcesEnum.CraftingToolRequirement> currentCraftingToolRequirements = new List<ResourcesEnum.CraftingToolRequirement> { ResourcesEnum.CraftingToolRequirement.None };
        if (!currentCraftingToolRequirements.Contains(craftingToolRequirementObject))
        {
            currentCraftingToolRequirements.Add(craftingToolRequirementObject);
        }
        SetFilters(craftingToolRequirementObject, currentCraftingToolRequirements, ResourcesEnum.CraftingTier.None);
        ResetCustomCraftingToggles(true);
        // CampFire is added to the same list object given to SetFilters, after that call; for a
        // campfire building the list already holds it, so SetFireCampFilter is not called here.
        if (shouldAddFireCampFilter)
        {
            if (!currentCraftingToolRequirements.Contains(ResourcesEnum.CraftingToolRequirement.CampFire))
            {
                currentCraftingToolRequirements.Add(ResourcesEnum.CraftingToolRequirement.CampFire);
                SetFireCampFilter();
            }
        }

        Toggle toggle = null;
        // Assigning isOn fires each toggle's onValueChanged listeners, unlike the
        // SetIsOnWithoutNotify resets.
        switch (buildingType)
        {
            case BuildingClass.BuildingType.Campfire:
                fireCamp.isOn = true;
                toggle = fireCamp;
                break;
            case BuildingClass.BuildingType.Enchanting:
                enchanting.isOn = true;
                toggle = enchanting;
                break;
            case BuildingClass.BuildingType.Woodworking:
                woodworking.isOn = true;
                toggle = woodworking;
                break;
            case BuildingClass.BuildingType.Alchemist:
                alchemist.isOn = true;
                toggle = alchemist;
                break;
            case BuildingClass.BuildingType.Tailoring:
                tailoring.isOn = true;
                toggle = tailoring;
                break;
            case BuildingClass.BuildingType.Jeweller:
                jeweller.isOn = true;
                toggle = jeweller;
                break;
            case BuildingClass.BuildingType.Blacksmith:
                blacksmith.isOn = true;
                toggle = blacksmith;
                break;
            case BuildingClass.BuildingType.None:
                none.isOn = true;
                toggle = none;
                break;
        }
        toggle.gameObject.GetComponent<UICraftingDisablePanel>()?.SetCanvasVisibility();
        // Replays a click through the toggle's EventTrigger with a fresh event for the current
        // EventSystem, so its click entries run as if the toggle had been clicked.
        toggle.gameObject.GetComponent<EventTrigger>()?.OnPointerClick(new PointerEventData(EventSystem.current));
    }

    /// <summary>
    /// Parsing ignores case, and an unmatched name gives None instead of throwing.
    /// </summary>
    private ResourcesEnum.CraftingToolRequirement GetEnumValue(string enumString)
    {
        if (Enum.TryParse(enumString, true, out ResourcesEnum.CraftingToolRequirement result))
        {
            return result;
        }
        else
        {
            return ResourcesEnum.CraftingToolRequirement.None;
        }
    }

    /// <summary>
    /// Just Use the Graphic no Toggle Event for better performance
    /// </summary>
    public void ResetCraftingRecipeToggles(bool isResetActiveState)
    {
        // Hides the graphic of eight toggles, the stations plus none and reset, and turns them off
        // only when isResetActiveState is true; enchanting, repair and customCrafting are handled
        // by ResetCustomCraftingToggles.
        if (isResetActiveState)
        {
            fireCamp.SetIsOnWithoutNotify(false);
        }
        fireCamp.graphic.CrossFadeAlpha(0, 0f, true);

        if (isResetActiveState)
        {
            blacksmith.SetIsOnWithoutNotify(false);
        }
        blacksmith.graphic.CrossFadeAlpha(0, 0f, true);

        if (isResetActiveState)
        {
            none.SetIsOnWithoutNotify(false);
        }
        none.graphic.CrossFadeAlpha(0, 0f, true);

        if (isResetActiveState)
        {
            woodworking.SetIsOnWithoutNotify(false);
        }
        woodworking.graphic.CrossFadeAlpha(0, 0f, true);

        if (isResetActiveState)
        {
            alchemist.SetIsOnWithoutNotify(false);
        }
        alchemist.graphic.CrossFadeAlpha(0, 0f, true);

        if (isResetActiveState)
        {
            tailoring.SetIsOnWithoutNotify(false);
        }
        tailoring.graphic.CrossFadeAlpha(0, 0f, true);

        if (isResetActiveState)
        {
            jeweller.SetIsOnWithoutNotify(false);
        }
        jeweller.graphic.CrossFadeAlpha(0, 0f, true);

        if (isResetActiveState)
        {
            reset.SetIsOnWithoutNotify(false);
        }
        reset.graphic.CrossFadeAlpha(0, 0f, true);
    }

    void SetFireCampFilter()
    {
        // Turns the fire camp toggle on and shows its graphic without notifying listeners.
        fireCamp.SetIsOnWithoutNotify(true);
        fireCamp.graphic.CrossFadeAlpha(1, 0f, true);
    }

    public void ResetAllCraftingRecipeTogglesExceptAny(bool areHighlighted)
    {
        // Sets seven toggles, the stations and none, on or off together and matches their
        // graphics; reset and enchanting are left as they are.
        fireCamp.SetIsOnWithoutNotify(areHighlighted);
        fireCamp.graphic.CrossFadeAlpha(areHighlighted ? 1 : 0, 0f, true);

        blacksmith.SetIsOnWithoutNotify(areHighlighted);
        blacksmith.graphic.CrossFadeAlpha(areHighlighted ? 1 : 0, 0f, true);

        none.SetIsOnWithoutNotify(areHighlighted);
        none.graphic.CrossFadeAlpha(areHighlighted ? 1 : 0, 0f, true);

        woodworking.SetIsOnWithoutNotify(areHighlighted);
        woodworking.graphic.CrossFadeAlpha(areHighlighted ? 1 : 0, 0f, true);

        alchemist.SetIsOnWithoutNotify(areHighlighted);
        alchemist.graphic.CrossFadeAlpha(areHighlighted ? 1 : 0, 0f, true);

        tailoring.SetIsOnWithoutNotify(areHighlighted);
        tailoring.graphic.CrossFadeAlpha(areHighlighted ? 1 : 0, 0f, true);

        jeweller.SetIsOnWithoutNotify(areHighlighted);
        jeweller.graphic.CrossFadeAlpha(areHighlighted ? 1 : 0, 0f, true);
    }

    public void ResetCraftingToggle(bool isResetActiveState, Toggle toggle)
    {
        if (isResetActiveState)
        {
            // Unlike the other resets, assigning isOn here notifies the toggle's listeners.
            toggle.isOn = false;
        }
        toggle.graphic.CrossFadeAlpha(0, 0f, true);
    }

    /// <summary>
    /// Just Use the Graphic no Toggle Event for better performance
    /// </summary>
    public void ResetCustomCraftingToggles(bool isResetActiveState)
    {
        if (isResetActiveState)
        {
            // Covers repair, customCrafting and enchanting; their graphics are always hidden, and
            // their on-state is cleared only when isResetActiveState is true.
            repair.SetIsOnWithoutNotify(false);
        }
        repair.graphic.CrossFadeAlpha(0, 0f, true);

        if (isResetActiveState)
        {
            customCrafting.SetIsOnWithoutNotify(false);
        }
        customCrafting.graphic.CrossFadeAlpha(0, 0f, true);

        if (isResetActiveState)
        {
            enchanting.SetIsOnWithoutNotify(false);
        }
        enchanting.graphic.CrossFadeAlpha(0, 0f, true);
    }
}
