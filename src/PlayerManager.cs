using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ProtoBuf;
using UnityEngine;

/// <summary>
/// Singleton holding the party: every character of the game (the created character, the NPCs and
/// the random characters) in charactersInfo, the selected one, the team of up to four, their
/// skills, spells, traits and inventories, the runes found, and the player's current location.
/// charactersInfo and dictOfFoundSpellRunes are written to the save file by SaveGameManager.
/// </summary>
public class PlayerManager : MonoBehaviour
{
    #region Types

    /// <summary>
    /// Parts of the character's look. EnumPassthru stores the number, so never renumber a member.
    /// </summary>
    [ProtoContract(EnumPassthru = true)]
    public enum PlayerBodyType
    {
        None = 0,
        Male = 1,
        Female = 2,
        Head = 3,
        Hair = 4,
        Beard = 5,
        Eyes = 6,
        EyeBrows = 7,
        Ears = 8,
        Scar = 9,
        Skin = 10,
        BodyPaint = 11,
        Helmet = 12,
        HeadCoverHair = 13,
        HeadCoverHelmet = 14,
        HeadCoverNoFacialHair = 15,
        HeadCoverNoHair = 16,
        Chest = 17,
        Trousers = 18,
        BootsLeft = 19,
        BootsRight = 20,
        BracersLeft = 21,
        BracersRight = 22,
        GlovesLeft = 23,
        GlovesRight = 24,
        ShouldersLeft = 25,
        ShouldersRight = 26,
    }

    /// <summary>
    /// One body part of the look: the mesh name shown and its colour.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class Customization
    {
        [ProtoMember(1)]
        public string itemName;
        [ProtoMember(2)]
        public SerializableVector3 color;
    }

    /// <summary>
    /// The numbers of a character. Only the ProtoMembers are saved; the sprite is found again from
    /// spriteName after a load. Tags are the save keys: never renumber or reuse one.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class PlayerAttributes
    {
        [ProtoMember(1)] public string name;
        [ProtoMember(2)] public string nameShort;
        [ProtoMember(3)] public Classes.Class playerClass;
        [ProtoMember(4)] public int currentLevel = 1;
        [ProtoMember(5)] public int currentXp;
        [ProtoMember(6)] public int nextXPLevel;
        [ProtoMember(7)] public int currentHealth;
        [ProtoMember(8)] public int maxHealth;
        [ProtoMember(9)] public int currentMana;
        [ProtoMember(10)] public int maxMana;
        [ProtoMember(11)] public int strength;
        [ProtoMember(12)] public int dexterity;
        [ProtoMember(13)] public int wisdom;
        [ProtoMember(14)] public int constitution;
        [ProtoMember(15)] public int luck;
        [ProtoMember(16)] public bool isInTeam;
        [ProtoMember(17)] public bool isCharacterPlayer;
        [ProtoMember(18)] public bool isCharacterMale;
        [ProtoMember(19)] public bool isNPCFound;
        [ProtoMember(20)] public bool isPlayerDead;
        [ProtoMember(21)] public bool isPoisonned;
        [ProtoMember(22)] public bool isFrozen;
        [ProtoMember(23)] public bool isPlayerBonesGenerated;
        [ProtoMember(24)] public bool isPlayerBodyDropped;
        [ProtoMember(25)] public int characterInGameSlot;
        [ProtoMember(26)] public string spriteName;
        [ProtoMember(27)] public int maxWeight;
        [ProtoMember(28)] public float currentWeight;
        [ProtoMember(29)] public int maxBackPackSlot = 12;
        [ProtoMember(30)] public int maxPocketSlots = 4;
        [ProtoMember(31)] public int maxQuestSlots = 8;
        [ProtoMember(32)] public int availableSkillPoints;
        [ProtoMember(33)] public AreaLocation.AreaLocationName locationOutsideTeam;
        [ProtoMember(34)] public PlayerLocation.PlayerLocationEnum campTypelocation;
        [ProtoMember(35)] public int lastPlayerLevelEnteringNightmare;

        /// <summary>
        /// Portrait; not saved.
        /// </summary>
        [NonSerialized]
        public Sprite SpriteImage;

        /// <summary>
        /// Value of an ability by its name ("Strength", ...); 0 for a name that is not an ability.
        /// </summary>
        public int ReturnStatValue(string statName)
        {
            if (!Enum.TryParse(statName, out ResourcesEnum.AbilityType abilityType))
            {
                return 0;
            }
            switch (abilityType)
            {
                case ResourcesEnum.AbilityType.Strength: return strength;
                case ResourcesEnum.AbilityType.Dexterity: return dexterity;
                case ResourcesEnum.AbilityType.Wisdom: return wisdom;
                case ResourcesEnum.AbilityType.Constitution: return constitution;
                case ResourcesEnum.AbilityType.Luck: return luck;
                default: return 0;
            }
        }
    }

    /// <summary>
    /// A character. playerSkills and playerSpells are the character's own copies of every skill and
    /// spell of the catalogues; dictOfLearntSpells tells which spells are learnt.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class Player
    {
        [ProtoMember(1)] public string _Id;
        [ProtoMember(2)] public PlayerAttributes attributes = new PlayerAttributes();
        [ProtoMember(3)] public List<InventoryManager.Item> inventory = new List<InventoryManager.Item>();
        [ProtoMember(4)] public List<Skills> playerSkills = new List<Skills>();
        [ProtoMember(5)] public List<Spells> playerSpells = new List<Spells>();
        [ProtoMember(6)] public List<Traits> playerTraits = new List<Traits>();
        [ProtoMember(7)] public Dictionary<string, bool> dictOfLearntSpells = new Dictionary<string, bool>();
        [ProtoMember(8)] public Dictionary<string, Spells> dictOfSecondaryEffects = new Dictionary<string, Spells>();
        [ProtoMember(9)] public Dictionary<PlayerBodyType, Customization> characterCustomization = new Dictionary<PlayerBodyType, Customization>();
        /// <summary>
        /// Memorized spell name per memorization slot; an empty name is an empty slot.
        /// </summary>
        [ProtoMember(10)] public Dictionary<int, string> dictOfMemorizedSpells = new Dictionary<int, string>();

        public bool IsPlayerDead
        {
            get { return attributes.isPlayerDead; }
            set { attributes.isPlayerDead = value; }
        }

        public bool HasTraitOneEye()
        {
            return playerTraits.Any(x => x != null && x.characterTrait == Traits.TraitsClass.OneEyed);
        }

        /// <summary>
        /// Finds the corpse of the character with this id among the items carried.
        /// </summary>
        public bool HasBodyInInventory(string deadCharacterId, out InventoryManager.Item bodyInInventory)
        {
            bodyInInventory = inventory.Find(x => x.resourcesItem != null && x.resourcesItem.isCharacterDead && x.resourcesItem.deadCharacterGUID == deadCharacterId);
            return bodyInInventory != null;
        }

        /// <summary>
        /// Gives one positive trait the character does not have yet.
        /// </summary>
        public void AddRandomPositiveTrait(out Traits addedTrait)
        {
            addedTrait = TraitsManager.instance.ReturnRandomPositiveTrait(this);
            playerTraits.Add(addedTrait);
        }

        /// <summary>
        /// Removes one affliction at random. isTempTrait is true when the character has no
        /// affliction left afterwards, so the cure was the last one needed.
        /// </summary>
        public void RemoveRandomNegativeTrait(out bool isTempTrait, out Traits removedTrait)
        {
            List<Traits> afflictions = playerTraits.Where(x => x != null && x.isAffliction).ToList();
            removedTrait = afflictions.Count > 0 ? afflictions[UnityEngine.Random.Range(0, afflictions.Count)] : null;
            playerTraits.Remove(removedTrait);
            isTempTrait = !playerTraits.Any(x => x != null && x.isAffliction);
        }

        /// <summary>
        /// Enchanters, and any character who put points in rune embedding, can enchant items.
        /// </summary>
        public bool CanCharacterEnchantItems()
        {
            Skills embedding = playerSkills.Find(x => x.effectBonusTypeEnum == ResourcesEnum.EffectBonusType.RuneEmbedding);
            return attributes.playerClass == Classes.Class.Enchanter || (embedding != null && embedding.currentLevel > 0);
        }
    }

