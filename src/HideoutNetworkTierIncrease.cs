/*
 * A hideout building that updates its visuals whenever HideoutManager reports a level up. Enable
 * subscribes and resets its state, and Disable unsubscribes. When shouldGenerateTilesAndColliders
 * is off, the building keeps the base footprint generation switched off.
 */
using UnityEngine;

public class HideoutNetworkTierIncrease : BuildingClass
{
    [SerializeField][Tooltip("If FALSE, we only have cosmetic items that won't block the player")] private bool shouldGenerateTilesAndColliders = true;

    public override void Enable()
    {
        base.Enable();
        // Removing the handler before adding it keeps one subscription when Enable runs more than
        // once.
        HideoutManager.HideoutHasLevelledUp -= HideoutManager_HideoutHasLevelledUp; //Removing to avoid duplicate methods on mono enable
        HideoutManager.HideoutHasLevelledUp += HideoutManager_HideoutHasLevelledUp;

        ResetAllStates();
    }
    public override void Disable()
    {
        base.Disable();
        HideoutManager.HideoutHasLevelledUp -= HideoutManager_HideoutHasLevelledUp;

    }
    private void HideoutManager_HideoutHasLevelledUp()
    {
        UpdateVisualState();
    }

    public override void ResetBuildingOnReload()
    {
        ResetAllStates();
    }

    public override void SetDefaultFootPrint()
    {
        if (shouldGenerateTilesAndColliders)
        {
            base.SetDefaultFootPrint();
        }
    }
}
