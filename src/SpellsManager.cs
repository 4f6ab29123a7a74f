/*
 * Loads spell definitions from SpellsSO assets into a name-keyed dictionary and answers questions
 * about spells and about the spells a player has learnt. It also tracks two kinds of per-player
 * state. Buffs live in currentSpellsBuff, keyed by the player's _Id, and each entry pairs a spell
 * with the UI element that displays it. Secondary effects such as poison live in each player's own
 * dictOfSecondaryEffects, keyed by spell name. Buff changes raise the static BuffHasChanged event,
 * and the removal of secondary effects raises VenomIsRemoved and FreezeIsRemoved, so listeners
 * refresh without polling.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using ProtoBuf;

public class SpellsManager : MonoBehaviour
{
    #region Random Variables
    public delegate void OnSpellFound();
    public delegate void OnBuffChanges();
    /// <summary>
    /// ReducePoisonSecondaryEffectAndRemove passes false for the bool; the removals on death,
    /// consumable and nightmare return pass true.
    /// </summary>
    public delegate void OnVenomRemoved(PlayerManager.Player player, bool isNotFromPotion);
    public delegate void OnFreezeRemoved(PlayerManager.Player player, bool isNotFromPotion);

    /// <summary>
    /// Each event is raised through ?.Invoke or a null check, so nothing happens when no one has
    /// subscribed.
    /// </summary>
    public static event OnSpellFound SpellIsFound;
    public static event OnBuffChanges BuffHasChanged;
    public static event OnVenomRemoved VenomIsRemoved;
    public static event OnFreezeRemoved FreezeIsRemoved;

    /// <summary>
    /// Set in OnEnable by the first enabled manager; a later copy destroys its own GameObject.
    /// </summary>
    public static SpellsManager Instance;

    [SerializeField] public List<SpellsSO> mySpellsSO = new List<SpellsSO>();
    /// <summary>
    /// Spell name to the asset's own myItem, filled by BuildDict; the values are shared rather than
    /// cloned, unlike ReturnSerializedSpell.
    /// </summary>
    public Dictionary<string, Spells> DictOfSpellsRef { get; set; } = new Dictionary<string, Spells>();
    /// <summary>
    /// Only mySpell carries a ProtoMember tag, so protobuf serialization stores the spell alone;
    /// uISpellUpdate is attached again after loading through AddUISpellUpdateOnReload.
    /// </summary>
    [Serializable][ProtoContract]
    public class SpellBuff
    {
        [ProtoMember(1)]
        [SerializeField] public Spells mySpell;
        public UISpellUpdate uISpellUpdate;
    }

    /// <summary>
    /// Player _Id to that player's active buffs. RemovePlayerSpellBuff drops the key once the list
    /// empties, but RemoveAllBuffs leaves an empty list under it.
    /// </summary>
    [SerializeField] public GenericDictionary<string, List<SpellBuff>> currentSpellsBuff = new GenericDictionary<string, List<SpellBuff>>();
    #endregion

    #region Unity Function;
    private void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(this.gameObject);
        }
    }

    private void Awake()
    {
        BuildDict();
    }

    public void BuildDictOnSOCreation()
    {
        BuildDict();
    }
    #endregion

    #region Retrieves
    /// <summary>
    /// Names already present are skipped, so with duplicate spell names only the first asset in
    /// list order is kept.
    /// </summary>
    private void BuildDict()
    {
        for (int i = 0; i < mySpellsSO.Count; i++)
        {
            Spells thisSpell = mySpellsSO[i].myItem;
            if (!DictOfSpellsRef.ContainsKey(thisSpell.spellName))
            {
                DictOfSpellsRef.Add(thisSpell.spellName, thisSpell);

                //Gather Sprite 
                Sprite mySprite = AssetsManager.Instance.ReturnSelectedSprite(DictOfSpellsRef[thisSpell.spellName].spellName,"Spells");
                if (mySprite != null)
                {
                    DictOfSpellsRef[thisSpell.spellName].spellSprite = mySprite;
                }
            }
        }

    }

    public List<ResourcesEnum.RuneType> ReturnRuneTypeCategory()
    {
        // Enum.GetValues returns every RuneType value, ordered by underlying value.
        return ((ResourcesEnum.RuneType[])Enum.GetValues(typeof(ResourcesEnum.RuneType))).Cast<ResourcesEnum.RuneType>().ToList();
    }

    /// <summary>
    /// Instantiate clones the asset, so each caller gets its own spell object. This matters because
    /// AddSpellToPlayerBuff writes remainingDuration onto the spell it receives. Returns null when
    /// no asset has that name.
    /// </summary>
    public Spells ReturnSerializedSpell(string spellName)
    {
        for (int i = 0; i < mySpellsSO.Count; i++)
        {
            if (mySpellsSO[i].myItem.spellName == spellName)
            {
                return Instantiate(mySpellsSO[i]).myItem;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the shared dictionary entry, so changes to it affect every holder of the reference.
    /// </summary>
    public Spells ReturnSpellReference(string spellName)
    {
        if (DictOfSpellsRef.ContainsKey(spellName))
        {
            return DictOfSpellsRef[spellName];
        }
        return null;
    }

    /// <summary>
    /// Maps each arcane spell type to the resistance of the same element; a null spell, or any
    /// other type, gives None.
    /// </summary>
    public ResourcesEnum.ResistanceType ReturnResistanceForSpell(Spells currentSpell)
    {
        if (currentSpell == null)
        {
            return ResourcesEnum.ResistanceType.None;
        }

        if (currentSpell.spellTypeEnum == ResourcesEnum.SpellType.LightArcane)
        {
            return ResourcesEnum.ResistanceType.Light;
        }
        else if (currentSpell.spellTypeEnum == ResourcesEnum.SpellType.PoisonArcane)
        {
            return ResourcesEnum.ResistanceType.Poison;

        }
        else if (currentSpell.spellTypeEnum == ResourcesEnum.SpellType.IceArcane)
        {
            return ResourcesEnum.ResistanceType.Ice;

        }
        else if (currentSpell.spellTypeEnum == ResourcesEnum.SpellType.FireArcane)
        {
            return ResourcesEnum.ResistanceType.Fire;

        }
        else if (currentSpell.spellTypeEnum == ResourcesEnum.SpellType.NatureArcane)
        {
            return ResourcesEnum.ResistanceType.Nature;

        }
        else if (currentSpell.spellTypeEnum == ResourcesEnum.SpellType.ConjurationArcane)
        {
            return ResourcesEnum.ResistanceType.Conjuration;
        }

        return ResourcesEnum.ResistanceType.None;
    }

    /// <summary>
    /// Returns the first learnt spell whose combination equals spellOrder element by element and in
    /// the same order: for example, input [1,3,2] matches [1,3,2] but not [1,2,3]. Spells without a
    /// combination are skipped.
    /// </summary>
    public Spells ReturnSpellCasted(PlayerManager.Player currentPlayer, int[] spellOrder)
    {
        foreach (var spell in currentPlayer.playerSpells)
        {
            if (spell.spellCombinaison != null && spell.spellCombinaison.Length == spellOrder.Length && spell.spellCombinaison.SequenceEqual(spellOrder))
            {
                return spell;
            }
        }

        return null;
    }

    public void AddSpellToFoundList(string spellName, PlayerManager.Player player)
    {
        // Only names already present in the player's learnt table are switched to learnt; an
        // unknown name adds no entry, but SpellIsFound is still raised.
        if (player.dictOfLearntSpells.ContainsKey(spellName))
        {
            player.dictOfLearntSpells[spellName] = true;
        }

        SpellIsFound?.Invoke();
    }

    public bool ReturnIfCategoryLearnt(ResourcesEnum.SpellType spellType)
    {
        foreach (var item in PlayerManager.Instance.ReturnCurrentSelectedCharacter().dictOfLearntSpells)
        {
            // Uses HasFlag, so spellType may combine several types. For example, if it combines
            // Fire and Ice, one learnt fire spell makes the result true. The selected character is
            // always the one checked.
            if (ReturnIfSpellIsLearnt(item.Key) && spellType.HasFlag(ReturnSpellReference(item.Key).spellTypeEnum))
            {
                return true;
            }
        }

        return false;
    }
    public bool ReturnIfSpellIsLearnt(string spellName, PlayerManager.Player player = null)
    {
        // Defaults to the currently selected character when no player is given.
        if (player == null)
        {
            player = PlayerManager.Instance.ReturnCurrentSelectedCharacter();
        }

        // A spell counts as learnt only when its key exists and is set to true.
        return player.dictOfLearntSpells.ContainsKey(spellName) && player.dictOfLearntSpells[spellName];
    }

    public bool ReturnIfPlayerKnowsASpell()
    {
        // True as soon as any entry in the selected character's learnt table is true.
        foreach (var item in PlayerManager.Instance.ReturnCurrentSelectedCharacter().dictOfLearntSpells)
        {
            if (item.Value)
            {
                return true;
            }
        }
        return false;
    }

    public Sprite ReturnSpellSprite(string spellName)
    {
        // Returns null for an unknown name and keeps whatever sprite BuildDict assigned.
        if (DictOfSpellsRef.ContainsKey(spellName))
        {
            return DictOfSpellsRef[spellName].spellSprite;

        }
        return null;
    }
    #endregion

    #region Buffs
    public bool ReturnIfSpellActifInPlayerBuff(PlayerManager.Player currentPlayer, Spells currentSpell, out UISpellUpdate uISpellUpdate)
    {
        // uISpellUpdate is null whenever the result is false; otherwise it is the UI of the first
        // buff with the same spell name.
        uISpellUpdate = null;

        if (currentSpellsBuff.ContainsKey(currentPlayer._Id))
        {
            foreach (var item in currentSpellsBuff[currentPlayer._Id])
            {
                if (item.mySpell.spellName == currentSpell.spellName)
                {
                    uISpellUpdate = item.uISpellUpdate;
                    return true;
                }
            }
        }

        return false;
    }

    public List<Spells> ReturnAllBuffForPlayer(PlayerManager.Player currentPlayer)
    {
        // Always returns a new list, empty for a null player or a player with no buffs, so callers
        // can modify it without touching currentSpellsBuff.
        if (currentPlayer == null)
        {
            return new List<Spells>();
        }

        List<Spells> listOfSpell = new List<Spells>();

        foreach (var player in currentSpellsBuff)
        {
            if (player.Key == currentPlayer._Id)
            {
                foreach (var item in player.Value)
                {
                    listOfSpell.Add(item.mySpell);
                }
            }
        }

        return listOfSpell;
    }

    public bool ReturnIfPlayerHasBuff(PlayerManager.Player currentPlayer, ResourcesEnum.SpellType spellType)
    {
        // Compares spell types for exact equality, unlike the HasFlag test in
        // ReturnIfCategoryLearnt.
        if (currentSpellsBuff.ContainsKey(currentPlayer._Id))
        {
            foreach (var item in currentSpellsBuff[currentPlayer._Id])
            {
                if (item.mySpell.spellTypeEnum == spellType)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public bool ReturnIfAnyPlayerInTeamHasBuff(ResourcesEnum.SpellType spellType)
    {
        // True when any team member, dead or alive, has a buff of exactly this type.
        List<PlayerManager.Player> listOfPlayer = PlayerManager.Instance.ReturnAllCharacterInTeam();
        for (int i = 0; i < listOfPlayer.Count; i++)
        {
            if (currentSpellsBuff.ContainsKey(listOfPlayer[i]._Id))
            {
                foreach (var item in currentSpellsBuff[listOfPlayer[i]._Id])
                {
                    if (item.mySpell.spellTypeEnum == spellType)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    public void AddUISpellUpdateOnReload(PlayerManager.Player currentPlayer, Spells mySpell, UISpellUpdate uISpellUpdate)
    {
        // Reattaches the UI to every buff of this player with the same spell name; BuffHasChanged
        // fires only when the player has an entry.
        if (currentSpellsBuff.ContainsKey(currentPlayer._Id))
        {
            foreach (var item in currentSpellsBuff[currentPlayer._Id])
            {
                if (mySpell.spellName == item.mySpell.spellName)
                {
                    item.uISpellUpdate = uISpellUpdate;
                }
            }
            BuffHasChanged?.Invoke();
        }

    }

    public bool AddSpellToPlayerBuff(PlayerManager.Player currentPlayer, Spells currentSpell, UISpellUpdate uISpellUpdate)
    {
        // Returns true when a new buff entry was added and false when an existing one with the
        // same spell name was refreshed.
        bool addNewBuff = true;
        if (!currentSpellsBuff.ContainsKey(currentPlayer._Id))
        {
            currentSpellsBuff.Add(currentPlayer._Id, new List<SpellBuff>());
            currentSpellsBuff[currentPlayer._Id].Add(new SpellBuff { mySpell = currentSpell, uISpellUpdate = uISpellUpdate });
            // Sets remainingDuration on currentSpell itself, because the entry holds that same
            // object; callers pass clones from ReturnSerializedSpell so asset data stays
            // unchanged.
            currentSpellsBuff[currentPlayer._Id][currentSpellsBuff[currentPlayer._Id].Count - 1].mySpell.remainingDuration = currentSpell.spellDuration;

        }
        else
        {
            foreach (var item in currentSpellsBuff[currentPlayer._Id])
            {
                // A refresh replaces the stored spell and restarts its timer at spellDuration but
                // keeps the entry's existing uISpellUpdate.
                if (item.mySpell.spellName == currentSpell.spellName)
                {
                    item.mySpell = currentSpell;
                    item.mySpell.remainingDuration = item.mySpell.spellDuration;
                    addNewBuff = false;
                }
            }

            if (addNewBuff)
            {
                currentSpellsBuff[currentPlayer._Id].Add(new SpellBuff { mySpell = currentSpell, uISpellUpdate = uISpellUpdate });
                currentSpellsBuff[currentPlayer._Id][currentSpellsBuff[currentPlayer._Id].Count - 1].mySpell.remainingDuration = currentSpell.spellDuration;
            }

        }

        // Raised after both adding and refreshing.
        if (BuffHasChanged != null)
        {
            BuffHasChanged();
        }

        return addNewBuff;

    }

    public void BuffPlayers(ResourcesItem item)
    {

        // Character panels are found by tag and matched to team members through the _Id of their
        // UICharacterInGame's player.
        GameObject[] playerCharacterList = GameObject.FindGameObjectsWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.CharacterPanelSlot));
        List<PlayerManager.Player> listOfPlayer = PlayerManager.Instance.ReturnAllCharacterInTeam();
        for (int i = 0; i < listOfPlayer.Count; i++)
        {

            foreach (var character in playerCharacterList)
            {
                if (character.GetComponentInChildren<UICharacterInGame>().MyPlayer._Id == listOfPlayer[i]._Id)
                {
                    for (int j = 0; j < item.spellsUsed.Length; j++)
                    {
                        // Each spell from the item is cloned, its power is set from
                        // spellsPowerIndex at the team member's position i, and it is handed to
                        // that panel's UISpellEffectOnCharacter.
                        Spells currentSpell = ReturnSerializedSpell(item.spellsUsed[j]);
                        PlayerFormulas.UpdateSpellPower(listOfPlayer[i], currentSpell, item.spellsPowerIndex[i]);
                        character.GetComponentInChildren<UISpellEffectOnCharacter>().AddSpellToBuff(currentSpell);

                        if (DebugPrintManager.Instance.enableSpellsDebug)
                        {
                            Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.Informative, "We just casted a spell from the fire camp (no potion bonus!): " + currentSpell.spellName);
                        }

                    }
                    return;
                }
            }


        }

        return;
    }

    public void BuffPlayers(Spells spell)
    {
        GameObject[] playerCharacterList = GameObject.FindGameObjectsWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.CharacterPanelSlot));
        List<PlayerManager.Player> listOfPlayer = PlayerManager.Instance.ReturnAllCharacterInTeam();
        for (int i = 0; i < listOfPlayer.Count; i++)
        {

            // Dead team members get no buff.
            if (listOfPlayer[i].IsPlayerDead)
            {
                continue;
            }

            foreach (var character in playerCharacterList)
            {
                if (character.GetComponentInChildren<UICharacterInGame>().MyPlayer._Id == listOfPlayer[i]._Id)
                {
                    // Each living team member with a matching panel receives its own clone, so
                    // timers are not shared between characters.
                    Spells currentSpell = ReturnSerializedSpell(spell.spellName);

                    character.GetComponentInChildren<UISpellEffectOnCharacter>().AddSpellToBuff(currentSpell);

                    if (DebugPrintManager.Instance.enableSpellsDebug)
                    {
                        Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.Informative, "We just casted a spell from the fire camp (no potion bonus!): " + currentSpell.spellName);
                    }

                }
            }


        }
    }

    public void RemovePlayerSpellBuff(PlayerManager.Player currentPlayer, Spells currentSpell)
    {
        // The placeholder is replaced when a buff with the same name is found.
        SpellBuff myBuffSpell = new SpellBuff();
        if (currentSpellsBuff.ContainsKey(currentPlayer._Id))
        {
            foreach (var item in currentSpellsBuff[currentPlayer._Id])
            {
                if (item.mySpell.spellName == currentSpell.spellName)
                {
                    myBuffSpell = item;
                    break;
                }

            }
            currentSpellsBuff[currentPlayer._Id].Remove(myBuffSpell);

            // Dropping the key once the list is empty means ContainsKey checks elsewhere report
            // that the player has no buffs.
            if (currentSpellsBuff[currentPlayer._Id].Count < 1)
            {
                currentSpellsBuff.Remove(currentPlayer._Id);
            }

            if (BuffHasChanged != null)
            {
                BuffHasChanged();
            }

        }
    }

    /// <summary>
    /// removeDuration is added as given, so shortening a buff needs a negative value: 10 remaining
    /// plus -1 gives 9. Every buff of this player with the same name is changed.
    /// </summary>
    public void UpdateRemainingSpellTime(PlayerManager.Player currentPlayer, Spells currentSpell, float removeDuration)
    {
        if (currentSpellsBuff.ContainsKey(currentPlayer._Id))
        {
            foreach (var item in currentSpellsBuff[currentPlayer._Id])
            {
                if (item.mySpell.spellName == currentSpell.spellName)
                {
                    item.mySpell.remainingDuration += removeDuration;
                }
            }
        }
    }

    public void RemoveAllBuffs(PlayerManager.Player currentPlayer)
    {
        // The list is cleared but its key is kept, and BuffHasChanged fires even when the player
        // had no entry.
        if (currentSpellsBuff.ContainsKey(currentPlayer._Id))
        {
            currentSpellsBuff[currentPlayer._Id].Clear();
        }

        if (BuffHasChanged != null)
        {
            BuffHasChanged();
        }
    }
    #endregion

    #region Secondary Effect 
    public void AddSecondaryEffectTime(PlayerManager.Player currentPlayer, Spells mySpell)
    {
        // An effect already stored under the name is kept; UpdateSecondaryEffect decides about
        // replacing it.
        if (!currentPlayer.dictOfSecondaryEffects.ContainsKey(mySpell.spellName))
        {
            currentPlayer.dictOfSecondaryEffects.Add(mySpell.spellName, mySpell);
        }
    }

    /// <summary>
    /// The stored effect is replaced when it has fewer ticks left than the new spell. Returns the
    /// effect that is then stored, or null if none was stored.
    /// </summary>
    public Spells UpdateSecondaryEffect(PlayerManager.Player currentPlayer, Spells mySpell)
    {
        // For example, a stored effect with 2 ticks left and a new one with 5 is replaced, and the
        // new effect is returned; with 5 stored and 2 new, the stored one stays and is returned.
        if (currentPlayer.dictOfSecondaryEffects.ContainsKey(mySpell.spellName))
        {
            //current is less powerful than spell 
            if (currentPlayer.dictOfSecondaryEffects[mySpell.spellName].dotTickNbRemaining < mySpell.dotTickNbRemaining)
            {
                currentPlayer.dictOfSecondaryEffects[mySpell.spellName] = mySpell;
            }
        }
        else
        {
            return null;
        }

        return currentPlayer.dictOfSecondaryEffects[mySpell.spellName];
    }

    public void ReplaceCurrentSpell(PlayerManager.Player currentPlayer, Spells oldSpell, Spells newSpell)
    {
        // The new spell is stored under its own name. Its name must not already be a key, other
        // than the old spell's, because Dictionary.Add throws on a duplicate key. Nothing happens
        // when the old spell is absent.
        if (currentPlayer.dictOfSecondaryEffects.ContainsKey(oldSpell.spellName))
        {
            currentPlayer.dictOfSecondaryEffects.Remove(oldSpell.spellName);
            currentPlayer.dictOfSecondaryEffects.Add(newSpell.spellName, newSpell);
        }
    }

    public Spells ReturnCurrentSpellSecondaryEffect(PlayerManager.Player currentPlayer, string spellName)
    {
        if (currentPlayer.dictOfSecondaryEffects.ContainsKey(spellName))
        {
            return currentPlayer.dictOfSecondaryEffects[spellName];
        }

        return null;
    }
    public Spells ReturnSpellFromType(PlayerManager.Player currentPlayer, ResourcesEnum.SpellType spellType)
    {
        // Returns the first stored effect of the type, in dictionary enumeration order.
        foreach (var item in currentPlayer.dictOfSecondaryEffects.Values)
        {
            if (item.spellTypeEnum == spellType)
            {
                return item;
            }
        }
        return null;
    }

    public void ReducePoisonSecondaryEffectAndRemove(PlayerManager.Player currentPlayer, int nbOfTickToRemove)
    {
        bool hasBeenFounded = false;
        string spellNameToRemove = string.Empty;

        // Only the first poison effect found is reduced, because the loop breaks right after it.
        // For example, 3 ticks minus 2 leaves 1, which stays; 3 minus 3 leaves 0, which is below 1
        // and marks the effect for removal.
        foreach (var item in currentPlayer.dictOfSecondaryEffects)
        {
            if (item.Value.spellTypeEnum == ResourcesEnum.SpellType.PoisonArcane)
            {
                item.Value.dotTickNbRemaining -= nbOfTickToRemove;
                if (item.Value.dotTickNbRemaining < 1)
                {
                    spellNameToRemove = item.Key;
                    hasBeenFounded = true;
                }

                break;
            }
        }

        // The removal happens after the loop because changing a Dictionary while a foreach
        // enumerates it throws.
        if (hasBeenFounded)
        {
            if (currentPlayer.dictOfSecondaryEffects.ContainsKey(spellNameToRemove))
            {
                currentPlayer.dictOfSecondaryEffects.Remove(spellNameToRemove);
            }

            // VenomIsRemoved fires only when no secondary effect of any kind remains, so a
            // remaining freeze suppresses it.
            if (currentPlayer.dictOfSecondaryEffects.Count < 1)
            {
                if (VenomIsRemoved != null)
                {
                    VenomIsRemoved(currentPlayer, false);
                }
            }
        }
    }

    /// <summary>
    /// Clears all effects and raises both removal events even when nothing was stored.
    /// </summary>
    public void RemoveAllSecondaryEffectsOnDeath(PlayerManager.Player currentPlayer)
    {
        if (currentPlayer.dictOfSecondaryEffects.Count > 0)
        {
            currentPlayer.dictOfSecondaryEffects.Clear();
        }

        if (VenomIsRemoved != null)
        {
            VenomIsRemoved(currentPlayer, true);
        }

        if (FreezeIsRemoved != null)
        {
            FreezeIsRemoved(currentPlayer, true);
        }

    }


    /// <summary>
    /// Behaves the same as the death case, including raising both events when nothing was stored.
    /// </summary>
    public void RemoveAllSecondaryEffectsOnConsumable(PlayerManager.Player currentPlayer)
    {
        if (currentPlayer.dictOfSecondaryEffects.Count > 0)
        {
            currentPlayer.dictOfSecondaryEffects.Clear();
        }

        if (VenomIsRemoved != null)
        {
            VenomIsRemoved(currentPlayer, true);
        }

        if (FreezeIsRemoved != null)
        {
            FreezeIsRemoved(currentPlayer, true);
        }
    }

    public void RemoveAllSecondaryEffectsOnNightmareReturn()
    {
        // Only team members that had effects are cleared and notified.
        List<PlayerManager.Player> listOfPlayers = PlayerManager.Instance.ReturnAllCharacterInTeam();
        for (int i = 0; i < listOfPlayers.Count; i++)
        {
            if (listOfPlayers[i].dictOfSecondaryEffects.Count > 0)
            {
                listOfPlayers[i].dictOfSecondaryEffects.Clear();

                if (VenomIsRemoved != null)
                {
                    VenomIsRemoved(listOfPlayers[i], true);
                }

                if (FreezeIsRemoved != null)
                {
                    FreezeIsRemoved(listOfPlayers[i], true);
                }
            }
        }
    }

    public void RemoveSecondaryEffectFromDict(PlayerManager.Player currentPlayer, Spells mySpell)
    {
        // Does nothing when the spell is not stored and raises no event.
        if (currentPlayer.dictOfSecondaryEffects.ContainsKey(mySpell.spellName))
        {
            currentPlayer.dictOfSecondaryEffects.Remove(mySpell.spellName);
        }
    }

    //Used when Loading 
    public Dictionary<string, Spells> ReturnRemainingTimeOnReload(PlayerManager.Player currentPlayer)
    {
        // Returns the player's live dictionary rather than a copy, or null when it is empty.
        if (currentPlayer.dictOfSecondaryEffects.Count > 0)
        {
            return currentPlayer.dictOfSecondaryEffects;
        }
        return null;
    }
    #endregion
}
