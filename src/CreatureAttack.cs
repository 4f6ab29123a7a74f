using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static Solvetec.AStar;
using UnityEngine;
public class CreatureAttack : CreatureBase
{
    /// <summary>
    /// Holds the weapon's damage values after they are scaled by the creature's damage modifier; it
    /// stays empty until Start finishes or when the weapon fails to load.
    /// </summary>
    private List<int> DmgRange { get; set; } = new List<int>();

    #region Constants - Datas
    private readonly float midDistanceRaycastLongRangePhysical = 4.5f;
    private readonly Vector3 creatureRayYOffset = Vector3.up * offsetYRaycast;
    private Transform CreatureTr { get; set; }

    private const float offsetYRaycast = 1.5f;
    private const float maxDistanceRaycast = 3.5f;
    private LayerMask myLayerMaskMelee;

    public float OffsetYRaycast { get; set; }
    #endregion

    #region Spell Effects
    private Spells SpellEffect { get; set; }
    #endregion
    [HideInInspector]
    public CreatureComponents creatureComponents;


    private void OnEnable()
    {
        CreatureAttackEvent.CreatureAttackPhysical -= CreatureAttackPhysical;
        CreatureAttackEvent.CreatureAttackPhysical += CreatureAttackPhysical;
    }

    private void OnDisable()
    {
        CreatureAttackEvent.CreatureAttackPhysical -= CreatureAttackPhysical;
    }


