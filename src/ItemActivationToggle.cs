using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/*List of behaviors that we apply on an object where the activation is dependent on a gameplay behavior
 - Activate a list of items on gameplay completion
 - Deactivate a list of items on gameplay completion
 - Execute a list of Event on gameplay completion
 - Activate a gameplay trigger on gameplay completion 
 - When gameplay is completed, we need to be able to disable certain hacked VFX */

public class ItemActivationToggle : ItemActivation
{
    #region Overrides
    /// <summary>
    /// Uses the requirement result both ways, so it can also revert items when the requirement
    /// turns false. The base bypass flag is ignored.
    /// </summary>
    public override void GameplayAfterStart()
    {
        base.GameplayAfterStart();
    }

    #endregion Overrides

    #region Trigger Methods
    public override void EnableGameplayOnReload()
    {
        base.EnableGameplayOnReload();
    }

    public override void UpdateGamePlay()
    {
        if (gameObject.activeInHierarchy)
        {
            ActivateAllItems();
        }
    }

    public override void ActivateAllItems()
    {
        // Calls SetItems with the current requirement result, so a true result activates the lists
        // and a false result runs the on-false events.
        SetItems(GamePlayController.Instance.ConfirmTriggerGameplayRequirement(this));
    }
    #endregion Trigger Methods

}