    public delegate void OnCharacterGroupChange(bool isRemoved, Player player);
    public delegate void OnCharacterUpdate();
    public delegate void OnLocationChange(ResourcesEnum.CraftingToolRequirement craftingLocation, bool isAreaLevelChange);

    #endregion

    #region Fields

    public static PlayerManager Instance;

    /// <summary>A character joined (false) or left (true) the team.</summary>
    public static event OnCharacterGroupChange CharacterGroupChange;
    /// <summary>Skill points or skill levels changed.</summary>
    public static event OnCharacterUpdate CharacterUpdateSkill;
    /// <summary>Skill levels were validated, so the spells tied to them refresh.</summary>
    public static event OnCharacterUpdate CharacterUpdateSkillRefreshSpell;
    /// <summary>Abilities or the values derived from them changed.</summary>
    public static event OnCharacterUpdate CharacterUpdateStat;
    /// <summary>A rune was consumed and is now known.</summary>
    public static event OnCharacterUpdate RuneIsConsummed;
    /// <summary>The player entered or left a crafting station, a camp, a village or an area.</summary>
    public static event OnLocationChange LocationHasChanged;

    public static int CurrentSelectedPlayer { get; set; }
    public static bool AreCharactersCreated { get; set; }
    public static AreaLocation.AreaLocationName AreaLocationName { get; set; }
    public static AreaLocation.AreaLocationName AreaSubLocationName { get; set; }
    public static AreaLocation.AreaType AreaTypeName { get; set; }
    public static PlayerLocation.PlayerLocationEnum PlayerCurrentLocation { get; set; }
    public static ResourcesEnum.CraftingToolRequirement CraftingToolRequiredForPlayer { get; set; }
    /// <summary>
    /// Camps and villages the player stands in, the last one entered at the end.
    /// </summary>
    public static List<GameObject> CurrentGOLocationRef { get; set; } = new List<GameObject>();

    public List<Player> charactersInfo = new List<Player>();
    /// <summary>
    /// Every rune name (PowerRune0, ...) with true once found; shared by the whole team.
    /// </summary>
    public Dictionary<string, bool> dictOfFoundSpellRunes = new Dictionary<string, bool>();
    /// <summary>
    /// The look picked on the creation screen, used by CreateCharacter.
    /// </summary>
    public Dictionary<PlayerBodyType, Customization> CharacterCustoTmp { get; set; } = new Dictionary<PlayerBodyType, Customization>();
    public bool IsCharacterMale { get; set; }

    [Tooltip("If TRUE, a team of random characters is generated when no character exists (to play a level without the main menu).")]
    [SerializeField] public bool shouldGenerateCharacters;
    [Tooltip("The team slots; found in the scene when not set.")]
    [SerializeField] public UICharacterInGamePosition uICharacterInGamePosition;
    [Tooltip("Names given to random male characters.")]
    [SerializeField] public string[] npcMaleNames = { "Aldric", "Bran", "Cedric", "Doran", "Edwin", "Garrett", "Hugo", "Osric" };
    [Tooltip("Names given to random female characters.")]
    [SerializeField] public string[] npcFemaleNames = { "Alys", "Brenna", "Cara", "Elspeth", "Isolde", "Maren", "Rowena", "Wynne" };
    [Tooltip("Crafting slots available without a crafting building.")]
    [SerializeField] private int minCraftingSlots = 3;
    [Tooltip("Crafting slots shown in the crafting menu.")]
    [SerializeField] private int maxCraftingSlots = 6;
    [Tooltip("Minimum trait points a random character spends on afflictions.")]
    [SerializeField] private int randomTraitMinPoints = 2;
    [Tooltip("Maximum afflictions a random character gets.")]
    [SerializeField] private int randomTraitMaxAfflictions = 2;

    private const int maxCharactersInTeam = 4;

    #endregion

    #region Unity

    private void Awake()
    {
        // The first instance becomes the singleton; a later one destroys its whole GameObject.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }
        ResetRunes();
    }

    private System.Collections.IEnumerator Start()
    {
        if (uICharacterInGamePosition == null)
        {
            uICharacterInGamePosition = FindObjectOfType<UICharacterInGamePosition>(true);
        }
        if (!shouldGenerateCharacters || charactersInfo.Count > 0)
        {
            yield break;
        }
        // The NPC catalogue must be built before characters are made from it.
        while (NpcManager.instance == null || !NpcManager.instance.IsSerializationReady)
        {
            yield return null;
        }
        charactersInfo.AddRange(CreateAllNPCPlayers());
        GenerateRandomCharacterDebug(true);
    }

    #endregion

    #region Selection

    public Player ReturnCurrentSelectedCharacter()
    {
        return CurrentSelectedPlayer >= 0 && CurrentSelectedPlayer < charactersInfo.Count ? charactersInfo[CurrentSelectedPlayer] : null;
    }

    public void SetCurrentSelectedCharacter(Player player)
    {
        int index = ReturnCharacterPositionInList(player) ?? -1;
        if (index >= 0)
        {
            CurrentSelectedPlayer = index;
        }
    }

    /// <summary>
    /// After a load: selects the first team member, finds the portraits again and lets the
    /// waiting scripts go on.
    /// </summary>
    public void SetDefaultSelectedCharacterOnReload()
    {
        Player first = ReturnListOfCharactersInTeamBySlotOrder().FirstOrDefault() ?? ReturnCharacterPlayer();
        CurrentSelectedPlayer = first != null ? charactersInfo.IndexOf(first) : 0;
        foreach (Player player in charactersInfo)
        {
            RestoreSprite(player);
        }
        AreCharactersCreated = true;
    }

    /// <summary>
    /// The character created by the player, or null.
    /// </summary>
    public Player ReturnCharacterPlayer()
    {
        return charactersInfo.Find(x => x.attributes.isCharacterPlayer);
    }

