/*
 * Applies spell damage to whatever enters the trigger. On entry, every player team member is hit
 * once, and a poison result on any of them starts one repeating team damage loop. Each enemy gets
 * its own repeating damage-over-time loop, kept in a dictionary keyed by its CreatureHP. Each loop
 * restarts itself every delayDamages seconds and stores the newest coroutine handle, so
 * OnTriggerExit can stop the one that is running. MySpell is filled in Start once the
 * ProjectileOwner reports a spell.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpellDamages : MonoBehaviour
{
    [Header("Delay in s between each damages when inside the trigger")]
    public float delayDamages = 2;

    ProjectileOwner ProjectileOwner { get; set; }
    Spells MySpell { get; set; }

    /// <summary>
    /// Handle of the current team loop; it is replaced on each re-arm and nulled on exit.
    /// </summary>
    Coroutine playersLoop;
    Dictionary<CreatureHP, Coroutine> creatureLoops = new Dictionary<CreatureHP, Coroutine>();

    IEnumerator Start()
    {
        ProjectileOwner = GetComponentInChildren<ProjectileOwner>();

        while (ProjectileOwner.MySpell == null)
        {
            yield return null;
        }
        MySpell = ProjectileOwner.MySpell;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(TagsList.ReturnPlayerTag()))
        {
            List<PlayerManager.Player> players = PlayerManager.Instance.ReturnAllCharacterInTeam();
            // Every team member is hit. A poison result on any member starts a single full-team
            // damage loop.
            bool poisoned = false;
            for (int i = 0; i < players.Count; i++)
            {
                ResourcesEnum.ResistanceType resistType;
                PlayerFormulas.PlayerIsAttackedWithSpell(players[i], MySpell, out resistType);
                if (resistType == ResourcesEnum.ResistanceType.Poison)
                {
                    poisoned = true;
                }
            }
            if (poisoned)
            {
                playersLoop = StartCoroutine(StartPlayersDamages(players, ResourcesEnum.ResistanceType.Poison));
            }
        }
        else if (other.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Enemy)))
        {
            CreatureHP creature = other.gameObject.GetComponent<CreatureHP>();
            // The loop starts even when the collider has no CreatureHP; that coroutine ends at its
            // null check after the first delay, and only non-null creatures are stored.
            Coroutine loop = StartCoroutine(StartCreatureDamages(creature));
            if (creature != null)
            {
                // The indexer replaces any existing entry, so a creature that enters again is
                // keyed to its latest loop.
                creatureLoops[creature] = loop;
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // An exit stops only the damage loop of the target that left.
        if (other.CompareTag(TagsList.ReturnPlayerTag()))
        {
            if (playersLoop != null)
            {
                StopCoroutine(playersLoop);
                playersLoop = null;
            }
        }
        else if (other.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Enemy)))
        {
            CreatureHP creature = other.gameObject.GetComponent<CreatureHP>();
            Coroutine loop;
            if (creature != null && creatureLoops.TryGetValue(creature, out loop))
            {
                StopCoroutine(loop);
                creatureLoops.Remove(creature);
            }
        }
    }

    /// <summary>
    /// Re-arms itself every delayDamages seconds until the creature is destroyed or dead, or it
    /// exits the trigger.
    /// </summary>
    IEnumerator StartCreatureDamages(CreatureHP creature)
    {
        // The first tick lands only after a full delay, so a creature that leaves sooner takes no
        // damage-over-time.
        yield return new WaitForSeconds(delayDamages);
        if (creature == null)
        {
            yield break;
        }
        if (creature.IsDead)
        {
            yield break;
        }
        var fire = false;
        var poison = false;
        // FireArcane is checked first, so a spell flagged with both fire and poison counts as fire
        // only.
        if (MySpell.spellTypeEnum.HasFlag(ResourcesEnum.SpellType.FireArcane))
        {
            fire = true;
        }
        else if (MySpell.spellTypeEnum.HasFlag(ResourcesEnum.SpellType.PoisonArcane))
        {
            poison = true;
        }
        creature.UpdateHPWithDot(ProjectileOwner.MySpell.dotDmg, false, poison, fire);

        // Each pass starts its successor and overwrites the entry, so the stored handle is always
        // the running loop that OnTriggerExit stops.
        creatureLoops[creature] = StartCoroutine(StartCreatureDamages(creature));
    }

    IEnumerator StartPlayersDamages(List<PlayerManager.Player> players, ResourcesEnum.ResistanceType resistance)
    {
        yield return new WaitForSeconds(delayDamages);
        Creatures creature = null == ProjectileOwner.Creature ? null : ProjectileOwner.Creature;
        for (int i = 0; i < players.Count; i++)
        {
            bool isPoison;
            PlayerFormulas.PlayerResistsTheEffect(players[i], ProjectileOwner.MySpell,
                resistance, creature, out isPoison);
            // Each tick applies spellDmg as a negative health change to every member, with the
            // poison flag from that member's resist check.
            PlayerFormulas.UpdatePlayerHealth(players[i], -MySpell.spellDmg, isPoison);
        }
        //UI
        UICharacterDmgFeedback.Instance.SetSpellEffect(MySpell);
        playersLoop = StartCoroutine(StartPlayersDamages(players, resistance));
        yield return null;
    }
}
