/*
 * Base for creature behaviours. It holds references to the creature's other components and keeps
 * track of the tiles a creature occupies. A creature records the tiles it reserves in
 * allSelectedPos and in the special-move list, and on death CreatureIsDead hands all of them, plus
 * its current position and an optional extra one, to TileManager. The last-known and next
 * positions are nullable, and null means not yet set.
 */
using System.Collections.Generic;
using Solvetec;
using UnityEngine;

public class CreatureBase : MonoBehaviour
{
    [HideInInspector]
    public Transform RootJointTr;

    [HideInInspector]
    public CreatureAnimController AnimController;

    [HideInInspector]
    public Animator Animator;

    [HideInInspector]
    public CreatureAbility CreatureAbility;

    [HideInInspector]
    public BehaviorTree BehaviorTree;

    [HideInInspector]
    public CreatureMove CreatureMove;

    [HideInInspector]
    public CreatureRotate CreatureRotate;

    [HideInInspector]
    public CreatureSpecialAbility CreatureSpecialAbility;

    [HideInInspector]
    public CreatureHP CreatureHP;

    [HideInInspector]
    public CreatureTriggerGameplay MyCreatureTriggerGameplay;

    [HideInInspector]
    public CreatureSecondaryEffects CreatureSecondaryEffects;

    [HideInInspector]
    public CreatureBloodEffect CreatureBloodEffect;

    [HideInInspector]
    public CreatureAudioEvent CreatureAudioEvent;

    [HideInInspector]
    public CreatureAttack CreatureAttack;

    [HideInInspector]
    public CreatureAttackRangeEvents CreatureAttackRangeEvents;

    [HideInInspector]
    public AStar AStar;

    public bool IsDead { get; set; }

    public bool IsDeadOnReload { get; set; }
    /// <summary>
    /// Starts true and is set false by CreatureIsDead.
    /// </summary>
    protected bool IsUnloaded { get; set; } = true;
    protected bool IsUnloadedNightmare { get; set; }

    protected float minDistanceForCancelAction = 2.75f;

    public List<Vector3> allSelectedPos { get; set; } = new List<Vector3>();
    protected List<Vector3> allCreaturesSpecialMovePositions { get; set; } = new List<Vector3>();

    protected Vector3? NextCreaturePosition { get; set; }
    protected Vector3? LastKnownCreaturePosition { get; set; }

    /// <summary>
    /// Clears the tiles first, then stops coroutines started on this behaviour only.
    /// </summary>
    public virtual void CreatureIsDead(Vector3? currentSelectedPosition)
    {
        DisableCreatureTiles(currentSelectedPosition);

        StopAllCoroutines();

        IsUnloaded = false;
    }

    /// <summary>
    /// The current position and the optional one are updated only if TileManager has a tile there.
    /// Positions in both lists are updated without that check. Each call passes true.
    /// </summary>
    public void DisableCreatureTiles(Vector3? positionToReset)
    {
        if (TileManager.instance.ReturnIfTileExists(transform.position))
        {
            TileManager.instance.UpdateTileStateInDictionary(transform.position, true);
        }

        for (int i = 0; i < allSelectedPos.Count; i++)
        {
            TileManager.instance.UpdateTileStateInDictionary(allSelectedPos[i], true);
        }

        for (int i = 0; i < allCreaturesSpecialMovePositions.Count; i++)
        {
            TileManager.instance.UpdateTileStateInDictionary(allCreaturesSpecialMovePositions[i], true);
        }

        if (positionToReset != null && TileManager.instance.ReturnIfTileExists(positionToReset.Value))
        {
            TileManager.instance.UpdateTileStateInDictionary(positionToReset.Value, true);
        }
    }

    public virtual void SetCreatureLastKnownPosition(Vector3 position)
    {
        LastKnownCreaturePosition = position;
    }

    public virtual Vector3? GetCreatureLastKnownPosition()
    {
        return LastKnownCreaturePosition;
    }

    public virtual void SetCreatureNextPosition(Vector3 position)
    {
        NextCreaturePosition = position;
    }

    public virtual Vector3? GetCreatureNextPosition()
    {
        return NextCreaturePosition;
    }

    public virtual void ResetCreatureSpecialMovePositions()
    {
        allCreaturesSpecialMovePositions.Clear();
    }

    /// <summary>
    /// List.Contains uses Vector3.Equals, so a position is skipped only when all three components
    /// match exactly.
    /// </summary>
    public virtual void SetCreatureSpecialMovePositions(Vector3 position)
    {
        if (allCreaturesSpecialMovePositions.Contains(position) == false)
        {
            allCreaturesSpecialMovePositions.Add(position);
        }
    }
}
