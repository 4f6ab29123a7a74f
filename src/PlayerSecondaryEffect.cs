/*
 * Runs poison and freeze effects for the player of the character panel on the same object. Spell
 * events start one coroutine per effect type, kept in a dictionary keyed by the spell type name.
 * Each tick counts the effect down, applies poison damage and writes the state to SpellsManager.
 * It then reads the state back from SpellsManager, so a replacement or removal made elsewhere is
 * seen on the next tick. Poison changes are broadcast through PlayerIsPoisonned, freezing toggles
 * an overlay and the team-wide frozen flag, and death or removal events stop the coroutines and
 * clear both flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerSecondaryEffect : MonoBehaviour
{
    public delegate void OnPlayerPoisonned(bool isPoisonned, PlayerManager.Player player);
    /// <summary>
    /// Raised with true when poison starts and false when it is cleared, carrying the affected
    /// player.
    /// </summary>
    public static event OnPlayerPoisonned PlayerIsPoisonned;

    [SerializeField] private GameObject frozenImage;

    private UICharacterInGame UICharacterInGame { get; set; }

    /// <summary>
    /// Holds the running enumerator per effect, so StopCoroutine can end it and TryAdd refuses a
    /// second coroutine for the same type.
    /// </summary>
    Dictionary<string, IEnumerator> dictOfSecondaryEffectsCoroutine = new Dictionary<string, IEnumerator>();

    private void OnEnable()
    {
        //Unsub

        PlayerFormulas.SpellDoesSecondaryEffects -= SpellDoesSecondaryEffects;
        SpellsManager.VenomIsRemoved -= VenomIsRemoved;
        SpellsManager.FreezeIsRemoved -= FreezeIsRemoved;
        PlayerFormulas.PlayerIsDead -= PlayerIsDead;


        // Each handler was removed just above, so these additions leave exactly one registration
        // per event.
        PlayerFormulas.SpellDoesSecondaryEffects += SpellDoesSecondaryEffects;
        SpellsManager.VenomIsRemoved += VenomIsRemoved;
        SpellsManager.FreezeIsRemoved += FreezeIsRemoved;
        PlayerFormulas.PlayerIsDead += PlayerIsDead;
    }

    private void OnDisable()
    {
        PlayerFormulas.SpellDoesSecondaryEffects -= SpellDoesSecondaryEffects;
        SpellsManager.VenomIsRemoved -= VenomIsRemoved;
        SpellsManager.FreezeIsRemoved -= FreezeIsRemoved;
        PlayerFormulas.PlayerIsDead -= PlayerIsDead;
    }

    /// <summary>
    /// Runs as a coroutine, polling each frame until the panel has its player, then restarts
    /// effects that still had time left when the game was reloaded.
    /// </summary>
    private IEnumerator Start()
    {
        UICharacterInGame = GetComponent<UICharacterInGame>();

        while (UICharacterInGame.MyPlayer == null)
        {
            yield return null;
        }

        Dictionary<string, Spells> remainingSecondaryEffectTimeDict = SpellsManager.Instance.ReturnRemainingTimeOnReload(UICharacterInGame.MyPlayer);

        if (remainingSecondaryEffectTimeDict == null)
        {
            yield break;
        }

        foreach (KeyValuePair<string, Spells> secondaryEffect in remainingSecondaryEffectTimeDict)
        {
            if (secondaryEffect.Value.spellTypeEnum == ResourcesEnum.SpellType.PoisonArcane)
            {
                // The iterator body does not run until StartCoroutine, so a failed TryAdd leaves
                // no side effects such as the poisoned flag.
                if (dictOfSecondaryEffectsCoroutine.TryAdd(secondaryEffect.Value.spellTypeEnum.ToString(), StartPoisonEffect(secondaryEffect.Value)))
                {
                    StartCoroutine(dictOfSecondaryEffectsCoroutine[secondaryEffect.Value.spellTypeEnum.ToString()]);
                }
            }
            else if (secondaryEffect.Value.spellTypeEnum == ResourcesEnum.SpellType.IceArcane)
            {
                if (dictOfSecondaryEffectsCoroutine.TryAdd(secondaryEffect.Value.spellTypeEnum.ToString(), StartFrozenEffect(secondaryEffect.Value)))
                {
                    StartCoroutine(dictOfSecondaryEffectsCoroutine[secondaryEffect.Value.spellTypeEnum.ToString()]);
                }
            }
        }
    }

    private void SpellDoesSecondaryEffects(PlayerManager.Player currentPlayer, Spells spell)
    {
        // Events for other players are ignored; matching is by _Id.
        if (currentPlayer._Id == UICharacterInGame.MyPlayer._Id)
        {
            Spells CurrentSpellInUse = SpellsManager.Instance.ReturnSpellFromType(currentPlayer, spell.spellTypeEnum);
            bool replaceSpell = false;

            // An effect of the same type already active is replaced only by a strictly higher
            // level; equal or lower levels are dropped.
            if (CurrentSpellInUse != null)
            {
                if (spell.level > CurrentSpellInUse.level)
                {
                    replaceSpell = true;
                }

                else
                {
                    //DISCARD THE EFFECT AS IT IS LOWER LEVEL
                    return;
                }
            }

            // A fresh spell fetched by name receives the incoming tick count and damage, so later
            // ticks do not change the incoming spell object.
            Spells currentSpell = SpellsManager.Instance.ReturnSerializedSpell(spell.spellName);

            currentSpell.dotTickNbRemaining = spell.dotTickNb;
            currentSpell.dotDmg = spell.dotDmg;
            currentSpell.spellDmg = spell.spellDmg;

            // A replacement starts no coroutine: the running one reads the spell back by type
            // after its next tick and continues with the new one.
            if (replaceSpell)
            {
                SpellsManager.Instance.ReplaceCurrentSpell(UICharacterInGame.MyPlayer, CurrentSpellInUse, currentSpell);
                return;
            }

            SpellsManager.Instance.AddSecondaryEffectTime(UICharacterInGame.MyPlayer, currentSpell);

            if (currentSpell.spellTypeEnum == ResourcesEnum.SpellType.PoisonArcane)
            {
                if (dictOfSecondaryEffectsCoroutine.TryAdd(currentSpell.spellTypeEnum.ToString(), StartPoisonEffect(currentSpell)))
                {
                    StartCoroutine(dictOfSecondaryEffectsCoroutine[currentSpell.spellTypeEnum.ToString()]);
                }
            }
            else if (currentSpell.spellTypeEnum == ResourcesEnum.SpellType.IceArcane)
            {
                if (dictOfSecondaryEffectsCoroutine.TryAdd(currentSpell.spellTypeEnum.ToString(), StartFrozenEffect(currentSpell)))
                {
                    StartCoroutine(dictOfSecondaryEffectsCoroutine[currentSpell.spellTypeEnum.ToString()]);
                }
            }
        }
    }

    private IEnumerator StartPoisonEffect(Spells spell)
    {
        UICharacterInGame.MyPlayer.attributes.isPoisonned = true;
        PlayerIsPoisonned?.Invoke(true, UICharacterInGame.MyPlayer);

        // With N ticks remaining the loop runs N - 1 times when the re-read spell carries the
        // decremented count. Starting at 4, ticks bring it to 3, 2 and 1, giving three damage
        // ticks.
        while (spell.dotTickNbRemaining > 1)
        {
            yield return new WaitForSeconds(spell.dotTickDelay);

            if (spell == null)
            {
                yield break;
            }

            UpdateSecondaryEffect(spell, true, true);
            // Reading back picks up replacements; a null result means the effect was removed
            // elsewhere, so only the dictionary entry is cleared here.
            spell = SpellsManager.Instance.ReturnSpellFromType(UICharacterInGame.MyPlayer, ResourcesEnum.SpellType.PoisonArcane);

            if (spell == null)
            {
                dictOfSecondaryEffectsCoroutine.Remove(ResourcesEnum.SpellType.PoisonArcane.ToString());
                yield break;
            }

            if (DebugPrintManager.Instance.enableSecondaryEffectsDebug)
            {
                Utils.DebugCustomDisplay(isDebugPrintEnabled: true, gameObject: null, debugCode: Utils.DebugCode.Combat, msg: "Remaining Tick for spell : " + UICharacterInGame.MyPlayer.attributes.name + " " + spell.dotTickNbRemaining.ToString() + " " + spell.spellName, debugCode1: Utils.DebugCode.Informative, msg1: "", debugCode2: Utils.DebugCode.Informative, msg2: "", debugCode3: Utils.DebugCode.Informative, msg3: "");
            }
        }

        // On normal expiry the effect leaves SpellsManager, the flag is cleared with a false
        // event, and the entry is dropped so a new poison can start.
        SpellsManager.Instance.RemoveSecondaryEffectFromDict(UICharacterInGame.MyPlayer, spell);
        RemovePlayerPoison(UICharacterInGame.MyPlayer);
        dictOfSecondaryEffectsCoroutine.Remove(ResourcesEnum.SpellType.PoisonArcane.ToString());

        yield return null;
    }

    private IEnumerator StartFrozenEffect(Spells spell)
    {
        frozenImage.SetActive(true);
        UICharacterInGame.MyPlayer.attributes.isFrozen = true;
        CheckIfTeamFrozen();

        // Freeze ticks count down like poison but deal no damage.
        while (spell.dotTickNbRemaining > 1)
        {
            yield return new WaitForSeconds(spell.dotTickDelay);

            if (spell == null)
            {
                yield break;
            }

            UpdateSecondaryEffect(spell, false, false);
            spell = SpellsManager.Instance.ReturnSpellFromType(UICharacterInGame.MyPlayer, ResourcesEnum.SpellType.IceArcane);

            if (spell == null)
            {
                CheckIfTeamFrozen();
                dictOfSecondaryEffectsCoroutine.Remove(ResourcesEnum.SpellType.IceArcane.ToString());
                yield break;
            }
        }

        // The player's flag is cleared before the team check, so this player no longer counts as
        // frozen.
        SpellsManager.Instance.RemoveSecondaryEffectFromDict(UICharacterInGame.MyPlayer, spell);
        RemovePlayerFreeze();
        CheckIfTeamFrozen();
        dictOfSecondaryEffectsCoroutine.Remove(ResourcesEnum.SpellType.IceArcane.ToString());

        yield return null;
    }

    private void CheckIfTeamFrozen()
    {
        List<PlayerManager.Player> playerList = PlayerManager.Instance.ReturnAllCharacterInTeam();
        int nbFrozen = 0;

        // Dead members count as frozen, so the team is blocked only when every member is frozen or
        // dead. With three members, one frozen and one dead still leave the team free. An empty
        // team gives 0 == 0 and is marked frozen.
        for (int i = 0; i < playerList.Count; i++)
        {
            if (playerList[i].attributes.isFrozen || playerList[i].IsPlayerDead)
            {
                nbFrozen += 1;
            }
        }

        PlayerMovement.Instance.IsTeamFrozen = (nbFrozen == playerList.Count) ? true : false;
    }

    private void UpdateSecondaryEffect(Spells spell, bool isPoison, bool doesDmg)
    {
        if (DebugPrintManager.Instance.enableSecondaryEffectsDebug)
        {
            Utils.DebugCustomDisplay(isDebugPrintEnabled: true, gameObject: null, debugCode: Utils.DebugCode.Formulas, msg: " UICharacterInGame.MyPlayer - UpdateSecondaryEffect : " + UICharacterInGame.MyPlayer.attributes.name + " " + spell.dotTickNbRemaining.ToString() + " " + spell.spellName, debugCode1: Utils.DebugCode.Informative, msg1: "", debugCode2: Utils.DebugCode.Informative, msg2: "", debugCode3: Utils.DebugCode.Informative, msg3: "");
        }

        // dotDmg is negated before UpdatePlayerHealth, so a positive dotDmg lowers health;
        // isPoison is passed along with the damage.
        spell.dotTickNbRemaining -= 1;

        if (doesDmg)
        {
            PlayerFormulas.UpdatePlayerHealth(UICharacterInGame.MyPlayer, -spell.dotDmg, isPoison);
        }

        SpellsManager.Instance.UpdateSecondaryEffect(UICharacterInGame.MyPlayer, spell);
    }

    private void PlayerIsDead(PlayerManager.Player currentPlayer, bool isPlayerDead)
    {
        if (UICharacterInGame == null || UICharacterInGame.MyPlayer == null)
        {
            return;
        }

        if (UICharacterInGame.MyPlayer._Id != currentPlayer._Id)
        {
            return;
        }

        // Only a death clears effects. StopAllCoroutines also ends Start's restore loop, and the
        // dictionary is emptied so later effects can start afresh.
        if (isPlayerDead)
        {
            StopAllCoroutines();
            dictOfSecondaryEffectsCoroutine.Clear();
            RemovePlayerFreeze();
            RemovePlayerPoison(currentPlayer);
        }

    }

    private void FreezeIsRemoved(PlayerManager.Player currentPlayer, bool isNotFromPotion)
    {
        if (UICharacterInGame == null)
        {
            return;
        }

        if (currentPlayer._Id != UICharacterInGame.MyPlayer._Id)
        {
            return;
        }

        // When isNotFromPotion is true, the tracked coroutine is stopped through its stored
        // enumerator; when false, it keeps running and only the flags are cleared here.
        if (isNotFromPotion)
        {
            if (dictOfSecondaryEffectsCoroutine.TryGetValue(ResourcesEnum.SpellType.IceArcane.ToString(), out IEnumerator coroutine))
            {
                StopCoroutine(coroutine);
                dictOfSecondaryEffectsCoroutine.Remove(ResourcesEnum.SpellType.IceArcane.ToString());
            }
        }

        RemovePlayerFreeze();
    }
    private void RemovePlayerFreeze()
    {
        if (UICharacterInGame == null)
        {
            return;
        }
        UICharacterInGame.MyPlayer.attributes.isFrozen = false;
        frozenImage.SetActive(false);
    }

    private void VenomIsRemoved(PlayerManager.Player currentPlayer, bool isNotFromPotion)
    {
        if (UICharacterInGame == null)
        {
            return;
        }

        if (currentPlayer._Id != UICharacterInGame.MyPlayer._Id)
        {
            return;
        }

        // Same handling as freeze removal, applied to the poison coroutine and the poisoned flag.
        if (isNotFromPotion)
        {
            if (dictOfSecondaryEffectsCoroutine.TryGetValue(ResourcesEnum.SpellType.PoisonArcane.ToString(), out IEnumerator coroutine))
            {
                StopCoroutine(coroutine);
                dictOfSecondaryEffectsCoroutine.Remove(ResourcesEnum.SpellType.PoisonArcane.ToString());
            }
        }

        RemovePlayerPoison(currentPlayer);
    }

    private void RemovePlayerPoison(PlayerManager.Player currentPlayer)
    {
        // Acts on the player passed in; the panel is not consulted.
        currentPlayer.attributes.isPoisonned = false;

        PlayerIsPoisonned?.Invoke(false, currentPlayer);
    }
}
