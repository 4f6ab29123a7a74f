/*
 * Decides whether a creature's ranged attack goes ahead and plays that attack.
 * CreatureRangeAttacked makes a success roll and then casts a forward ray to see if the player is
 * the first thing in range. CreatureStartAttack then either fires the projectile event at once or
 * plays the animation and afterwards restores the root joint's position.
 */
using System.Collections;
using UnityEngine;

public class CreatureAttackRange : CreatureAttack
{
    /// <summary>
    /// Attack range counted in tiles, converted to meters, e.g. atkRange 4 gives 4 * 3 = 12 meters.
    /// </summary>
    public int MaxDistanceForRaycast => CreatureAbility.MyCreature.atkRange * nbOfMeterPerTile;
    private const int nbOfMeterPerTile = 3;

    /// <summary>
    /// Returns true only if the success roll passes, the creature does not trigger a range reaction
    /// after a miss, and the ray's first hit on the navigation mask is tagged as the player.
    /// </summary>
    public bool CreatureRangeAttacked()
    {
        // A success chance of zero or less never attacks. Otherwise a roll above the chance fails,
        // e.g. a chance of 0.7 and a roll of 0.8 returns false.
        if (CreatureAbility.MyCreature.atkRangeSuccess > 0)
        {
            if (Random.Range(0f, 1f) > CreatureAbility.MyCreature.atkRangeSuccess
                || CreatureAbility.MyCreature.ReturnIfCreatureTriggerRangeAfterMissAttack(transform.position))
            {
                return false;
            }
        }
        else
        {
            return false;
        }

        if (Physics.Raycast(transform.position + Vector3.up * OffsetYRaycast,
                transform.TransformDirection(Vector3.forward), out RaycastHit hit, MaxDistanceForRaycast,
                AStar.navigationLayerMask))
        {
            if (hit.collider.CompareTag(TagsList.ReturnPlayerTag()))
            {
                return true;
            }
        }
        else
        {
            return false;
        }

        return false;
    }

    public override IEnumerator CreatureStartAttack()
    {
        // Creatures without animation get no animation event, so the event is raised here
        // directly. An empty string parameter splits into one part, which gives a zero angle and
        // an empty spell position.
        if (CreatureAbility.MyCreature.isNotAnimated)
        {
            var myEvent = new AnimationEvent();
            myEvent.stringParameter = string.Empty;
            CreatureAttackRangeEvents.AttackRangeEvent(myEvent);
        }
        else
        {
            yield return StartCoroutine(AnimController.PlayAnimation(CreatureAnimController.AnimationType.AttackRange, true));

            // After the animation, the root joint goes back to the behaviour tree's override
            // position when one is set, or else to the local origin.
            if (creatureComponents != null && creatureComponents.behaviorTree.overrideRootPosition)
            {
                RootJointTr.localPosition = creatureComponents.behaviorTree.overrideRootTransform;
            }
            else
            {
                RootJointTr.localPosition = Vector3.zero;
            }
        }

        AnimController.ResetCollider();
        yield return null;
    }
}
