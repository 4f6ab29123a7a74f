/*
 * Runs the trigger's behaviour when the player, projectiles or any collider enter, depending on
 * the settings. When the player leaves, it fires again once the player is outside the bounds.
 * IsTargetInsideBounds gates the player path, so a player entry fires only while the flag is
 * false, and the flag is set after each run.
 */
using PixelCrushers;
using System;
using System.Collections;
using ProtoBuf;
using UnityEngine;

[ProtoContract]
[Serializable]
public class VolumeTrigger : GameplayTrigger
{
    [Tooltip("If FALSE, can be triggered by anything.")]
    [SerializeField]
    private bool playerTriggerOnly = true;

    [HelpBox("Can only be triggered on ENTER.", PixelCrushers.HelpBoxMessageType.Warning)]
    [Tooltip("If TRUE, a projectile that enters the volume will trigger the effect.")]
    [SerializeField]
    private bool canBeTriggeredByProjectile;
    public enum TriggerType { EnterOnly, ExitOnly, EnterAndExit, EnterResetBoundsOnExit }

    [Tooltip("If Enter & Exit, The trigger will reset on exit and be able to retrigger when re-entered.")]
    [SerializeField]
    private TriggerType triggerType = TriggerType.EnterAndExit;

    [SerializeField]
    private bool delayTrigger;

    [ConditionalHide("delayTrigger", true)]
    [SerializeField]
    private float delayOnEnter;

    public override void GameplayTriggerAfterStart()
    {
        base.GameplayTriggerAfterStart();
    }

    public void EnteredTrigger(Collider other)
    {
        if (triggerType == TriggerType.ExitOnly)
        {
            return;
        }

        // A player entry with playerTriggerOnly on is gated by the flag. Otherwise, with
        // projectiles allowed, a projectile tag passes, or any collider when not player-only.
        // Without projectiles, any collider passes when not player-only, and those paths skip the
        // flag check.
        if (TagsList.CompareColliderTagWithPlayer(other) && playerTriggerOnly)
        {
            if (!IsTargetInsideBounds)
            {
                StartCoroutine(DelayForTrigger());
            }
        }
        else
        if (canBeTriggeredByProjectile)
        {
            if (TagsList.ReturnIfProjectileTag(other) || !playerTriggerOnly)
            {
                StartCoroutine(DelayForTrigger());
            }
        }
        else
        if (!playerTriggerOnly)
        {
            StartCoroutine(DelayForTrigger());
        }
    }

    IEnumerator DelayForTrigger()
    {
        if (delayTrigger)
        {
            yield return new WaitForSeconds(delayOnEnter);
        }
        // The flag becomes true after every delayed run, whatever caused it.
        UpdateBehaviour();
        IsTargetInsideBounds = true;
    }

    public void ExitedTrigger(Collider other)
    {
        if (triggerType == TriggerType.EnterOnly)
        {
            return;
        }

        // Exits are handled only for the player.
        if (TagsList.CompareColliderTagWithPlayer(other))
        {
            if (triggerType == TriggerType.EnterResetBoundsOnExit)
            {
                // This mode only recomputes the flag, without firing, so a later entry can fire
                // again if the player is outside.
                IsTargetInsideBounds = MyBounds.ReturnTargetInsideBounds(PlayerMovement.Instance.playerTr.position);
                return;
            }

            if (IsTargetInsideBounds)
            {
                StartCoroutine(ReturnIfPlayerInsideBounds());
            }
        }
    }

    IEnumerator ReturnIfPlayerInsideBounds()
    {
        // The position is not sampled until IsEndMoving turns false. Behaviour fires only if the
        // player is then outside the bounds.
        while (PlayerMovement.Instance.IsEndMoving)
        {
            yield return null;
        }

        IsTargetInsideBounds = MyBounds.ReturnTargetInsideBounds(PlayerMovement.Instance.playerTr.position);
        if (!IsTargetInsideBounds)
        {
            UpdateBehaviour();
        }
        yield return null;
    }
}