    public int? ReturnCharacterPositionInList(Player player)
    {
        int index = player == null ? -1 : charactersInfo.FindIndex(x => x._Id == player._Id);
        return index >= 0 ? index : null;
    }

    public Player ReturnPlayerFromGUID(string guid)
    {
        return charactersInfo.Find(x => x._Id == guid);
    }

    /// <summary>
    /// The NPC with this name, or null.
    /// </summary>
    public Player ReturnNPCPlayer(string npcName)
    {
        return charactersInfo.Find(x => !x.attributes.isCharacterPlayer && x.attributes.name == npcName);
    }

    /// <summary>
    /// npc is the character with this id whether dead or not; the result tells if it is dead.
    /// </summary>
    public bool ReturnIfNPCIsDeadFromGUID(string guid, out Player npc)
    {
        npc = ReturnPlayerFromGUID(guid);
        return npc != null && npc.IsPlayerDead;
    }

    public bool ReturnIfNPCIsFound(string npcName)
    {
        return charactersInfo.Any(x => x.attributes.name == npcName && (x.attributes.isNPCFound || x.attributes.isInTeam));
    }

    /// <summary>
    /// Records where a character's corpse is: true when it lies on the ground, false once picked
    /// up or gone.
    /// </summary>
    public void SetPlayerDeathLocation(string guid, bool isBodyDropped)
    {
        Player player = ReturnPlayerFromGUID(guid);
        if (player != null)
        {
            player.attributes.isPlayerBodyDropped = isBodyDropped;
        }
    }

    #endregion

    #region Team

    public List<Player> ReturnAllCharacterInTeam()
    {
        return charactersInfo.Where(x => x.attributes.isInTeam).ToList();
    }

    public List<Player> ReturnAllCharacterInTeamAlive()
    {
        return charactersInfo.Where(x => x.attributes.isInTeam && !x.IsPlayerDead).ToList();
    }

    public List<Player> ReturnListOfCharactersInTeamBySlotOrder()
    {
        return ReturnAllCharacterInTeam().OrderBy(x => x.attributes.characterInGameSlot).ToList();
    }

    /// <summary>
    /// NPCs met by the player who wait outside the team.
    /// </summary>
    public List<Player> ReturnAllNPCsPlayerNotInTeam()
    {
        return charactersInfo.Where(x => !x.attributes.isCharacterPlayer && !x.attributes.isInTeam && x.attributes.isNPCFound).ToList();
    }

    public List<Player> ReturnCharactersInTeamFromClass(Classes.Class playerClass)
    {
        return ReturnAllCharacterInTeam().Where(x => x.attributes.playerClass == playerClass).ToList();
    }

    public bool ReturnIfCharacterInTeam(string characterName)
    {
        return ReturnAllCharacterInTeam().Any(x => x.attributes.name == characterName);
    }

    public Player ReturnCharacterInGameFromSlotPosition(int slot)
    {
        return ReturnAllCharacterInTeam().Find(x => x.attributes.characterInGameSlot == slot);
    }

    /// <summary>
    /// The team members in the row facing the direction. Slots 0 and 1 are the front row, 2 and 3
    /// the back row; 0 and 2 are on the left, 1 and 3 on the right.
    /// </summary>
    public List<Player> ReturnFirstRowCharacters(PlayerMovement.PlayerDirection direction)
    {
        int[] slots;
        switch (direction)
        {
            case PlayerMovement.PlayerDirection.Down: slots = new[] { 2, 3 }; break;
            case PlayerMovement.PlayerDirection.Left: slots = new[] { 0, 2 }; break;
            case PlayerMovement.PlayerDirection.Right: slots = new[] { 1, 3 }; break;
            default: slots = new[] { 0, 1 }; break;
        }
        return ReturnAllCharacterInTeam().Where(x => slots.Contains(x.attributes.characterInGameSlot)).ToList();
    }

    /// <summary>
    /// For a back-row slot, the character standing in front of it (slot - 2).
    /// </summary>
    public bool ReturnFirstRowCharacterFromSecondRowPosition(int slot, out Player player)
    {
        player = slot > 1 ? ReturnCharacterInGameFromSlotPosition(slot - 2) : null;
        return player != null;
    }

    public void SetCharacterNewPositionInGame(Player player, int position)
    {
        if (player != null)
        {
            player.attributes.characterInGameSlot = position;
        }
    }

    /// <summary>
    /// Puts the character in the team (in the character list too when it was not there yet) on the
    /// first free slot and tells the listeners.
    /// </summary>
    public void AddCharacterToGroup(Player player)
    {
        if (ReturnCharacterPositionInList(player) == null)
        {
            player.attributes.isNPCFound = true;
            charactersInfo.Add(player);
        }
        player.attributes.characterInGameSlot = ReturnFirstFreeSlot();
        player.attributes.isInTeam = true;
        player.attributes.locationOutsideTeam = AreaLocation.AreaLocationName.None;
        player.attributes.campTypelocation = PlayerLocation.PlayerLocationEnum.None;
        CharacterGroupChange?.Invoke(false, player);
    }

    /// <summary>
    /// Leaves the character at a camp or village: it stays in the character list with the area and
    /// the kind of place where it waits. The place itself (locationId) is kept by NPCLocationManager.
    /// </summary>
    public void RemoveCharacterFromGroup(Player player, string locationId, AreaLocation.AreaLocationName areaLocationName, PlayerLocation.PlayerLocationEnum location)
    {
        player.attributes.isInTeam = false;
        player.attributes.locationOutsideTeam = areaLocationName;
        player.attributes.campTypelocation = location;
        CharacterGroupChange?.Invoke(true, player);
    }

    /// <summary>
    /// Marks the NPC with this name as met, making it from the NPC catalogue when the character list
    /// does not hold it yet.
    /// </summary>
    public void AddNPCToPlayerCharactersList(string npcName)
    {
        Player npc = charactersInfo.Find(x => x.attributes.name == npcName);
        if (npc == null && NpcManager.instance != null && NpcManager.instance.DictOfNPCsRef.TryGetValue(npcName, out Npc npcInfo))
        {
            npc = CreateNPCPlayer(npcInfo);
            charactersInfo.Add(npc);
        }
        if (npc != null)
        {
            npc.attributes.isNPCFound = true;
        }
    }

    public List<int> ReturnAllCharactersLevelInTeam()
    {
        return ReturnTeamForSave().Select(x => x.attributes.currentLevel).ToList();
    }

    /// <summary>
    /// The portrait names of the team, the created character first; pictureName is its own.
    /// </summary>
    public List<string> ReturnAllCharactersSpriteNameInTeam(out string pictureName)
    {
        Player characterPlayer = ReturnCharacterPlayer();
        pictureName = characterPlayer != null ? characterPlayer.attributes.spriteName : string.Empty;
        return ReturnTeamForSave().Select(x => x.attributes.spriteName).ToList();
    }

    public float ReturnAllCharactersWeightInTeam()
    {
        return ReturnAllCharacterInTeam().Sum(x => PlayerFormulas.ReturnCurrentWeight(x));
    }

