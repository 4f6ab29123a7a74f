/*
 * Runs each creature's turn loop as a chain of coroutines. Behavior starts OnStarted, which waits
 * until the creature is assigned, caches components, registers with SerializationManager, marks
 * its tile and waits for loading and level readiness. Then StartMovement plays one turn: it paths
 * to the player's rounded position, lets CreatureChaseDecision choose between chasing and
 * patrolling, and then patrols, uses a special ability, attacks or moves. Most branches end in
 * CreatureWaitForNextAttack or CreatureEndMove, which wait a delay and start StartMovement again.
 * BuildPath takes no target argument, so _currentTargetPos is set before each call.
 */
using Solvetec;
using System.Collections;
using UnityEngine;

/// <summary>
/// Unity adds these components with this one; OnEnable fetches them and the turn loop calls into
/// both.
/// </summary>
[RequireComponent(typeof(CreatureSpecialAbility))]
[RequireComponent(typeof(CreatureAbility))]
public class BehaviorTree : AStar
{
    /// <summary>
    /// When set, CreatureChaseDecision returns true for any non-null roadmap and skips the distance
    /// and chance checks.
    /// </summary>
    [SerializeField, Tooltip("Debug - Force the creature to always chase the player.")]
    private bool forceDebugCombat;
    [Header("Overrides for flying creatures")]
    public bool overrideRootPosition;
    [ConditionalHide(nameof(overrideRootPosition), true),
     Tooltip("When we want the creature to have an offset, usually for a floating creature or non animated one.")]
    public Vector3 overrideRootTransform = new(0, 0, 0);
    /// <summary>
    /// While the team is in combat, chanceToChase is divided by this value with integer division.
    /// For example, 60 / 3 gives 20, so a roll of 0 to 20 (21 of 101 values) makes the creature
    /// leave combat.
    /// </summary>
    [SerializeField, Tooltip("We divide the % chance of chase WHILE in combat if between the min and max chase value.")]
    private int modifierForLeavingCombat = 3;
    [Tooltip("Add a random modifier for when the creatures is about to start")]
    [SerializeField, Range(0, 1)] private float addModifierForMovement = 0.25f;
    /// <summary>
    /// CreatureWaitForNextAttack adds a random 0 to this many seconds to atkSpeedDelay before the
    /// next turn.
    /// </summary>
    [SerializeField, Tooltip("Add a random modifier for when the creatures is about to attack"), Range(0, 1)]
    private float addModifierForAttack = 0.25f;
    [HideInInspector]
    public System.Collections.Generic.List<AStarNode> roadMapResult = new();
    /// <summary>
    /// Taken from GUIDGenerator in OnStarted and generated when empty; used as the key for
    /// CombatManager.SetCreatureToCombat.
    /// </summary>
    public string _Id { get;set; }

    private CreatureMove CreatureMove { get; set; }

    private CreatureAttack CreatureAttack { get; set; }

    private CreatureAttackRange CreatureAttackRange { get; set; }

    private GUIDGenerator GUIDGenerator { get; set; }

    private CreaturePatrol creaturePatrol;

    private CreatureTriggerGameplay CreatureTriggerGameplay { get; set; }
    public CreatureComponents CreatureComponents { get; set; }
    public CreatureAbility CreatureAbility { get; set; }
    public CreatureSpecialAbility CreatureSpecialAbility { get; set; }
    /// <summary>
    /// Set to offsetRaycast in OnStarted; lifts the origin of the forward door raycast above the
    /// creature's position.
    /// </summary>
    public float OffsetRaycast { get; set; }
    private const float offsetRaycast = 1.5f;
    public DoorOpenAccess MyDoorAccess { get; set; }
    public bool IsInsideDoorArea { get; set; }

