/*
 * Damages the player's team repeatedly while the player stays inside a trap area, using either a
 * flat health loss or a named spell resolved once the spells manager exists. StartDamages and
 * StopDamages are called on entry and exit and share an entry counter behind
 * IsPlayerInsideLavaArea. An immunity flag keeps damage coroutines from overlapping. The first
 * entry starts DmgOverTime, which hits the team at once, waits dmgEverySeconds and, if looping is
 * enabled, restarts itself until the last exit stops all coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Setup for damage over time gameplay effect
/// </summary>
public class TrapDamageOverTime : MonoBehaviour
{
    private bool isPlayerInsideLavaArea;
    private int insideAreaCnt;
    public bool IsPlayerInsideLavaArea
    {
        get { return isPlayerInsideLavaArea; }
        // Setting true adds one and false subtracts one, and the flag is true only while the count
        // is above zero, so entering twice and leaving once still counts as inside.
        set { insideAreaCnt += value ? 1 : -1; isPlayerInsideLavaArea = insideAreaCnt > 0; }
    }

    [Tooltip("Will check and damage the player if set to TRUE")]
    [SerializeField]
    bool shouldPlayerBeDamaged = true;
    [Tooltip("Damages inflicted every x seconds while inside spray effect")]
    [SerializeField] [Header("If No Magical Attack, Dmg is defined here.")] [Space(12)]
    int damages = 15;
    [Tooltip("Should we override the Coroutine and force a loop - not looping by default")]
    [SerializeField]
    bool shouldTheDmgLoopOverTime;

    [SerializeField]
    float dmgEverySeconds = 0.5f;

    [Tooltip("The power of the spell used in the trap to damage the player")]
    [Range(0, 9)]
    [SerializeField]
    int spellPower;
    [SerializeField] [Header("Spell Dmgs")] [Space(12)]
    ResourcesEnum.SpellName spellName;
    Spells MySpell { get; set; }
    bool IsImmune { get; set; }


    IEnumerator Start()
    {
        // Start runs as a coroutine so it can wait frame by frame for the spells manager singleton
        // before resolving the spell by the enum value's name.
        while (SpellsManager.Instance == null)
            yield return null;

        if (spellName != ResourcesEnum.SpellName.None)
        {
            MySpell = SpellsManager.Instance.ReturnSerializedSpell(spellName.ToString());
            PlayerFormulas.UpdateSpellPower(null, MySpell, MySpell.ReturnSpellPowerForCreatureDmgs(spellPower));
        }
    }

    public void StopDamages(Collider other)
    {
        IsPlayerInsideLavaArea = false;

        if (!IsPlayerInsideLavaArea)
        {
            IsImmune = false;
            StopAllCoroutines();
        }
    }

    /// <summary>
    /// Main method to control for the damages
    /// </summary>
    /// <param name="other">Player or Enemy</param>
    public void StartDamages(Collider other)
    {
        // Get player
        if (other.CompareTag(TagsList.ReturnPlayerTag()) && shouldPlayerBeDamaged)
        {
            // This is checked before the counter is raised, so only the first of overlapping
            // entries starts the damage loop.
            if (!IsPlayerInsideLavaArea)
            {
                StartCoroutine(DmgOverTime());
            }

            IsPlayerInsideLavaArea = true;
        }
    }

    /// <summary>
    /// Apply dmgs
    /// </summary>
    IEnumerator DmgOverTime()
    {
        // Immunity lasts through the wait, so a second coroutine started in that window exits
        // without dealing damage.
        if (IsImmune)
            yield break;

        IsImmune = true;
        DmgPlayers(PlayerManager.Instance.ReturnAllCharacterInTeam());
        yield return new WaitForSeconds(dmgEverySeconds);
        IsImmune = false;

        if (shouldTheDmgLoopOverTime)
            StartCoroutine(DmgOverTime());

        yield return null;
    }

    /// <summary>
    /// Apply the trap damages or spell to the given players
    /// </summary>
    void DmgPlayers(List<PlayerManager.Player> myPlayers)
    {
        if (myPlayers == null)
            return;

        if (spellName == ResourcesEnum.SpellName.None)
            UICharacterDmgFeedback.Instance.StartEffect(UICharacterDmgFeedback.DmgEffect.Blood);
        else
            UICharacterDmgFeedback.Instance.SetSpellEffect(MySpell);

        for (int idx = 0; idx < myPlayers.Count; ++idx)
        {
            // With a spell, damage comes from the spell attack and resistance formulas instead of
            // the damages field; the resistance and poison outputs are not read afterwards.
            if (spellName != ResourcesEnum.SpellName.None)
            {
                ResourcesEnum.ResistanceType resistType;
                PlayerFormulas.PlayerIsAttackedWithSpell(myPlayers[idx], MySpell, out resistType);
                bool isPoison;
                PlayerFormulas.PlayerResistsTheEffect(myPlayers[idx], MySpell, resistType, null, out isPoison);
            }
            else
                PlayerFormulas.UpdatePlayerHealth(myPlayers[idx], -damages, false);
        }
    }
}