    private List<Player> ReturnTeamForSave()
    {
        return ReturnAllCharacterInTeam().OrderByDescending(x => x.attributes.isCharacterPlayer).ThenBy(x => x.attributes.characterInGameSlot).ToList();
    }

    private int ReturnFirstFreeSlot()
    {
        List<int> usedSlots = ReturnAllCharacterInTeam().Select(x => x.attributes.characterInGameSlot).ToList();
        for (int i = 0; i < maxCharactersInTeam; i++)
        {
            if (!usedSlots.Contains(i))
            {
                return i;
            }
        }
        return 0;
    }

    #endregion

    #region Creation

    /// <summary>
    /// Makes the character chosen on the creation screen (name, class, abilities, traits, look)
    /// and puts it in the team and the selection.
    /// </summary>
    public void CreateCharacter(bool isCharacterPlayer)
    {
        UICharacterPointsManager.Instance.ReturnStatsForNewlyCreatedCharacter(out int str, out int dex, out int cons, out int luc, out int wis, out string charName, out int skills, out string playerClass);
        Classes classInfo = ClassesManager.Instance.ReturnCharacterClass(playerClass);
        Player player = NewCharacter(new Player { characterCustomization = new Dictionary<PlayerBodyType, Customization>(CharacterCustoTmp) }, charName, classInfo.characterClass);
        player.attributes.isCharacterMale = IsCharacterMale;
        player.attributes.isCharacterPlayer = isCharacterPlayer;
        // No portrait yet: SaveSpriteForSaveGame names it once the capture is taken.
        player.attributes.spriteName = string.Empty;
        player.attributes.availableSkillPoints = skills;
        SetAbilities(player.attributes, str, dex, cons, wis, luc);
        if (UICharacterTraitManager.Instance != null)
        {
            player.playerTraits.AddRange(UICharacterTraitManager.Instance.CharacterTraits.Where(x => x != null));
        }
        AddItemsToInventory(player, ClassesManager.Instance.ReturnStartingGearForClass(playerClass));
        AddStartingRunes(classInfo);
        SetVitals(player);

        player.attributes.characterInGameSlot = ReturnFirstFreeSlot();
        player.attributes.isInTeam = true;
        charactersInfo.Add(player);
        CurrentSelectedPlayer = charactersInfo.Count - 1;
        AreCharactersCreated = true;
    }

    /// <summary>
    /// Makes a character of a random available class with random abilities and traits. It borrows
    /// the look and portrait of a random NPC of the catalogue. An empty name draws one from the name
    /// lists.
    /// </summary>
    public Player CreateRandomCharacter(string characterName = "", bool shouldAddToCharactersList = false, bool isInTeam = false, AreaLocation.AreaLocationName locationOutsideTeam = AreaLocation.AreaLocationName.None, bool isCharacterPlayer = false)
    {
        List<Npc> npcs = NpcManager.instance != null ? NpcManager.instance.DictOfNPCsRef.Values.ToList() : new List<Npc>();
        Npc look = npcs.Count > 0 ? npcs[UnityEngine.Random.Range(0, npcs.Count)] : null;
        bool isMale = look != null ? look.isCharacterMale : UnityEngine.Random.value > 0.5f;
        if (string.IsNullOrEmpty(characterName))
        {
            UpdateRemainingStringNames((isMale ? npcMaleNames : npcFemaleNames).ToList(), out characterName);
        }

        List<Classes.Class> classes = ClassesManager.Instance.ReturnAllAvailableCharacterClasses();
        Classes.Class playerClass = classes[UnityEngine.Random.Range(0, classes.Count)];
        Player basePlayer = look != null ? PlayerNPCSpriteCreation.NewNPCPlayer(look) : new Player { characterCustomization = new Dictionary<PlayerBodyType, Customization>(CharacterCustoTmp) };
        Player player = NewCharacter(basePlayer, characterName, playerClass);
        player.attributes.isCharacterMale = isMale;
        player.attributes.isCharacterPlayer = isCharacterPlayer;
        player.attributes.locationOutsideTeam = locationOutsideTeam;
        player.attributes.SpriteImage = look != null ? look.npcPicture : null;
        player.attributes.spriteName = look != null ? look.npcName : string.Empty;
        SetRandomAbilities(player.attributes);
        if (TraitsManager.instance != null)
        {
            player.playerTraits.AddRange(TraitsManager.instance.RandomizeAndReturnTraits(randomTraitMinPoints, randomTraitMaxAfflictions));
        }
        AddItemsToInventory(player, ClassesManager.Instance.ReturnStartingGearForClass(Classes.ReturnPlayerClassString(playerClass)));
        SetVitals(player);

        if (isInTeam)
        {
            player.attributes.characterInGameSlot = ReturnFirstFreeSlot();
            player.attributes.isInTeam = true;
        }
        if (shouldAddToCharactersList)
        {
            charactersInfo.Add(player);
        }
        return player;
    }

    /// <summary>
    /// Fills the team up to four random characters, the first one being the created character when
    /// there is none. From the start of a level it is silent; otherwise each joins the team through
    /// AddCharacterToGroup so the team slots follow.
    /// </summary>
    public void GenerateRandomCharacterDebug(bool isFromStart)
    {
        for (int i = ReturnAllCharacterInTeam().Count; i < maxCharactersInTeam; i++)
        {
            bool isCharacterPlayer = ReturnCharacterPlayer() == null;
            Player player = CreateRandomCharacter(string.Empty, isFromStart, isFromStart, AreaLocation.AreaLocationName.None, isCharacterPlayer);
            if (!isFromStart)
            {
                AddCharacterToGroup(player);
            }
        }
        SetCurrentSelectedCharacter(ReturnListOfCharactersInTeamBySlotOrder().FirstOrDefault());
        AreCharactersCreated = true;
    }

    /// <summary>
    /// Takes out of names the ones that characters already bear and draws one of the rest
    /// (empty when none is left).
    /// </summary>
    public void UpdateRemainingStringNames(List<string> names, out string selectedName)
    {
        names.RemoveAll(x => charactersInfo.Any(p => p.attributes.name == x));
        selectedName = names.Count > 0 ? names[UnityEngine.Random.Range(0, names.Count)] : string.Empty;
    }

    /// <summary>
    /// Keeps the portrait taken at the end of the creation for the created character; SaveGame
    /// writes it next to the save files under this name.
    /// </summary>
    public void SaveSpriteForSaveGame(string imageName, Sprite sprite)
    {
        Player player = ReturnCharacterPlayer();
        if (player != null)
        {
            player.attributes.spriteName = imageName;
            player.attributes.SpriteImage = sprite;
        }
    }

