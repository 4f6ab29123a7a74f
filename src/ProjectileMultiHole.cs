using System.Collections;
using ProtoBuf;
using UnityEngine;

/// <summary>
/// This is a projectile trap that fires through each of its holes in turn.
/// </summary>
[ProtoContract]
[System.Serializable]
public class ProjectileMultiHole : ProjectileHole
{
    
    #region Trap Behavior

    /// <summary>
    /// Every gameplay update re-evaluates whether the trap should run.
    /// </summary>
    public override void UpdateGamePlay()
    {
        base.UpdateGamePlay();
        ValidateBehaviour();
    }

    /// <summary>
    /// We change the behavior of the trap directly
    /// </summary>
    void ValidateBehaviour()
    {
        // If we are playing, we stop
        if (autoStart)
            IsGamePlayActive = !IsGamePlayActive;

        //If the trap is inactive, we check the requirement
        if (GamePlayController.Instance.ConfirmTriggerGameplayRequirement(this))
            IsGamePlayActive = true;
        else
            IsGamePlayActive = false;

        //If we are trying to disable the trap, we stop the coroutine without calling the base function. 
        if (!IsGamePlayActive)
        {
            // Stopping all coroutines also ends any pending initial delay and the firing loops.
            StopAllCoroutines();
        }
        else
        {
            // Loops are stopped before restarting, so only one firing loop runs at a time.
            StopAllCoroutines();
            StartCoroutine(EnableBehaviour());
        }
    }

    #endregion

    public override IEnumerator EnableBehaviour()
    {
        // Delay if any was requested
        yield return StartCoroutine(base.EnableBehaviour());

        //We only allow a combo that make sense.
        switch (repeater)
        {
            // This keeps cycling through the holes while the trap is active. Unlike the serie
            // loop, it has no pause between cycles.
            case Repeater.MultiHoleSingleShot:
                StartCoroutine(MultiHoleSingleShoot());
                break;
            case Repeater.MultiHoleSerieLoop:
                StartCoroutine(MultiHoleSerieLoop());
                break;
            default:
                yield return null;
                break;
        }
    }

    IEnumerator MultiHoleSingleShoot()
    {
        while (IsGamePlayActive)
        {
            yield return StartCoroutine(LoopThroughHoles());
        }

        IsGamePlayActive = false;
        yield return null;
    }

    IEnumerator MultiHoleSerieLoop()
    {
        while (IsGamePlayActive)
        {
            yield return StartCoroutine(LoopThroughHoles());
            yield return new WaitForSeconds(delayBeforeNextLoop);
        }

        yield return null;
    }

    IEnumerator LoopThroughHoles()
    {
        // One shot per hole. FireProjectile advances the hole index, so every hole fires once per
        // pass.
        for (int x = 0; x < NbOfHoles; x++)
        {
            if (IsGamePlayActive)
            {
                FireProjectile();
                yield return new WaitForSeconds(delayBetweenProjectileInSerie);
            }
            else
            {
                // Deactivation stops the pass between shots, not only between passes.
                yield break;
            }
        }

        yield return null;
    }
}
