/*
 * Each gameplay update registers with GamePlayController whether this gameplay's requirements are
 * met, under its _Id, and optionally logs the result.
 */
using UnityEngine;

public class GameplayValidator : Gameplay
{
    [SerializeField]
    private bool enableDebugInfo;

    public override void UpdateGamePlay()
    {
        GamePlayController.Instance.RegisterGameplayValidator(this._Id, ReturnIfGameplayIsCompleted());


        if (enableDebugInfo)
        {
            if (gameObject.activeInHierarchy)
            {
                // The log is written only while the object is active in the hierarchy.
                Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.Informative, $"Is Gameplay Completed?" + ReturnIfAllGameplayAreValidated(), Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "",
               Utils.DebugCode.Informative, "");
            }
        }
    }

    /// <summary>
    /// Public access to the same check used for registration.
    /// </summary>
    public bool ReturnIfAllGameplayAreValidated()
    {
        return ReturnIfGameplayIsCompleted();
    }

    private bool ReturnIfGameplayIsCompleted()
    {
        // The requirement check receives an array holding only this gameplay.
        return GamePlayController.Instance.ConfirmTriggerGameplayRequirement(new Gameplay[] { this });
    }
}