    /// <summary>
    /// Gives the base of a character: id, name, class, inventory sizes, a copy of every skill (the
    /// class starting skills at their starting level) and of every spell (the class starting spells
    /// learnt).
    /// </summary>
    private Player NewCharacter(Player player, string characterName, Classes.Class playerClass)
    {
        Classes classInfo = ClassesManager.Instance.ReturnCharacterClass(playerClass);
        player._Id = Guid.NewGuid().ToString();
        player.attributes.name = characterName;
        player.attributes.playerClass = playerClass;

        if (SkillsManager.instance != null)
        {
            foreach (string skillName in SkillsManager.instance.DictOfSkillsRef.Keys)
            {
                Skills skill = SkillsManager.instance.ReturnSerializedSkill(skillName);
                int index = Array.IndexOf(classInfo.startingSkills ?? new string[0], skillName);
                skill.currentLevel = index >= 0 && index < classInfo.skillsPointsAtStart.Length ? classInfo.skillsPointsAtStart[index] : 0;
                player.playerSkills.Add(skill);
            }
        }
        if (SpellsManager.Instance != null)
        {
            foreach (string spellName in SpellsManager.Instance.DictOfSpellsRef.Keys)
            {
                player.playerSpells.Add(SpellsManager.Instance.ReturnSerializedSpell(spellName));
                player.dictOfLearntSpells[spellName] = classInfo.unlockAllSpells || (classInfo.startingSpells != null && classInfo.startingSpells.Contains(spellName));
            }
        }
        return player;
    }

    /// <summary>
    /// Makes the character of an NPC of the catalogue, with its id, look, portrait, level,
    /// abilities, traits, skills, spells and items. It is not in the team and not met yet.
    /// </summary>
    private Player CreateNPCPlayer(Npc npc)
    {
        Player player = NewCharacter(PlayerNPCSpriteCreation.NewNPCPlayer(npc), npc.npcName, npc.npcClassEnum);
        if (!string.IsNullOrEmpty(npc._guid))
        {
            player._Id = npc._guid;
        }
        player.attributes.nameShort = npc.npcShortName;
        player.attributes.isCharacterPlayer = npc.isCharacterPlayer;
        player.attributes.currentLevel = Mathf.Max(1, npc.level);
        player.attributes.SpriteImage = npc.npcPicture;
        player.attributes.spriteName = npc.npcName;

        for (int i = 0; npc.abilities != null && npc.abilitiesPoints != null && i < Mathf.Min(npc.abilities.Length, npc.abilitiesPoints.Length); i++)
        {
            if (Enum.TryParse(npc.abilities[i], out ResourcesEnum.AbilityType abilityType))
            {
                AddStatValue(player.attributes, abilityType, npc.abilitiesPoints[i]);
            }
        }
        foreach (string traitName in npc.traits ?? new string[0])
        {
            Traits trait = TraitsManager.instance != null ? TraitsManager.instance.ReturnTraitFromName(traitName) : null;
            if (trait != null)
            {
                player.playerTraits.Add(trait);
            }
        }
        foreach (Skills skill in player.playerSkills.Where(x => npc.skills != null && npc.skills.Contains(x.skillName)))
        {
            skill.currentLevel = Mathf.Max(1, skill.currentLevel);
        }
        foreach (string spellName in (npc.spells ?? new string[0]).Where(x => player.dictOfLearntSpells.ContainsKey(x)))
        {
            player.dictOfLearntSpells[spellName] = true;
        }
        List<ResourcesItem> items = new List<ResourcesItem>();
        for (int i = 0; npc.inventoryItems != null && npc.inventoryAmount != null && i < Mathf.Min(npc.inventoryItems.Length, npc.inventoryAmount.Length); i++)
        {
            ResourcesItem item = ResourceManager.Instance.ReturnResourcesItemNewSerialized(npc.inventoryItems[i]) as ResourcesItem;
            if (item != null)
            {
                item.currentStackable = npc.inventoryAmount[i];
                items.Add(item);
            }
        }
        AddItemsToInventory(player, items);
        SetVitals(player);
        return player;
    }

    private List<Player> CreateAllNPCPlayers()
    {
        if (NpcManager.instance == null)
        {
            return new List<Player>();
        }
        return NpcManager.instance.DictOfNPCsRef.Values.Select(CreateNPCPlayer).ToList();
    }

    /// <summary>
    /// Gives the class minimum of each ability, then spreads the class starting points at random.
    /// </summary>
    private void SetRandomAbilities(PlayerAttributes attributes)
    {
        string className = Classes.ReturnPlayerClassString(attributes.playerClass);
        ClassesManager.Instance.ReturnMinStatsRequirementForClass(className, out int str, out int dex, out int cons, out int wis, out int luc);
        SetAbilities(attributes, str, dex, cons, wis, luc);
        int points = ClassesManager.Instance.ReturnCharacterClass(className).maxAbilityPointsStart;
        for (int i = 0; i < points; i++)
        {
            AddStatValue(attributes, (ResourcesEnum.AbilityType)UnityEngine.Random.Range((int)ResourcesEnum.AbilityType.Strength, (int)ResourcesEnum.AbilityType.Luck + 1), 1);
        }
    }

    private static void SetAbilities(PlayerAttributes attributes, int str, int dex, int cons, int wis, int luc)
    {
        attributes.strength = str;
        attributes.dexterity = dex;
        attributes.constitution = cons;
        attributes.wisdom = wis;
        attributes.luck = luc;
    }

    private static void AddStatValue(PlayerAttributes attributes, ResourcesEnum.AbilityType abilityType, int value)
    {
        switch (abilityType)
        {
            case ResourcesEnum.AbilityType.Strength: attributes.strength += value; break;
            case ResourcesEnum.AbilityType.Dexterity: attributes.dexterity += value; break;
            case ResourcesEnum.AbilityType.Wisdom: attributes.wisdom += value; break;
            case ResourcesEnum.AbilityType.Constitution: attributes.constitution += value; break;
            case ResourcesEnum.AbilityType.Luck: attributes.luck += value; break;
        }
    }

    /// <summary>
    /// Experience needed, health, mana and carried weight from the level, class and abilities;
    /// health and mana start full.
    /// </summary>
    private static void SetVitals(Player player)
    {
        player.attributes.nextXPLevel = PlayerFormulas.ReturnNextXPLevel(player);
        player.attributes.currentHealth = PlayerFormulas.ReturnMaxHealth(player);
        player.attributes.currentMana = PlayerFormulas.ReturnMaxMana(player);
        PlayerFormulas.ReturnAndSetCurrentMaxWeight(player);
        PlayerFormulas.ReturnCurrentWeight(player);
    }

    /// <summary>
    /// Puts each item on the first free slot of the character; items that do not fit are left out.
    /// </summary>
    private static void AddItemsToInventory(Player player, List<ResourcesItem> items)
    {
        foreach (ResourcesItem item in items ?? new List<ResourcesItem>())
        {
            int? slot = InventoryManager.Instance.ReturnFirstSlotEmpty(player, item, out InventoryManager.InventorySection section);
            if (slot.HasValue)
            {
                player.inventory.Add(new InventoryManager.Item { resourcesItem = item, slotIndex = slot.Value, inventorySection = section });
            }
        }
    }

