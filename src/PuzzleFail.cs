/*
 * Casts a configured spell at the player, typically when a puzzle fails. Start resolves the spell
 * and its prefab once SpellsManager exists, and InflictDamages spawns it in front of the player as
 * a trap-owned magical projectile.
 */
using System.Collections;
using UnityEngine;

public class PuzzleFail : MonoBehaviour
{
    [SerializeField]
    [Tooltip("Spell spawn offset from the ground")]
    private float spellOffset = 2f;

    [Header("Spell Dmgs")]
    [SerializeField]
    private ResourcesEnum.SpellName spellName;
    
    [Tooltip("The power of the spell used in the trap to damage the player")]
    [Range(0, 9)]
    [SerializeField]
    private int spellPower;
    private Spells MySpell { get; set; }
    
    private GameObject SpellPrefab { get; set; }

    /// <summary>
    /// Start runs as a coroutine so it can wait for SpellsManager. InflictDamages does nothing
    /// until SpellPrefab has been set.
    /// </summary>
    IEnumerator Start()
    {
        while (SpellsManager.Instance == null)
            yield return null;

        if (spellName != ResourcesEnum.SpellName.None)
        {
            MySpell = SpellsManager.Instance.ReturnSerializedSpell(spellName.ToString());
            // Creature damage power from the 0 to 9 setting is applied to this spell instance.
            PlayerFormulas.UpdateSpellPower(null,MySpell,MySpell.ReturnSpellPowerForCreatureDmgs(spellPower));
        }
        
        if(MySpell != null)
            SpellPrefab = AssetsManager.Instance.ReturnSelectedGameObject(MySpell.spellName, AssetsManager.Instance.mySpellsAssets);
    }

    public void InflictDamages()
    {
        if (SpellPrefab != null)
        {
            // The spawn point is spellOffset ahead of the player along their facing and raised by
            // the player's spell height.
            Vector3 spellPosition = PlayerMovement.Instance.playerTr.position +
                             PlayerMovement.Instance.playerTr.TransformDirection(Vector3.forward) * spellOffset +
                             Vector3.up * PlayerMovement.Instance.offsetSpellSpawnUp;

            GameObject spellObj = Instantiate(SpellPrefab, spellPosition, PlayerMovement.Instance.playerTr.rotation);

            var trapOwner = spellObj.GetComponentInChildren<ProjectileOwner>();
            if (trapOwner == null)
            {
                Utils.DebugCustomDisplay(true,gameObject,Utils.DebugCode.Error,"Spell doesn't have the Owner script!");
                return;
            }
            
            trapOwner.IsTrap = true;
        
            if (MySpell != null)
            {
                trapOwner.MySpell = MySpell;
                trapOwner.IsMagicalProjectile = true;
            }
        
            // After spawning, the spell is moved back one unit along the player's facing. With
            // spellOffset 2 it ends up one unit ahead.
            spellObj.transform.position -= PlayerMovement.Instance.playerTr.TransformDirection(Vector3.forward);
        }
    }
}