    /// <summary>
    /// Each component is fetched only when it is not already set, so a re-enable keeps the cached
    /// references.
    /// </summary>
    private void OnEnable()
    {
        if (!CreatureTriggerGameplay)
        {
            CreatureTriggerGameplay = GetComponent<CreatureTriggerGameplay>();
        }

        if (!CreatureAbility)
        {
            CreatureAbility = GetComponent<CreatureAbility>();
        }

        if (!CreatureSpecialAbility)
        {
            CreatureSpecialAbility = GetComponent<CreatureSpecialAbility>();
        }

        if (!CreatureComponents)
        {
            CreatureComponents = GetComponent<CreatureComponents>();
        }

        StartCoroutine(WaitForCreatureAssigned());
    }

    /// <summary>
    /// Polls once per frame until MyCreatureIsAssigned, because MyCreature is read right after the
    /// loop.
    /// </summary>
    private IEnumerator WaitForCreatureAssigned()
    {
        while (!CreatureAbility.MyCreatureIsAssigned)
        {
            yield return null;
        }

        // We want to make sure the root of this npc is at its 0;0;0
        if (CreatureComponents && !CreatureAbility.MyCreature.isNotAnimated)
        {
            CreatureComponents.rootJointTr.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Adds nothing to the base behaviour.
    /// </summary>
    public override void Started()
    {
        base.Started();
    }

    /// <summary>
    /// Clears the alive flag; Behavior sets it again when the loop restarts.
    /// </summary>
    private void OnDisable()
    {
        CreatureIsAlive = false;
    }

    /// <summary>
    /// Each call starts its own coroutine chain.
    /// </summary>
    public void Behavior()
    {
        CreatureIsAlive = true;
        StartCoroutine(StartBehavior());
    }

    /// <summary>
    /// Waits for OnStarted to finish, so components and the ID are ready before the first turn.
    /// </summary>
    private IEnumerator StartBehavior()
    {
        yield return StartCoroutine(OnStarted());
        StartCoroutine(StartMovement());
    }

    private IEnumerator OnStarted()
    {
        while (!CreatureAbility.MyCreatureIsAssigned)
        {
            yield return null;
        }

        if (!GUIDGenerator)
        {
            GUIDGenerator = this.GetComponent<GUIDGenerator>();
        }
        _Id = GUIDGenerator._id;

        isFlyingCreature = CreatureAbility.MyCreature.isFlying;

        // A GUIDGenerator without a stored ID gets one forced, so every creature has a key for
        // CombatManager.
        if (_Id == string.Empty)
        {
            _Id = GUIDGenerator.ForceGenerateID();
        }

        // Four axis-aligned neighbour offsets, each one tileSize away, with no diagonals.
        neighborNodeToCheck = new Vector2[]
        {
            new(0, tileSize),
            new(0, -tileSize),
            new(tileSize, 0),
            new(-tileSize, 0),
        };

        // Fields of this instance: each creature paths from, and names its nodes after, its own
        // object.
        myCurrentAI = this.gameObject;
        myCurrentAITr = myCurrentAI.transform;
        if (!creaturePatrol)
        {
            creaturePatrol = this.GetComponent<CreaturePatrol>();
        }

        if (!CreatureMove)
        {
            CreatureMove = this.GetComponent<CreatureMove>();
        }

        if (!CreatureAttack)
        {
            CreatureAttack = this.GetComponent<CreatureAttack>();
        }

        if (!CreatureAttackRange)
        {
            CreatureAttackRange = this.GetComponent<CreatureAttackRange>();
        }

        OffsetRaycast = offsetRaycast;

        // next just in case the player/other character is below the enemy
       TileManager.instance.UpdateTileStateInDictionary(myCurrentAITr.position, false);

        // Registers this creature so SerializationManager knows about it.
        SerializationManager.Instance.AddItemToCreatureList(this);

        // Each manager is null-checked, so a scene without it skips that wait.
        if (PlayerMovement.Instance != null)
        {
            while (PlayerMovement.Instance.IsLoadingScreen)
            {
                yield return null;
            }
        }

        if (LevelManager.Instance != null)
        {
            while (!LevelManager.Instance.IsLevelReady)
            {
                yield return null;
            }
        }

        // Yields one more frame before StartBehavior begins the first turn.
        yield return null;
    }

    /// <summary>
    /// Writes the walkable state of the tile at the creature's current position.
    /// </summary>
    public void SetWalkableGroundTile(bool isWalkable)
    {
        TileManager.instance.UpdateTileStateInDictionary(this.transform.position, isWalkable);
    }

    //The movement function controls the over all movement of the AI, targetting the player. 
    private IEnumerator StartMovement()
    {
        // Avoid making any actions if all of the current players are dead...
        if (PlayerMovement.Instance.IsTeamDead)
        {
            // Nothing restarts StartMovement here, so the loop ends once the team is dead.
            yield break;
        }

        if (roadMapResult != null)
        {
            roadMapResult.Clear();
        }

        // A random delay of 0 to 0.25 seconds, so creatures started in the same frame do not act
        // in lockstep.
        yield return new WaitForSeconds(Utils.ReturnRandomFloat(0, 0.25f));
        // We want to avoid to have all the creatures pursuing the player when the team is resting.
        if (PlayerMovement.Instance.IsTeamResting)
        {
            // A resting team takes this creature out of combat; it waits the attack delay and
            // tries again.
            CombatManager.Instance.SetCreatureToCombat(false, _Id);
            StartCoroutine(CreatureWaitForNextAttack());
            yield break;
        }

        _startingPos = myCurrentAI.transform.position;
        creaturePatrol.ShouldPatrol = false;

        // Set destination (entire number)
        _currentTargetPos = AstarPlayerPosition.RoundPosition();

        // A null roadmap makes CreatureChaseDecision return false, so the creature patrols.
        if (CombatManager.Instance.IsTeamInvisible)
        {
            roadMapResult = null;
        }
        else
        {
            roadMapResult = BuildPath(_startingPos, myCurrentAI.transform.position.y);
        }

        if (roadMapResult == null || roadMapResult.Count < 1)
        {
            creaturePatrol.ShouldPatrol = true;
        }

        if (IsInsideDoorArea)
        {
            if (Physics.Raycast(myCurrentAITr.position + (Vector3.up * OffsetRaycast), myCurrentAITr.TransformDirection(Vector3.forward), out RaycastHit rch, 9f, (int)navigationLayerMask)
            && TagsList.CompareColliderTagWithOtherTag(rch.collider, TagsList.TagsLists.Door))
            {
                creaturePatrol.ShouldPatrol = true;
            }
        }


        bool canChase = CreatureChaseDecision(roadMapResult);

        //Enable attack stance if ai pursue
        if (CombatManager.Instance != null && !isCreatureFriendly)
        {
            CombatManager.Instance.SetCreatureToCombat(canChase, _Id);
        }

        // ----------------- CREATURE PATROL ----------------- //
        creaturePatrol.ShouldPatrol = !canChase && !isCreatureFriendly || roadMapResult == null;
        // ShouldPatrol groups as (!canChase && !isCreatureFriendly) || roadMapResult == null. A
        // friendly creature with a path therefore never patrols, and a null path always does.
        if (creaturePatrol.ShouldPatrol)
        {
            // Uses the current patrol point, or the default point when none is available.
            Vector3? patrolPoint = creaturePatrol.ReturnCurrentPatrolPoint();
            if (patrolPoint.HasValue && patrolPoint != null)
            {
                _currentTargetPos = (Vector3)patrolPoint;
            }
            else
            {
                _currentTargetPos = creaturePatrol.CreatureDefaultPatrolPoint;
            }

            // Paths from the same _startingPos, now to the patrol point.
            roadMapResult = BuildPath(_startingPos, myCurrentAI.transform.position.y);

            // If the creature doesn't have any possible roadmap...
            if (roadMapResult == null)
            {
                // ... Apply a ruse to them that they can only have once...
                bool hasTeleport = CreatureSpecialAbility.CreatureHasAbility(CreatureSpecialAbility.SpecialAbility.Teleport, out int indexTele);
                // Only creatures that can teleport or dig get this fallback; the others switch
                // patrol point at 588.
                if (hasTeleport ||
                    CreatureSpecialAbility.CreatureHasAbility(CreatureSpecialAbility.SpecialAbility.Dig, out int indexDig))
                {

                    // The ruse is used only when no patrol point is reachable.
                    if (!creaturePatrol.ReturnIfPatrolPointsInReach())
                    {
                        // A creature without the teleport ability digs. This ruse is used only when
                        // no patrol point is reachable.
                        CreatureSpecialAbility.Ability ultimateRuse = !hasTeleport
                            ? new CreatureSpecialAbility.Ability { specialAbility = CreatureSpecialAbility.SpecialAbility.Dig }
                            : new CreatureSpecialAbility.Ability { specialAbility = CreatureSpecialAbility.SpecialAbility.Teleport };

                        // Waits for the ability to finish, aimed at the default patrol point,
                        // before ending the turn.
                        yield return StartCoroutine(CreatureSpecialAbility.CreatureUseSpecialAbility(ultimateRuse, creaturePatrol.CreatureDefaultPatrolPoint));
                        if (DebugPrintManager.Instance.enableCombatDebug)
                        {
                            Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.Combat, "Creature doesn't have an available patrol point on his level - " +
                            "Creature name: " + this.gameObject.name + " " + Time.time, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
                        }
                    }
                    else
                    {
                        // Patrol points are within reach, so the unreachable ones are marked as
                        // used instead of using the ruse.
                        creaturePatrol.SetAllUnreachablePatrolPointToUsedSection(out _, true);
                    }

                    StartCoroutine(CreatureEndMove());
                    yield break;
                }

                // If none of the above then we need to stay at the same spot...
                if (DebugPrintManager.Instance.enableCombatDebug)
                {
                    Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.Combat, "Creature is waiting ...  Creature name: " +
                        this.gameObject.name + " " + Time.time, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
                }

                // Tries the next patrol point on the next turn; the creature stays put for this
                // one.
                creaturePatrol.SwitchPatrolPointInList();
                StartCoroutine(CreatureEndMove());
                yield break;
            }

            // Otherwise carry on...
            if (roadMapResult.Count > minRoadMapDistancePatrol)
            {
                // The path is longer than minRoadMapDistancePatrol, so the creature walks it.
                StartCoroutine(CreatureCanMove(myCurrentAI, roadMapResult));
            }
            else if (roadMapResult.Count == minRoadMapDistancePatrol)
            {
                // Switch to next patrol point
                if (_currentTargetPos == myCurrentAITr.position || 
                    !TileManager.instance.ReturnIfTileIsAvailable(_currentTargetPos) || 
                    PlayerPositionManager.Instance.MyPlayer.PlayerLastKnownPosition == _currentTargetPos)
                {
                    // At exactly the minimum length, the point is skipped when it is the
                    // creature's own position, its tile is unavailable, or it is the player's last
                    // known position.
                    creaturePatrol.SwitchPatrolPointInList();
                    StartCoroutine(CreatureEndMove());
                }
                else
                {
                    StartCoroutine(CreatureCanMove(myCurrentAI, roadMapResult));
                }
            }
            else
            {
                // The path is shorter than the minimum, so the creature is already at or next to
                // the point; it moves on to the next one.
                creaturePatrol.SwitchPatrolPointInList();
                StartCoroutine(CreatureEndMove());
            }
            // The patrol turn ends here; the started coroutines restart the loop.
            yield break;
        }

        // The ability check can read the current path to decide.
        if (CreatureSpecialAbility != null && CreatureSpecialAbility.CreatureCanUseSpecialAbility(out CreatureSpecialAbility.Ability ability, roadMapResult))
        {
            yield return StartCoroutine(CreatureSpecialAbility.CreatureUseSpecialAbility(ability));

            // After Jump, Sprint, Charge or Multiply the turn ends with the attack wait instead of
            // an attack.
            if (!CanAttackAfterSpecialAbility())
            {
                StartCoroutine(CreatureWaitForNextAttack());
                yield break;
            }

            // Reset the current target position to the player position after being fully teleported
            _currentTargetPos = AstarPlayerPosition.RoundPosition();
            // Paths from the transform's current position, not _startingPos, since the ability may
            // have moved the creature.
            roadMapResult = BuildPath(myCurrentAITr.position, myCurrentAI.transform.position.y);
        }

        // If the roadMap still doesn't have any possible way, then cancel the action
        if (roadMapResult == null)
        {
            // No path after the ability: wait and retry the next turn.
            StartCoroutine(CreatureWaitForNextAttack());
            yield break;
        }

        // ----------------- CREATURE ATTACK ----------------- //
        // When the enemy position is next to the player's position
        if (roadMapResult.Count <= minRoadMapDistanceAttack)
        {
            // A ranged creature whose range is triggered after a missed attack tries a ranged
            // attack; when CreatureRangeAttacked returns false, it moves along the path instead.
            if (CreatureAttackRange != null && CreatureAbility.MyCreature.ReturnIfCreatureTriggerRangeAfterMissAttack(this.transform.position))
            {
                if (CreatureAttackRange.CreatureRangeAttacked())
                {
                    yield return StartCoroutine(CreatureAttackRange.CreatureStartAttack());
                    StartCoroutine(CreatureWaitForNextAttack());
                }
                else
                {
                    StartCoroutine(CreatureCanMove(myCurrentAI, roadMapResult));
                }
                yield break;
            }

            // Melee attack path: waits for validation and the attack, then the attack delay.
            yield return StartCoroutine(CreatureAttack.CreatureAttackValidation(myCurrentAI, roadMapResult));
            StartCoroutine(CreatureWaitForNextAttack());
            yield break;
        }

        if (roadMapResult.Count > minRoadMapDistanceAttack)
        {
            // The path is replaced by CheckForNodeEquality's result before any attack or move.
            roadMapResult = CheckForNodeEquality();
            if (CreatureAttackRange != null)
            {
                // Ranged creatures try to attack from afar before closing in.
                if (CreatureAttackRange.CreatureRangeAttacked())
                {
                    yield return StartCoroutine(CreatureAttackRange.CreatureStartAttack());
                    StartCoroutine(CreatureWaitForNextAttack());
                }
                else
                {
                    StartCoroutine(CreatureCanMove(myCurrentAI, roadMapResult));
                }
            }
            else
            {
                StartCoroutine(CreatureCanMove(myCurrentAI, roadMapResult));
            }

            yield break;
        }

        StartCoroutine(CreatureWaitForNextAttack());

        yield return null;
    }

    /// <summary>
    /// Returns false for the four listed abilities and true for any other, Teleport included.
    /// </summary>
    private bool CanAttackAfterSpecialAbility()
    {
        switch (CreatureSpecialAbility.SpecialCreatureAbility)
        {
            case CreatureSpecialAbility.SpecialAbility.Jump:
            case CreatureSpecialAbility.SpecialAbility.Sprint:
            case CreatureSpecialAbility.SpecialAbility.Charge:
            case CreatureSpecialAbility.SpecialAbility.Multiply:
                return false;
        }
        return true;
    }

    //When the AI can see the player, we'll use the chanceToChase to decide if the AI will chase the player.
    //We calculate if the AI will chase the player based off their current roadmap which counts after how many tiles the AI will spot the player by comparing their pos with the player positions in the roadmap
    private bool CreatureChaseDecision(System.Collections.Generic.List<AStarNode> roadMap)
    {
        // Resets patrol first; some false returns below set it back to true.
        creaturePatrol.ShouldPatrol = false;

        if (roadMap == null)
        {
            if (DebugPrintManager.Instance.enableAIDebug)
            {
                Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.AI, "roadmap is null for the creature: " + this.name, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative,
            "", Utils.DebugCode.Informative, "");
            }
            creaturePatrol.ShouldPatrol = true;
            return false;
        }

        // debug - Forcing all creatures to always chase the player when spotted.
        if (forceDebugCombat)
        {
            return true;
        }

        // When a creature is spotted, there is a random chance of whether they will attack automatically or they will go back to patrolling
        int roadMapCount = roadMap.Count;

        // If creature is too far away, let them go back to patrol
        if (roadMapCount > CreatureAbility.MyCreature.maxChaseDistance)
        {
            // For example, with minChaseDistance 2 and maxChaseDistance 10: a path of 12 patrols,
            // a path of 2 chases at 749, and a path of 5 reaches the chance rolls.
            if (DebugPrintManager.Instance.enableAIDebug)
            {
                Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.AI, "Creature is too far and is going into patrol mode: " + this.name + " roadMap.Count: " + roadMap.Count, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative,
            "", Utils.DebugCode.Informative, "");
            }

            creaturePatrol.ShouldPatrol = true;
            return false;
        }

        // If creature is in attacking range, force them to attack
        if (roadMapCount <= CreatureAbility.MyCreature.minChaseDistance)
        {
            // Equality returns here, so the range check below only receives counts above the
            // minimum.
            return true;
        }

        // If they are close enough and they are spotted, there is a chance the creature will attack and if they don't there is a chance they will go back patrolling
        if (roadMapCount >= CreatureAbility.MyCreature.minChaseDistance && roadMapCount <= CreatureAbility.MyCreature.maxChaseDistance)
        {
            // While in combat, the creature keeps chasing unless the reduced roll at 757 succeeds;
            // that path does not set patrol.
            if (CombatManager.Instance.IsTeamInCombat)
            {
                if (Random.Range(0, 101) <= CreatureAbility.MyCreature.chanceToChase / modifierForLeavingCombat)
                {
                    if (DebugPrintManager.Instance.enableAIDebug)
                    {
                        Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.AI, "Creature left combat: " + this.name, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative,
"", Utils.DebugCode.Informative, "");
                    }
                    return false;
                }
                else
                {
                    return true;
                }
            }

            // Random.Range(0, 101) gives 0 to 100, so a chanceToChase of 60 chases on 61 of 101
            // values.
            if (Random.Range(0, 101) <= CreatureAbility.MyCreature.chanceToChase)
            {
                return true;
            }

            if (DebugPrintManager.Instance.enableAIDebug)
            {
                Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.AI, "Creature is not chasing anymore and going back to combat: " + this.name, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative,
            "", Utils.DebugCode.Informative, "");
            }