    /// <summary>
    /// Initialize the damage range of the creature, via its weapon. AKA: Picking his weapon and copying the value.
    /// </summary>
    /// <returns></returns>
    private IEnumerator Start()
    {
        //We wait until the data from the creature is loaded
        while (!CreatureAbility.MyCreatureIsAssigned)
        {
            yield return null;
        }
        CreatureTr = CreatureAbility.gameObject.transform;
        myLayerMaskMelee = LayerMask.GetMask("Player") |
            LayerMask.GetMask("Enemy");
        OffsetYRaycast = offsetYRaycast;

        while (ResourceManager.Instance == null)
        {
            yield return null;
        }

        while (!ResourceManager.Instance.IsDictOfResourcesBuilt)
        {
            yield return null;
        }

        //Debug Items list
        var ResourceItem = ResourceManager.Instance.ReturnItemInstance(CreatureAbility.MyCreature.weaponType);
        if (ResourceItem == null)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error,
            "Creature doesn't have the weapon loaded (json issue?)");
            yield break;
        }
        if (ResourceItem.resourceClass == ResourcesEnum.Class.TwoHandWeapon)
        {
            TwoHandWeapon dmgwpn = (TwoHandWeapon)ResourceItem;
            DmgRange = dmgwpn.dmgRange.ToList();
        }
        else if (ResourceItem.resourceClass == ResourcesEnum.Class.OneHandWeapon)
        {
            OneHandWeapon dmgwpn = (OneHandWeapon)ResourceItem;
            DmgRange = dmgwpn.dmgRange.ToList();
        }

        // Each entry is scaled and rounded. Example: 7 with a modifier of 0.5 gives
        // RoundToInt(3.5) = 4, because Unity rounds halves to even.
        for (int i = 0; i < DmgRange.Count; i++)
        {
            DmgRange[i] = Mathf.RoundToInt(DmgRange[i] * CreatureAbility.MyCreature.ReturnDmgModifier());
        }

        if (CreatureAbility.MyCreature.spellSecondaryEffect == null)
        {
            yield break;
        }

        SpellEffect = SpellsManager.Instance.ReturnSerializedSpell(CreatureAbility.MyCreature.spellSecondaryEffect);
        if (SpellEffect == null)
        {
            yield break;
        }
        PlayerFormulas.UpdateSpellPower(null, SpellEffect, SpellEffect.ReturnSpellPowerForCreatureDmgs(CreatureAbility.MyCreature.level));
    }

    public IEnumerator CreatureAttackValidation(GameObject myCurrentAI, List<AStarNode> node)
    {
        //If the creature should not rotate, we proceed into the attack

        if (!CreatureRotate.ShouldCreatureRotate(myCurrentAI, node, true))
        {
            if (!CreatureAbility.MyCreature.isNotAnimated)
            {
                yield return StartCoroutine(CreatureStartAttack());
            }
        }
        //Otherwise, the creature needs to rotate to face the target
        else
        {
            yield return StartCoroutine(CreatureRotate.RotateAI(myCurrentAI, node));
        }
    }

    /// <summary>
    /// Plays the attack animation to the creature. Also plays the particles / sometimes camera shake (based on animation import in the creatures name .json file)
    /// The damage is usually applied when the animator file reads an animationevent script (example: CreatureAttackClose)
    /// The function will register the result
    /// By usual means it'll also update the misse attack value as well (stuff that re-works the auto attack chance)
    /// </summary>
    /// <returns></returns>
    public virtual IEnumerator CreatureStartAttack()
    {
        if (!CreatureAbility.MyCreature.isNotAnimated)
        {
            yield return StartCoroutine(AnimController.PlayAnimation(CreatureAnimController.AnimationType.AttackPhysicalShort, true));
            // Resets the root joint after the attack, so the root motion moved onto the collider
            // does not carry over into the next action.
            if (creatureComponents != null && creatureComponents.behaviorTree.overrideRootPosition)
            {
                RootJointTr.localPosition = creatureComponents.behaviorTree.overrideRootTransform;
            }
            else
            {
                RootJointTr.localPosition = Vector3.zero;
            }

            //When the attack is done, the value is updated
            CreatureAbility.MyCreature.IncreaseCreatureMissAttackValue(transform.position);
        }

        AnimController.ResetCollider();
        yield return null;
    }

    /// <summary>
    /// Tied to AnimationEvent system. 
    /// When animation reach the point allowing to deal the melee attack, the creature picks a random value between his range and damages the player. Player can dodge, evade or slow the creature down during its attack based on the value of the recent weapon of the creature.
    /// </summary>
    private void CreatureAttackPhysical(AnimationEvent animationEvent, GameObject CreatureGo, bool useSpellEffect, bool isLongRange)
    {
        // The event is static and shared by every creature, so each listener acts only on events
        // from its own object.
        if (CreatureGo != this.gameObject)
        {
            return;
        }

        float rayDistance = maxDistanceRaycast;
        if (isLongRange)
        {
            // Long-range hits double the ray length to 7 and then ignore targets closer than 4.5,
            // so close and long attacks cover separate bands.
            rayDistance = rayDistance * 2;
        }
        if (Physics.Raycast(CreatureTr.position + creatureRayYOffset, CreatureTr.forward, out RaycastHit hit, rayDistance, myLayerMaskMelee))
        {
            if (isLongRange)
            {
                if (hit.distance < midDistanceRaycastLongRangePhysical)
                {
                    return;
                }
            }
            if (DmgRange.Count > 0)
            {
                if (AStar.isCreatureFriendly)
                {
                    // Random.Range with ints excludes the upper bound, so the last damage value is
                    // never rolled; with a single entry the result is always that value.
                    int dmg = Random.Range(DmgRange[0], DmgRange[DmgRange.Count - 1]);
                    PlayerFormulas.ReturnIfMeleeAttackHitTarget(null, this.CreatureAbility.MyCreature, false, out bool isCriticalHit, false, true, AStar.CreatureTarget.GetComponent<CreatureAbility>().MyCreature);
                    if (isCriticalHit)
                    {
                        // A critical hit doubles the damage after the roll, before it is applied.
                        dmg *= 2;
                    }
                    var CreatureHP = AStar.CreatureTarget.GetComponent<CreatureHP>();
                    CreatureHP.UpdateHP(dmg, isCriticalHit, false, false, false);
                    CreatureHP.CreatureHP.CheckSecondaryEffect(null, null, dmg, useSpellEffect ? this.SpellEffect : null);
                }
                else
                {
                    CombatManager.Instance.PlayerIsAttackedPhysical(CreatureTr, this.CreatureAbility.MyCreature, Random.Range(DmgRange[0], DmgRange[DmgRange.Count - 1]), useSpellEffect ? this.SpellEffect : null);
                }
            }
            else
            {
                Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Informative,
                "The creature has a 0 dmg value, maybe the jsons files are not loaded?");
            }
        }
    }
}
