/*
 * Keeps an on/off tooltip flag per panel type, plus the delay override settings and one shared
 * crafting tooltip object. Helpers add a panel once with its starting state and update it
 * afterwards. Readers get false for any panel that was never added.
 */
using UnityEngine;
using System.Collections.Generic;

public class TooltipManager : MonoBehaviour
{
    public static TooltipManager Instance { get; set; }

    [Tooltip("If TRUE, Overrides the delay before showing up the tooltip")]
    public bool shouldOverrideTooltipDisplay;

    public float overrideDelayValue = 1;
    [SerializeField] public Dictionary<UIPanelType.PanelType, bool> dictOfEnabledTooltipHelpers = new Dictionary<UIPanelType.PanelType, bool>();

    [Tooltip("The tooltip used for creafting items. Reusing the same asset to avoid bug display")]
    [SerializeField] private GameObject craftingTooltip;

    void OnEnable()
    {
        // The first enabled copy becomes the singleton, and later copies leave it unchanged.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public GameObject SetCraftingTooltipVisibility(bool enableVisibility)
    {
        craftingTooltip.SetActive(enableVisibility);
        return craftingTooltip;
    }

    public void AddTooltipHelper(UIPanelType.PanelType panelType, bool isEnabled)
    {
        // A repeated add for the same panel is ignored, so the first registered state holds until
        // an update.
        if(!dictOfEnabledTooltipHelpers.ContainsKey(panelType))
        {
            dictOfEnabledTooltipHelpers.Add(panelType, isEnabled);
        }
    }

    public void UpdateToolTipHelper(UIPanelType.PanelType panelType, bool isEnabled)
    {
        // Updates for panels that were never added are dropped rather than inserted.
        if (dictOfEnabledTooltipHelpers.ContainsKey(panelType))
        {
            dictOfEnabledTooltipHelpers[panelType] = isEnabled;
        }
    }

    public bool IsTooltipHelperEnabled(UIPanelType.PanelType panelType)
    {
        if (!dictOfEnabledTooltipHelpers.ContainsKey(panelType))
        {
            return false;
        }
        else
        {
            return dictOfEnabledTooltipHelpers[panelType];
        }
    }
}
