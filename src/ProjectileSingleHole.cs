using System.Collections;
using MyBox;
using ProtoBuf;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

/// <summary>
/// This class shoot the projectile from a single hole. It can be repeated in multiple combo
/// </summary>
[ProtoContract]
[System.Serializable]
public class ProjectileSingleHole : ProjectileHole
{
    // True once EnableBehaviour has been started for the current active period.
    bool behaviourRunning;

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
            StopAllCoroutines();
            behaviourRunning = false;
        }
        else if (!behaviourRunning)
        {
            // EnableBehaviour is started once while the requirement keeps holding.
            behaviourRunning = true;
            StartCoroutine(EnableBehaviour());
        }
    }


    //Used only when calling unity event
    public void EventTriggerStartTraps()
    {
        // This guard keeps an event from starting a second loop while one is already running.
        if(IsGamePlayActive)
            return;
        
        IsGamePlayActive = true;
        behaviourRunning = true;
        StartCoroutine(EnableBehaviour());
    }

    //Used only when calling unity event
    public void EventTriggerStopTraps()
    {
        // The flag is cleared as well as the coroutines, so a later start is accepted.
        IsGamePlayActive = false;
        StopAllCoroutines();
        behaviourRunning = false;
    }

    // Disabling the object stops its coroutines, so the behaviour can be started again.
    public override void GameplayAfterOnDisable()
    {
        base.GameplayAfterOnDisable();
        behaviourRunning = false;
    }
    #endregion

    /// <summary>
    /// SingleShot fires once. The two loop modes keep firing until the trap is deactivated.
    /// </summary>
    public override IEnumerator EnableBehaviour()
    {
        // Delay if any was requested
        yield return StartCoroutine(base.EnableBehaviour());

        //We only allow a combo that make sense.
        switch (repeater)
        {
            case Repeater.SingleShot:
                OneShot();
                break;
            case Repeater.SerieProjectileLoop:
                StartCoroutine(SerieLoop());
                break;
            case Repeater.SingleProjectileLoop:
                StartCoroutine(SingleLoop());
                break;
            default:
                yield return null;
                break;
        }
    }

    void OneShot()
    {
        FireProjectile();
        // The trap goes inactive after its single shot, so it can be triggered again.
        IsGamePlayActive = false;
    }

    IEnumerator SingleLoop()
    {
        while (IsGamePlayActive)
        {
            FireProjectile();
            // For a single projectile loop, delayBeforeNextLoop is the time between shots.
            yield return new WaitForSeconds(delayBeforeNextLoop);
        }

        yield return null;
    }

    IEnumerator SerieLoop()
    {
        while (IsGamePlayActive)
        {
            yield return StartCoroutine(Loop());
            yield return new WaitForSeconds(delayBeforeNextLoop);
        }

        yield return null;
    }

    IEnumerator Loop()
    {
        // A serie is nbOfProjectilesInSerie shots spaced by delayBetweenProjectileInSerie. For
        // example, 5 shots 1 s apart, followed by the loop delay.
        for (int x = 0; x < nbOfProjectilesInSerie; x++)
        {
            if (IsGamePlayActive)
            {
                FireProjectile();
                yield return new WaitForSeconds(delayBetweenProjectileInSerie);
            }
            else
            {
                yield break;
            }
        }

        yield return null;
    }
}
