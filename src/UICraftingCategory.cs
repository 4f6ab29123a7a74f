/*
 * Filters the recipe list by crafting station through category toggles or buttons. It keeps two
 * pieces of static state shared by every instance: CurrentCraftingToolRequirements, the set of
 * station values whose recipes apply, and CraftingToolRequirement, the single station last chosen,
 * which UICraftingButtonSwitchText reads. Each click or toggle change runs
 * UICraftingCategoryClicked. Repair and salvage categories replace the set, Any selects every
 * station or resets to None, and other stations are added or removed. It then raises
 * CraftingCategoryChanged with whether Repair and Salvage are in the set. Separately, on a
 * location change each category shows or fades its station icon.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UICraftingCategory : MonoBehaviour
{
    [Tooltip("Set the current location to the current Crafting Station")]
    [SerializeField] private Image currentCraftingStation;

    private Button myButton;
    private Toggle myToggle;

    [Tooltip("If default, will reset on game load")]
    [SerializeField] private bool isDefaultCategory;
    [Tooltip("Filter for specifying which station recipes we want to display")]
    public ResourcesEnum.CraftingToolRequirement craftingToolRequirement;

    [Header("If true, the filter will apply on the recipe section")]
    [SerializeField] private bool isRecipe = true;
    [Tooltip("If true, the filter will apply on the recipe section but for REPAIR Items")]
    [SerializeField] private bool isRepair = true;
    [Tooltip("If true, the filter will apply on the recipe section but for SALVAGING Items")]
    [SerializeField] private bool isSalvage;

    [Tooltip("If true, the toggle won't execute the UICraftingCategoryClicked action and prevent mixing windows for categories")]
    [SerializeField] private bool disableToggleActionIfNotOn;

    /// <summary>
    /// This is the set of stations the recipe filter uses. It starts with None only and persists
    /// across instances.
    /// </summary>
    public static List<ResourcesEnum.CraftingToolRequirement> CurrentCraftingToolRequirements = new() { ResourcesEnum.CraftingToolRequirement.None };

    public static ResourcesEnum.CraftingToolRequirement CraftingToolRequirement { get; set; } = ResourcesEnum.CraftingToolRequirement.None;

    private CanvasGroup MyCanvasGroup { get; set; }

    public static event OnCraftingCategoryChanged CraftingCategoryChanged;

    private void OnEnable()
    {
        if (MyCanvasGroup == null)
        {
            MyCanvasGroup = GetComponent<CanvasGroup>();
        }

        PlayerManager.LocationHasChanged -= LocationHasChanged;
        PlayerManager.LocationHasChanged += LocationHasChanged;
    }

    private void OnDisable()
    {
        PlayerManager.LocationHasChanged -= LocationHasChanged;
    }

    private void LocationHasChanged(ResourcesEnum.CraftingToolRequirement craftingLocation, bool isAreaLevelChange)
    {
        if (currentCraftingStation == null)
        {
            return;
        }

        // The icon is active when PlayerManager reports this category's station as available, or
        // when the player stands at this station and this is the default category.
        bool myCanvasGroupEnabled = PlayerManager.ReturnIfCraftingStationEnabled(craftingToolRequirement) || (craftingLocation == craftingToolRequirement && isDefaultCategory);

        if (MyCanvasGroup != null)
        {
            MyCanvasGroup.alpha = myCanvasGroupEnabled ? UIFadedValuesTemplate.Instance.canvasAlphaFadedValueDefault : UIFadedValuesTemplate.Instance.craftingStationIconFaded;
        }

        currentCraftingStation.enabled = myCanvasGroupEnabled;
    }

    private void Awake()
    {
        myButton = GetComponent<Button>();
        myToggle = GetComponent<Toggle>();

        // onValueChanged fires on both switch-on and switch-off, so the handler reads isOn itself.
        if (myToggle) { myToggle.onValueChanged.AddListener(delegate { UICraftingCategoryClicked(); }); }
        if (myButton) { myButton.onClick.AddListener(delegate { UICraftingCategoryClicked(); }); }
    }

    public void SetCraftingFiltersOnLoad()
    {
        if (isDefaultCategory)
        {
            // On load, the default category acts as if clicked, so the shared set starts from its
            // filter.
            UICraftingCategoryClicked();
        }
    }
    private void UICraftingCategoryClicked()
    {
        // Button-only categories have no Toggle and are treated as switched on.
        bool isOn = myToggle == null || myToggle.isOn;
        if (!isOn && disableToggleActionIfNotOn)
        {
            return;
        }

        // isRepair defaults to true, so such a category replaces the set whether its toggle is on
        // or off. It becomes the current station only when on. A salvage category replaces the set
        // only when on; when off it falls through to the station rules below.
        if (isRepair || (isSalvage && isOn))
        {
            CurrentCraftingToolRequirements.Clear();
            CurrentCraftingToolRequirements.Add(craftingToolRequirement);
            if (isOn)
            {
                CraftingToolRequirement = craftingToolRequirement;
            }
        }
        else if (craftingToolRequirement == ResourcesEnum.CraftingToolRequirement.Any)
        {
            // When Any is switched on, every listed station is selected and all tabs are
            // highlighted.
            if (isOn)
            {
                AddDefaultStation();
                SetTogglesHighlights(true);

                CraftingToolRequirement = craftingToolRequirement;
            }
            else
            {
                // When Any is switched off, the set returns to None alone and the None tab is
                // switched on.
                SetTogglesHighlights(false);

                CurrentCraftingToolRequirements.Clear();
                CurrentCraftingToolRequirements.Add(ResourcesEnum.CraftingToolRequirement.None);

                CraftingToolRequirement = ResourcesEnum.CraftingToolRequirement.None;

                UICraftingRecipeTabs.Instance.SetNoneToggle(true);
            }
        }
        else
        {
            // Entries left by a repair or salvage category are dropped before stations are
            // combined.
            CurrentCraftingToolRequirements.Remove(ResourcesEnum.CraftingToolRequirement.Repair);
            CurrentCraftingToolRequirements.Remove(ResourcesEnum.CraftingToolRequirement.Salvage);

            // Any is dropped from the set after the tabs are reset. The station entries that
            // AddDefaultStation added are not removed here.
            if (CurrentCraftingToolRequirements.Contains(ResourcesEnum.CraftingToolRequirement.Any))
            {
                UICraftingRecipeTabs.Instance.ResetCraftingToggle(true, UICraftingRecipeTabs.Instance.reset);
                CurrentCraftingToolRequirements.Remove(ResourcesEnum.CraftingToolRequirement.Any);
            }

            if (!isOn)
            {
                CurrentCraftingToolRequirements.Remove(craftingToolRequirement);
            }
            else
            {
                // The Contains check keeps the set free of duplicates.
                if (!CurrentCraftingToolRequirements.Contains(craftingToolRequirement))
                    CurrentCraftingToolRequirements.Add(craftingToolRequirement);
                CraftingToolRequirement = craftingToolRequirement;
            }
            
            // The set empties only when None is gone too. For example, after a repair category
            // left only Repair, removing Repair and then switching a station off leaves nothing;
            // the filter then falls back to every station, as for Any.
            if (CurrentCraftingToolRequirements.Count < 1)
            {
                AddDefaultStation();
                SetTogglesHighlights(true);

                CraftingToolRequirement = ResourcesEnum.CraftingToolRequirement.Any;
            }
        }

        // Listeners learn only whether Repair and Salvage are present, not the full station set.
        CraftingCategoryChanged?.Invoke(
            isRecipe,
            CurrentCraftingToolRequirements.Contains(ResourcesEnum.CraftingToolRequirement.Repair),
            CurrentCraftingToolRequirements.Contains(ResourcesEnum.CraftingToolRequirement.Salvage)
        );
    }

    /// <summary>
    /// Builds None, the six listed stations and Any, in that order, replacing whatever the set
    /// held.
    /// </summary>
    private void AddDefaultStation()
    {
        CurrentCraftingToolRequirements.Clear();
        CurrentCraftingToolRequirements.Add(ResourcesEnum.CraftingToolRequirement.None);

        CurrentCraftingToolRequirements.Add(ResourcesEnum.CraftingToolRequirement.Alchemist);
        CurrentCraftingToolRequirements.Add(ResourcesEnum.CraftingToolRequirement.Blacksmith);
        CurrentCraftingToolRequirements.Add(ResourcesEnum.CraftingToolRequirement.CampFire);
        CurrentCraftingToolRequirements.Add(ResourcesEnum.CraftingToolRequirement.Jeweller);
        CurrentCraftingToolRequirements.Add(ResourcesEnum.CraftingToolRequirement.Tailoring);
        CurrentCraftingToolRequirements.Add(ResourcesEnum.CraftingToolRequirement.Woodworking);

        CurrentCraftingToolRequirements.Add(ResourcesEnum.CraftingToolRequirement.Any);
    }

    private void SetTogglesHighlights(bool areHighlighted)
    {
        UICraftingRecipeTabs.Instance.ResetAllCraftingRecipeTogglesExceptAny(areHighlighted);
        UICraftingRecipeTabs.Instance.ResetCustomCraftingToggles(true);
    }

    public delegate void OnCraftingCategoryChanged(bool isRecipe, bool isRepair, bool isSalvage = false);
}