    private void RestoreSprite(Player player)
    {
        if (player.attributes.SpriteImage != null || string.IsNullOrEmpty(player.attributes.spriteName))
        {
            return;
        }
        string path = PathsList.ReturnSaveGameFolder() + player.attributes.spriteName + PathsList.spriteExtensionName;
        if (player.attributes.isCharacterPlayer && File.Exists(path))
        {
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(File.ReadAllBytes(path));
            player.attributes.SpriteImage = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0), 1);
        }
        else if (NpcManager.instance != null && NpcManager.instance.DictOfNPCsRef.TryGetValue(player.attributes.spriteName, out Npc npc))
        {
            player.attributes.SpriteImage = npc.npcPicture;
        }
    }

    #endregion

    #region Reset

    /// <summary>
    /// Clears the party for a new game (isFromScratch: the NPCs of the catalogue are made again),
    /// a load (the save then fills charactersInfo) or a new game plus, which keeps only the created
    /// character, alone in the team and, after the end of the game, alive and healed.
    /// </summary>
    public void ResetPlayer(bool isFromScratch, bool isFromNewGamePlus, bool resetSaveFromEndGame)
    {
        Player characterPlayer = isFromNewGamePlus ? ReturnCharacterPlayer() : null;
        charactersInfo = new List<Player>();
        if (isFromScratch || isFromNewGamePlus)
        {
            charactersInfo.AddRange(CreateAllNPCPlayers());
        }
        if (!isFromNewGamePlus)
        {
            ResetRunes();
        }
        if (characterPlayer != null)
        {
            characterPlayer.attributes.characterInGameSlot = 0;
            characterPlayer.attributes.isInTeam = true;
            if (resetSaveFromEndGame)
            {
                characterPlayer.IsPlayerDead = false;
                characterPlayer.attributes.currentHealth = characterPlayer.attributes.maxHealth;
                characterPlayer.attributes.currentMana = characterPlayer.attributes.maxMana;
                characterPlayer.dictOfSecondaryEffects.Clear();
            }
            charactersInfo.Insert(0, characterPlayer);
        }

        CurrentSelectedPlayer = 0;
        AreCharactersCreated = characterPlayer != null;
        AreaLocationName = AreaLocation.AreaLocationName.None;
        AreaSubLocationName = AreaLocation.AreaLocationName.None;
        AreaTypeName = AreaLocation.AreaType.None;
        PlayerCurrentLocation = PlayerLocation.PlayerLocationEnum.None;
        CraftingToolRequiredForPlayer = ResourcesEnum.CraftingToolRequirement.None;
        CurrentGOLocationRef.Clear();
    }

    #endregion

    #region Inventories

    /// <summary>
    /// The team as protobuf bytes, to give the inventories back later (nightmare, challenges).
    /// </summary>
    public byte[] SaveCharactersInventories()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            Serializer.Serialize(stream, ReturnAllCharacterInTeam());
            return stream.ToArray();
        }
    }

    /// <summary>
    /// Gives each saved character its saved inventory back.
    /// </summary>
    public void RestoreCharactersInventories(byte[] inventoryData)
    {
        if (inventoryData == null)
        {
            return;
        }
        using (MemoryStream stream = new MemoryStream(inventoryData))
        {
            foreach (Player saved in Serializer.Deserialize<List<Player>>(stream))
            {
                Player player = ReturnPlayerFromGUID(saved._Id);
                if (player != null)
                {
                    player.inventory = saved.inventory;
                }
            }
        }
        InventoryManager.Instance.CallCustomOnDelegateInventoryChange();
    }

    /// <summary>
    /// Empties the inventories of the team, or of every character when isTeamOnly is false.
    /// </summary>
    public void ClearCharacterInventories(bool isTeamOnly)
    {
        foreach (Player player in isTeamOnly ? ReturnAllCharacterInTeam() : charactersInfo)
        {
            player.inventory.Clear();
        }
        InventoryManager.Instance.CallCustomOnDelegateInventoryChange();
    }

    #endregion

    #region Stats and Skills

    /// <summary>
    /// With an ability: adds value to it for the player (the selected character when null). Without:
    /// the level-up gain, each class ability bonus given every abilitiesEveryLevels levels.
    /// </summary>
    public void IncreaseCurrentPlayerStat(Player player, ResourcesEnum.AbilityType? abilityType = null, int value = 0)
    {
        player = player ?? ReturnCurrentSelectedCharacter();
        if (abilityType.HasValue)
        {
            AddStatValue(player.attributes, abilityType.Value, value);
        }
        else
        {
            Classes classInfo = ClassesManager.Instance.ReturnCharacterClass(player.attributes.playerClass);
            for (int i = 0; i < Mathf.Min(classInfo.abilities.Length, Mathf.Min(classInfo.abilityBonuses.Length, classInfo.abilitiesEveryLevels.Length)); i++)
            {
                if (classInfo.abilitiesEveryLevels[i] > 0 && player.attributes.currentLevel % classInfo.abilitiesEveryLevels[i] == 0 && Enum.TryParse(classInfo.abilities[i], out ResourcesEnum.AbilityType type))
                {
                    AddStatValue(player.attributes, type, classInfo.abilityBonuses[i]);
                }
            }
        }
        PlayerFormulas.ReturnAndSetCurrentMaxWeight(player);
        CharacterUpdateStat?.Invoke();
    }

    /// <summary>
    /// Level-up gain: the class skill points every skillPointsEveryLevels levels.
    /// </summary>
    public void AddSkillPoint(Player player)
    {
        Classes classInfo = ClassesManager.Instance.ReturnCharacterClass(player.attributes.playerClass);
        if (classInfo.skillPointsEveryLevels > 0 && player.attributes.currentLevel % classInfo.skillPointsEveryLevels == 0)
        {
            player.attributes.availableSkillPoints += classInfo.skillPointsBonus;
        }
        CharacterUpdateSkill?.Invoke();
    }

    public int ReturnAvailableSkillPoints()
    {
        Player player = ReturnCurrentSelectedCharacter();
        return player != null ? player.attributes.availableSkillPoints : 0;
    }

    public bool ReturnIfPlayerHasTempSkillPoints()
    {
        Player player = ReturnCurrentSelectedCharacter();
        return player != null && player.playerSkills.Any(x => x.tempLevel > 0);
    }

    /// <summary>
    /// The skill of the bonus type held by the player (the selected character when null).
    /// </summary>
    public Skills ReturnCurrentPlayerSkill(Player player, ResourcesEnum.EffectBonusType bonusType)
    {
        player = player ?? ReturnCurrentSelectedCharacter();
        return player != null ? player.playerSkills.Find(x => x.effectBonusTypeEnum == bonusType) : null;
    }

    /// <summary>
    /// The player's own copy of the skill (the selected character when null). Without any character,
    /// as on the creation screen, the skill given is returned.
    /// </summary>
    public Skills ReturnCurrentPlayerSkill(Player player, Skills skill)
    {
        player = player ?? ReturnCurrentSelectedCharacter();
        return player != null ? player.playerSkills.Find(x => x.skillName == skill.skillName) : skill;
    }

    public Skills ReturnPlayerSkillFromSpellName(Player player, string spellName)
    {
        return player.playerSkills.Find(x => x.linkedSpellName == spellName);
    }

    /// <summary>
    /// Returns whether the selected character meets the skill's requirements (character level and
    /// the levels of the skills it needs). isUpgradable adds that the skill is below its maximum
    /// and that the skill points pay its cost for the character's class.
    /// </summary>
    public bool ReturnIfSkillIsUnlockedAndUpgradable(Skills skill, out bool isUnlocked, out bool isUpgradable)
    {
        Player player = ReturnCurrentSelectedCharacter();
        isUnlocked = player != null && player.attributes.currentLevel >= skill.unlockPlayerLevel;
        for (int i = 0; isUnlocked && skill.unlockCondition != null && i < skill.unlockCondition.Length; i++)
        {
            Skills required = string.IsNullOrEmpty(skill.unlockCondition[i]) ? null : player.playerSkills.Find(x => x.skillName == skill.unlockCondition[i]);
            int requiredLevel = skill.unlockLevel != null && i < skill.unlockLevel.Length ? skill.unlockLevel[i] : 1;
            isUnlocked = string.IsNullOrEmpty(skill.unlockCondition[i]) || (required != null && required.currentLevel >= requiredLevel);
        }
        int cost = isUnlocked ? ReturnSkillCost(skill) : 0;
        isUpgradable = cost > 0 && skill.currentLevel + skill.tempLevel < skill.maxLevel && player.attributes.availableSkillPoints >= cost;
        return isUnlocked;
    }

    /// <summary>
    /// Adds a pending level to the selected character's skill and takes its cost from the skill
    /// points; refused when the skill cannot be upgraded.
    /// </summary>
    public bool UpgradeSkillPoint(Skills skill)
    {
        if (!ReturnIfSkillIsUnlockedAndUpgradable(skill, out _, out bool isUpgradable) || !isUpgradable)
        {
            return false;
        }
        skill.tempLevel++;
        ReturnCurrentSelectedCharacter().attributes.availableSkillPoints -= ReturnSkillCost(skill);
        CharacterUpdateSkill?.Invoke();
        return true;
    }

    /// <summary>
    /// Cancels the pending levels of the skill and gives their points back.
    /// </summary>
    public void AddBackSkillPoint(Skills skill)
    {
        ReturnCurrentSelectedCharacter().attributes.availableSkillPoints += skill.tempLevel * ReturnSkillCost(skill);
        skill.tempLevel = 0;
        CharacterUpdateSkill?.Invoke();
    }

    /// <summary>
    /// Makes the pending levels of the skill permanent, then refreshes what the skills change.
    /// </summary>
    public void ValidateSkillsUpgrade(Skills skill)
    {
        Player player = ReturnCurrentSelectedCharacter();
        skill.spentSkillPoints += skill.tempLevel * ReturnSkillCost(skill);
        skill.currentLevel += skill.tempLevel;
        skill.tempLevel = 0;
        PlayerFormulas.ReturnMaxHealth(player);
        PlayerFormulas.ReturnMaxMana(player);
        PlayerFormulas.ReturnAndSetCurrentMaxWeight(player);
        CharacterUpdateSkill?.Invoke();
        CharacterUpdateSkillRefreshSpell?.Invoke();
        CharacterUpdateStat?.Invoke();
    }

    private int ReturnSkillCost(Skills skill)
    {
        Player player = ReturnCurrentSelectedCharacter();
        return SkillsManager.instance.ReturnSkillCost(skill, Classes.ReturnPlayerClassString(player.attributes.playerClass)) ?? 0;
    }

    public bool ReturnIfPlayerHasTrait(Player player, Traits.TraitsClass traitsClass)
    {
        return player.playerTraits.Any(x => x != null && x.characterTrait == traitsClass);
    }

    /// <summary>
    /// Only characters with mana can cast (the selected character when null).
    /// </summary>
    public bool ReturnIfPlayerSpellCaster(Player player = null)
    {
        player = player ?? ReturnCurrentSelectedCharacter();
        return player != null && player.attributes.maxMana > 0;
    }

    #endregion

    #region Spells and Runes

    public void SetMemorizedSpell(Player player, int index, Spells spell)
    {
        player.dictOfMemorizedSpells[index] = spell != null ? spell.spellName : string.Empty;
    }

    public Spells ReturnMemorizedSpell(Player player, int index)
    {
        return player.dictOfMemorizedSpells.TryGetValue(index, out string spellName) && !string.IsNullOrEmpty(spellName)
            ? player.playerSpells.Find(x => x.spellName == spellName) ?? SpellsManager.Instance.ReturnSpellReference(spellName)
            : null;
    }

    /// <summary>
    /// Marks the rune as found and tells the rune panels.
    /// </summary>
    public void AddRuneToDict(string runeName)
    {
        dictOfFoundSpellRunes[runeName] = true;
        RuneIsConsummed?.Invoke();
    }

    public bool ReturnIfPlayerLearntRuneSpell(string runeName)
    {
        return dictOfFoundSpellRunes.TryGetValue(runeName, out bool isFound) && isFound;
    }

    public bool ReturnIfPlayerFoundRunes()
    {
        return dictOfFoundSpellRunes.Values.Any(x => x);
    }

    public bool ReturnIfPlayerFoundPowerRunes()
    {
        return ReturnIfRuneCategoryLearnt(ResourcesEnum.RuneType.PowerRune);
    }

    /// <summary>
    /// True once a rune of the category (rune names start with it, as PowerRune0) is found.
    /// </summary>
    public bool ReturnIfRuneCategoryLearnt(ResourcesEnum.RuneType runeType)
    {
        return dictOfFoundSpellRunes.Any(x => x.Value && x.Key.StartsWith(runeType.ToString()));
    }

    /// <summary>
    /// Every rune of the game, none found.
    /// </summary>
    private void ResetRunes()
    {
        dictOfFoundSpellRunes = Enum.GetNames(typeof(ResourcesEnum.SpellRuneType))
            .Where(x => x != nameof(ResourcesEnum.SpellRuneType.None)).ToDictionary(x => x, x => false);
    }

    private void AddStartingRunes(Classes classInfo)
    {
        foreach (string runeName in classInfo.unlockAllRunes ? dictOfFoundSpellRunes.Keys.ToList() : (classInfo.startingRunes ?? new string[0]).ToList())
        {
            if (!string.IsNullOrEmpty(runeName))
            {
                dictOfFoundSpellRunes[runeName] = true;
            }
        }
    }

    #endregion

    #region Location

    /// <summary>
    /// Entering a camp, village, ... sets the location; leaving it resets it to None.
    /// </summary>
    public static void UpdatePlayerLocationEnum(bool isEntering, PlayerLocation.PlayerLocationEnum location)
    {
        if (isEntering)
        {
            PlayerCurrentLocation = location;
        }
        else if (PlayerCurrentLocation == location)
        {
            PlayerCurrentLocation = PlayerLocation.PlayerLocationEnum.None;
        }
    }

    /// <summary>
    /// Entering a crafting station sets the station the player stands at; leaving it resets it.
    /// </summary>
    public static void UpdateCraftingToolRequirement(bool isEntering, ResourcesEnum.CraftingToolRequirement craftingTool)
    {
        if (isEntering)
        {
            CraftingToolRequiredForPlayer = craftingTool;
        }
        else if (CraftingToolRequiredForPlayer == craftingTool)
        {
            CraftingToolRequiredForPlayer = ResourcesEnum.CraftingToolRequirement.None;
        }
    }

    public void LocationChanged(bool isAreaLevelChange)
    {
        LocationHasChanged?.Invoke(CraftingToolRequiredForPlayer, isAreaLevelChange);
    }

    public bool ReturnIfPlayerIsInVillage()
    {
        return PlayerCurrentLocation == PlayerLocation.PlayerLocationEnum.Village || CraftingToolRequiredForPlayer == ResourcesEnum.CraftingToolRequirement.Village;
    }

    /// <summary>
    /// Achievements counted by the game itself (digs, travels, souls, ...): one more step.
    /// </summary>
    public void UpdateCustomAchievement(SteamworksAchievements.AchievementEnums achievement)
    {
        if (SteamworksAchievements.Instance != null)
        {
            SteamworksAchievements.Instance.UpdateAchievement(achievement, true);
        }
    }

    #endregion

    #region Crafting

    /// <summary>
    /// A station is usable when none is needed, when the player stands at it, or for the campfire
    /// and village when the player is at one.
    /// </summary>
    public static bool ReturnIfCraftingStationEnabled(ResourcesEnum.CraftingToolRequirement craftingTool)
    {
        switch (craftingTool)
        {
            case ResourcesEnum.CraftingToolRequirement.None:
            case ResourcesEnum.CraftingToolRequirement.Any:
                return true;
            case ResourcesEnum.CraftingToolRequirement.CampFire:
            case ResourcesEnum.CraftingToolRequirement.MinCampFire:
                return CraftingToolRequiredForPlayer == ResourcesEnum.CraftingToolRequirement.CampFire || PlayerCurrentLocation == PlayerLocation.PlayerLocationEnum.CampFire;
            case ResourcesEnum.CraftingToolRequirement.Village:
                return PlayerCurrentLocation == PlayerLocation.PlayerLocationEnum.Village || CraftingToolRequiredForPlayer == craftingTool;
            default:
                return CraftingToolRequiredForPlayer == craftingTool;
        }
    }

    public bool ReturnIfValidCraftingStation(ResourcesEnum.CraftingToolRequirement craftingTool)
    {
        return ReturnIfCraftingStationEnabled(craftingTool);
    }

    public bool ReturnIfPlayerAtLocationForEnchanting()
    {
        return CraftingToolRequiredForPlayer == ResourcesEnum.CraftingToolRequirement.Enchanting
            || CraftingToolRequiredForPlayer == ResourcesEnum.CraftingToolRequirement.EnchantingRune
            || CraftingToolRequiredForPlayer == ResourcesEnum.CraftingToolRequirement.EnchantingItem;
    }

    /// <summary>
    /// Items are repaired in a workshop building, not at a campfire or in the open.
    /// </summary>
    public bool ReturnIfPlayerAtLocationForRepairing()
    {
        return ReturnCurrentStationTier() > 0 && CraftingToolRequiredForPlayer != ResourcesEnum.CraftingToolRequirement.None
            && CraftingToolRequiredForPlayer != ResourcesEnum.CraftingToolRequirement.CampFire;
    }

    /// <summary>
    /// The building the player stands in has at least the tier the recipe needs.
    /// </summary>
    public bool ReturnMatchingBuildingTierLevel(ResourcesItem item)
    {
        return item != null && ReturnCurrentStationTier() >= item.craftingTier;
    }

    /// <summary>
    /// The item is damaged, and the player stands at the station and tier its repair needs.
    /// </summary>
    public bool ReturnIfItemCanBeRepaired(ResourcesItem item)
    {
        return item != null && item.currentDurability < item.maxDurability
            && ReturnIfCraftingStationEnabled(item.durabilityToolRequirementEnum) && ReturnCurrentStationTier() >= item.durabilityTierRequirement;
    }

    public bool ReturnIfItemCanBeDismantled(InventoryManager.Item item)
    {
        return item != null && item.resourcesItem != null
            && ReturnIfCraftingStationEnabled(item.resourcesItem.dismantleToolRequirementEnum) && ReturnCurrentStationTier() >= item.resourcesItem.dismantleTierRequirement;
    }

    /// <summary>
    /// The recipe exists, is not disabled and the player stands in a building of its tier (the
    /// station itself is not required).
    /// </summary>
    public bool ReturnIfRecipeCanBeCrafted(string recipeName)
    {
        ResourcesItem item = ResourceManager.Instance.ReturnItemInstance(recipeName);
        return item != null && !item.isRecipeDisabled && ReturnMatchingBuildingTierLevel(item);
    }

    /// <summary>
    /// Whether the selected character can craft the recipe: found and enabled, the skill it needs,
    /// enough wisdom. The tier and station checks are given out for the feedback texts.
    /// </summary>
    public bool ReturnIfRecipeIsAvailableForCrafting(string recipeName, out bool isRecipeCraftable, out bool isMatchedBuildingTierLevel, out bool isValidCraftingStation, out bool isValidSkillLevel, out bool isAttributesAvailable)
    {
        ResourcesItem item = ResourceManager.Instance.ReturnItemInstance(recipeName);
        Player player = ReturnCurrentSelectedCharacter();
        isRecipeCraftable = item != null && item.isFound && !item.isRecipeDisabled;
        isMatchedBuildingTierLevel = ReturnMatchingBuildingTierLevel(item);
        isValidCraftingStation = item != null && ReturnIfValidCraftingStation(item.craftingToolEnum);
        isValidSkillLevel = item != null && player != null && SkillsManager.instance.ReturnIfPlayerReachedMinimumSkillForItem(player, item);
        isAttributesAvailable = item != null && player != null && player.attributes.wisdom >= item.minIntReq;
        return isRecipeCraftable && isValidSkillLevel && isAttributesAvailable;
    }

    /// <summary>
    /// Crafting slots open: the base count, one more per tier of the building the player stands
    /// in, and one more for an Artisan (master crafter); maxSlots is how many the menu shows.
    /// </summary>
    public void ReturnAvailableSlotFromCraftingMenu(out int availableSlots, out int maxSlots)
    {
        Player player = ReturnCurrentSelectedCharacter();
        int artisanSlot = player != null && player.attributes.playerClass == Classes.Class.Artisan ? 1 : 0;
        maxSlots = maxCraftingSlots;
        availableSlots = Mathf.Min(maxSlots, minCraftingSlots + ReturnCurrentStationTier() + artisanSlot);
    }

    public int ReturnAvailableSlotsForCrafting()
    {
        ReturnAvailableSlotFromCraftingMenu(out int availableSlots, out _);
        return availableSlots;
    }

    private static int ReturnCurrentStationTier()
    {
        return PlayerCraftingLocation.instance != null && PlayerCraftingLocation.instance.IsPlayerCraftingBuilding ? (int)PlayerCraftingLocation.instance.CurrentBuildingTier : 0;
    }

    #endregion
}
