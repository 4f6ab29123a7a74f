/*
 * Turns a kamikaze creature's death into an explosion that acts as a spell projectile.
 * KamikazeDeath spawns the configured effect at the root joint, sets this creature as the owner
 * and attaches a spell scaled to its level, then destroys the creature.
 */
using UnityEngine;

public class CreatureKamikaze : CreatureBase
{
    public void KamikazeDeath()
    {
        GameObject explosionFx = AssetsManager.Instance.ReturnSelectedGameObject(CreatureAbility.MyCreature.kamikazeDmgEffect, AssetsManager.Instance.mySpellsAssets);

        if (explosionFx != null && RootJointTr != null)
        {
            ProjectileOwner ownerScript = Instantiate(explosionFx, RootJointTr.position, Quaternion.identity).GetComponentInChildren<ProjectileOwner>();

            if (ownerScript != null)
            {
                ownerScript.Creature = CreatureAbility.MyCreature;

                // The spell is looked up by the prefab's name, so that name must match a spell.
                Spells kamikazeDoT = SpellsManager.Instance.ReturnSpellReference(explosionFx.name);
                PlayerFormulas.UpdateSpellPower(null, kamikazeDoT, kamikazeDoT.ReturnSpellPowerForCreatureDmgs(CreatureAbility.MyCreature.level));
                ownerScript.MySpell = kamikazeDoT;
                ownerScript.IsMagicalProjectile = true;
            }
        }
        // The creature is destroyed even when no explosion was spawned.
        Destroy(gameObject);
    }
}
