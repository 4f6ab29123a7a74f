/*
 * Gameplay trigger that applies its behaviour on each update, gated on the validator being fully
 * complete when one is used.
 */
using UnityEngine;

public class DoorStateActivator : GameplayTrigger
{
    #region Gameplay 

    public override void GameplayTriggerAfterStart()
    {
        base.GameplayTriggerAfterStart();

    }

    public override void EnableGameplayOnReload()
    {
        base.EnableGameplayOnReload();
    }

    public override void UpdateGamePlay()
    {
        if (isUsingGameplayValidator)
        {
            if (IsGameplayValidatorFullyComplete())
            {
                UpdateBehaviour();
            }
        }
        else
        {
            UpdateBehaviour();
        }
    }
    #endregion
}
