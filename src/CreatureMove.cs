/*
 * Moves a creature one grid step along an A* path as a coroutine. MoveAI checks the first node
 * against the target and against tile availability. If the creature must turn, it runs
 * CreatureRotate.RotateAI instead and ends the step. Otherwise it updates tile states in
 * TileManager at the start and the destination, slides the object with StartMove or plays the walk
 * animation, snaps it to the destination and reports the move to SerializationManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static Solvetec.AStar;

public class CreatureMove : CreatureBase
{
    [HideInInspector]
    public CreatureComponents creatureComponents;


    /// <summary>
    /// The same count sets how many tiles ahead are checked against the target and, when above 1,
    /// how many are stored as special move positions.
    /// </summary>
    [SerializeField]
    //This is the number of tile ahead that we need to set as being not available. Usually to one, but for the boss with the bigger creature we need to change this value
    [Tooltip("The number of block tiles we need to set when the creature is moving.\nUsually 1, but for the boss fight it's a different value")]
    private int nbOfFrontTileToBlock = 1;

    /// <summary>
    /// StartMove uses this value as the length of the slide in seconds.
    /// </summary>
    [Header("Translation Speed for Non Animated Creatures")]
    [SerializeField]
    private float translationSpeed = 0.25f;

    /// <summary>
    /// Cleared at the end of MoveAI; the freeze, stun and root effects wait while it is true.
    /// </summary>
    public bool IsCreatureMoving { get; set; }

    /// <summary>
    /// A friendly creature with no target logs an error and returns Vector3.zero. A hostile
    /// creature uses the player's PlayerMoveToPosition, and a friendly creature with a target uses
    /// that target's position.
    /// </summary>
    Vector3 ReturnSelectedTargetPosition()
    {
        if (creatureComponents.astar.isCreatureFriendly && creatureComponents.astar.CreatureTarget == null)
        {
            Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.Error, "The creature " + gameObject.name + " doesn't have a target! Is the target dead?");
            return Vector3.zero;
        }
        else if (!creatureComponents.astar.isCreatureFriendly)
        {
            return PlayerPositionManager.Instance.MyPlayer.PlayerMoveToPosition;
        }

        return creatureComponents.astar.CreatureTarget.transform.position;
    }

    public IEnumerator MoveAI(GameObject go, List<Solvetec.AStar.AStarNode> node)
    {
        if (TileManager.instance == null)
        {
            yield break;
        }

        if (PlayerPositionManager.Player == null)
        {
            yield break;
        }

        // Only node[0] is used; x and z come from it while y keeps the creature's current height.
        Vector3 tempNode = new Vector3(node[0].pos.x, go.transform.position.y, node[0].pos.z);
        Vector3 _startingPos = go.transform.position;

        // If any tile the creature's front would cover at the destination matches the target
        // position, by either check, the step is cancelled before any tile state changes.
        for (int i = 0; i < nbOfFrontTileToBlock; i++)
        {
            Vector3 posToCheck = tempNode + (PlayerMovement.Instance.gridSize * i * transform.forward);
            if (posToCheck.ArePositionsAlmostEqual(ReturnSelectedTargetPosition()))
            {
                yield break;
            }

            if (posToCheck.ArePositionsAlmostEqual(ReturnSelectedTargetPosition(), minDistanceForCancelAction))
            {
                yield break;
            }
        }

        bool tileAvailable = TileManager.instance.ReturnIfTileIsAvailable(tempNode);
        bool flyingFloor = TileManager.instance.ReturnIfFlyingFloorTile(tempNode);

        // A flying creature may enter a free tile or a flying floor tile; any other creature needs
        // a free tile.
        if(CreatureAbility.MyCreature.isFlying)
        {
            if(!flyingFloor && !tileAvailable)
            {
                yield break;
            }
        }
        else if(!tileAvailable)
        {
            //Because the tile is already occupied, we just skip this AI decision and move to another one
            yield break;     
        }

        // A turn uses up the whole step: the object is not moved and no tile state is changed.
        if (CreatureRotate.ShouldCreatureRotate(go, node))
        {
            yield return CreatureRotate.RotateAI(go, node);
            yield break;
        }

        //Set the tiles being a creature in, so the player or any other creature can't go on it (since we will be moving to it)
        UpdateTilesInDictionary(_startingPos, go.transform.forward, true, 0, nbOfFrontTileToBlock);

        //Update the next position with the new position of the creature so that there is no miss
        SetCreatureNextPosition(tempNode);
        // Example with nbOfFrontTileToBlock 3 and gridSize 1: this loop runs from 1 to 3 inclusive
        // and stores the destination plus 1, 2 and 3 steps forward, while the tile loops cover
        // offsets 0 to 2.
        if (nbOfFrontTileToBlock > 1)
        {
            ResetCreatureSpecialMovePositions();
            for (int i = 1; i <= nbOfFrontTileToBlock; i++)
            {
                SetCreatureSpecialMovePositions(tempNode + (PlayerMovement.Instance.gridSize * i * go.transform.forward));
            }
        }

        UpdateTilesInDictionary(tempNode, go.transform.forward, false, 0, nbOfFrontTileToBlock);

        if (CreatureAbility.MyCreature.isNotAnimated)
        {
            CreatureAudioEvent.PlayAudio(new AnimationEvent());
            yield return StartCoroutine(StartMove(_startingPos, tempNode, go));
        }
        else
        {
            yield return StartCoroutine(AnimController.PlayAnimation(CreatureAnimController.AnimationType.Walk, true));

            //Revert the root position to default - in case the override root position is true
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
        go.transform.position = tempNode;
        IsCreatureMoving = false;

        // After arrival, a multi-tile creature calls the helper with startingTile 1. Tiles 1 to
        // n-1 ahead are set with shouldFreeTile true, and tile 0 keeps the state it got before the
        // move.
        if (nbOfFrontTileToBlock > 1)
        {
            UpdateTilesInDictionary(tempNode, go.transform.forward, true, 1, nbOfFrontTileToBlock);
        }

        SerializationManager.Instance.CreatureMoved(BehaviorTree);
        yield return null;
    }


    /// <summary>
    /// With startingTile 1 and nbOfFrontTiles 1 the loop does nothing.
    /// </summary>
    void UpdateTilesInDictionary(Vector3 posToBlock, Vector3 direction, bool shouldFreeTile, int startingTile = 0, int nbOfFrontTiles = 1)
    {
        for (int i = startingTile; i < nbOfFrontTiles; i++)
        {
            Vector3 posToCheck = posToBlock + (PlayerMovement.Instance.gridSize * i * direction);
            TileManager.instance.UpdateTileStateInDictionary(posToCheck, shouldFreeTile);
        }
    }

    /// <summary>
    /// Progress comes from elapsed Time.time divided by translationSpeed: with 0.25, after 0.125 s
    /// percentageComplete is 0.5 and the object is halfway. Death ends the loop early, and MoveAI
    /// then snaps the object onto tempNode.
    /// </summary>
    IEnumerator StartMove(Vector3 _startingPos, Vector3 tempNode, GameObject go)
    {
        bool _isLerping = true;
        float _timeStartedLerping = Time.time;
        float timeTakenDuringLerp = translationSpeed;

        while (_isLerping)
        {
            if (CreatureHP.IsDead)
            {
                yield break;
            }

            if (CreatureSecondaryEffects.IsCreatureFrozen)
            {
                yield return null;
            }

            if (go != null)
            {
                float timeSinceStarted = Time.time - _timeStartedLerping;
                float percentageComplete = timeSinceStarted / timeTakenDuringLerp;
                go.transform.position = Vector3.Lerp(_startingPos, tempNode, percentageComplete);

                if (percentageComplete >= 1)
                {
                    _isLerping = false;
                }

                yield return null;
            }
            else
            {
                yield break;
            }
        }

        go.transform.position = tempNode;

        yield return null;
    }

    public override Vector3? GetCreatureLastKnownPosition()
    {
        return base.GetCreatureLastKnownPosition();
    }

    public override void SetCreatureLastKnownPosition(Vector3 position)
    {
        base.SetCreatureLastKnownPosition(position);
    }

    public override void SetCreatureNextPosition(Vector3 position)
    {
        base.SetCreatureNextPosition(position);
    }

    public override Vector3? GetCreatureNextPosition()
    {
        return base.GetCreatureNextPosition();
    }

    public override void SetCreatureSpecialMovePositions(Vector3 position)
    {
        base.SetCreatureSpecialMovePositions(position);
    }

    public override void ResetCreatureSpecialMovePositions()
    {
        base.ResetCreatureSpecialMovePositions();
    }
}
