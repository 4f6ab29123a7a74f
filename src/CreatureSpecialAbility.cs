/*
 * Chooses and runs a creature's special moves on a tile grid where one tile is three world units.
 * At start, the ability names in the creature's data are parsed into flags, and each success
 * chance is shifted by the difficulty modifier. CreatureCanUseSpecialAbility then tries the
 * abilities in a fixed priority order: it rolls each one's chance, checks its range with a forward
 * raycast or the path node count, and returns an Ability for the first one that passes.
 * CreatureUseSpecialAbility hands that Ability to a coroutine, which reserves and frees tiles in
 * TileManager, plays animations and moves the transform. Animation events from CreatureAttackEvent
 * drive the hits that stun, damage and push the player, and clone events keep the list of live
 * clones. The public flags IsCreatureSpecialMove, IsCreatureCharging, IsCreatureSprinting and
 * IsCreatureChargeSuccess are shared by these coroutines while a move runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Random = UnityEngine.Random;

using EZCameraShake;
using static Solvetec.AStar;

/// <summary>
/// Every raycast here starts at RootJointTr raised by CreatureAttack.OffsetYRaycast. BehaviorTree
/// supplies the _Id that clones report back as their parent, and it is handed to
/// SerializationManager after each finished move.
/// </summary>
[RequireComponent(typeof(CreatureAttack))]
[RequireComponent(typeof(BehaviorTree))]
public class CreatureSpecialAbility : CreatureBase
{
    #region variables

    /// <summary>
    /// Each value is a distinct power of two, so several can be OR-ed into one value: Jump | Charge
    /// is 1 | 4 = 5. The per-ability decisions below still look names up in the data's
    /// specialAbilities string array, so these bits only mirror that array.
    /// </summary>
    [Flags]
    public enum SpecialAbility
    {
        /// <summary>
        /// None is zero, the combination with no bits set.
        /// </summary>
        None = 0,
        Jump = 1,
        Sprint = 2,
        Charge = 4,
        Teleport = 8,
        LongAttack = 16,
        Push = 32,
        Dig = 64,
        SpellGroundMulti = 128,
        SpellGroundSequence = 256,
        Multiply = 512,
        Spin = 1024,
        Pounce = 2048,
    };

    /// <summary>
    /// Combination of Creature Ability Types that determine behaviour
    /// </summary>
    public SpecialAbility SpecialCreatureAbility { get; set; }

    /// <summary>
    /// Loop clip for the next charge step. ActivateChargeAbility resets it to ChargeLoop at the
    /// start of each charge and toggles it with ChargeAltLoop after each animated loop step.
    /// </summary>
    private CreatureAnimController.AnimationType LastPlayedLoopAnimation { get; set; } = CreatureAnimController.AnimationType.ChargeLoop;

    /// <summary>
    /// Sets to true if the creature has special abilities in data
    /// </summary>
    private bool HasSpecialAbility { get; set; }

    /// <summary>
    /// Prevents multiple animation playing and manual position translations to happen at the same time
    /// </summary>
    public bool IsCreatureSpecialMove { get; set; }

    /// <summary>
    /// Set on the first charge step and cleared by whichever ending branch the charge loop picks;
    /// the loop in ActivateChargeAbility runs while it stays true.
    /// </summary>
    public bool IsCreatureCharging { get; set; }

    /// <summary>
    /// Same role for ActivateSprintAbility: set before the first sprint step and cleared when the
    /// next tile is blocked or the distance is used up.
    /// </summary>
    public bool IsCreatureSprinting { get; set; }

    /// <summary>
    /// Set by ChargeEffectOnSuccess when a charge or push hits the player, and cleared only after
    /// the stun ends. ActivateChargeAbility waits on it before saving the creature's new position.
    /// </summary>
    public bool IsCreatureChargeSuccess { get; set; }

    /// <summary>
    /// CanMultiply compares the current HP percent against this with &lt;=. At 0.35, a creature at
    /// exactly 35% HP already qualifies to spawn clones.
    /// </summary>
    [SerializeField]
    [Tooltip("When the creature reaches this % hp we trigger the clone process")]
    [Range(0.0f, 1f)]
    private float minHPPercentToSpawnClones = 0.35f;

    [Range(0.0f, 1f)]
    [Tooltip("Clone HP Percentage from the current Original Creature HP")]
    public float cloneHPPercent = 0.5f;

    [SerializeField]
    [Tooltip("This is the default value when spawning clones. It will be modified with the level of difficulty")]
    private int defaultNbOfClones = 2;
    /// <summary>
    /// Recomputed on every read from the current difficulty. A default of 2 with a modifier of 1
    /// gives 3 clones; a modifier of -2 gives 0, and the placement loop in ActivateMultiplyAbility
    /// then runs no times.
    /// </summary>
    private int NbOfClones { get { return defaultNbOfClones + DifficultyLevelManager.Instance.ReturnDifficultyProperties().modifierCreatureCloneSpawn; } }

    /// <summary>
    /// Prefab instantiated once per reserved tile in ActivateMultiplyAbility. Its
    /// CreatureCloneEvent component, when present, receives this creature's BehaviorTree id as
    /// parentID.
    /// </summary>
    [HeaderAttribute("Multiply Gameplay")]
    [Tooltip("Clone version of the creature")]
    [SerializeField] private GameObject cloneCreature;

    /// <summary>
    /// CreatureCanUseSpecialAbility returns false at once for a creature with this set, so clones
    /// never pick a special move.
    /// </summary>
    [Tooltip("The clone version can't spawn clone or have special abilities")]
    public bool isCreatureClone = false;

    /// <summary>
    /// Spawned at the departure point before the creature hides during a teleport or dig.
    /// </summary>
    [SerializeField]
    [Tooltip("This is the vanish effect")]
    private GameObject teleportOutVFX;

    /// <summary>
    /// PlayTranslationMvt uses this as the lerp duration in seconds for one tile, so a larger value
    /// makes the sprint slower: 0.5 means half a second per tile.
    /// </summary>
    [HeaderAttribute("Other Gameplay")]
    [Tooltip("Sprint Speed per tile for non animated creatures")]
    [SerializeField] private float sprintSpeed = 0.5f;

    /// <summary>
    /// Lerp duration in seconds per tile for charge steps of creatures flagged isNotAnimated; as
    /// with sprintSpeed, larger is slower.
    /// </summary>
    [Tooltip("Charge Speed per tile for non animated creatures")]
    [SerializeField] private float chargeSpeed = 0.5f;

    /// <summary>
    /// Ray length in world units for IsRayCastTouchingPlayer, IsRayCastTouchingGameplayItem and
    /// ChargeEffectOnSuccess. With 3.5 and three-unit tiles, the ray reaches just past the adjacent
    /// tile.
    /// </summary>
    [Tooltip("Distance from the enemy to the player when callback is triggered from the animation")]
    [SerializeField] private float maxRayCastDistanceForChargeAtk = 3.5f;

    /// <summary>
    /// Ray length in world units for the jump landing check in CreatureAttackPhysical. 6.5 reaches
    /// just past two tiles.
    /// </summary>
    [Tooltip("Distance from the enemy to the player when callback is triggered from the animation")]
    [SerializeField] private float maxRayCastDistanceJumpAtk = 6.5f;

    /// <summary>
    /// Spawned at the arrival tile once the teleport or dig has settled on its final position.
    /// </summary>
    [Tooltip("This is the spawn effect")]
    [SerializeField] 
    private GameObject teleportInVFX;

    /// <summary>
    /// Fixed wait after the departure effect, before the random hide time is added.
    /// </summary>
    [SerializeField]
    [Tooltip("This is the spawn effect")]
    private float delayBetweenTeleportVFX = 0.05f;

    /// <summary>
    /// Used only when the array holds exactly two values, read as the lower and upper bounds of a
    /// random hide time. With 1 and 2.5, the creature stays hidden between 1 and 2.5 seconds after
    /// the fixed delay; any other length skips the random wait.
    /// </summary>
    [SerializeField]
    [Tooltip("Teleport Delay before the creature reappears next to the player")]
    private float[] teleportSpawnsRandomTimer = new float[2] { 1f, 2.5f };

    /// <summary>
    /// Added to the charge's distanceToReach, so the countdown in ActivateChargeAbility allows that
    /// many extra tiles beyond the path length before a break is forced.
    /// </summary>
    [SerializeField]
    [Tooltip("How many tiles the creature continues to charge once passed the player")]
    private int maxChargeDistanceAfterPlayerReach = 0;

    /// <summary>
    /// When false, the charge loop never casts the gameplay-item ray, and customGameplayProperty
    /// has no effect.
    /// </summary>
    [SerializeField]
    private bool isUsingCustomGameplayProperty = false;

    [Tooltip("The custom gameplay to detect item that would change the behavior of the creature")]
    [SerializeField]
    private CustomGameplayProperty customGameplayProperty;

    /// <summary>
    /// Describes a tagged scene object that stops a charge. When the charge ray hits a collider
    /// with this tag and requireSpecialAbility is Charge, the creature steps one tile and plays
    /// StunIn and StunLoop. It then waits duration seconds and plays StunOut.
    /// </summary>
    [Serializable]
    public class CustomGameplayProperty
    {
        /// <summary>
        /// Turned into a tag string by TagsList.ReturnSelectedTag before being compared with the
        /// hit collider's tag.
        /// </summary>
        public TagsList.TagsLists customGameplayNameTag = TagsList.TagsLists.FracturedMesh;
        public SpecialAbility requireSpecialAbility = SpecialAbility.Charge;
        public CreatureAnimController.AnimationType animationEffectType = CreatureAnimController.AnimationType.StunIn;
        /// <summary>
        /// Seconds the creature waits between StunLoop and StunOut after hitting the tagged object.
        /// </summary>
        public float duration = 5;
    }

    /// <summary>
    /// Multiplied by the tile size to place the transform after the ChargeIn clip: 1 puts it on the
    /// next tile, and 0 leaves it where it started.
    /// </summary>
    [Tooltip("Does the creature have an offset when initiating the charging behavior? Value in in nb of Tiles.")]
    [Range(0.0f, 2f)]
    [SerializeField]
    private int offsetChargeInit = 1;
 
    /// <summary>
    /// Extra tiles added to the charge rays. With the default 3.5-unit ray, 1.5 tiles adds 4.5
    /// units for an 8-unit ray. This lets the creature see a player who is walking toward it before
    /// it commits to a break.
    /// </summary>
    [SerializeField]
    [Tooltip("How many tiles do we want the offset raycast to happen when the palyer is moving toward the creature as it charges ( To avoid breaking too soon)")]
    private float overrideChargeRaycastDistance = 1.5f;

    /// <summary>
    /// World units per tile. Every range stored in tiles is multiplied by it, so a maxDistanceUse
    /// of 3 becomes 9 units.
    /// </summary>
    private const int TileSize = 3;

    [HideInInspector]
    public CreatureComponents creatureComponents;

    //DEBUG
    [HeaderAttribute("Debug")]
    public bool shouldOverrideSuccessPercentForSpecialMove = false;
    /// <summary>
    /// When true, CreatureCanUseSpecialAbility returns false before any other check. The override
    /// flag just above makes every chance roll succeed and lets CanMultiply pass at any HP.
    /// </summary>
    public bool disableSpecialMove = false;
    #endregion

    #region Specific Behaviours

    /// <summary>
    /// Ids of live clones whose parent is this creature, maintained by CloneIsKilled.
    /// </summary>
    [SerializeField]
    public List<string> nbOfAvailableClones = new List<string>();
    /// <summary>
    /// Set once clone tiles are reserved in ActivateMultiplyAbility and cleared by CloneIsKilled
    /// when the id list empties. While it is true, CreatureCanUseSpecialAbility skips Multiply.
    /// </summary>
    private bool AreCloneSpawned { get; set; }
    /// <summary>
    /// True while a charge or push hit from this creature holds the team stunned, so
    /// ResetBehaviorOnDeath can lift the stun if the creature dies first.
    /// </summary>
    private bool IsPlayerStunned { get; set; }

    /// <summary>
    /// Each handler is removed before it is added, so repeated enable calls leave exactly one
    /// subscription each; removing a handler that is not attached does nothing for C# events. The
    /// AStar check only logs an error, and enabling continues.
    /// </summary>
    private void OnEnable()
    {
        CreatureAttackEvent.CreatureAttackPhysical -= CreatureAttackPhysical;
        CreatureAttackEvent.CreatureAttackCharge -= CreatureAttackCharge;
        CreatureAttackEvent.CreatureAttackPush -= CreatureAttackPush;
        CreatureCloneEvent.UpdateCloneStatus -= CloneIsKilled;

        CreatureAttackEvent.CreatureAttackPhysical += CreatureAttackPhysical;
        CreatureAttackEvent.CreatureAttackCharge += CreatureAttackCharge;
        CreatureAttackEvent.CreatureAttackPush += CreatureAttackPush;
        CreatureCloneEvent.UpdateCloneStatus += CloneIsKilled;

        if (AStar == null)
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "No astar component found!"
                , Utils.DebugCode.Informative, ""
                , Utils.DebugCode.Informative, ""
                , Utils.DebugCode.Informative, "");
    }

    /// <summary>
    /// Detaches the same four handlers, so a disabled creature no longer reacts to attack animation
    /// events or clone reports.
    /// </summary>
    private void OnDisable()
    {
        CreatureAttackEvent.CreatureAttackPhysical -= CreatureAttackPhysical;
        CreatureAttackEvent.CreatureAttackCharge -= CreatureAttackCharge;
        CreatureAttackEvent.CreatureAttackPush -= CreatureAttackPush;

        CreatureCloneEvent.UpdateCloneStatus -= CloneIsKilled;
    }
    
    /// <summary>
    /// Clones of this creature report here: isDead false adds the id and true removes it. Reports
    /// from other parents leave the list alone but still run the empty check below. Example: two
    /// clones added gives a count of 2; after one dies the count is 1 and AreCloneSpawned stays
    /// true; after the second dies the count is 0 and Multiply becomes possible again.
    /// </summary>
    private void CloneIsKilled(string cloneId, string parentCloneId, bool isDead)
    {
        if (parentCloneId == this.BehaviorTree._Id)
        {
            if (!isDead)
                nbOfAvailableClones.Add(cloneId);
            else
                nbOfAvailableClones.Remove(cloneId);
        }

        if (nbOfAvailableClones.Count < 1)
            AreCloneSpawned = false;
    }
    #endregion

    /// <summary>
    /// Runs as a coroutine and polls every frame until the creature data is assigned, because every
    /// line after the loop reads CreatureAbility.MyCreature.
    /// </summary>
    private IEnumerator Start()
    {
        while (!CreatureAbility.MyCreatureIsAssigned)
        {
            yield return null;
        }

        HasSpecialAbility = false;

        // Each non-empty name is parsed with Enum.Parse and OR-ed into the flags. Enum.Parse
        // throws for a name that is not a SpecialAbility member. HasSpecialAbility ends up true if
        // at least one name was non-empty.
        for (int i = 0; i < CreatureAbility.MyCreature.specialAbilities.Length; i++)
        {
            if (!string.IsNullOrEmpty(CreatureAbility.MyCreature.specialAbilities[i]))
            {
                SpecialCreatureAbility |= (SpecialAbility)Enum.Parse(typeof(SpecialAbility), CreatureAbility.MyCreature.specialAbilities[i]);
                HasSpecialAbility = true;
            }
        }

        if (CreatureAbility.MyCreature.specialAbilities.Length != 0 && HasSpecialAbility)
        {
            SpecialCreatureAbility &= ~SpecialAbility.None;

            // Boss-fight creatures, and creatures with no chance values, keep the chances from
            // their data unchanged.
            if (CreatureAbility.MyCreatureSO.IsCreatureBossFight())
            {
                yield break;
            }

            if (CreatureAbility.MyCreature.specialRangeSuccess.Length == 0)
            {
                yield break;
            }

            // Each chance has the difficulty modifier added and is clamped to 0..1, changing the
            // values stored in MyCreature itself. Example: 0.8 + 0.3 = 1.1 becomes 1, and 0.1 -
            // 0.2 becomes 0. The index comes from Array.IndexOf, which gives the first position
            // holding that name.
            foreach (var ability in CreatureAbility.MyCreature.specialAbilities)
            {
                int index = Array.IndexOf(CreatureAbility.MyCreature.specialAbilities, ability);
                CreatureAbility.MyCreature.specialRangeSuccess[index] += DifficultyLevelManager.Instance.ReturnDifficultyProperties().modifierSpecialAbilityTrackingDistanceMax;

                if (CreatureAbility.MyCreature.specialRangeSuccess[index] > 1f) CreatureAbility.MyCreature.specialRangeSuccess[index] = 1f;
                if (CreatureAbility.MyCreature.specialRangeSuccess[index] < 0f) CreatureAbility.MyCreature.specialRangeSuccess[index] = 0f;
            }
        }
    }

    /// <summary>
    /// Returns true at once under the debug override. Otherwise it finds the first data entry named
    /// like the ability and rolls against the chance at the same index, so the name and chance
    /// arrays are read in parallel. UnityEngine.Random.Range with floats includes both ends: a
    /// chance of 0.25 passes about one roll in four, and a chance of 1 always passes. An empty
    /// chance array or a missing name gives false.
    /// </summary>
    private bool ReturnIfSpecialAbilitySuccess(SpecialAbility ability)
    {
        if (shouldOverrideSuccessPercentForSpecialMove)
        {
            return true;
        }

        for (int i = 0; i < CreatureAbility.MyCreature.specialAbilities.Length; i++)
        {
            if (CreatureAbility.MyCreature.specialAbilities[i] == ability.ToString())
            {
                if (CreatureAbility.MyCreature.specialRangeSuccess.Length < 1)
                {
                    return false;
                }

                return UnityEngine.Random.Range(0f, 1f) <= CreatureAbility.MyCreature.specialRangeSuccess[i];
            }
        }

        return false;
    }

    /// <summary>
    /// Releases both the next and the last-known tile in TileManager, so a dead creature leaves no
    /// occupied tiles behind. It also lifts a team stun that this creature's charge or push
    /// started.
    /// </summary>
    public void ResetBehaviorOnDeath()
    {
        var currentPosition = CreatureMove.GetCreatureNextPosition();
        var currentLKPosition = CreatureMove.GetCreatureLastKnownPosition();

        if (currentPosition.HasValue)
        {
            TileManager.instance.UpdateTileStateInDictionary(currentPosition.Value, true);
        }

        if (currentLKPosition.HasValue)
        {
            TileManager.instance.UpdateTileStateInDictionary(currentLKPosition.Value, true);
        }

        if (IsPlayerStunned)
            PlayerMovement.Instance.IsTeamStunned = false;
    }

    #region Actions

    /// <summary>
    /// Determines if the creature can use special ability and which special ability is the best
    /// </summary>
    /// <returns></returns>
    public bool CreatureCanUseSpecialAbility(out Ability ability, List<AStarNode> aStarNodes)
    {
        // nbOfNodes is the length of the A* path to the target. Teleport, Dig and Spin compare it
        // directly with their tile range, while Jump, LongAttack, Charge, Push and the spells cast
        // a ray along the creature's facing instead.
        int nbOfNodes = aStarNodes.Count;

        // The out value stays null whenever false is returned. Abilities are tried in the fixed
        // order below, and the first one whose data entry, chance roll and range check all pass is
        // returned. A failed roll only moves on to the next ability, so one call can roll several
        // chances.
        ability = null;

        if (disableSpecialMove)
        {
            return false;
        }

        //If creature has no special ability in creature SO
        if (!HasSpecialAbility)
        {
            return false;
        }

        //clones can't have special abilities
        if (isCreatureClone)
        {
            return false;
        }

        //If creature has none AKA: Not data specified
        if (!CreatureAbility.MyCreature.ReturnIfCreatureHasSpecialAbilities())
        {
            return false;
        }
       
        //cond test to check if it's fine fo a creature to use special ability at that time
        if (!CreatureAbility.MyCreature.CanUseSpecialAbility())
        {
            return false;
        }

        //needs to be in this order Teleport to dig!
        if (CreatureHasAbility(SpecialAbility.Teleport, out int teleportAbilityIndex) && ReturnIfSpecialAbilitySuccess(SpecialAbility.Teleport) && CanTeleport(nbOfNodes, out int maxTeleportDistance))
        {
            // For Teleport, abilityBonus carries the maximum range that CanTeleport read from the
            // data; distanceToReach is left at 0.
            ability = new Ability()
            {
                specialAbility = SpecialAbility.Teleport,
                abilityBonus = maxTeleportDistance
            };

            return true;
        }

        //needs to be in this order Teleport to dig!
        if (CreatureHasAbility(SpecialAbility.Dig, out int digAbilityIndex) && ReturnIfSpecialAbilitySuccess(SpecialAbility.Dig) && CanDig(nbOfNodes, out int maxDigDistance))
        {
            ability = new Ability()
            {
                specialAbility = SpecialAbility.Dig,
                abilityBonus = maxDigDistance
            };

            return true;
        }

        // retIndex is reused by each check. CreatureHasAbility sets it to the data index of that
        // name, and the same index reads maxDistanceUse.
        int retIndex = 0;
        if (CreatureHasAbility(SpecialAbility.Jump, out retIndex) && ReturnIfSpecialAbilitySuccess(SpecialAbility.Jump) && CanJump(CreatureAbility.MyCreature.maxDistanceUse[retIndex]))
        {
            ability = ReturnNewAbility(retIndex);
            return true;
        }
        // Multiply is considered only while no clones are alive and no fade is running.
        // CanMultiply then gates it on the HP threshold.
        if (CreatureHasAbility(SpecialAbility.Multiply, out retIndex) && !AreCloneSpawned)
        {
            if (!FadeManager.Instance.IsFadeEnabled)
            { 
                if (ReturnIfSpecialAbilitySuccess(SpecialAbility.Multiply) && CanMultiply())
                {
                    ability = ReturnNewAbility(retIndex);
                    return true;
                }
            }
        }

        if (CreatureHasAbility(SpecialAbility.LongAttack, out retIndex))
        {
            if (ReturnIfSpecialAbilitySuccess(SpecialAbility.LongAttack) && CanLongAttack(CreatureAbility.MyCreature.maxDistanceUse[retIndex]))
            {
                ability = ReturnNewAbility(retIndex);
                return true;
            }
        }

        if (CreatureHasAbility(SpecialAbility.Charge, out retIndex))
        {
            if (ReturnIfSpecialAbilitySuccess(SpecialAbility.Charge) && CanCharge(CreatureAbility.MyCreature.maxDistanceUse[retIndex]))
            {
                // A Charge sets distanceToReach to the path length minus one: a 5-node path gives
                // 4. ActivateChargeAbility later adds maxChargeDistanceAfterPlayerReach to it.
                ability = new Ability()
                {
                    specialAbility = (SpecialAbility)Enum.Parse(typeof(SpecialAbility), CreatureAbility.MyCreature.specialAbilities[retIndex]),
                    abilityBonus = CreatureAbility.MyCreature.maxDistanceUse[retIndex],
                    distanceToReach = nbOfNodes - 1
                };

                return true;
            }
        }

        //only used on Boss fights as it doesnt show when it spins around, once the spin is completed, it's stil left there. Instead, we do a check beforehand. Later in this function, 
        //we double check with the boss detection manager.
        bool canBossSpin;
        // Spin has no raycast. For boss-fight creatures, BossFightBehavior must also approve at
        // the root joint position, and the path node count must then fall within Spin's min and
        // max.
        if (CreatureHasAbility(SpecialAbility.Spin, out retIndex))
        {
            if (ReturnIfSpecialAbilitySuccess(SpecialAbility.Spin))
            {
                canBossSpin = true;

                if (CreatureAbility.MyCreatureSO.IsCreatureBossFight() && !BossFightBehavior.Instance.ReturnIfShouldSpin(RootJointTr.position))
                {
                    canBossSpin = false;
                }

                if (canBossSpin && CanSpin(nbOfNodes, out int maxSpinDistance))
                {
                    ability = new Ability()
                    {
                        specialAbility = SpecialAbility.Spin,
                        abilityBonus = maxSpinDistance
                    };

                    return true;
                }
            }

        }

        // Pounce has no range check here and relies only on
        // BossFightManager.ReturnIfShouldSpawnColumns. abilityBonus -1 carries no distance.
        if (CreatureHasAbility(SpecialAbility.Pounce, out retIndex))
        {
            if (ReturnIfSpecialAbilitySuccess(SpecialAbility.Pounce) && BossFightManager.Instance.ReturnIfShouldSpawnColumns()) //already has a check for player distance
            {
                ability = new Ability()
                {
                    specialAbility = SpecialAbility.Pounce,
                    abilityBonus = -1
                };

                return true;
            }
        }

        // Push has the same shape as Charge, but CanPush only accepts a player close in front.
        if (CreatureHasAbility(SpecialAbility.Push, out retIndex))
        {
            if (ReturnIfSpecialAbilitySuccess(SpecialAbility.Push) && CanPush(CreatureAbility.MyCreature.maxDistanceUse[retIndex]))
            {
                ability = new Ability()
                {
                    specialAbility = (SpecialAbility)Enum.Parse(typeof(SpecialAbility), CreatureAbility.MyCreature.specialAbilities[retIndex]),
                    abilityBonus = CreatureAbility.MyCreature.maxDistanceUse[retIndex],
                    distanceToReach = nbOfNodes - 1
                };

                return true;
            }
        }

        // For Sprint, both abilityBonus and distanceToReach hold the number of straight tiles that
        // CanSprint found at the start of the path, not the path length.
        if (CreatureHasAbility(SpecialAbility.Sprint, out retIndex))
        {
            if (ReturnIfSpecialAbilitySuccess(SpecialAbility.Sprint) && CanSprint(aStarNodes, out int maxSprintDistance))
            {
                ability = new Ability()
                {
                    specialAbility = (SpecialAbility)Enum.Parse(typeof(SpecialAbility), CreatureAbility.MyCreature.specialAbilities[retIndex]),
                    abilityBonus = maxSprintDistance,
                    distanceToReach = maxSprintDistance
                };

                return true;
            }
        }

        // Both spell kinds use the maximum spell distance from the data for both fields and share
        // the raycast range test in CanCastSpell.
        if (CreatureHasAbility(SpecialAbility.SpellGroundMulti, out retIndex))
        {
            if (ReturnIfSpecialAbilitySuccess(SpecialAbility.SpellGroundMulti) && CanCastSpell(aStarNodes, out int maxSpellDistance, SpecialAbility.SpellGroundMulti))
            {
                ability = new Ability()
                {
                    specialAbility = (SpecialAbility)Enum.Parse(typeof(SpecialAbility), CreatureAbility.MyCreature.specialAbilities[retIndex]),
                    abilityBonus = maxSpellDistance,
                    distanceToReach = maxSpellDistance
                };

                return true;
            }
        }

        if (CreatureHasAbility(SpecialAbility.SpellGroundSequence, out retIndex))
        {
            if (ReturnIfSpecialAbilitySuccess(SpecialAbility.SpellGroundSequence) && CanCastSpell(aStarNodes, out int maxSpellDistance, SpecialAbility.SpellGroundSequence))
            {
                ability = new Ability()
                {
                    specialAbility = (SpecialAbility)Enum.Parse(typeof(SpecialAbility), CreatureAbility.MyCreature.specialAbilities[retIndex]),
                    abilityBonus = maxSpellDistance,
                    distanceToReach = maxSpellDistance
                };

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Builds the Ability for Jump, Multiply and LongAttack from one data index. abilityBonus and
    /// distanceToReach both take maxDistanceUse, so a jump's landing distance and its locked path
    /// length are the same.
    /// </summary>
    private Ability ReturnNewAbility(int abilityIndex)
    {
        return new Ability()
        {
            specialAbility = (SpecialAbility)Enum.Parse(typeof(SpecialAbility), CreatureAbility.MyCreature.specialAbilities[abilityIndex]),
            abilityBonus = CreatureAbility.MyCreature.maxDistanceUse[abilityIndex],
            distanceToReach = CreatureAbility.MyCreature.maxDistanceUse[abilityIndex]
        };
    }

    /// <summary>
    /// The ray reaches one tile past the maximum. It passes only when the first collider hit is the
    /// player and the hit lies in (min*3, max*3] units. With min 1 and max 3, a hit at 6 passes,
    /// while a hit at 3 or at 10 fails. Any other collider hit first also fails.
    /// </summary>
    private bool CanCharge(int maxDistance)
    {
        ReturnAbilityDistances(SpecialAbility.Charge, out int min, out int max);

        if (Physics.Raycast(RootJointTr.position + Vector3.up * CreatureAttack.OffsetYRaycast, RootJointTr.TransformDirection(Vector3.forward), out RaycastHit hit, maxDistance * TileSize + TileSize, AStar.navigationLayerMask))
        {
            if (hit.collider.CompareTag(TagsList.ReturnPlayerTag()))
            {
                if (hit.distance > maxDistance * TileSize || hit.distance <= min * TileSize)
                {
                    return false;
                }

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The ray is maxDistance*3 + 3 long, but the check passes only when the player is the first
    /// hit at min*3 units or less. With min 1, the player must be within 3 units, that is, on the
    /// adjacent tile.
    /// </summary>
    private bool CanPush(int maxDistance)
    {
        ReturnAbilityDistances(SpecialAbility.Push, out int min, out int max);

        if (Physics.Raycast(RootJointTr.position + Vector3.up * CreatureAttack.OffsetYRaycast, RootJointTr.TransformDirection(Vector3.forward), out RaycastHit hit, maxDistance * TileSize + TileSize, AStar.navigationLayerMask))
        {
            if (hit.collider.CompareTag(TagsList.ReturnPlayerTag()))
            {
                if (hit.distance > min * TileSize)
                {
                    return false;
                }

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Passes only in the one-tile band between maxDistance tiles and the end of the ray. With
    /// maxDistance 2, the ray is 9 units long: a player hit at 7 passes, and a hit at 5 fails
    /// because the player is too close to jump over.
    /// </summary>
    private bool CanJump(int maxDistance)
    {
        if (Physics.Raycast(RootJointTr.position + Vector3.up * CreatureAttack.OffsetYRaycast, RootJointTr.TransformDirection(Vector3.forward), out RaycastHit hit, maxDistance * TileSize + TileSize, AStar.navigationLayerMask))
        {
            if (hit.collider.CompareTag(TagsList.ReturnPlayerTag()))
            {
                if (hit.distance <= maxDistance * TileSize)
                {
                    return false;
                }

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Passes when the player is the first hit beyond one tile and at most maxDistance tiles away.
    /// With maxDistance 4, hits in (3, 12] pass, and a hit at 3 units or less fails.
    /// </summary>
    bool CanLongAttack(int maxDistance)
    {
        if (Physics.Raycast(RootJointTr.position + Vector3.up * CreatureAttack.OffsetYRaycast, RootJointTr.TransformDirection(Vector3.forward), out RaycastHit hit, maxDistance * TileSize + TileSize, AStar.navigationLayerMask))
        {
            if (hit.collider.CompareTag(TagsList.ReturnPlayerTag()))
            {
                if (hit.distance > TileSize && hit.distance <= maxDistance * TileSize)
                {
                    return true;
                }

                return false;
            }
        }

        return false;
    }

    /// <summary>
    /// The initial 999 is always overwritten by ReturnAbilityDistances, which returns 0 and 0 when
    /// the name is absent. The range is inclusive at both ends: with min 2 and max 5, path lengths
    /// 2 to 5 pass.
    /// </summary>
    private bool CanSpin(int playerDistance, out int maxDistance)
    {
        maxDistance = 999;
        int minDistance = -1;

        ReturnAbilityDistances(SpecialAbility.Spin, out minDistance, out maxDistance);

        if (playerDistance <= maxDistance && playerDistance >= minDistance)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same inclusive node-count test as CanSpin, using Pounce's min and max from the data.
    /// </summary>
    private bool CanPounce(int playerDistance, out int maxDistance)
    {
        maxDistance = 999;
        int minDistance = -1;

        ReturnAbilityDistances(SpecialAbility.Pounce, out minDistance, out maxDistance);

        if (playerDistance <= maxDistance && playerDistance >= minDistance)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The loop reads the last Teleport entry, while ReturnAbilityDistances reads the first; both
    /// give the same numbers unless the name appears twice. The node-count test is inclusive: min 3
    /// and max 8 accept paths of 3 to 8 nodes.
    /// </summary>
    private bool CanTeleport(int playerDistance, out int maxDistance)
    {
        maxDistance = 999;
        int minDistance = -1;

        bool hasTeleportData = false;
        hasTeleportData = ReturnAbilityDistances(SpecialAbility.Teleport, out minDistance, out maxDistance);

        for (int i = 0; i < CreatureAbility.MyCreature.specialAbilities.Length; i++)
        {
            if (CreatureAbility.MyCreature.specialAbilities[i] == SpecialAbility.Teleport.ToString())
            {
                maxDistance = CreatureAbility.MyCreature.maxDistanceUse[i];
                minDistance = CreatureAbility.MyCreature.minDistanceUse[i];
                hasTeleportData = true;
            }
        }

        if (!hasTeleportData)
        {
            return false;
        }
        if (playerDistance <= maxDistance && playerDistance >= minDistance)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The loop takes min and max from the Dig entry, and the node-count test is inclusive at both
    /// ends, as for Teleport.
    /// </summary>
    private bool CanDig(int playerDistance, out int maxDistance)
    {
        maxDistance = 999;
        int minDistance = -1;

        bool hasDigData = false;
        hasDigData = ReturnAbilityDistances(SpecialAbility.Teleport, out minDistance, out maxDistance);

        for (int i = 0; i < CreatureAbility.MyCreature.specialAbilities.Length; i++)
        {
            if (CreatureAbility.MyCreature.specialAbilities[i] == SpecialAbility.Dig.ToString())
            {
                maxDistance = CreatureAbility.MyCreature.maxDistanceUse[i];
                minDistance = CreatureAbility.MyCreature.minDistanceUse[i];
                hasDigData = true;
            }
        }

        if (!hasDigData)
        {
            return false;
        }
        if (playerDistance <= maxDistance && playerDistance >= minDistance)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns false when the given spell has no data entry. Otherwise it uses the same window as
    /// CanCharge: the player must be the first hit in (min*3, max*3] units along the ray.
    /// </summary>
    private bool CanCastSpell(List<AStarNode> aStarNodes, out int maxSpellDistance, SpecialAbility specialAbility)
    {
        int nbOfNodes = aStarNodes.Count;
        int minSpellDistance;

        if (!ReturnAbilityDistances(specialAbility, out minSpellDistance, out maxSpellDistance))
        {
            return false;
        }

        if (Physics.Raycast(RootJointTr.position + Vector3.up * CreatureAttack.OffsetYRaycast, RootJointTr.TransformDirection(Vector3.forward), out RaycastHit hit, maxSpellDistance * TileSize + TileSize, AStar.navigationLayerMask))
        {
            if (hit.collider.CompareTag(TagsList.ReturnPlayerTag()))
            {
                if (hit.distance > maxSpellDistance * TileSize || hit.distance <= minSpellDistance * TileSize)
                {
                    return false;
                }

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Passes once current HP falls to the threshold, or whenever the debug override is on,
    /// whatever the HP.
    /// </summary>
    private bool CanMultiply()
    {
        if (CreatureHP.ReturnCurrentCreatureHPPercent() <= minHPPercentToSpawnClones || shouldOverrideSuccessPercentForSpecialMove)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Two gates. First, the whole path length must fall within Sprint's min and max. Second, the
    /// out value is replaced by the count of straight tiles at the start of the path, and that
    /// count must reach min. Example with min 2 and max 6: a 5-node path with 3 straight tiles
    /// passes with distance 3, and one with only 1 straight tile fails.
    /// </summary>
    private bool CanSprint(List<AStarNode> aStarNodes, out int maxSprintDistance)
    {
        int nbOfNodes = aStarNodes.Count;
        int minSprintDistance = -1;

        maxSprintDistance = -1;

        if (!ReturnAbilityDistances(SpecialAbility.Sprint, out minSprintDistance, out maxSprintDistance))
        {
            return false;
        }

        if (nbOfNodes <= maxSprintDistance && nbOfNodes >= minSprintDistance)
        {
            ReturnNbOfStraightTiles(aStarNodes, out maxSprintDistance);

            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Informative, "Sprint Distance: " + maxSprintDistance.ToString() + " Path Distance: " + aStarNodes.Count.ToString()
                , Utils.DebugCode.Informative, ""
                , Utils.DebugCode.Informative, ""
                , Utils.DebugCode.Informative, "");

            return maxSprintDistance >= minSprintDistance;
        }

        return false;
    }

    /// <summary>
    /// Node i is compared with the point i + 1 tiles ahead of the root joint, within 0.25 units,
    /// and counting stops at the first mismatch. The last node is never tested, so the count is at
    /// most Count - 1. Example: 5 nodes whose first three line up with the facing gives 3.
    /// </summary>
    private void ReturnNbOfStraightTiles(List<AStarNode> aStarNodes, out int nbOfStraightTiles)
    {
        nbOfStraightTiles = 0;

        Vector3 allignedVector = RootJointTr.position + RootJointTr.TransformDirection(Vector3.forward) * TileSize;

        for (int i = 0; i < aStarNodes.Count - 1; i++)
        {

            if (Utils.ArePositionsAlmostEqual(allignedVector + RootJointTr.TransformDirection(Vector3.forward) * TileSize * i, aStarNodes[i].pos, 0.25f))
            {
                nbOfStraightTiles++;
            }
            else
            {
                break;
            }
        }
    }

    /// <summary>
    /// Returns the min and max of the first data entry with this name. When no entry matches, it
    /// returns false with both left at 0, which callers must not treat as a real range.
    /// </summary>
    private bool ReturnAbilityDistances(SpecialAbility specialAbility, out int min, out int max)
    {
        min = 0;
        max = 0;

        for (int i = 0; i < CreatureAbility.MyCreature.specialAbilities.Length; i++)
        {
            if (CreatureAbility.MyCreature.specialAbilities[i] == specialAbility.ToString())
            {
                max = CreatureAbility.MyCreature.maxDistanceUse[i];
                min = CreatureAbility.MyCreature.minDistanceUse[i];
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// When the name is absent, abilityIndex stays 0 and false is returned, so the index is
    /// meaningful only when the result is true.
    /// </summary>
    public bool CreatureHasAbility(SpecialAbility specialAbility, out int abilityIndex)
    {
        abilityIndex = 0;

        for (int i = 0; i < CreatureAbility.MyCreature.specialAbilities.Length; i++)
        {
            if (CreatureAbility.MyCreature.specialAbilities[i] == specialAbility.ToString())
            {
                abilityIndex = i;
                return true;
            }
        }

        return false;
    }

    #endregion

    #region State Updates

    /// <summary>
    /// Waits for the chosen ability's coroutine to finish before returning. forcedPosition is
    /// passed only to Teleport and Dig, which then target it instead of the player. Teleport runs
    /// without animation using Idle, while Dig plays DigIn and later DigOut. Combined flag values
    /// and None match no case and do nothing.
    /// </summary>
    public IEnumerator CreatureUseSpecialAbility(Ability ability, Vector3? forcedPosition = null)
    {
        switch (ability.specialAbility)
        {
            case SpecialAbility.Jump:
                yield return StartCoroutine(ActivateJumpAbility(ability));
                break;
            case SpecialAbility.Sprint:
                yield return StartCoroutine(ActivateSprintAbility(ability));
                break;
            case SpecialAbility.Charge:
                yield return StartCoroutine(ActivateChargeAbility(ability));
                break;
            case SpecialAbility.Push:
                yield return StartCoroutine(ActivatePushAbility(ability));
                break;
            case SpecialAbility.Spin:
                yield return StartCoroutine(ActivateSpinAbility(ability));
                break;
            case SpecialAbility.Pounce:
                yield return StartCoroutine(ActivatePounceAbility(ability));
                break;
            case SpecialAbility.Teleport:
                yield return StartCoroutine(ActivateTeleportAbility(false, CreatureAnimController.AnimationType.Idle, forcedPosition));
                break;
            case SpecialAbility.LongAttack:
                yield return StartCoroutine(ActivateLongAttackAbility(ability));
                break;
            case SpecialAbility.Dig:
                yield return StartCoroutine(ActivateTeleportAbility(true, CreatureAnimController.AnimationType.DigIn, forcedPosition));
                break;
            case SpecialAbility.SpellGroundMulti:
                yield return StartCoroutine(ActivateSpellRangeAttackAbility(CreatureAnimController.AnimationType.SpellGroundMulti));
                break;
            case SpecialAbility.SpellGroundSequence:
                yield return StartCoroutine(ActivateSpellRangeAttackAbility(CreatureAnimController.AnimationType.SpellGroundSequence));
                break;
            case SpecialAbility.Multiply:
                yield return StartCoroutine(ActivateMultiplyAbility(ability));
                break;
            default:
                break;
        }

        yield return null;
    }

    /// <summary>
    /// Handles the shared physical attack event, which every creature receives, so it first drops
    /// events raised for another creature.
    /// </summary>
    private void CreatureAttackPhysical(AnimationEvent animationEvent, GameObject CreatureGo, bool useSpellEffect, bool isLongRange)
    {
        if (CreatureGo != gameObject)
        {
            return;
        }

        // Check the event is coming from the creature
        AnimatorClipInfo clipInfo = animationEvent.animatorClipInfo;

        // The clip name must equal the Jump enum name exactly for the landing check to run.
        string clipName = clipInfo.clip.name;
        CreatureAnimController.AnimationType jumpType = CreatureAnimController.AnimationType.Jump;

        if (clipName == jumpType.ToString())
        {
            // On landing, the team is stunned only when the player is the first hit within
            // maxRayCastDistanceJumpAtk and is not moving.
            if (Physics.Raycast(RootJointTr.position + Vector3.up * CreatureAttack.OffsetYRaycast, RootJointTr.TransformDirection(Vector3.forward), out RaycastHit hit, maxRayCastDistanceJumpAtk, AStar.navigationLayerMask))
            {
                if (hit.collider.CompareTag(TagsList.ReturnPlayerTag()))
                {
                    if (!PlayerMovement.Instance.IsMoving)
                        StartCoroutine(IsJumpReachPlayers());
                }
            }
        }
    }

    /// <summary>
    /// The long attack is played only when the tile directly ahead is available; otherwise nothing
    /// happens.
    /// </summary>
    private IEnumerator ActivateLongAttackAbility(Ability ability)
    {
        Vector3 destPosition = RootJointTr.position + RootJointTr.TransformDirection(Vector3.forward) * TileSize;

        if (!TileManager.instance.ReturnIfTileIsAvailable(destPosition))
        {
            yield break;
        }

        yield return StartCoroutine(
            AnimController.PlayAnimation(
                CreatureAnimController.AnimationType.AttackPhysicalLong
                , returnsToIdle: true)
        );

        yield return null;
    }

    private IEnumerator ActivateSpellRangeAttackAbility(CreatureAnimController.AnimationType animationType)
    {
        yield return StartCoroutine(
            AnimController.PlayAnimation(
                animationType
                , returnsToIdle: true)
        );

        yield return null;
    }

    /// <summary>
    /// Finds up to NbOfClones free tiles around the creature, plays the Multiply clip, then spawns
    /// one clone per tile and links it to this creature.
    /// </summary>
    private IEnumerator ActivateMultiplyAbility(Ability ability)
    {
        List<Vector3> clonePosList = new List<Vector3>();

        for (int i = 0; i < NbOfClones; i++)
        {
            // Each found tile is marked occupied at once, so the next search returns a different
            // one. Vector3.zero means no tile was found and ends the search early. Example:
            // NbOfClones 3 with only 2 free tiles gives 2 clones.
            Vector3 destPosition = TileManager.instance.ReturnClosestTileAroundPoint(AStar, RootJointTr.position, minDistanceForCancelAction); 

            if (destPosition == Vector3.zero)
            {
                break;
            }

            clonePosList.Add(destPosition);
            TileManager.instance.UpdateTileStateInDictionary(destPosition, false);

            yield return null;
        }

        // With no tile found, the ability ends without setting AreCloneSpawned, so Multiply can be
        // tried again later.
        if (clonePosList.Count < 1)
        {
            yield break;
        }
        else
        {
            AreCloneSpawned = true;
        }


        // The clip is started without waiting, while StartMultiplyAnimation waits for the clip
        // length in parallel.
        StartCoroutine(
            AnimController.PlayAnimation(
                CreatureAnimController.AnimationType.Multiply
                , returnsToIdle: true)
        );

        yield return StartCoroutine(StartMultiplyAnimation(RootJointTr.position, gameObject));

        // Each reserved tile is released just before a clone is instantiated on it. parentID lets
        // the clone's reports through CloneIsKilled reach this creature.
        for (int i = 0; i < clonePosList.Count; i++)
        {
            TileManager.instance.UpdateTileStateInDictionary(clonePosList[i], true);

            var clone = Instantiate(cloneCreature, clonePosList[i], transform.rotation).GetComponent<CreatureCloneEvent>();
            if (clone)
            {
                clone.parentID = this.BehaviorTree._Id;
            }
        }

        // Records the creature's state through SerializationManager after the move.
        SerializationManager.Instance.CreatureMoved(BehaviorTree);

        yield return null;
    }

    /// <summary>
    /// Holds IsCreatureSpecialMove for the Multiply clip length and returns early if the creature
    /// died meanwhile. It then zeroes the root joint's local offset, resets the collider and puts
    /// the transform at the given position.
    /// </summary>
    private IEnumerator StartMultiplyAnimation(Vector3 position, GameObject go)
    {
        float totalDurationAnim = AnimController.ReturnAnimationLength(CreatureAnimController.AnimationType.Multiply);

        IsCreatureSpecialMove = true;

        yield return new WaitForSeconds(totalDurationAnim);

        if (CreatureHP.IsDead)
        {
            yield break;
        }

        RootJointTr.localPosition = Vector3.zero; //Reset anims
        AnimController.ResetCollider();

        go.transform.position = position;

        IsCreatureSpecialMove = false;

        yield return null;

    }

    /// <summary>
    /// The landing point is abilityBonus tiles ahead, so abilityBonus 2 lands 6 units forward.
    /// IsDestinationFree with locking reserves tiles 1 to abilityBonus in allSelectedPos. The start
    /// tile is then freed and the landing tile reserved, and after the jump UnlockPath frees every
    /// locked tile except the landing one.
    /// </summary>
    private IEnumerator ActivateJumpAbility(Ability ability)
    {
        Vector3 destPosition = RootJointTr.position + RootJointTr.TransformDirection(Vector3.forward) * ability.abilityBonus * TileSize;
        Vector3 startingPosition = RootJointTr.position;

        if (TileManager.instance.IsCreatureTileFree(AStar, destPosition, minDistanceForCancelAction))
        {
            if (!IsDestinationFree(ability, true))
            {
                yield break;
            }

            TileManager.instance.UpdateTileStateInDictionary(startingPosition, true);
            CreatureMove.SetCreatureNextPosition(destPosition);
            TileManager.instance.UpdateTileStateInDictionary(destPosition, false);

            StartCoroutine(
                AnimController.PlayAnimation(
                    CreatureAnimController.AnimationType.Jump
                    , returnsToIdle: true)
            );

            yield return StartCoroutine(StartJumpAnimation(startingPosition, destPosition, gameObject));
            UnlockPath(destPosition);

            SerializationManager.Instance.CreatureMoved(BehaviorTree);

            yield return null;
        }
        yield return null;
    }

    /// <summary>
    /// Waits for the Jump clip length, then moves the transform to the landing point and zeroes the
    /// root joint offset. This replaces the clip's visual displacement with a real position. If the
    /// creature died during the clip, it returns without moving.
    /// </summary>
    private IEnumerator StartJumpAnimation(Vector3 _startingPos, Vector3 destPosition, GameObject go)
    {
        float totalDurationAnim = AnimController.ReturnAnimationLength(CreatureAnimController.AnimationType.Jump);

        IsCreatureSpecialMove = true;

        yield return new WaitForSeconds(totalDurationAnim);

        if (CreatureHP.IsDead)
        {
            yield break;
        }

        RootJointTr.localPosition = Vector3.zero; //Reset anims
        AnimController.ResetCollider();

        go.transform.position = destPosition;

        IsCreatureSpecialMove = false;

        yield return null;

    }

    /// <summary>
    /// Keeps the team stunned for as long as any camera shake instance is active, then releases
    /// them.
    /// </summary>
    private IEnumerator IsJumpReachPlayers()
    {
        PlayerMovement.Instance.IsTeamStunned = true;
        PlayerAudio.Instance.PlayHitWall();

        CameraShaker.Instance.StartStunShake(10f, 5f, 0.25f, 0.25f);

        while (CameraShaker.Instance.ShakeInstances.Count > 0)
        {
            yield return null;
        }

        PlayerMovement.Instance.IsTeamStunned = false;

        yield return null;
    }

    /// <summary>
    /// A forced position overrides the player's move-to position as the teleport target.
    /// </summary>
    private Vector3 ReturnCurrentTarget(Vector3? forcedPosition = null)
    {
        if (forcedPosition.HasValue && forcedPosition != null)
        {
            return forcedPosition.Value;
        }

        return PlayerPositionManager.Instance.MyPlayer.PlayerMoveToPosition;
    }
    /// <summary>
    /// Like ReturnCurrentTarget, but falls back to the player's last known position; it is used
    /// only to turn the creature toward its target after arrival.
    /// </summary>
    private Vector3 ReturnCurrentTargetLastKnowPosition(Vector3? forcedPosition = null)
    {
        if (forcedPosition.HasValue && forcedPosition != null)
        {
            return forcedPosition.Value;
        }

        return PlayerPositionManager.Instance.MyPlayer.PlayerLastKnownPosition;
    }

    /// <summary>
    /// true if the player is not inside a door area
    /// </summary>
    /// <returns></returns>
    public bool CanTriggerTeleport()
    {
        if (PlayerPositionManager.Instance.IsPlayerInsideDoorArea)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Picks a tile next to the target and frees the start tile. The creature then hides, either by
    /// playing the given clip or by dropping 50 units. After the delays it waits for the player to
    /// stop, then picks the arrival tile again, reserves it, places the creature on it and turns it
    /// toward the target.
    /// </summary>
    private IEnumerator ActivateTeleportAbility(bool isAnimated, CreatureAnimController.AnimationType animationType, Vector3? forcedPosition = null)
    {
        Vector3 destPosition = TileManager.instance.ReturnClosestTileAroundPoint(AStar, ReturnCurrentTarget(forcedPosition), minDistanceForCancelAction);

        Vector3 _startingPos = RootJointTr.position;

        // This first pick only decides whether to start at all. Vector3.zero from TileManager
        // means no free tile, and inside a door area the teleport is also refused.
        if (destPosition == Vector3.zero)
        {
            yield break;
        }

        if (PlayerPositionManager.Instance.IsPlayerInsideDoorArea)
        {
            yield break;
        }

        //free tiles for a second
        TileManager.instance.UpdateTileStateInDictionary(_startingPos, true);

        if (teleportOutVFX != null)
        {
            Instantiate(teleportOutVFX, RootJointTr.position, Quaternion.identity);
        }
        
        if (isAnimated)
        {
            yield return StartCoroutine(
                        AnimController.PlayAnimation(
                            animationType
                            , returnsToIdle: true)
                    );
        }
        else
        {
            // A non-animated creature is moved 50 units down along its own up axis, which keeps it
            // out of sight during the wait.
            gameObject.transform.position -= gameObject.transform.TransformDirection(Vector3.up) * 50;
        }

        yield return new WaitForSeconds(delayBetweenTeleportVFX);

        if (teleportSpawnsRandomTimer.Length == 2)
        {
            yield return new WaitForSeconds(Random.Range(teleportSpawnsRandomTimer[0], teleportSpawnsRandomTimer[1]));
        }

        // The arrival tile is chosen only after the player has stopped moving, so it sits beside
        // the player's settled position.
        while (PlayerMovement.Instance.IsMoving)
        {
            yield return null;
        }

        // If no tile is free now, or the player entered a door area, the creature returns to its
        // start tile when that tile is still free. Otherwise it takes the nearest free tile around
        // the start, or the start tile itself when none is found.
        destPosition = TileManager.instance.ReturnClosestTileAroundPoint(AStar, ReturnCurrentTarget(forcedPosition), minDistanceForCancelAction);
        if (destPosition == Vector3.zero || PlayerPositionManager.Instance.IsPlayerInsideDoorArea)
        {
            if (TileManager.instance.IsCreatureTileFree(AStar, _startingPos, minDistanceForCancelAction))
            {
                CreatureMove.SetCreatureNextPosition(_startingPos);
            }
            else
            {
                Vector3 fallbackPos = TileManager.instance.ReturnClosestTileAroundPoint(AStar, _startingPos, minDistanceForCancelAction);
                CreatureMove.SetCreatureNextPosition(fallbackPos == Vector3.zero ? _startingPos : fallbackPos);
            }
        }
        else
        {
            CreatureMove.SetCreatureNextPosition(destPosition);
        }

        var currentCreatureNextPos = CreatureMove.GetCreatureNextPosition();

        if (!currentCreatureNextPos.HasValue)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "Creature nextPos is null! " + gameObject.name
                , Utils.DebugCode.Informative, ""
                , Utils.DebugCode.Informative, ""
                , Utils.DebugCode.Informative, "");
        }

        // The chosen tile is reserved before the arrival effect spawns and the transform is placed
        // at the rounded position.
        if (currentCreatureNextPos.HasValue)
        {
            TileManager.instance.UpdateTileStateInDictionary(currentCreatureNextPos.Value, false);
        }

        if (teleportInVFX != null && currentCreatureNextPos.HasValue)
        {
            Instantiate(teleportInVFX, currentCreatureNextPos.Value, teleportInVFX.transform.rotation);
        }

        if (currentCreatureNextPos.HasValue)
        {
            gameObject.transform.position = Utils.RoundPosition(currentCreatureNextPos.Value);
        }

        // Faces the rounded vector from the new position to the target's last known position, or
        // to the forced position.
        gameObject.transform.rotation = Quaternion.LookRotation(Utils.RoundPosition(ReturnCurrentTargetLastKnowPosition(forcedPosition) - gameObject.transform.position));

        SerializationManager.Instance.CreatureMoved(BehaviorTree);

        if (isAnimated)
        {
            yield return StartCoroutine(
                AnimController.PlayAnimation(
                    CreatureAnimController.AnimationType.DigOut
                    , returnsToIdle: true)
            );
        }

        // Zeroes the root joint offset and resets the collider, so the transform position alone
        // defines where the creature is after the clips.
        RootJointTr.localPosition = Vector3.zero; //Reset anims
        AnimController.ResetCollider();
        yield return null;
    }


    /// <summary>
    /// Plays the Spin clip to completion, then clears any root joint offset the clip left and
    /// resets the collider.
    /// </summary>
    private IEnumerator ActivateSpinAbility(Ability ability)
    {
        yield return StartCoroutine(
                AnimController.PlayAnimation(
                    CreatureAnimController.AnimationType.Spin
                    , returnsToIdle: true)
            );

        RootJointTr.localPosition = Vector3.zero; //Reset anims
        AnimController.ResetCollider();
        yield return null;
    }

    /// <summary>
    /// Plays the Pounce clip to completion, then clears the root joint offset and resets the
    /// collider.
    /// </summary>
    private IEnumerator ActivatePounceAbility(Ability ability)
    {
        yield return StartCoroutine(
                AnimController.PlayAnimation(
                    CreatureAnimController.AnimationType.Pounce
                    , returnsToIdle: true)
            );

        RootJointTr.localPosition = Vector3.zero; //Reset anims
        AnimController.ResetCollider();
        yield return null;
    }

    /// <summary>
    /// Plays the push clip. The hit itself arrives through the CreatureAttackPush event, which runs
    /// ChargeEffectOnSuccess with isPush true.
    /// </summary>
    private IEnumerator ActivatePushAbility(Ability ability)
    {
        yield return StartCoroutine(
                AnimController.PlayAnimation(
                    CreatureAnimController.AnimationType.AttackPhysicalPush
                    , returnsToIdle: true)
            );

        RootJointTr.localPosition = Vector3.zero; //Reset anims
        AnimController.ResetCollider();
        yield return null;
    }

    /// <summary>
    /// Moves the creature forward one tile per loop step until a branch ends the charge. It then
    /// waits for any hit effect to finish and saves the creature.
    /// </summary>
    private IEnumerator ActivateChargeAbility(Ability ability)
    {
        Vector3 destPosition = RootJointTr.position + RootJointTr.TransformDirection(Vector3.forward) * TileSize;
        Vector3 destPositionOffset = RootJointTr.position + RootJointTr.TransformDirection(Vector3.forward) * TileSize * offsetChargeInit;
        Vector3 destPositionTerminalOffset;
        Vector3 _startingPos = RootJointTr.position;

        LastPlayedLoopAnimation = CreatureAnimController.AnimationType.ChargeLoop;

        // Example: a 5-node path gives distanceToReach 4. With 1 extra tile, the countdown starts
        // at 5, is decremented at the top of each loop pass, and reaches 0 on the fifth pass,
        // where the break branch may fire.
        int distanceToReach = ability.distanceToReach + maxChargeDistanceAfterPlayerReach;

        // The charge starts only if the next tile is free and IsPathFree finds every tile from 1
        // to ability.distanceToReach available, not restricted and not on the player. No tiles are
        // locked here.
        if (TileManager.instance.IsCreatureTileFree(AStar, destPosition, minDistanceForCancelAction))
        {
            if (!IsPathFree(ability, false))
            {
                yield break;
            }

            // First step: the start tile is freed and the next tile reserved before ChargeIn,
            // whose transform lands offsetChargeInit tiles ahead.
            IsCreatureCharging = true;
            TileManager.instance.UpdateTileStateInDictionary(_startingPos, true);
            TileManager.instance.UpdateTileStateInDictionary(destPosition, false);
            CreatureMove.SetCreatureNextPosition(destPosition);

            if (CreatureAbility.MyCreature.isNotAnimated)
            {
                yield return StartCoroutine(PlayTranslationMvt(_startingPos, destPosition, gameObject, chargeSpeed));
            }
            else
            {
                yield return StartCoroutine(PlayAnimation(_startingPos, destPositionOffset, gameObject, CreatureAnimController.AnimationType.ChargeIn, returnsToIdle: false));
            }

            while (IsCreatureCharging)
            {
                distanceToReach--;

                _startingPos = RootJointTr.position;
                destPosition = RootJointTr.position + RootJointTr.TransformDirection(Vector3.forward) * TileSize;
                destPositionTerminalOffset = RootJointTr.position + RootJointTr.TransformDirection(Vector3.forward) * TileSize * 2;

                // Three probes per step: is the next tile free, is the player within the base
                // charge ray, and is the tile two ahead free. These probes choose the branch
                // below.
                var validDestPos = TileManager.instance.IsCreatureTileFree(AStar, destPosition, minDistanceForCancelAction);
                var isTouchingPlayer = IsRayCastTouchingPlayer();
                var validDestPosTerminalOffset = TileManager.instance.IsCreatureTileFree(AStar, destPositionTerminalOffset, minDistanceForCancelAction);

                // A tagged gameplay item within the extended ray takes priority over all other
                // branches. The creature steps one tile with the current loop clip, plays StunIn
                // and StunLoop, waits the configured duration, plays StunOut and stops.
                if (isUsingCustomGameplayProperty && customGameplayProperty.requireSpecialAbility == SpecialAbility.Charge && IsRayCastTouchingGameplayItem(SpecialAbility.Charge, increasedDistanceTileValue: overrideChargeRaycastDistance))
                {
                    TileManager.instance.UpdateTileStateInDictionary(_startingPos, true);
                    TileManager.instance.UpdateTileStateInDictionary(destPosition, false);
                    CreatureMove.SetCreatureNextPosition(destPosition);

                    Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Animation, "Creature is touching custom gameplay item property!"
                        , Utils.DebugCode.Informative, ""
                        , Utils.DebugCode.Informative, ""
                        , Utils.DebugCode.Informative, "");
                     
                    yield return StartCoroutine(PlayAnimation(_startingPos, destPosition, gameObject, LastPlayedLoopAnimation, returnsToIdle: false));

                    yield return StartCoroutine(PlayAnimation(destPosition, destPosition, gameObject, CreatureAnimController.AnimationType.StunIn, returnsToIdle: false));
                    yield return StartCoroutine(PlayAnimation(destPosition, destPosition, gameObject, CreatureAnimController.AnimationType.StunLoop, returnsToIdle: false));

                    yield return new WaitForSeconds(customGameplayProperty.duration);

                    yield return StartCoroutine(PlayAnimation(destPosition, destPosition, gameObject, CreatureAnimController.AnimationType.StunOut, returnsToIdle: true));

                    IsCreatureCharging = false;
                } 
                else if (validDestPos && validDestPosTerminalOffset && distanceToReach < 1)
                {
                    // Countdown used up while both tiles ahead are free: one final step with
                    // ChargeBreak ends the charge.
                    TileManager.instance.UpdateTileStateInDictionary(_startingPos, true);
                    TileManager.instance.UpdateTileStateInDictionary(destPosition, false);
                    CreatureMove.SetCreatureNextPosition(destPosition);

                    if (CreatureAbility.MyCreature.isNotAnimated)
                    {
                        yield return StartCoroutine(PlayTranslationMvt(_startingPos, destPosition, gameObject, chargeSpeed));
                    }
                    else
                    {
                        yield return StartCoroutine(PlayAnimation(_startingPos, destPosition, gameObject, CreatureAnimController.AnimationType.ChargeBreak, returnsToIdle: true));
                    }

                    IsCreatureCharging = false;
                }
                else if (validDestPos && !validDestPosTerminalOffset && !IsRayCastTouchingPlayer(increasedDistanceTileValue: overrideChargeRaycastDistance))
                {
                    // The next tile is free but the one after is not, and no player is within the
                    // extended ray: the creature takes one tile and breaks, rather than running
                    // into the obstacle.
                    TileManager.instance.UpdateTileStateInDictionary(_startingPos, true);
                    TileManager.instance.UpdateTileStateInDictionary(destPosition, false);
                    CreatureMove.SetCreatureNextPosition(destPosition);

                    if (CreatureAbility.MyCreature.isNotAnimated)
                    {
                        yield return StartCoroutine(PlayTranslationMvt(_startingPos, destPosition, gameObject, chargeSpeed));
                    }
                    else
                    {
                        yield return StartCoroutine(PlayAnimation(_startingPos, destPosition, gameObject, CreatureAnimController.AnimationType.ChargeBreak, returnsToIdle: true));
                    }

                    IsCreatureCharging = false;
                }
                else if (!validDestPos && isTouchingPlayer)
                {
                    // Blocked with the player in front: player movement is stopped. An animated
                    // creature plays ChargeOut, which PlayAnimation snaps back to the current
                    // tile. The hit itself is delivered through the CreatureAttackCharge event.
                    PlayerMovement.Instance.IsMoving = false;

                    //this needs to stay otherwise animations conflicts occurs
                    if (CreatureAbility.MyCreature.isNotAnimated)
                    {
                        yield return StartCoroutine(PlayTranslationMvt(_startingPos, destPosition, gameObject, chargeSpeed));
                    }
                    else
                    {
                        yield return StartCoroutine(PlayAnimation(_startingPos, destPosition, gameObject, CreatureAnimController.AnimationType.ChargeOut, returnsToIdle: true));
                    }

                    IsCreatureCharging = false;
                }
                else if (!validDestPos)
                {
                    // Blocked by anything other than the player: an animated creature plays
                    // ChargeOut in place, and a non-animated creature simply stops.
                    if (!CreatureAbility.MyCreature.isNotAnimated)
                    {
                        yield return StartCoroutine(PlayAnimation(_startingPos, _startingPos, gameObject, CreatureAnimController.AnimationType.ChargeOut, returnsToIdle: true));
                    }

                    IsCreatureCharging = false;
                }
                else
                {
                    // In the default branch the creature keeps charging one tile. ChargeLoop and
                    // ChargeAltLoop alternate so consecutive loop clips differ.
                    if (IsCreatureCharging)
                    {
                        // Default step: free the current tile, reserve the next one, and advance
                        // with the alternating loop clip, or with a lerp for non-animated
                        // creatures.
                        TileManager.instance.UpdateTileStateInDictionary(_startingPos, true);
                        TileManager.instance.UpdateTileStateInDictionary(destPosition, false);
                        CreatureMove.SetCreatureNextPosition(destPosition);

                        if (CreatureAbility.MyCreature.isNotAnimated)
                        {
                            yield return StartCoroutine(PlayTranslationMvt(_startingPos, destPosition, gameObject, chargeSpeed));
                        }
                        else
                        {
                            yield return StartCoroutine(PlayAnimation(_startingPos, destPosition, gameObject, LastPlayedLoopAnimation, returnsToIdle: false));
                            LastPlayedLoopAnimation = LastPlayedLoopAnimation == CreatureAnimController.AnimationType.ChargeLoop ? CreatureAnimController.AnimationType.ChargeAltLoop : CreatureAnimController.AnimationType.ChargeLoop;
                        }
                    }

                    // Death during a step leaves the coroutine at once, without the cleanup below.
                    if (CreatureHP.IsDead)
                    {
                        yield break;
                    }

                    yield return null;
                }
            }

            // A creature that died in a stun branch still releases its tiles here.
            if (CreatureHP.IsDead)
            {
                ResetBehaviorOnDeath();
            }

            // Holds here while ChargeEffectOnSuccess is pushing and stunning the player, so the
            // save below happens after the hit is resolved.
            while (IsCreatureChargeSuccess)
            {
                yield return null;
            }

            SerializationManager.Instance.CreatureMoved(BehaviorTree);

            IsCreatureCharging = false;

            yield return null;
        }

        yield return null;
    }

    /// <summary>
    /// Lerps the transform over lerpTime seconds, using elapsed Time.time. With lerpTime 0.5, the
    /// creature is halfway after 0.25 s and arrives after 0.5 s. The final assignment puts it
    /// exactly on destPosition even if the last frame overshot. Death ends it early.
    /// </summary>
    private IEnumerator PlayTranslationMvt(Vector3 _startingPos, Vector3 destPosition, GameObject go, float lerpTime)
    {
        IsCreatureSpecialMove = true;

        bool _isLerping = true;
        float _timeStartedLerping = Time.time;
        float timeTakenDuringLerp = lerpTime;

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
                float percentageComplete = (Time.time - _timeStartedLerping) / timeTakenDuringLerp;

                go.transform.position = Vector3.Lerp(_startingPos, destPosition, percentageComplete);

                if (percentageComplete >= 1.0f)
                {
                    _isLerping = false;
                }

                yield return null;
            }
        }

        go.transform.position = destPosition;

        IsCreatureSpecialMove = false;
    }

    //offset pos == start pos
    private IEnumerator PlayAnimation(Vector3 _startingPos, Vector3 destPosition, GameObject go, CreatureAnimController.AnimationType animationType, bool returnsToIdle)
    {
        // Raises IsCreatureSpecialMove for the whole clip, then snaps the transform and zeroes the
        // root joint offset, so the next step starts from a real tile position.
        IsCreatureSpecialMove = true;

        yield return StartCoroutine(
                AnimController.PlayAnimation(
                    animationType
                    , returnsToIdle: returnsToIdle)
            );


        // Exit clips (ChargeOut and both SprintOut clips) snap back to the starting position, so
        // the creature stays on the tile it held. All other clips snap to destPosition.
        if (animationType == CreatureAnimController.AnimationType.ChargeOut || animationType == CreatureAnimController.AnimationType.SprintOutLeft || animationType == CreatureAnimController.AnimationType.SprintOutRight)
        {
            go.transform.position = _startingPos;
        }
        else
        {
            go.transform.position = destPosition;
        }

        RootJointTr.localPosition = Vector3.zero; //Reset anims
        AnimController.ResetCollider();

        IsCreatureSpecialMove = false;
    }

    /// <summary>
    /// Runs the hit check for a charge. If the player is not in range, the charge breaks instead.
    /// </summary>
    private void CreatureAttackCharge(AnimationEvent animationEvent, GameObject CreatureGo)
    {
        if (CreatureGo != gameObject)
        {
            return;
        }

        StartCoroutine(ChargeEffectOnSuccess(false));
    }

    /// <summary>
    /// Runs the same hit check for a push. If the player is not in range, it ends quietly without a
    /// break clip.
    /// </summary>
    private void CreatureAttackPush(AnimationEvent animationEvent, GameObject CreatureGo)
    {
        if (CreatureGo != gameObject)
        {
            return;
        }

        StartCoroutine(ChargeEffectOnSuccess(true));
    }

    /// <summary>
    /// Ray length is the base charge distance plus the extra tiles times three: the default 3.5
    /// becomes 8 units with 1.5 tiles.
    /// </summary>
    private bool IsRayCastTouchingPlayer(float increasedDistanceTileValue = 0f)
    {
        if (Physics.Raycast(RootJointTr.position + Vector3.up * CreatureAttack.OffsetYRaycast, RootJointTr.TransformDirection(Vector3.forward), out RaycastHit hit, maxRayCastDistanceForChargeAtk + increasedDistanceTileValue * TileSize, AStar.navigationLayerMask))
        {
            if (hit.collider.CompareTag(TagsList.ReturnPlayerTag()))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Uses the same ray length as IsRayCastTouchingPlayer, but matches the configured gameplay
    /// tag, and only when the required ability equals the one in use.
    /// </summary>
    private bool IsRayCastTouchingGameplayItem(SpecialAbility specialAbilityUsed, float increasedDistanceTileValue = 0f)
    {
        if (Physics.Raycast(RootJointTr.position + Vector3.up * CreatureAttack.OffsetYRaycast, RootJointTr.TransformDirection(Vector3.forward), out RaycastHit hit, maxRayCastDistanceForChargeAtk + increasedDistanceTileValue * TileSize, AStar.navigationLayerMask))
        {
            if (customGameplayProperty.requireSpecialAbility == specialAbilityUsed && hit.collider.CompareTag(TagsList.ReturnSelectedTag(customGameplayProperty.customGameplayNameTag)))
            {
                return true;
            }
        }

        return false;
    }

    //Move the player back
    private IEnumerator ChargeEffectOnSuccess(bool isPush)
    {
        // Only a player hit within the base charge ray counts. The hit stuns the team, shakes the
        // camera, applies chargeDmg as a negative health change and tries a one-tile pushback. It
        // then waits for the shakes and stunDuration before clearing the stun and success flags.
        if (Physics.Raycast(RootJointTr.position + Vector3.up * CreatureAttack.OffsetYRaycast, RootJointTr.TransformDirection(Vector3.forward), out RaycastHit hit, maxRayCastDistanceForChargeAtk, AStar.navigationLayerMask))
        {
            if (hit.collider.CompareTag(TagsList.ReturnPlayerTag()))
            {
                // Raised first, so ActivateChargeAbility keeps waiting until this coroutine
                // finishes.
                IsCreatureChargeSuccess = true;

                //Move back
                PlayerMovement.Instance.IsMoving = true;

                PlayerMovement.Instance.IsTeamStunned = true;
                IsPlayerStunned = true;

                PlayerAudio.Instance.PlayHitWall();

                CameraShaker.Instance.StartStunShake(5f, 10f, 0.75f, 0.75f);

                CameraEffects.Instance.TriggerStunEffect(true);

                PlayerFormulas.UpdateAllPlayersHealth(-(int)BehaviorTree.CreatureAbility.MyCreature.chargeDmg, false, false);

                // The push target is one tile beyond the player's last known position along the
                // creature's facing, so testPushback is 3 units.
                Vector3 newPos = PlayerPositionManager.Instance.MyPlayer.PlayerLastKnownPosition + RootJointTr.TransformDirection(Vector3.forward) * TileSize;
                float testPushback = Vector3.Distance(PlayerPositionManager.Instance.MyPlayer.PlayerLastKnownPosition, newPos);

                // The push happens only if PlayerMovement allows it in that direction and the
                // target tile is available. The target is reserved during the push and freed again
                // after it, while the old tile is freed.
                if (PlayerMovement.Instance.ReturnIfPlayerCanBePushed(RootJointTr.TransformDirection(Vector3.forward), testPushback) && TileManager.instance.ReturnIfTileIsAvailable(newPos))
                {
                    PlayerPositionManager.Instance.MyPlayer.PlayerMoveToPosition = newPos;

                    TileManager.instance.UpdateTileStateInDictionary(PlayerPositionManager.Instance.MyPlayer.PlayerLastKnownPosition, true);
                    TileManager.instance.UpdateTileStateInDictionary(newPos, false);

                    yield return StartCoroutine(PlayerMovement.Instance.PushBackPlayer(PlayerPositionManager.Instance.MyPlayer.PlayerLastKnownPosition, newPos, 5f, 0f));

                    TileManager.instance.UpdateTileStateInDictionary(newPos, true);
                }

                // Player behaviour is reset whether or not the push happened, before the stun
                // waits begin.
                PlayerMovement.Instance.ResetPlayerBehaviour();

                while (CameraShaker.Instance.ShakeInstances.Count > 0)
                {
                    yield return null;
                }

                yield return new WaitForSeconds(CreatureAbility.MyCreature.stunDuration);

                CameraEffects.Instance.TriggerStunEffect(false);
                PlayerMovement.Instance.IsTeamStunned = false;
                IsPlayerStunned = false;
                IsCreatureChargeSuccess = false;
            }
        }
        else
        {
            // No player in range: a push ends silently, while a charge logs a warning and plays
            // ChargeBreak.
            if (isPush)
            {
                yield break;
            }

            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.HighWarning, "Animation is playing but shouldn't ! Charge Break shouldn't play at the same time as the Charge Out!"
                , Utils.DebugCode.Informative, ""
                , Utils.DebugCode.Informative, ""
                , Utils.DebugCode.Informative, "");

            yield return StartCoroutine(
                        AnimController.PlayAnimation(
                            CreatureAnimController.AnimationType.ChargeBreak
                            , returnsToIdle: true)
                    );
        }

        yield return null;
    }

    /// <summary>
    /// Moves forward one tile per step until the next tile is blocked or distanceToReach goes below
    /// 0, alternating SprintLeft and SprintRight between SprintIn and a SprintOut exit.
    /// </summary>
    private IEnumerator ActivateSprintAbility(Ability ability)
    {
        Vector3 destPosition = RootJointTr.position + RootJointTr.TransformDirection(Vector3.forward) * TileSize;
        Vector3 _startingPos = RootJointTr.position;

        CreatureAnimController.AnimationType playedAnim = CreatureAnimController.AnimationType.SprintIn;

        if (TileManager.instance.IsCreatureTileFree(AStar, destPosition, minDistanceForCancelAction))
        {
            // No tiles are locked; the start tile is freed and the next one reserved only after
            // the whole path check passes.
            if (!IsPathFree(ability, false))
            {
                yield break;
            }

            IsCreatureSprinting = true;
            TileManager.instance.UpdateTileStateInDictionary(_startingPos, true);
            TileManager.instance.UpdateTileStateInDictionary(destPosition, false);
            CreatureMove.SetCreatureNextPosition(destPosition);

            playedAnim = CreatureAnimController.AnimationType.SprintIn;
            if (CreatureAbility.MyCreature.isNotAnimated)
            {
                yield return StartCoroutine(PlayTranslationMvt(_startingPos, destPosition, gameObject, sprintSpeed));
            }
            else
            {
                yield return StartCoroutine(PlayAnimation(_startingPos, destPosition, gameObject, playedAnim, false));
            }


            while (IsCreatureSprinting)
            {
                // Decrements the caller's Ability object, since Ability is a class. Example: a
                // distance of 3 after SprintIn steps at 2, 1 and 0 with Left, Right and Left, then
                // exits at -1 with SprintOutLeft, which snaps back to the current tile.
                ability.distanceToReach--;

                _startingPos = RootJointTr.position;
                destPosition = RootJointTr.position + RootJointTr.TransformDirection(Vector3.forward) * TileSize;

                if (!TileManager.instance.IsCreatureTileFree(AStar, destPosition, minDistanceForCancelAction) || ability.distanceToReach < 0)
                {
                    if (!CreatureAbility.MyCreature.isNotAnimated)
                    {
                        playedAnim = ReturnNextAnimToPlay(playedAnim, true);
                        yield return StartCoroutine(PlayAnimation(_startingPos, destPosition, gameObject, playedAnim, true));
                    }
                    IsCreatureSprinting = false;
                }

                // Skipped when the exit branch just above has already ended the sprint.
                if (IsCreatureSprinting)
                {
                    TileManager.instance.UpdateTileStateInDictionary(_startingPos, true);
                    TileManager.instance.UpdateTileStateInDictionary(destPosition, false);
                    CreatureMove.SetCreatureNextPosition(destPosition);

                    if (CreatureAbility.MyCreature.isNotAnimated)
                    {
                        yield return StartCoroutine(PlayTranslationMvt(_startingPos, destPosition, gameObject, sprintSpeed));
                    }
                    else
                    {
                        playedAnim = ReturnNextAnimToPlay(playedAnim, false);
                        yield return StartCoroutine(PlayAnimation(_startingPos, destPosition, gameObject, playedAnim, false));
                    }
                }

                if (CreatureHP.IsDead)
                {
                    yield break;
                }

                yield return null;
            }

            SerializationManager.Instance.CreatureMoved(BehaviorTree);

            IsCreatureSprinting = false;

            yield return null;
        }

        yield return null;
    }

    /// <summary>
    /// Exit picks SprintOutLeft after SprintLeft and SprintOutRight after anything else. Otherwise
    /// SprintIn and SprintRight lead to SprintLeft, and SprintLeft leads to SprintRight. Any other
    /// input while not exiting returns SprintIn.
    /// </summary>
    private CreatureAnimController.AnimationType ReturnNextAnimToPlay(CreatureAnimController.AnimationType playedAnim, bool isExit)
    {
        if (isExit)
        {
            if (playedAnim == CreatureAnimController.AnimationType.SprintLeft)
            {
                return CreatureAnimController.AnimationType.SprintOutLeft;
            }
            else
            {
                return CreatureAnimController.AnimationType.SprintOutRight;
            }
        }
        else
        {
            if (playedAnim == CreatureAnimController.AnimationType.SprintIn)
            {
                return CreatureAnimController.AnimationType.SprintLeft;
            }
            else if (playedAnim == CreatureAnimController.AnimationType.SprintLeft)
            {
                return CreatureAnimController.AnimationType.SprintRight;
            }
            else if (playedAnim == CreatureAnimController.AnimationType.SprintRight)
            {
                return CreatureAnimController.AnimationType.SprintLeft;
            }
        }

        return CreatureAnimController.AnimationType.SprintIn;
    }

    /// <summary>
    /// Tests only the tile distanceToReach tiles ahead. It must be available in TileManager, not
    /// within minDistanceForCancelAction of the player, and not a restricted floor tile. When
    /// locking is requested, tiles 1 to abilityBonus are then reserved through LockPath.
    /// </summary>
    bool IsDestinationFree(Ability ability, bool shouldLockPath)
    {
        Vector3 _startingPosition = RootJointTr.position;
        Vector3 destPosition = _startingPosition + RootJointTr.TransformDirection(Vector3.forward) * TileSize * ability.distanceToReach;

        if (!TileManager.instance.ReturnIfTileIsAvailable(destPosition) || Utils.ArePositionsAlmostEqual(destPosition, PlayerPositionManager.Player.transform.position, minDistanceForCancelAction))
        {
            return false;
        }

        if (AStar.ReturnIfRestrictedFloorTile(destPosition))
        {
            return false;
        }

        if (shouldLockPath)
        {
            LockPath(ability, _startingPosition);
        }

        return true;
    }

    /// <summary>
    /// Runs the same three tests on every tile from 1 to distanceToReach and fails on the first bad
    /// one. With distanceToReach 0 the loop is skipped and the path counts as free.
    /// </summary>
    bool IsPathFree(Ability ability, bool shouldLockPath)
    {
        Vector3 _startingPosition = RootJointTr.position;

        for (int i = 0; i < ability.distanceToReach; i++)
        {
            Vector3 destPosition = _startingPosition + RootJointTr.TransformDirection(Vector3.forward) * TileSize * (i + 1);

            if (!TileManager.instance.ReturnIfTileIsAvailable(destPosition) || Utils.ArePositionsAlmostEqual(destPosition, PlayerPositionManager.Player.transform.position, minDistanceForCancelAction))
            {
                return false;
            }

            if (AStar.ReturnIfRestrictedFloorTile(destPosition))
            {
                return false;
            }
        }

        if (shouldLockPath)
            LockPath(ability, _startingPosition);

        return true;
    }

    /// <summary>
    /// Reserves tiles 1 to abilityBonus ahead of creaturePos and records each in allSelectedPos, so
    /// UnlockPath can release them later.
    /// </summary>
    private void LockPath(Ability ability, Vector3 creaturePos)
    {
        for (int i = 0; i < ability.abilityBonus; i++)
        {
            Vector3 destPosition = creaturePos + RootJointTr.TransformDirection(Vector3.forward) * TileSize * (i + 1);
            allSelectedPos.Add(destPosition);
            TileManager.instance.UpdateTileStateInDictionary(destPosition, false);
        }
    }

    /// <summary>
    /// Frees every recorded tile except one within 0.25 units of the end position, which stays
    /// occupied by the creature, then clears the record.
    /// </summary>
    private void UnlockPath(Vector3 endPosition)
    {
        for (int i = 0; i < allSelectedPos.Count; i++)
        {
            if (Vector3.Distance(allSelectedPos[i], endPosition) <= 0.25f)
            {
                continue;
            }

            TileManager.instance.UpdateTileStateInDictionary(allSelectedPos[i], true);
        }

        allSelectedPos.Clear();
    }
    #endregion

    /// <summary>
    /// Result of the selection step that is handed to CreatureUseSpecialAbility. abilityBonus is
    /// the range read from the data, the straight tile count for Sprint, or -1 for Pounce.
    /// distanceToReach is the number of tiles to cover; the sprint loop counts it down in place.
    /// </summary>
    public class Ability
    {
        public SpecialAbility specialAbility;
        public int abilityBonus;
        public int distanceToReach;
    }
}