            creaturePatrol.ShouldPatrol = true;
            return false;
        }

        return false;
    }

    /// <summary>
    /// Records the position, waits atkSpeedDelay plus the random extra, then starts the next turn.
    /// </summary>
    private IEnumerator CreatureWaitForNextAttack()
    {
        CreatureMove.SetCreatureLastKnownPosition(this.transform.position);
        yield return new WaitForSeconds(CreatureAbility.MyCreature.atkSpeedDelay + Random.Range(0, addModifierForAttack));
        StartCoroutine(StartMovement());
    }

    /// <summary>
    /// Waits for MoveAI to walk the whole path before the end-of-move wait.
    /// </summary>
    private IEnumerator CreatureCanMove(GameObject go, System.Collections.Generic.List<AStarNode> node)
    {
        yield return StartCoroutine(CreatureMove.MoveAI(go, node));
        StartCoroutine(CreatureEndMove());
    }

    private IEnumerator CreatureEndMove()
    {
        // Without CreatureMove the turn loop stops here.
        if (CreatureMove == null)
        {
            yield break;
        }

        CreatureMove.SetCreatureLastKnownPosition(this.transform.position);
        yield return new WaitForSeconds(CreatureAbility.MyCreature.moveSpeedDelay + Random.Range(0, addModifierForMovement));
        StartCoroutine(StartMovement());
    }

    // This method is mainly used by the creature boss
    public void StopAllRunningCoroutines()
    {
        // Clears the alive flag and stops every coroutine on this component, the turn loop
        // included; Behavior starts it again.
        CreatureIsAlive = false;
        StopAllCoroutines();
    }
}
