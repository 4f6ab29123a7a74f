/*
 * Holds who fired a projectile, a player or a creature, with its item, spell and combat
 * attributes. Damage helpers read this state. After a player damage read, Player is cleared at the
 * end of that frame, and ResetOwner clears the owner fields for reuse.
 */
using System.Collections;
using UnityEngine;
using static InventoryManager;

public class ProjectileOwner : MonoBehaviour
{
    public PlayerManager.Player Player
    {
        get;
        set;
    }

    public Creatures Creature
    {
        get;
        set;
    }

    public ResourceManager.CombatAttributes Attributes
    {
        get;
        set;
    }

    public bool IsMagicalProjectile
    {
        get;
        set;
    }

    public bool HasHitSomething
    {
        get;
        set;
    }

    public bool IsPhysicalProjectile
    {
        get;
        set;
    }

    public Spells MySpell
    {
        get;
        set;
    }

    public int SpellPower
    {
        get;
        set;
    }

    public bool IsTrap
    {
        get;
        set;
    }

    public Item Item
    {
        get;
        set;
    }

    /// <summary>
    /// Defaults to 1 and multiplies spell damage in UpdateSpellDmgs.
    /// </summary>
    public int NbOfItems
    {
        get;
        set;
    } = 1;

    [SerializeField]
    [Tooltip("If a creature is added to the array, the spell will ignore that type and won't explode.")]
    private Creatures.CreatureType[] creatureTypeIgnoreSpell;

    public void UpdateSpellDmgs()
    {
        // MySpell is changed in place, so each call multiplies again. A dotDmg of 5 with 3 items
        // becomes 15, then 45 on a second call.
        MySpell.dotDmg *= NbOfItems;
        MySpell.baseEffectBonus *= NbOfItems;

        // Spell power is computed only when the spell is not already flagged as calculated.
        if (!MySpell.isPowerCalculated)
        {
            PlayerFormulas.UpdateSpellPower(null, MySpell, SpellPower);
        }
    }

    public int ReturnPlayerProjectileDmg()
    {
        PlayerFormulas.ReturnWeaponTotalDmg(Player, Attributes, Item, true, out int baseDmgConsistency, out bool _);
        // Arrows and bolts add a random roll from dmgRange. With a range of 2 to 5, a roll of 3.6
        // rounds to 4.
        if (Item.resourcesItem.IsArrow() || Item.resourcesItem.IsBolt())
        {
            baseDmgConsistency += (int)Mathf.Round(Random.Range(Item.resourcesItem.dmgRange[0], Item.resourcesItem.dmgRange[1]));
        }

        // Player is cleared at the end of the frame, after this damage value is returned.
        StartCoroutine(WaitForFrame());
        return baseDmgConsistency;
    }

    public int ReturnProjectileOwnerDmg()
    {
        // Mathf.Round sends halves to the even integer. With a min of 3 and a max of 7, a roll of
        // 4.5 gives 4.
        return (int)Mathf.Round(Random.Range(Attributes.minAtkDmg, Attributes.maxAtkDmg));
    }

    public bool ReturnIfSpellIgnoreOwner()
    {
        // An empty ignore list or an owner with no creature means the spell never ignores it.
        if (creatureTypeIgnoreSpell.Length < 1)
        {
            return false;
        }

        if (Creature == null)
        {
            return false;
        }

        // Only a creature owner has a type to compare against the ignore list.
        for (int i = 0; i < creatureTypeIgnoreSpell.Length; i++)
        {
            if (creatureTypeIgnoreSpell[i] == Creature.creatureType)
            {
                return true;
            }
        }

        return false;
    }

    private IEnumerator WaitForFrame()
    {
        yield return new WaitForEndOfFrame();
        Player = null;
    }


    /// <summary>
    /// Item, Attributes, NbOfItems, SpellPower and the projectile-type flags keep their values.
    /// </summary>
    public void ResetOwner(bool hasHitSomething)
    {
        HasHitSomething = hasHitSomething;
        Player = null;
        Creature = null;
        MySpell = null;
        IsTrap = false;
    }
}
