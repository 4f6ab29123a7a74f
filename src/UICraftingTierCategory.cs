/*
 * Each instance is one tier filter (a Toggle, a Button or both), and all instances share the
 * static selection in CurrentSelectedTierRecipes and SelectedTierRecipe. A click runs OnClicked,
 * which edits that shared list and then raises the static CraftingTierChanged event so listeners
 * can redraw from it. Toggle visuals are changed through UICraftingTierTabs.Instance without
 * notification, so those changes do not call OnClicked again. Separately, when a crafting building
 * completes or the player's location changes, each instance waits until the end of the frame and
 * lights its indicator image if the station's tier matches its own resourceTier.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UICraftingTierCategory : MonoBehaviour
{
    public static ResourcesEnum.CraftingTier SelectedTierRecipe = ResourcesEnum.CraftingTier.None;
    /// <summary>
    /// Shared by every filter instance and starts with only None selected; listeners read it after
    /// CraftingTierChanged fires.
    /// </summary>
    public static List<ResourcesEnum.CraftingTier> CurrentSelectedTierRecipes =
        new List<ResourcesEnum.CraftingTier>() { ResourcesEnum.CraftingTier.None};
    public delegate void OnCraftingTierChanged();
    public static event OnCraftingTierChanged CraftingTierChanged;

    [SerializeField] private Image currentCraftingStationTier;
    [Tooltip("If TRUE, We enable all Tiers recipes by default when we open the menu to get all recipe at the station")]
    [SerializeField] private bool shouldEnableAllLowerTierByDefault = true;

    /// <summary>
    /// AddAllLowerTiers compares each position in this list with an int tier level, so the order of
    /// entries is taken as the tier order.
    /// </summary>
    private readonly List<ResourcesEnum.CraftingTier> craftingTiers =
        new List<ResourcesEnum.CraftingTier> { ResourcesEnum.CraftingTier.None, 
            ResourcesEnum.CraftingTier.I , ResourcesEnum.CraftingTier.II , 
            ResourcesEnum.CraftingTier.III , ResourcesEnum.CraftingTier.IV , 
            ResourcesEnum.CraftingTier.V}; 
  
    public ResourcesEnum.CraftingTier resourceTier;
    private Button myButton;
    private Toggle myToggle;
    /// <summary>
    /// Only the instance marked here reacts to SetCraftingTierFiltersOnLoad.
    /// </summary>
    [SerializeField] private bool isDefaultTier;
    
    private void OnEnable()
    {
        // Removing before adding leaves exactly one subscription, even if OnEnable runs twice
        // without OnDisable in between.
        ResourceInProgress.CraftingBuildingComplete -= CraftingBuildingComplete;
        PlayerManager.LocationHasChanged -= LocationHasChanged;
        
        ResourceInProgress.CraftingBuildingComplete += CraftingBuildingComplete;
        PlayerManager.LocationHasChanged += LocationHasChanged;
    }

    private void OnDisable()
    {
        ResourceInProgress.CraftingBuildingComplete -= CraftingBuildingComplete;
        PlayerManager.LocationHasChanged -= LocationHasChanged;
    }

    private void CraftingBuildingComplete(string _Id)
    {
        StartCoroutine(UpdateTierIndicator());
    }

    private void LocationHasChanged(ResourcesEnum.CraftingToolRequirement craftingLocation, bool isAreaLevelChange)
    {
        StartCoroutine(UpdateTierIndicator());
    }

    /// <summary>
    /// Update the tier indicator for current crafting station level
    /// </summary>
    /// <returns></returns>
    private IEnumerator UpdateTierIndicator()
    {
        // The station tier is read at the end of the frame, after the rest of that frame's
        // updates.
        yield return new WaitForEndOfFrame();
        if (currentCraftingStationTier == null)
            yield break;
        
        // With no crafting location, only the None-tier filter turns its indicator on; other
        // filters keep whatever state they already had.
        if (PlayerCraftingLocation.instance == null)
        {
            if (resourceTier == ResourcesEnum.CraftingTier.None)
            {
                currentCraftingStationTier.enabled = true;
            }

            yield break;
        }

        // The building level is converted to a tier, and only the filter whose resourceTier equals
        // that tier shows its indicator.
        if (BuildingClass.ReturnCraftingTierFromBuildingLevel(PlayerCraftingLocation.instance.CurrentBuildingTier) == resourceTier)
        {
            currentCraftingStationTier.enabled = true;
        }
        else
        {
            currentCraftingStationTier.enabled = false;
        }
        
    }

    private void Awake()
    {
        myButton = GetComponent<Button>();
        myToggle = GetComponent<Toggle>();
        if (myToggle)
        {
            // onValueChanged fires on both on and off, so OnClicked reads the toggle's state
            // rather than assuming it was switched on.
            myToggle.onValueChanged.AddListener(delegate { OnClicked(); });
        }
        
        if (myButton)
        {
            myButton.onClick.AddListener(delegate { OnClicked(); });
        }
    }

    /// <summary>
    /// Called after loading savefile
    /// </summary>
    public void EnableAllLowerCraftingTiers()
    {
        if (!shouldEnableAllLowerTierByDefault)
            return;
        
        // Toggles up to this tier are lit without notification, then the list is rebuilt, and the
        // event is raised only once.
        UICraftingTierTabs.Instance.SetAllLowerTogglesTier(true, (int)resourceTier);
        AddAllLowerTiers((int)resourceTier);
        CraftingTierChanged?.Invoke();
    }

    /// <summary>
    /// Set default filter to None for default tier
    /// </summary>
    public void SetCraftingTierFiltersOnLoad()
    {
        if (isDefaultTier)
        {
            OnClicked();
        }
    }
    
    /// <summary>
    /// Called when a filter has been clicked.
    /// </summary>
    private void OnClicked()
    {
        // Button-only filters have no Toggle and are treated as switched on.
        bool isOn = myToggle == null || myToggle.isOn;
        // Turning All on selects every tier, including All itself. Turning it off resets the
        // selection to None alone and lights only the None toggle.
        if (resourceTier == ResourcesEnum.CraftingTier.All)
        {
            if (isOn)
            {
                AddAllTiers();
                UICraftingTierTabs.Instance.SetTogglesHighlights(true);
                SelectedTierRecipe = resourceTier;
            }
            else
            {
                UICraftingTierTabs.Instance.SetTogglesHighlights(false);
                CurrentSelectedTierRecipes.Clear();
                CurrentSelectedTierRecipes.Add(ResourcesEnum.CraftingTier.None);
                SelectedTierRecipe = ResourcesEnum.CraftingTier.None;
                UICraftingTierTabs.Instance.SetDefaultToggle(true);
            }
        }
        else
        {
            // Picking a single tier while All is active drops only All. For example, with
            // everything selected, switching II off leaves None, I, III, IV and V.
            if (CurrentSelectedTierRecipes.Contains(ResourcesEnum.CraftingTier.All))
            {
                UICraftingTierTabs.Instance.ResetTierToggle(false, UICraftingTierTabs.Instance.toggleAll);
                CurrentSelectedTierRecipes.Remove(ResourcesEnum.CraftingTier.All);
            }

            if (!isOn)
            {
                CurrentSelectedTierRecipes.Remove(resourceTier);
            }
            else
            {
                if (!CurrentSelectedTierRecipes.Contains(resourceTier))
                    CurrentSelectedTierRecipes.Add(resourceTier);
                SelectedTierRecipe = resourceTier;
            }

            // When the last filter is switched off, the empty list falls back to every tier, so a
            // click never leaves the selection empty.
            if (CurrentSelectedTierRecipes.Count < 1)
            {
                // We enable all tiers when the player turns off all the filters
                UICraftingTierTabs.Instance.SetTogglesHighlights(true);
                AddAllTiers();
                SelectedTierRecipe = ResourcesEnum.CraftingTier.All;
            }
        }

        // Raised once per click, after the list has reached its final state.
        CraftingTierChanged?.Invoke();
    }

    /// <summary>
    /// Add all tiers to the list of Tiers recipes
    /// </summary>
    private void AddAllTiers()
    {
        CurrentSelectedTierRecipes.Clear();
        CurrentSelectedTierRecipes.Add(ResourcesEnum.CraftingTier.None);
        CurrentSelectedTierRecipes.Add(ResourcesEnum.CraftingTier.I);
        CurrentSelectedTierRecipes.Add(ResourcesEnum.CraftingTier.II);
        CurrentSelectedTierRecipes.Add(ResourcesEnum.CraftingTier.III);
        CurrentSelectedTierRecipes.Add(ResourcesEnum.CraftingTier.IV);
        CurrentSelectedTierRecipes.Add(ResourcesEnum.CraftingTier.V);
        // All is included so that checks for Contains(All) elsewhere match this state.
        CurrentSelectedTierRecipes.Add(ResourcesEnum.CraftingTier.All);
    }

    /// <summary>
    /// Called only when loading our data - We add all Filter up the Current Current Crafting Tier
    /// </summary>
    /// <param name="currentTierLevel"></param>
    private void AddAllLowerTiers(int currentTierLevel)
    {
        //Remove posssible filters so we can add custom ones
        CurrentSelectedTierRecipes.Clear();
        for (var i = 0; i < craftingTiers.Count; i++)
        {
            if (i > currentTierLevel)
                break;
            
            //Add tiers that are arleady unlocked
            CurrentSelectedTierRecipes.Add(craftingTiers[i]);
        }
    }
}
