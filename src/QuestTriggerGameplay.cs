using System.Collections;
using UnityEngine;

/// <summary>
/// Used to update quest triggering an activation behaviour (GameplayTrigger)
/// </summary>
public class QuestTriggerGameplay : GameplayTrigger
{
    /// <summary>
    /// Triggers a gameplay event manually
    /// </summary>
    public void ActivateGameplay()
    {
        StartCoroutine(Animate());
    }

    public override void GameplayTriggerAfterStart() => base.GameplayTriggerAfterStart();

    /// <summary>
    /// Left empty, so reloading does not reactivate this trigger by itself.
    /// </summary>
    public override void EnableGameplayOnReload()
    {
        
    }

    public override IEnumerator Animate()
    {
        UpdateBehaviour();

        yield return null;
    }

}
