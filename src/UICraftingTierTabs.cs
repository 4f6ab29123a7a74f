/*
 * Holds the seven tier toggles and sets their on state and checkmark alpha without raising
 * onValueChanged. This lets UICraftingTierCategory change the visuals without its own click
 * handler running again. Instance is the first enabled object. ResetFilterTogglesOnReload also
 * restores the shared tier selection to None only.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UICraftingTierTabs : MonoBehaviour
{
    /// <summary>
    /// Holds None through V in index order but not All, so the index loop in SetAllLowerTogglesTier
    /// never touches the All toggle.
    /// </summary>
    private List<Toggle> toggles = new List<Toggle>();
    public Toggle toggleNone;
    public Toggle toggleI;
    public Toggle toggleII;
    public Toggle toggleIII;
    public Toggle toggleIV;
    public Toggle toggleV;
    public Toggle toggleAll;
    public static UICraftingTierTabs Instance { get; set; }

    private void OnEnable()
    {
        if (Instance == null)
            Instance = this;

        // The list is filled only once, so enabling the object again does not add duplicate
        // entries.
        if (toggles.Count < 1)
        {
            toggles.Add(toggleNone);
            toggles.Add(toggleI);
            toggles.Add(toggleII);
            toggles.Add(toggleIII);
            toggles.Add(toggleIV);
            toggles.Add(toggleV);
        }
    }

    /// <summary>
    /// Called upon loading game
    /// </summary>
    public void ResetFilterTogglesOnReload()
    {
        UICraftingTierCategory.SelectedTierRecipe = ResourcesEnum.CraftingTier.None;
        // A new list object is assigned here, rather than the existing list being cleared.
        UICraftingTierCategory.CurrentSelectedTierRecipes = new List<ResourcesEnum.CraftingTier>
            { ResourcesEnum.CraftingTier.None };
        SetTogglesHighlights(false);
        SetDefaultToggle(true);
    }
    
    /// <summary>
    /// Loads filter from data and turn off others ones in it.
    /// </summary>
    /// <param name="areHighlighted"></param>
    public void SetAllLowerTogglesTier(bool areHighlighted, int currentLevel)
    {
        for (int i = 0; i < toggles.Count; i++)
        {
            if (i > currentLevel)
                break;
            
            toggles[i].SetIsOnWithoutNotify(areHighlighted);
            // A zero duration applies the alpha at once, and the true argument makes it ignore the
            // time scale. Alpha 0 hides the checkmark while it stays on the screen.
            toggles[i].graphic.CrossFadeAlpha(areHighlighted ? 1 : 0, 0.0f, true);
        }
    }
    
    /// <summary>
    /// Reset All Toggles sprites onto non-highlight
    /// </summary>
    /// <param name="areHighlighted"></param>
    public void SetTogglesHighlights(bool areHighlighted)
    {
        // Unlike the toggles list, this method also covers All.
        toggleNone.SetIsOnWithoutNotify(areHighlighted);
        toggleNone.graphic.CrossFadeAlpha(areHighlighted ? 1 : 0, 0.0f, true);
        
        toggleI.SetIsOnWithoutNotify(areHighlighted);
        toggleI.graphic.CrossFadeAlpha(areHighlighted ? 1 : 0, 0.0f, true);
        
        toggleII.SetIsOnWithoutNotify(areHighlighted);
        toggleII.graphic.CrossFadeAlpha(areHighlighted ? 1 : 0, 0.0f, true);
        
        toggleIII.SetIsOnWithoutNotify(areHighlighted);
        toggleIII.graphic.CrossFadeAlpha(areHighlighted ? 1 : 0, 0.0f, true);
        
        toggleIV.SetIsOnWithoutNotify(areHighlighted);
        toggleIV.graphic.CrossFadeAlpha(areHighlighted ? 1 : 0, 0.0f, true);
        
        toggleV.SetIsOnWithoutNotify(areHighlighted);
        toggleV.graphic.CrossFadeAlpha(areHighlighted ? 1 : 0, 0.0f, true);
        
        toggleAll.SetIsOnWithoutNotify(areHighlighted);
        toggleAll.graphic.CrossFadeAlpha(areHighlighted ? 1 : 0, 0.0f, true);
    }
    
    /// <summary>
    /// Set a toggle to other state - Avoid feedback eveyrtime
    /// </summary>
    /// <param name="isHighlighted"></param>
    /// <param name="toggle"></param>
    public void ResetTierToggle(bool isHighlighted, Toggle toggle)
    {
        toggle.SetIsOnWithoutNotify(isHighlighted);
        toggle.graphic.CrossFadeAlpha(isHighlighted ? 1 : 0, 0.0f, true);
    }

    /// <summary>
    /// Will Reset filter to Default - Tier None will always be there at least on.
    /// </summary>
    /// <param name="isHighlighted"></param>
    public void SetDefaultToggle(bool isHighlighted)
    {
        // Changes only the None toggle; the other toggles keep their current state.
        toggleNone.SetIsOnWithoutNotify(isHighlighted);
        toggleNone.graphic.CrossFadeAlpha(isHighlighted ? 1 : 0, 0.0f, true);
    }
}
