/*
 * Fills the creature's projectile prefab arrays at runtime from its creature data. Start finds the
 * ancestor tagged as an enemy, waits frame by frame until its CreatureAbility has a creature
 * assigned, then for the center, left-hand and right-hand attack name lists replaces the matching
 * array with prefabs looked up in AssetsManager. A list that is null, empty or whose first name is
 * empty leaves that inspector array as it was.
 */
using System.Collections;
using UnityEngine;
public class CreatureWeaponLaunchType : MonoBehaviour
{
    [Header("Automatically fills the Creature's spells from the creature json file data.")]
    public GameObject[] projectileInstance;
    public GameObject[] projectileLeftInstance;
    public GameObject[] projectileRightInstance;

    private IEnumerator Start()
    {
        // Expects an ancestor with the enemy tag that carries a CreatureAbility.
        CreatureAbility creatureAbility = Utils.FindParentWithTag(gameObject, TagsList.ReturnSelectedTag(TagsList.TagsLists.Enemy)).GetComponent<CreatureAbility>();

        while (!creatureAbility.MyCreatureIsAssigned)
        {
            yield return null;
        }

        Creatures myCreature = creatureAbility.MyCreature;
        //Assign a spell to the creature, based on the Json parameter
        if (myCreature.attackCenter != null && myCreature.attackCenter.Length != 0)
        {
            // Only the first name is checked; later empty names are still passed to the lookup.
            if (myCreature.attackCenter[0] != "")
            {
                // A new array sized to the name list replaces the inspector contents; e.g. three
                // names give three lookups in order.
                projectileInstance = new GameObject[myCreature.attackCenter.Length];
                for (int i = 0; i < myCreature.attackCenter.Length; i++)
                {
                    projectileInstance[i] = ReturnProjectileInstance(myCreature.attackCenter[i], myCreature.isAttackSpell);
                }
            }
        }

        if (myCreature.attackLeftHand != null && myCreature.attackLeftHand.Length != 0)
        {
            if (myCreature.attackLeftHand[0] != "")
            {
                projectileLeftInstance = new GameObject[myCreature.attackLeftHand.Length];
                for (int i = 0; i < myCreature.attackLeftHand.Length; i++)
                {
                    projectileLeftInstance[i] = ReturnProjectileInstance(myCreature.attackLeftHand[i], myCreature.isAttackSpell);
                }
            }
        }

        if (myCreature.attackRightHand != null && myCreature.attackRightHand.Length != 0)
        {
            if (myCreature.attackRightHand[0] != "")
            {
                projectileRightInstance = new GameObject[myCreature.attackRightHand.Length];
                for (int i = 0; i < myCreature.attackRightHand.Length; i++)
                {
                    projectileRightInstance[i] = ReturnProjectileInstance(myCreature.attackRightHand[i], myCreature.isAttackSpell);
                }
            }
        }
    }

    //////////////////////////////////////////////////////////////////////////////////////////////////////
    // Return the projectile instance - it is used to check if the instance is available or not
    //////////////////////////////////////////////////////////////////////////////////////////////////////

    private GameObject ReturnProjectileInstance(string projectileName, bool isAttackSpell)
    {
        // Spells come from the spell assets; other attacks are looked up under
        // "CreatureProjectiles" in the mesh item assets.
        if (isAttackSpell)
        {
            return AssetsManager.Instance.ReturnSelectedGameObject(projectileName, AssetsManager.Instance.mySpellsAssets);
        }

        return AssetsManager.Instance.ReturnSelectedGameObject(projectileName, "CreatureProjectiles", AssetsManager.Instance.myMeshItemsAssets);
    }
}
