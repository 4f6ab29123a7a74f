/*
 * Holds the game's item, crafting, spell and weapon enums as nested types, and static helpers that
 * turn them into strings, sprites, integer indices and spawnable items. The loot path starts from
 * a LootableItems value: ReturnListOfResourcesItemNameToSpawn calls ReturnLootItems, which uses
 * reflection to read every field whose name contains "Type" and whose value is not None. It then
 * calls ResourceManager.Instance.ReturnResourcesItemNewSerialized for each item name and sets the
 * quantity on the result. ReturnLootableItemIndex goes the other way, from a category string and a
 * member name back to the member's integer value. The other helpers are independent switch
 * lookups; the only shared state is ResourceManager.Instance, which the spawn helper fills in on
 * first use, and UICraftingVisualReference.instance, which the sprite helper reads. Several enums
 * carry protobuf-net attributes, so their integer values are what gets serialized.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ProtoBuf;
using UnityEngine;

/// <summary>
/// Contains only static methods and nested types and holds no instance state, so every member is
/// reached through the type name, for example ResourcesEnum.RawType or
/// ResourcesEnum.ReturnLootItems.
/// </summary>
public class ResourcesEnum
{
    /// <summary>
    /// Builds a map from each chosen item name to its category by reflecting over the public fields
    /// of LootableItems. Every field whose name contains "Type" counts as a slot. The key is the
    /// name of the enum value the slot holds, and the value is the field name with "Type" removed.
    /// For example, RawType = Feather and keyType = GoldKey give {"Feather": "Raw", "GoldKey":
    /// "key"}, keeping the field's own casing. Slots left at None are skipped, so an all-None
    /// LootableItems returns an empty dictionary. itemToSpawn must not be null, because GetValue
    /// reads instance fields from it.
    /// </summary>
    public static Dictionary<string, string> ReturnLootItems(LootableItems itemToSpawn)
    {
        Dictionary<string, string> lootItems = new Dictionary<string, string>();

        // First pass collects the item names by calling ToString on each boxed enum value. A slot
        // holding a number with no named member would give that number as text, for example "16",
        // rather than a name.
        List<string> objectList = typeof(LootableItems).GetFields()
            .Where(field => field.Name.Contains("Type"))
            .Select(field => field.GetValue(itemToSpawn).ToString())
            .Where(value => value != "None")
            .ToList();

        // Second pass applies the same filter but keeps the field names. Replace removes every
        // occurrence of "Type", so treasureMapType becomes "treasureMap". The two lists are paired
        // by position below, which relies on both GetFields calls visiting the fields in the same
        // order.
        List<string> resourceType = typeof(LootableItems).GetFields()
            .Where(field => field.Name.Contains("Type"))
            .Where(field => field.GetValue(itemToSpawn).ToString() != "None")
            .Select(field => field.Name.Replace("Type", ""))
            .ToList();

        // Both lists come from the same filter, so a count mismatch means the two passes
        // disagreed. The error is logged and an empty map is returned, so no item name is paired
        // with the wrong category.
        if (objectList.Count != resourceType.Count)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "ObjectList.Count is != from resourceType.Count! " + objectList.Count + " != " + resourceType.Count, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            return lootItems;
        }

        // Pairs by index: objectList[i] is the item name read from the field whose stripped name
        // is resourceType[i].
        for (int i = 0; i < objectList.Count; i++)
        {
            // The item name is the key, so Dictionary.Add throws ArgumentException if two slots
            // hold members with the same name.
            lootItems.Add(objectList[i], resourceType[i]);
        }

        return lootItems;
    }

    /// <summary>
    /// Turns a LootableItems description into the ResourcesItem instances to spawn. It resolves the
    /// ResourceManager, gets the name-to-category map from ReturnLootItems, works out one quantity
    /// shared by every name, and requests an item from the manager for each name. A stackable item
    /// comes back as one instance that carries the whole quantity. Other items come back as that
    /// many separate instances. Names the manager cannot resolve are logged and skipped, so the
    /// result can be shorter than the map, or empty.
    /// </summary>
    public static List<ResourcesItem> ReturnListOfResourcesItemNameToSpawn(LootableItems lootableItems)
    {
        // The singleton is filled in lazily. FindObjectsInactive.Include lets the search also find
        // a ResourceManager on a disabled GameObject. Once it is set, later calls skip the search.
        if (ResourceManager.Instance == null)
            ResourceManager.Instance = Object.FindAnyObjectByType<ResourceManager>(FindObjectsInactive.Include);

        // No item can be created without a manager, so the call logs an error and returns an empty
        // list rather than throwing.
        if (ResourceManager.Instance == null)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "No ResourceManager.Instance found!", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            return new List<ResourcesItem>();
        }

        // The category values of the map are not read below; only the keys, the item names, go to
        // the manager.
        Dictionary<string, string> lootItems = ReturnLootItems(lootableItems);

        // Random.Range with int arguments excludes the maximum, so the default {1, 5} yields 1, 2,
        // 3 or 4. An array that does not hold exactly two entries falls back to 1. The roll
        // happens even when isRangeSpawn is false, and its result is then discarded.
        int randomAmount = lootableItems.itemRangeSpawn.Length == 2
            ? Random.Range(lootableItems.itemRangeSpawn[0], lootableItems.itemRangeSpawn[1])
            : 1;
        // The same amount applies to every name in the map. Example: with isRangeSpawn false and
        // nbOfItem 3, each named item is spawned 3 times. With isRangeSpawn true and
        // itemRangeSpawn {2, 4}, the roll gives 2 or 3.
        int amount = lootableItems.isRangeSpawn ? randomAmount : lootableItems.nbOfItem;

        List<ResourcesItem> itemsToSpawn = new List<ResourcesItem>();

        // Dictionary enumeration order is not specified, so the order of the returned list should
        // not be assumed to match the field order in LootableItems.
        foreach (KeyValuePair<string, string> lootItem in lootItems)
        {
            // The explicit cast leaves a null result as null, which the next check handles. A
            // non-null object of another type would throw InvalidCastException here instead.
            ResourcesItem newItem = (ResourcesItem)ResourceManager.Instance.ReturnResourcesItemNewSerialized(lootItem.Key);

            // An unknown name is logged under the CustomEditorTool code and skipped; the remaining
            // names are still processed.
            if (newItem == null)
            {
                Utils.DebugCustomDisplay(true, null, Utils.DebugCode.CustomEditorTool, "newItem is null, reference was: " + lootItem.Key + ". skipping!", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
                continue;
            }

            // A stackable item is spawned once with currentStackable set to the quantity. With
            // amount 4, a stackable item gives one entry holding 4, and a non-stackable item gives
            // four entries. With amount 0, a stackable item still gives one entry with a stack of
            // 0.
            if (newItem.stackable)
            {
                newItem.currentStackable = amount;
                itemsToSpawn.Add(newItem);
            }
            else
            {
                // Each unit is added as a separate instance from the manager. An amount of 0 or
                // less adds nothing.
                for (int i = 0; i < amount; i++)
                    itemsToSpawn.Add(i == 0 ? newItem : (ResourcesItem)ResourceManager.Instance.ReturnResourcesItemNewSerialized(lootItem.Key));
            }
        }

        return itemsToSpawn;
    }

    /// <summary>
    /// Converts a member name to the integer value of enum T. The bool returned by TryParse is
    /// ignored. When the name is not found, result keeps default(T), which is 0, and for the enums
    /// in this class whose first member is None that means None. TryParse here is case-sensitive
    /// and also accepts numeric text, so "3" returns 3 whether or not a member has that value. A
    /// null name also returns 0.
    /// </summary>
    private static int ParseIndex<T>(string itemName) where T : struct
    {
        T result;
        System.Enum.TryParse(itemName, out result);
        // Convert.ToInt32 reads the enum's underlying value, so explicit values carry through:
        // ParseIndex<OneHandWeaponType>("HandAxe") returns 17, and "WarAxe" returns 18.
        return System.Convert.ToInt32(result);
    }

    /// <summary>
    /// Maps a category string and an item name to the item's integer enum value. The category is
    /// matched with case-sensitive substring tests in the order written, and the first hit picks
    /// the enum, so "RawType" and "Raw" both select RawType. A category that contains none of the
    /// listed words returns -1. A recognised category with an unknown name returns 0 through
    /// ParseIndex, so callers can tell the two failures apart. A null itemType throws
    /// NullReferenceException at the first Contains.
    /// </summary>
    public static int ReturnLootableItemIndex(string itemType, string itemName)
    {
        // Recipe is tested first, so a category that contains "Recipe" and another listed word,
        // such as "RecipeRing", resolves as a recipe.
        if (itemType.Contains("Recipe")) return ParseIndex<RecipesType>(itemName);
        if (itemType.Contains("Raw")) return ParseIndex<RawType>(itemName);
        if (itemType.Contains("Refined")) return ParseIndex<RefinedType>(itemName);
        if (itemType.Contains("Shield")) return ParseIndex<ShieldType>(itemName);
        if (itemType.Contains("Ring")) return ParseIndex<RingType>(itemName);
        if (itemType.Contains("Boots")) return ParseIndex<BootsType>(itemName);
        if (itemType.Contains("Helmet")) return ParseIndex<HelmetType>(itemName);
        if (itemType.Contains("Gloves")) return ParseIndex<GlovesType>(itemName);
        if (itemType.Contains("Staff")) return ParseIndex<StaffType>(itemName);
        if (itemType.Contains("Trousers")) return ParseIndex<TrousersType>(itemName);
        if (itemType.Contains("Chest")) return ParseIndex<ChestType>(itemName);
        if (itemType.Contains("Bracers")) return ParseIndex<BracersType>(itemName);
        if (itemType.Contains("Necklace")) return ParseIndex<NecklaceType>(itemName);
        if (itemType.Contains("Key")) return ParseIndex<KeyType>(itemName);
        if (itemType.Contains("Potion")) return ParseIndex<PotionType>(itemName);
        if (itemType.Contains("Book")) return ParseIndex<BookType>(itemName);
        // "SpellRune" and "EnchantedRune" do not contain each other, so each category reaches its
        // own branch whatever the order of these two tests.
        if (itemType.Contains("SpellRune")) return ParseIndex<SpellRuneType>(itemName);
        if (itemType.Contains("EnchantedRune")) return ParseIndex<EnchantedRuneType>(itemName);
        if (itemType.Contains("OneHandWeapon")) return ParseIndex<OneHandWeaponType>(itemName);
        if (itemType.Contains("TwoHandWeapon")) return ParseIndex<TwoHandWeaponType>(itemName);
        if (itemType.Contains("RangeWeapon")) return ParseIndex<RangeWeaponType>(itemName);
        if (itemType.Contains("ThrowingWeapon")) return ParseIndex<ThrowingWeaponType>(itemName);
        if (itemType.Contains("Projectile")) return ParseIndex<ProjectileType>(itemName);
        if (itemType.Contains("Scroll")) return ParseIndex<ScrollType>(itemName);
        if (itemType.Contains("Spirit")) return ParseIndex<SpiritType>(itemName);
        if (itemType.Contains("TreasureMap")) return ParseIndex<TreasureMapType>(itemName);
        if (itemType.Contains("Quest")) return ParseIndex<QuestType>(itemName);
        if (itemType.Contains("Pistol")) return ParseIndex<PistolType>(itemName);
        // Reached when no listed word appears in itemType, for example an empty string or
        // "Fragment", since FragmentType has no branch here.
        return -1;
    }

    /// <summary>
    /// Returns the member's own name. An out-of-range integer cast to SpellUtilityType returns an
    /// empty string rather than throwing.
    /// </summary>
    public static string ReturnSpellUtilityTypeName(SpellUtilityType spellUtilityType)
    {
        switch (spellUtilityType)
        {
            case SpellUtilityType.Offensive: return "Offensive";
            case SpellUtilityType.Defensive: return "Defensive";
            case SpellUtilityType.Utility: return "Utility";
            default: return string.Empty;
        }
    }

    /// <summary>
    /// Reverse of ReturnSpellUtilityTypeName. The match is exact and case-sensitive, and any other
    /// text, including null or "offensive", falls back to Utility. A switch on a null string goes
    /// to the default case without throwing.
    /// </summary>
    public static SpellUtilityType ReturnSpellUtilityEnumType(string spellUtilityType)
    {
        switch (spellUtilityType)
        {
            case "Offensive": return SpellUtilityType.Offensive;
            case "Defensive": return SpellUtilityType.Defensive;
            case "Utility": return SpellUtilityType.Utility;
            default: return SpellUtilityType.Utility;
        }
    }

    /// <summary>
    /// Returns the member's own name. None and any value outside the enum both return "None".
    /// </summary>
    public static string ReturnResistanceString(ResistanceType resistanceType)
    {
        switch (resistanceType)
        {
            case ResistanceType.None: return "None";
            case ResistanceType.Fire: return "Fire";
            case ResistanceType.Ice: return "Ice";
            case ResistanceType.Poison: return "Poison";
            case ResistanceType.Light: return "Light";
            case ResistanceType.Nature: return "Nature";
            case ResistanceType.Conjuration: return "Conjuration";
            default: return "None";
        }
    }

    /// <summary>
    /// Lists the core attribute abilities by keeping every AbilityType below Healing. With the
    /// current order this gives Strength through Luck, values 0 to 4, five entries. Moving a member
    /// in front of Healing, or reordering the enum, changes this list.
    /// </summary>
    public static List<AbilityType> ReturnAllAbilityType()
    {
        return System.Enum.GetValues(typeof(AbilityType))
            .Cast<AbilityType>()
            .Where(ability => ability < AbilityType.Healing)
            .ToList();
    }

    /// <summary>
    /// LightWeight and Invisibility have no case here, so they return "None", as any undefined
    /// value does.
    /// </summary>
    public static string ReturnAbilityString(AbilityType abilityType)
    {
        switch (abilityType)
        {
            case AbilityType.Strength: return "Strength";
            case AbilityType.Dexterity: return "Dexterity";
            case AbilityType.Wisdom: return "Wisdom";
            case AbilityType.Constitution: return "Constitution";
            case AbilityType.Luck: return "Luck";
            case AbilityType.Healing: return "Healing";
            case AbilityType.Mana: return "Mana";
            case AbilityType.Poison: return "Poison";
            case AbilityType.BreathingUnderwater: return "BreathingUnderwater";
            default: return "None";
        }
    }

    public static string ReturnCraftingStationTierName(CraftingTier craftingTier)
    {
        switch (craftingTier)
        {
            case CraftingTier.None: return "None";
            case CraftingTier.I: return "I";
            case CraftingTier.II: return "II";
            case CraftingTier.III: return "III";
            case CraftingTier.IV: return "IV";
            case CraftingTier.V: return "V";
            case CraftingTier.VI: return "VI";
            case CraftingTier.VII: return "VII";
            case CraftingTier.VIII: return "VIII";
            case CraftingTier.IX: return "IX";
            case CraftingTier.X: return "X";
            default: return "None";
        }
    }

    /// <summary>
    /// Picks a crafting-station sprite from the UICraftingVisualReference singleton. The instance
    /// is read before the switch, so it must be set before any call; a null instance throws on the
    /// first field access. Woodworking maps to the workbench sprite and Blacksmith to the forge
    /// sprite. Village, Bank, Any, Repair and Salvage have no case and get the same on-the-road
    /// sprite as None.
    /// </summary>
    public static Sprite ReturnCraftingStationSprite(CraftingToolRequirement craftingToolRequirement)
    {
        UICraftingVisualReference visuals = UICraftingVisualReference.instance;
        switch (craftingToolRequirement)
        {
            case CraftingToolRequirement.None: return visuals.onTheRoadCrafting;
            case CraftingToolRequirement.CampFire: return visuals.fireCampCrafting;
            case CraftingToolRequirement.Tailoring: return visuals.TailoringCrafting;
            case CraftingToolRequirement.Enchanting: return visuals.EnchantingCrafting;
            case CraftingToolRequirement.Jeweller: return visuals.JewellerCrafting;
            case CraftingToolRequirement.Woodworking: return visuals.WorkbenchCrafting;
            case CraftingToolRequirement.Alchemist: return visuals.AlchemistCrafting;
            case CraftingToolRequirement.Blacksmith: return visuals.ForgeCrafting;
            case CraftingToolRequirement.MinCampFire: return visuals.minFireCampCrafting;
            case CraftingToolRequirement.EnchantingRune: return visuals.EnchantingRuneSlot;
            case CraftingToolRequirement.EnchantingItem: return visuals.EnchantingItemSlot;
            default: return visuals.onTheRoadCrafting;
        }
    }

    /// <summary>
    /// Returns the member's own name for the listed requirements. Village, Bank, Any and Repair
    /// have no case and return "None". Unlike the sprite lookup, this method has a case for
    /// Salvage.
    /// </summary>
    public static string ReturnCraftingStationName(CraftingToolRequirement craftingToolRequirement)
    {
        switch (craftingToolRequirement)
        {
            case CraftingToolRequirement.None: return "None";
            case CraftingToolRequirement.CampFire: return "CampFire";
            case CraftingToolRequirement.Tailoring: return "Tailoring";
            case CraftingToolRequirement.Enchanting: return "Enchanting";
            case CraftingToolRequirement.Jeweller: return "Jeweller";
            case CraftingToolRequirement.Woodworking: return "Woodworking";
            case CraftingToolRequirement.Alchemist: return "Alchemist";
            case CraftingToolRequirement.Blacksmith: return "Blacksmith";
            case CraftingToolRequirement.MinCampFire: return "MinCampFire";
            case CraftingToolRequirement.EnchantingRune: return "EnchantingRune";
            case CraftingToolRequirement.EnchantingItem: return "EnchantingItem";
            case CraftingToolRequirement.Salvage: return "Salvage";
            default: return "None";
        }
    }

    /// <summary>
    /// Inspector-editable description of what a loot source spawns. ReturnLootItems treats every
    /// public field whose name contains "Type" as a slot. Renaming such a field therefore changes
    /// the category string it produces, and adding one adds a slot. A slot left at None contributes
    /// nothing. The quantity fields below apply alike to every slot that is not None.
    /// </summary>
    [System.Serializable]
    public class LootableItems
    {
        [Tooltip("If TRUE, the item won't spawn.")]
        public bool isLootDisabled;
        /// <summary>
        /// ReturnLootItems builds categories from field.Name, not from these Description
        /// attributes.
        /// </summary>
        [Description("RawType")] public RawType RawType;
        [Description("RefinedType")] public RefinedType RefinedType;
        public RingType RingType;
        public NecklaceType NecklaceType;
        public PotionType PotionType;
        public BootsType BootsType;
        public BracersType BracersType;
        public ChestType ChestType;
        public GlovesType GlovesType;
        public HelmetType HelmetType;
        public ShieldType ShieldType;
        public TrousersType TrousersType;
        public OneHandWeaponType OneHandWeaponType;
        public ProjectileType ProjectileType;
        public RangeWeaponType RangeWeaponType;
        public StaffType StaffType;
        public ThrowingWeaponType ThrowingWeaponType;
        public TwoHandWeaponType TwoHandWeaponType;
        public SpellRuneType SpellRuneType;
        public EnchantedRuneType EnchantedRuneType;
        /// <summary>
        /// Field names from here on start in lowercase, so their category strings do too: keyType
        /// gives "key" and recipeType gives "recipe".
        /// </summary>
        public KeyType keyType;
        public BookType bookType;
        public ScrollType scrollType;
        public SpiritType spiritType;
        public TreasureMapType treasureMapType;
        public QuestType questType;
        public PistolType pistolType;
        [Tooltip("To spawn a specific recipe in the level.")]
        public RecipesType recipeType;
        /// <summary>
        /// When this is false, nbOfItem sets the quantity and itemRangeSpawn is only used for a
        /// roll whose result is discarded.
        /// </summary>
        [Tooltip("If TRUE, will choose randomly between the numbers specified below. Max is exclusive")]
        public bool isRangeSpawn;

        [Tooltip("XP Rewards is only given with quests and shouldn't be given with chest")]
        public int xpReward;

        /// <summary>
        /// Quantity used when isRangeSpawn is false. Zero or a negative number spawns one stackable
        /// item with that stack count, and no non-stackable items.
        /// </summary>
        public int nbOfItem = 1;
        /// <summary>
        /// Must hold exactly two entries, the minimum and then the exclusive maximum, or the ranged
        /// quantity falls back to 1. {1, 5} rolls 1 to 4, and {3, 3} always gives 3.
        /// </summary>
        [Tooltip("Min Inclusive, Max Exclusive")]
        public int[] itemRangeSpawn = { 1, 5 };

    }

    /// <summary>
    /// Serialized through protobuf-net with EnumPassthru, so each member is written as its integer
    /// value. These values come from declaration order: Strength is 0 and Invisibility is 10.
    /// ReturnAllAbilityType also relies on Healing coming right after the five core abilities.
    /// </summary>
    [ProtoContract(EnumPassthru = true)]
    public enum AbilityType
    {
        [ProtoEnum(Name = "Strength")] Strength,
        [ProtoEnum(Name = "Dexterity")] Dexterity,
        [ProtoEnum(Name = "Wisdom")] Wisdom,
        [ProtoEnum(Name = "Constitution")] Constitution,
        [ProtoEnum(Name = "Luck")] Luck,
        [ProtoEnum(Name = "Healing")] Healing,
        [ProtoEnum(Name = "Mana")] Mana,
        [ProtoEnum(Name = "Poison")] Poison,
        [ProtoEnum(Name = "BreathingUnderwater")] BreathingUnderwater,
        [ProtoEnum(Name = "LightWeight")] LightWeight,
        [ProtoEnum(Name = "Invisibility")] Invisibility
    };

    /// <summary>
    /// Ordinal values from None at 0 to Plated at 12. None of the helpers in this class read this
    /// enum.
    /// </summary>
    public enum ArmorType
    {
        None,
        Worn,
        Linen,
        Padded,
        Hide,
        Fur,
        Leather,
        Studded,
        Scaled,
        Chain,
        Iron,
        Steel,
        Plated
    }

    /// <summary>
    /// Backs the bookType slot of LootableItems and the "Book" branch of ReturnLootableItemIndex.
    /// Values follow declaration order, so BookCharm is 1, and inserting a member shifts every
    /// later value that ParseIndex returns.
    /// </summary>
    public enum BookType
    {
        None,
        BookCharm,
        BookEther,
        BookFearless,
        BookFortitude,
        BookProtection,
        BookShadow,
        BookVigour,
        BookChapter1,
        BookChapter2,
        BookChapter3,
        BookChapter4,
        BookChapter5,
        BookChapter6,
        BookChapter7,
        BookChapter8,
        BookChapter9,
        BookChapter10,
        BookFireBall,
        BookFireBallTriple,
        BookFireStorm,
        BookFireExplosion_AOE,
        BookIceBolt,
        BookIceBoltTriple,
        BookIceExplosion_AOE,
        BookIceWall,
        BookPoisonArrow,
        BookPoisonMyst,
        BookPoisonArrowTriple,
        BookPoisonSwarm,
        BookPoisonExplosion_AOE,
        BookLight,
        BookLightningBolt,
        BookLightningTrail,
        BookLightSphere,
        BookFireResistance,
        BookIceResistance,
        BookPoisonResistance,
        BookLightResistance,
        BookInvisibility,
        BookUnderwaterBreathing,
        BookPortal,
        BookLightweight,
        BookStrengthIncrease,
        BookDexterityIncrease,
        BookLuckIncrease,

        BookWhisper,
        BookMooriJustice,
        BookFallanann,
        BookBloodSand,
        BookTyrzaren
    }

    /// <summary>
    /// As in the other item enums, None comes first and is therefore 0. ReturnLootItems skips that
    /// member by its name, and ParseIndex returns it for unknown names.
    /// </summary>
    public enum BootsType
    {
        None,
        StrapBoots,
        PaddedBoots,
        ProtectiveBoots,
        TravelersBoots,
        FurBoots,
        LeatherBoots,
        RefinedBoots,
        ToughenedBoots,
        FortifiedLeatherBoots,
        FortifiedDarkBoots,
        HeavyBoots,
        ScaledBoots,
        HalfPlatedBoots,
        PlatedBoots,
        GuardianBoots
    }

    public enum BracersType
    {
        None,
        WristWraps,
        StrapBracers,
        ProtectiveBracers,
        SimpleBracers,
        PaddedBracers,
        LeatherBracers,
        FortifiedLeatherBracers,
        FortifiedDarkBracers,
        StuddedBracers,
        ScaledBracers,
        ChainBracers,
        FortifiedChainBracer,
        HalfPlatedBracers,
        PlatedBracers,
        DarkPlatedBracers
    }

    /// <summary>
    /// Backs the ChestType slot. StrappedHarness is 1 and GuardianCoreplate is 15, so ParseIndex
    /// returns values from 0 to 15 for this category.
    /// </summary>
    public enum ChestType
    {
        None,
        StrappedHarness,
        MantledCuirass,
        DualBreastplate,
        LeatherLinedHauberk,
        FurChest,
        LeatherChest,
        ToughenedChest,
        FortifiedLeatherArmor,
        DarkenedFortifiedCuirass,
        ScaledChest,
        ChainChest,
        HalfPlatedChest,
        FortifiedChainChest,
        PlatedChest,
        GuardianCoreplate,
    }

    /// <summary>
    /// Item class serialized by protobuf-net as integers, so the declaration order fixes each
    /// value, from None at 0 to Recipe at 35. All is an ordinary member at 9 and does not combine
    /// the other members.
    /// </summary>
    [ProtoContract(EnumPassthru = true)]
    public enum Class
    {
        [ProtoEnum(Name = "None")] None,
        [ProtoEnum(Name = "Raw")] Raw,
        [ProtoEnum(Name = "Refined")] Refined,
        [ProtoEnum(Name = "Shield")] Shield,
        [ProtoEnum(Name = "Necklace")] Necklace,
        [ProtoEnum(Name = "Potion")] Potion,
        [ProtoEnum(Name = "Weapon")] Weapon,
        [ProtoEnum(Name = "Armor")] Armor,
        [ProtoEnum(Name = "Organics")] Organics,
        [ProtoEnum(Name = "All")] All,
        [ProtoEnum(Name = "Ring")] Ring,
        [ProtoEnum(Name = "Bags")] Bags,
        [ProtoEnum(Name = "Trousers")] Trousers,
        [ProtoEnum(Name = "Boots")] Boots,
        [ProtoEnum(Name = "Gloves")] Gloves,
        [ProtoEnum(Name = "Chest")] Chest,
        [ProtoEnum(Name = "Helmet")] Helmet,
        [ProtoEnum(Name = "Staff")] Staff,
        [ProtoEnum(Name = "Key")] Key,
        [ProtoEnum(Name = "Building")] Building,
        [ProtoEnum(Name = "OneHandWeapon")] OneHandWeapon,
        [ProtoEnum(Name = "TwoHandWeapon")] TwoHandWeapon,
        [ProtoEnum(Name = "RangeWeapon")] RangeWeapon,
        [ProtoEnum(Name = "ThrowingWeapon")] ThrowingWeapon,
        [ProtoEnum(Name = "Projectile")] Projectile,
        [ProtoEnum(Name = "SpellRune")] SpellRune,
        [ProtoEnum(Name = "Book")] Book,
        [ProtoEnum(Name = "Bracers")] Bracers,
        [ProtoEnum(Name = "Scroll")] Scroll,
        [ProtoEnum(Name = "Spirits")] Spirits,
        [ProtoEnum(Name = "TreasureMap")] TreasureMap,
        [ProtoEnum(Name = "Quest")] Quest,
        [ProtoEnum(Name = "Repair")] Repair,
        [ProtoEnum(Name = "EnchantedRune")] EnchantedRune,
        [ProtoEnum(Name = "Pistol")] Pistol,
        [ProtoEnum(Name = "Recipe")] Recipe,

    }

    [ProtoContract(EnumPassthru = true)]
    public enum CraftingTier
    {
        [ProtoEnum(Name = "None")] None,
        [ProtoEnum(Name = "I")] I,
        [ProtoEnum(Name = "II")] II,
        [ProtoEnum(Name = "III")] III,
        [ProtoEnum(Name = "IV")] IV,
        [ProtoEnum(Name = "V")] V,
        [ProtoEnum(Name = "VI")] VI,
        [ProtoEnum(Name = "VII")] VII,
        [ProtoEnum(Name = "VIII")] VIII,
        [ProtoEnum(Name = "IX")] IX,
        [ProtoEnum(Name = "X")] X,
        [ProtoEnum(Name = "All")] All
    }

    /// <summary>
    /// Values run in declaration order, from None at 0 to Salvage at 15. These are not flags, so
    /// each value names one station.
    /// </summary>
    [ProtoContract(EnumPassthru = true)]
    public enum CraftingToolRequirement
    {
        [ProtoEnum(Name = "None")] None,
        [ProtoEnum(Name = "Village")] Village,
        [ProtoEnum(Name = "CampFire")] CampFire,
        [ProtoEnum(Name = "Blacksmith")] Blacksmith, 
        [ProtoEnum(Name = "Tailoring")] Tailoring,
        [ProtoEnum(Name = "Enchanting")] Enchanting,
        [ProtoEnum(Name = "Alchemist")] Alchemist,
        [ProtoEnum(Name = "Jeweller")] Jeweller,
        [ProtoEnum(Name = "Woodworking")] Woodworking,
        [ProtoEnum(Name = "Bank")] Bank,
        [ProtoEnum(Name = "Any")] Any,
        [ProtoEnum(Name = "Repair")] Repair,
        [ProtoEnum(Name = "MinCampFire")] MinCampFire,
        [ProtoEnum(Name = "EnchantingRune")] EnchantingRune,
        [ProtoEnum(Name = "EnchantingItem")] EnchantingItem,
        [ProtoEnum(Name = "Salvage")] Salvage,
    }

    /// <summary>
    /// None sits near the end rather than first, so default(EffectBonusType), which is the value of
    /// an unset field, is StunBonus and not None. A check for "no bonus" has to compare against
    /// None explicitly.
    /// </summary>
    public enum EffectBonusType
    {
        StunBonus,
        FreezeBonus,
        PoisonBonus,
        FireBonus,
        AdditionalDmgBowWeapon,
        AdditionalDmgCrossBowWeapon,
        ArrowMultiply,
        BoltMultiply,
        FastCrossBowReload,
        FastBowReload,
        DynamicDeflectProjectile,
        AdditionalProjectileCritHitBonus,
        DaggerMastery,
        AdditionalDmgProjectile,
        BleedingBonus,
        BackstabBonus,
        multipleProjectile,
        AmbidextryProjectile,
        AdditionalDmgOneHandWarrior,
        AdditionalDmgTwoHandWarrior,
        AmbidextryOneHand,
        AmbidextryTwoHand,
        IgnoreEquippedACLight,
        IgnoreEquippedACHeavy,
        BlockBonus,
        ArmorClassLightArmorBonus,
        ArmorClassHeavyArmorBonus,
        AdditionalFireDmg,
        AdditionalIceDmg,
        AdditionalPoisonDmg,
        AdditionalLightDmg,
        AdditionalNatureDmg,
        AdditionalConjurationDmg,
        Memorization,
        ResistFireBonus,
        ResistIceBonus,
        ResistPoisonBonus,
        ResistLightBonus,
        ImmunityFire,
        ImmunityPoison,
        ImmunityIce,
        ImmunityLight,
        ManaBonus,
        ManaRegenBonus,
        SpeedCasting,
        ShieldQualityForging,
        ShieldResistanceForging,
        ShieldMastery,
        ArmorQualityForging,
        ArmorResistanceForging,
        ArmorMastery,
        JewellerForging,
        JewellerMastery,
        WeaponQualityForging,
        WeaponSharpenedForging,
        WeaponMastery,
        BerserkAttack,
        BerserkPrecision,
        BloodTaste,
        Rage,
        BodyStoneWeightBonus,
        HealingSingle,
        HealingGroup,
        HealingGroupVictory,
        BenedictionSingle,
        BenedictionGroup,
        BenedictionGroupVictory,
        RegenerationHealthSingle,
        RegenerationHealthGroup,
        RegenerationHealthGroupVictory,
        EnchantWeaponSelf,
        EnchantArmorSelf,
        ScrollSpellOffensive,
        ScrollSpellOffensiveImprove,
        ScrollSpellOffensiveRecycling,
        ScrollSpellDefensive,
        ScrollSpellDefensiveImprove,
        ScrollSpellDefensiveRecycling,
        ScrollSpellUtility,
        ScrollSpellUtilityImprove,
        ScrollSpellUtilityRecycling,
        RuneEmbedding,
        RuneExtracting,
        RuneExtractingExpert,
        DodgeBonus,
        HealthBonus,
        WeightBonus,
        MeleeWeaponHitBonus,
        CriticalHitBonus,
        AttackFromBehind,
        MeleeeWeaponSpeedBonus,
        MaxDurabilityBonus,
        StrengthBonus,
        DexterityBonus,
        WisdomBonus,
        LuckBonus,
        ConstitutionBonus,
        SecondAttackChanceBonus,
        AdditionalDmgOneHandHammer,
        AdditionalDmgTwoHandsHammer,
        AdditionalDmgOneHandSword,
        AdditionalDmgTwoHandsSword,
        AdditionalDmgOneHandAxe,
        AdditionalDmgTwoHandsAxe,
        UnlockFireArm,
        FastReloadFireArm,
        LuckyShotFirearm,
        ArmorSingle,
        ArmorGroup,
        ArmorGroupVictory,
        WeaponSingle,
        WeaponGroup,
        WeaponGroupVictory,
        ConvertHealthToMagic,
        ConvertMagicToHealth,
        None,
        MultiColor,
    }

    /// <summary>
    /// Backs the EnchantedRuneType slot. Its category "EnchantedRune" reaches the EnchantedRune
    /// branch of ReturnLootableItemIndex, so "RuneOfBiting" maps to 1.
    /// </summary>
    public enum EnchantedRuneType
    {
        None,
        RuneOfBiting,
        RuneOfBleeding,
        RuneOfConstitution,
        RuneOfDexterity,
        RuneOfDishonor,
        RuneOfEagle,
        RuneOfEndurance,
        RuneOfFire,
        RuneOfFireResistance,
        RuneOfHaste,
        RuneOfIce,
        RuneOfIceResistance,
        RuneOfLight,
        RuneOfLightResistance,
        RuneOfPoison,
        RuneOfPoisonResistance,
        RuneOfStrength,
        RuneOfWisdom,
    }

    /// <summary>
    /// This enum is not a LootableItems slot and has no branch in ReturnLootableItemIndex, so
    /// neither loot helper produces its values. Its ShardCrystal members share names with RawType
    /// members but belong to a separate type.
    /// </summary>
    public enum FragmentType
    {
        None,
        FragmentCopper,
        FragmentDraconic,
        FragmentGlowing,
        FragmentGold,
        FragmentIron,
        FragmentMagalite,
        FragmentVolcanic,
        ShardCrystalBlue,
        ShardCrystalDark,
        ShardCrystalGreen,
        ShardCrystalOrange,
        ShardCrystalPurple,
        ShardCrystalRed
    }

    /// <summary>
    /// Backs the GlovesType slot. StrapGloves is 1 and PlatedGloves is 15.
    /// </summary>
    public enum GlovesType
    {
        None,
        StrapGloves,
        PaddedWrappings,
        ProtectiveGloves,
        ShortGloves,
        Handbracers,
        LeatherGloves,
        DarkShortGloves,
        DarkGloves,
        RefinedGloves,
        FortifiedLeatherGloves,
        FortifiedDarkGloves,
        ToughenedGloves,
        ScaledGloves,
        ChainGloves,
        PlatedGloves
    }

    /// <summary>
    /// Backs the HelmetType slot. Values run from ThiefBandana at 1 to RoyalCrown at 21.
    /// </summary>
    public enum HelmetType
    {
        None,
        ThiefBandana,
        NomadTurban,
        WoodenMaskHelm,
        RavenHelm,
        LeatherAdventurerCap,
        BearskinHelm,
        BlackTravelersHat,
        BuccaneerTricorn,
        FeatheredTallHat,
        MageWideBrimHat,
        HoodedHelm,
        HoodedBrimmedCap,
        IronVisorHelm,
        SpartanGuardHelm,
        KnightHelm,
        ChainmailHood,
        FortifedChainmailHood,
        DarkTrimPlateHelm,
        GratedPlateHelm,
        GuardianHelm,
        RoyalCrown
    }
    /// <summary>
    /// Broader item grouping serialized by protobuf-net as integers, from None at 0 to Recipe at
    /// 21. It is a separate type from Class, and its members differ: this enum has Spirit where
    /// Class has Spirits.
    /// </summary>
    [ProtoContract(EnumPassthru = true)]
    public enum ItemType
    {
        [ProtoEnum(Name = "None")] None,
        [ProtoEnum(Name = "Armor")] Armor,
        [ProtoEnum(Name = "Weapon")] Weapon,
        [ProtoEnum(Name = "Ring")] Ring,
        [ProtoEnum(Name = "Necklace")] Necklace,
        [ProtoEnum(Name = "Creature")] Creature,
        [ProtoEnum(Name = "Key")] Key,
        [ProtoEnum(Name = "Book")] Book,
        [ProtoEnum(Name = "BookStat")] BookStat,
        [ProtoEnum(Name = "Scroll")] Scroll,
        [ProtoEnum(Name = "Rune")] Rune,
        [ProtoEnum(Name = "Spirit")] Spirit,
        [ProtoEnum(Name = "TreasureMap")] TreasureMap,
        [ProtoEnum(Name = "Quest")] Quest,
        [ProtoEnum(Name = "Spell")] Spell,
        [ProtoEnum(Name = "Shield")] Shield,
        [ProtoEnum(Name = "Building")] Building,
        [ProtoEnum(Name = "Potion")] Potion,
        [ProtoEnum(Name = "Raw")] Raw,
        [ProtoEnum(Name = "Refined")] Refined,
        [ProtoEnum(Name = "EnchantedRune")] EnchantedRune,
        [ProtoEnum(Name = "Recipe")] Recipe,
    }

    /// <summary>
    /// Serialized by protobuf-net as integers. GoldKey is 1 and PirateKey is 22, and a member
    /// appended at the end leaves all existing values unchanged.
    /// </summary>
    [ProtoContract(EnumPassthru = true)]
    public enum KeyType
    {
        [ProtoEnum(Name = "None")] None,
        [ProtoEnum(Name = "GoldKey")] GoldKey,
        [ProtoEnum(Name = "IronKey")] IronKey,
        [ProtoEnum(Name = "SilverKey")] SilverKey,
        [ProtoEnum(Name = "FireKey")] FireKey,
        [ProtoEnum(Name = "OnyxKey")] OnyxKey,
        [ProtoEnum(Name = "SolidKey")] SolidKey,
        [ProtoEnum(Name = "DeamonKey")] DeamonKey,
        [ProtoEnum(Name = "CopperKey")] CopperKey,
        [ProtoEnum(Name = "LeverKey")] LeverKey,
        [ProtoEnum(Name = "ChestKey")] ChestKey,
        [ProtoEnum(Name = "SkullKey")] SkullKey,
        [ProtoEnum(Name = "PrisonKey")] PrisonKey,
        [ProtoEnum(Name = "MineKey")] MineKey,
        [ProtoEnum(Name = "LeverCogKey")] LeverCogKey,
        [ProtoEnum(Name = "LeverRound")] LeverRound,
        [ProtoEnum(Name = "CryptKey")] CryptKey,
        [ProtoEnum(Name = "ValmirCemeteryKey")] ValmirCemeteryKey,
        [ProtoEnum(Name = "SenyaMineKey")] SenyaMineKey,
        [ProtoEnum(Name = "SpiritsAzureKey")] SpiritsAzureKey,
        [ProtoEnum(Name = "BryburnKey")] BryburnKey,
        [ProtoEnum(Name = "CouncilCemeteryKey")] CouncilCemeteryKey,
        [ProtoEnum(Name = "PirateKey")] PirateKey,
    }

    /// <summary>
    /// Backs the NecklaceType slot. CharmNecklace is 1 and JoymandaTalismanDemon is 19.
    /// </summary>
    public enum NecklaceType
    {
        None,
        CharmNecklace,
        EtherNecklace,
        FearlessNecklace,
        FortitudeNecklace,
        ProtectionNecklace,
        ResistanceNecklace,
        ShadowNecklace,
        SpeedNecklace,
        TitanNecklace,
        VigourNecklace,
        DraconicNecklace,
        VolcanicNecklace,
        IronNecklace,
        GoldNecklace,
        RitualNecklace,
        BloodDropNecklace,
        CrystalNecklace,
        WhaleNecklace,
        JoymandaTalismanDemon
    }

    /// <summary>
    /// Daggers and swords run from 1 to 15, BluntDagger to Scimitar. HandAxe is pinned to 17, and
    /// the remaining members run from 18 to 30, so no member has the value 16. Enum.TryParse still
    /// accepts "16", and ToString on 16 returns "16".
    /// </summary>
    public enum OneHandWeaponType
    {
        None,
        BluntDagger,
        DullDagger,
        Dagger,
        Knife,
        Poignard,
        ParryingDagger,
        DaggerBreaker,
        DemonicKris,
        BrokenShortSword,
        ShortSword,
        BastardSword,
        LongSword,
        Flamberge,
        Falchion,
        Scimitar,
        /// <summary>
        /// The explicit 17 fixes this member and the 13 that follow it at 17 to 30, however many
        /// members are inserted above it.
        /// </summary>
        HandAxe = 17,
        WarAxe,
        WarTomahawk,
        DoubleEdgeBattleAxe,
        BattleAxe,
        Club,
        SpikedClub,
        Mace,
        MorningStar,
        PickAxe,
        Torch,
        Hammer,
        AbyssalEdge,
        TorchOrnate,
    }

    /// <summary>
    /// Backs the pistolType slot: FlintlockPistol is 1, BlunderbussPistol is 2 and VolleyPistol is
    /// 3.
    /// </summary>
    public enum PistolType
    {
        None,
        FlintlockPistol,
        BlunderbussPistol,
        VolleyPistol
    }

    /// <summary>
    /// The first 45 members form nine effect groups of five tiers, Minor to Enchanted.
    /// MinorPotionHealing is 1, EnchantedPotionHealing is 5, MinorPotionSpirit is 6 and
    /// EnchantedPotionInvisibility is 45. The two Seraphiel potions follow at 46 and 47.
    /// </summary>
    public enum PotionType
    {
        None,
        MinorPotionHealing,
        MajorPotionHealing,
        GreaterPotionHealing,
        AdvancePotionHealing,
        EnchantedPotionHealing,
        MinorPotionSpirit,
        MajorPotionSpirit,
        GreaterPotionSpirit,
        AdvancePotionSpirit,
        EnchantedPotionSpirit,
        MinorPotionAntiPoison,
        MajorPotionAntiPoison,
        GreaterPotionAntiPoison,
        AdvancePotionAntiPoison,
        EnchantedPotionAntiPoison,
        MinorPotionUnderwater,
        MajorPotionUnderwater,
        GreaterPotionUnderwater,
        AdvancePotionUnderwater,
        EnchantedPotionUnderwater,
        MinorPotionStrength,
        MajorPotionStrength,
        GreaterPotionStrength,
        AdvancePotionStrength,
        EnchantedPotionStrength,
        MinorPotionDexterity,
        MajorPotionDexterity,
        GreaterPotionDexterity,
        AdvancePotionDexterity,
        EnchantedPotionDexterity,
        MinorPotionLuck,
        MajorPotionLuck,
        GreaterPotionLuck,
        AdvancePotionLuck,
        EnchantedPotionLuck,
        MinorPotionLightweight,
        MajorPotionLightweight,
        GreaterPotionLightweight,
        AdvancePotionLightweight,
        EnchantedPotionLightweight,
        MinorPotionInvisibility,
        MajorPotionInvisibility,
        GreaterPotionInvisibility,
        AdvancePotionInvisibility,
        EnchantedPotionInvisibility,
        SeraphielPotionAerialEase,
        SeraphielPotionRemoval,
    }

    /// <summary>
    /// Arrows run from 1 to 5 and bolts from 6 to 10, with Bullet at 11 and PelletBag at 12.
    /// </summary>
    public enum ProjectileType
    {
        None,
        WoodenArrow,
        IronArrow,
        FireArrow,
        FrostArrow,
        PoisonArrow,
        WoodenBolt,
        IronBolt,
        FireBolt,
        FrostBolt,
        PoisonBolt,
        Bullet,
        PelletBag,
    }

    /// <summary>
    /// Backs the questType slot. BonesRelicLord01 is 1, and each later member takes the next
    /// integer.
    /// </summary>
    public enum QuestType
    {
        None,
        BonesRelicLord01,
        BonesRelicLord02,
        BonesRelicLord03,
        BonesRelicLord04,
        ChaliceBronze,
        ChaliceIron,
        ChaliceGold,
        OrbSoulDark,
        OrbSoulOrange,
        OrbSoulPurple,
        OrbSoulWhite,
        OrbSoulRed,
        OrbSoulYellow,
        CrownCompassion,
        CharacterCorpse,
        CrossGold,
        StoneShardRift,
        CrossWood,
        CrownWood,
        ChaliceWood,
        OfferingSkull01,
        OfferingSkull02,
        OfferingSkull03,
        OfferingSkull04,
        SkeletonLamp01,
        SoulPurified,
        BloodPotion,
        PoisonPotion,
        SwampPotion,
        HoneyPotion,
        VineTwisted,
        JoymandaTalismanBroken,
        FishermanPearl,
        DreamCatcher01,
        UrnArlanFather,
        Urn02,
        Bag01,
        Bag02,
        Bottle01,
        ChaliceGold_Refined01,
        ChaliceGold_Refined02,
        FurRoll01,
        HornSmall01,
        Map01,
        Mug01,
        ScrollClosed01,
        SkullCandle01,
        SleepingBag01,
        SmallBox01,
        StatueStone,
        ElizmereCoffer,
        AllaynaParchment,
        AllaynaWaterRenewal,
        AllaynaMap,
        CoralFlatBlue01,
        CoralTube01,
        Pearl01,
        ForgeHammer,
        ForgeTongs,
        EdnorLostPage,
        SeraphielEtherealEssence,
        SeraphielCovenant,
        PurifierRune,
        EmpowermentRune,
        BryburnRing,
        EdnorBlade,
        SkullFractured,
        ArlanSkeletonBone,
        JoymandaDemonHeart,
        JoymandaTalismanRepaired,
        MummyBandages,
        LibraryInk,
        FishermanConch,
        CrossGold01,
    }

    /// <summary>
    /// Bows run from ShortBow at 1 to GreatBow at 5, and crossbows from LightCrossbow at 6 to
    /// GreatCrossbow at 9.
    /// </summary>
    public enum RangeWeaponType
    {
        None,
        ShortBow,
        LongBow,
        DecurvedBow,
        CompositeBow,
        GreatBow,
        LightCrossbow,
        HeavyCrossbow,
        CompositeCrossbow,
        GreatCrossbow,
    }

    /// <summary>
    /// The RawType field produces the category "Raw", which reaches the Raw branch of
    /// ReturnLootableItemIndex, so names from this enum round-trip: "Feather" maps to 14.
    /// </summary>
    public enum RawType
    {
        None,
        BoneShard,
        BoneShardIcy,
        CactusBit,
        CindersBright,
        CindersFire,
        CindersGloomy,
        CindersIce,
        CindersVaporous,
        EmbersBright,
        EmbersFire,
        EmbersGloomy,
        EmbersIce,
        EmbersVaporous,
        Feather,
        FeatherEnchanted,
        FlowerDark,
        FlowerGreen,
        FlowerPurple,
        FlowerRed,
        FlowerYellow,
        FragmentCopperSmall,
        FragmentDraconicSmall,
        FragmentGlowingSmall,
        FragmentGoldSmall,
        FragmentIronSmall,
        FragmentMagaliteSmall,
        FragmentVolcanicSmall,
        GlandDryScorpion,
        GlandDrySpider,
        GlandScorpion,
        GlandSpider,
        HideCreature,
        LeafDead,
        LeafGreen,
        MushroomBlue,
        MushroomDark,
        MushroomGreen,
        PetalsDark,
        PetalsGreen,
        PetalsPurple,
        PetalsRed,
        PetalsYellow,
        PlantFiber,
        ScalesDeeps,
        ScalesWasp,
        ScalesWorm,
        SoulCorrupted,
        Seaweed,
        ShardCrystalBlue,
        ShardCrystalDark,
        ShardCrystalGreen,
        ShardCrystalOrange,
        ShardCrystalPurple,
        ShardCrystalRed,
        Silk,
        Slime,
        SlimeToad,
        StingerScorpion,
        StingerWasp,
        SwordStatueBrokenBlade,
        SwordStatueBrokenHandle,
        SwordStatueBrokenQuillon,
        WoodBranch,
        WoodBranchDark,
        WoodLog,
        WoodLogDark,
        PistolPart,
    }

    /// <summary>
    /// Reached through the "Refined" category. ChainCopper is 1 and Charcoal is 7, so
    /// ParseIndex&lt;RefinedType&gt;("Charcoal") returns 7.
    /// </summary>
    public enum RefinedType
    {
        None,
        ChainCopper,
        ChainDraconic,
        ChainGlowing,
        ChainGold,
        ChainIron,
        ChainVolcanic,
        Charcoal,
        Fabric,
        FireCamp,
        FurPiece,
        LeatherPiece,
        LeatherStrip,
        LeatherThick,
        Nail,
        PoisonExtract,
        PotionEmpty,
        PotionWater,
        PowderRepair,
        Rope,
        ScrollEmpty,
        Shovel,
        SlabCopper,
        SlabDraconic,
        SlabGlowing,
        SlabGold,
        SlabIron,
        SlabMagalite,
        SlabVolcanic,
        StoneCrystalBlue,
        StoneCrystalDark,
        StoneCrystalGreen,
        StoneCrystalOrange,
        StoneCrystalPurple,
        StoneCrystalRed,
        Twine,
        WoodPlank,
        WoodPlankDark,
        WoodStick,
        WoodStickDark,
    }

    /// <summary>
    /// ReturnResistanceString returns each member's own name. protobuf-net writes the integer
    /// value, from None at 0 to Conjuration at 6.
    /// </summary>
    [ProtoContract(EnumPassthru = true)]
    public enum ResistanceType
    {
        [ProtoEnum(Name = "None")] None,
        [ProtoEnum(Name = "Fire")] Fire,
        [ProtoEnum(Name = "Ice")] Ice,
        [ProtoEnum(Name = "Poison")] Poison,
        [ProtoEnum(Name = "Light")] Light,
        [ProtoEnum(Name = "Nature")] Nature,
        [ProtoEnum(Name = "Conjuration")] Conjuration,
    }

    /// <summary>
    /// Backs the RingType slot. CharmRing is 1 and BoneRing is 15.
    /// </summary>
    public enum RingType
    {
        None,
        CharmRing,
        EtherRing,
        FearlessRing,
        FortitudeRing,
        ProtectionRing,
        ResistanceRing,
        ShadowRing,
        SpeedRing,
        TitanRing,
        VigourRing,
        DraconicRing,
        VolcanicRing,
        IronRing,
        GoldRing,
        BoneRing,
    }

    /// <summary>
    /// The values are powers of two, but the enum has no [Flags] attribute. A combination such as
    /// PowerRune | FormRune is 5, a valid int, but ToString returns "5" rather than member names.
    /// </summary>
    [ProtoContract(EnumPassthru = true)]
    public enum RuneType
    {
        [ProtoEnum(Name = "None")] None = 0,
        [ProtoEnum(Name = "PowerRune")] PowerRune = 1,
        [ProtoEnum(Name = "ElementRune")] ElementRune = 2,
        [ProtoEnum(Name = "FormRune")] FormRune = 4,
        [ProtoEnum(Name = "ClassRune")] ClassRune = 8
    }

    /// <summary>
    /// Spell scrolls and readable notes are interleaved, and values follow declaration order.
    /// Adding a member anywhere but the end changes the number that ParseIndex returns for every
    /// later name.
    /// </summary>
    public enum ScrollType
    {
        None,
        ScrollOfFireBall,
        ScrollOfFireBallTriple,
        ScrollOfFireStorm,
        ScrollOfFireExplosion_AOE,
        ScrollOfIceBolt,
        ScrollOfIceBoltTriple,
        ScrollOfIceExplosion_AOE,
        ScrollOfIceWall,
        ScrollOfPoisonArrow,
        ScrollOfPoisonMyst,
        ScrollOfPoisonArrowTriple,
        ScrollOfPoisonSwarm,
        ScrollOfPoisonExplosion_AOE,
        ScrollOfLight,
        ScrollOfLightningBolt,
        ScrollOfLightningTrail,
        ScrollOfLightSphere,
        ScrollOfFireResistance,
        ScrollOfIceResistance,
        ScrollOfPoisonResistance,
        ScrollOfLightResistance,
        ScrollOfInvisibility,
        ScrollOfUnderwaterBreathing,
        ScrollOfPortal,
        ScrollOfLightweight,
        ScrollOfStrengthIncrease,
        ScrollOfDexterityIncrease,
        ScrollOfLuckIncrease,
        ScrollArtisanWander01,
        ScrollArtisanWander02,
        ScrollArtisanWander03,
        ScrollCrypt01Hint01,
        ScrollCrypt01Hint02,
        ScrollCrypt01Hint03,
        NotePrisoner01,
        NotePrisoner02,
        NotePrisoner03,
        NotePrisoner04,
        NotePrisoner05,
        NoteGuardWard01,
        NoteGuardWard02,
        NoteGuardWard03,
        NoteGuardWard04,
        NoteGuardWard05,
        NoteGuardWard06,
        NoteElora01,
        NoteElora02,
        NoteElora03,
        NoteElora04,
        NoteElora05,
        NoteElora06,
        NoteElora07,
        NoteElora08,
        NoteElora09,
        NoteElora10,
        NoteElayne01,
        NoteElayne02,
        NoteElayne03,
        NoteElayne04,
        NoteElayne05,
        NoteElayne06,
        NoteElayne07,
        NoteElayne08,
        NoteElayne09,
        NoteElayne10,
        NoteWizard01,
        NoteWizard02,
        NoteWizard03,
        NoteWizard04,
        NoteWizard05,
        NoteDravivan01,
        NoteDravivan02,
        NoteDravivan03,
        NoteDravivan04,
        NoteDravivan05,
        NoteDravivan06,
        NoteDravivan07,
        NoteDravivan08,
        NoteDravivan09,
        NoteDravivan10,
        NoteDravivan11,
        NoteDravivan12,
        NoteDravivan13,
        NoteDravivan14,
        NoteDravivan15,
        NoteDravivan16,
        ScrollOfHealRegeneration,
        ScrollOfHealRegenerationGroup,
        ScrollOfHeal,
        ScrollOfHealGroup,
        ScrollOfArmor,
        ScrollOfArmorGroup,
        ScrollOfBenediction,
        ScrollOfBenedictionGroup,
        ScrollOfWeapon,
        ScrollOfWeaponGroup,
        ScrollOfConvertHealthToMagic,
        ScrollOfConvertMagicToHealth,
        ScrollOfFireResistanceGroup,
        ScrollOfIceResistanceGroup,
        ScrollOfPoisonResistanceGroup,
        ScrollOfLightResistanceGroup,
        NoteWizard06,
        NoteWizard07,
        NoteWizard08,
        NoteBloodSand01,
        NoteBloodSand02,
        NoteEirdeyr,
        NoteTreasureHunter01,
        NoteTreasureHunter02,
        NoteTreasureHunter03,
        NoteTreasureHunter04,
        NoteTreasureHunter05,
        NoteTreasureHunter06,
    }

    /// <summary>
    /// Backs the ShieldType slot. Buckler is 1 and TowerShield is 15.
    /// </summary>
    public enum ShieldType
    {
        None,
        Buckler,
        PlankShield,
        BoneShield,
        WoodenShield,
        SkullBullShield,
        HeaterShield,
        HeaterSpikeShield,
        KiteShield,
        RoundShield,
        ReinforcedShield,
        SpikedShield,
        IronGreatShield,
        WingedGreatShield,
        WingedGreatGoldShield,
        TowerShield
    }

    /// <summary>
    /// Spell identifiers in declaration order: None is 0, FireBall is 1 and SlimeSpit is last. Each
    /// ProtoEnum name repeats its member name.
    /// </summary>
    public enum SpellName
    {
        [ProtoEnum(Name = "None")] None,
        [ProtoEnum(Name = "FireBall")] FireBall,
        [ProtoEnum(Name = "FireBallTriple")] FireBallTriple,
        [ProtoEnum(Name = "FireStorm")] FireStorm,
        [ProtoEnum(Name = "FireExplosion_AOE")] FireExplosion_AOE,
        [ProtoEnum(Name = "IceBolt")] IceBolt,
        [ProtoEnum(Name = "IceBoltTriple")] IceBoltTriple,
        [ProtoEnum(Name = "IceExplosion_AOE")] IceExplosion_AOE,
        [ProtoEnum(Name = "IceWall")] IceWall,
        [ProtoEnum(Name = "PoisonArrow")] PoisonArrow,
        [ProtoEnum(Name = "PoisonMyst")] PoisonMyst,
        [ProtoEnum(Name = "PoisonArrowTriple")] PoisonArrowTriple,
        [ProtoEnum(Name = "PoisonSwarm")] PoisonSwarm,
        [ProtoEnum(Name = "Light")] Light,
        [ProtoEnum(Name = "LightningBolt")] LightningBolt,
        [ProtoEnum(Name = "LightningTrail")] LightningTrail,
        [ProtoEnum(Name = "LightSphere")] LightSphere,
        [ProtoEnum(Name = "FireResistance")] FireResistance,
        [ProtoEnum(Name = "IceResistance")] IceResistance,
        [ProtoEnum(Name = "PoisonResistance")] PoisonResistance,
        [ProtoEnum(Name = "LightResistance")] LightResistance,
        [ProtoEnum(Name = "Invisibility")] Invisibility,
        [ProtoEnum(Name = "UnderwaterBreathing")] UnderwaterBreathing,
        [ProtoEnum(Name = "Portal")] Portal,
        [ProtoEnum(Name = "Lightweight")] Lightweight,
        [ProtoEnum(Name = "StrengthIncrease")] StrengthIncrease,
        [ProtoEnum(Name = "DexterityIncrease")] DexterityIncrease,
        [ProtoEnum(Name = "LuckIncrease")] LuckIncrease,
        [ProtoEnum(Name = "PoisonExplosion_AOE")] PoisonExplosion_AOE,
        [ProtoEnum(Name = "PoisonSwarmExplosion")] PoisonSwarmExplosion,
        [ProtoEnum(Name = "FireBallExplosion")] FireBallExplosion,
        [ProtoEnum(Name = "IceBoltExplosion")] IceBoltExplosion,
        [ProtoEnum(Name = "IceWallColumnSequence")] IceWallColumnSequence,
        [ProtoEnum(Name = "EarthWallColumnMulti")] EarthWallColumnMulti,
        [ProtoEnum(Name = "Armor")] Armor,
        [ProtoEnum(Name = "HealRegeneration")] HealRegeneration,
        [ProtoEnum(Name = "Heal")] Heal,
        [ProtoEnum(Name = "FireResistanceGroup")] FireResistanceGroup,
        [ProtoEnum(Name = "IceResistanceGroup")] IceResistanceGroup,
        [ProtoEnum(Name = "PoisonResistanceGroup")] PoisonResistanceGroup,
        [ProtoEnum(Name = "LightResistanceGroup")] LightResistanceGroup,
        [ProtoEnum(Name = "FireBolt")] FireBolt,
        [ProtoEnum(Name = "ArmorGroup")] ArmorGroup,
        [ProtoEnum(Name = "HealRegenerationGroup")] HealRegenerationGroup,
        [ProtoEnum(Name = "HealGroup")] HealGroup,
        [ProtoEnum(Name = "Benediction")] Benediction,
        [ProtoEnum(Name = "BenedictionGroup")] BenedictionGroup,
        [ProtoEnum(Name = "EnchantWeaponSelf")] EnchantWeaponSelf,
        [ProtoEnum(Name = "EnchantArmorSelf")] EnchantArmorSelf,
        [ProtoEnum(Name = "ConvertHealthToMagic")] ConvertHealthToMagic,
        [ProtoEnum(Name = "ConvertMagicToHealth")] ConvertMagicToHealth,
        [ProtoEnum(Name = "Weapon")] Weapon,
        [ProtoEnum(Name = "WeaponGroup")] WeaponGroup,
        [ProtoEnum(Name = "LightweightGroup")] LightweightGroup,
        [ProtoEnum(Name = "FireBreath")] FireBreath,
        [ProtoEnum(Name = "SlimeSpit")] SlimeSpit,


    }

    /// <summary>
    /// Grouped by rune family. PowerRune0 to PowerRune5 are 1 to 6, ElementRune0 to ElementRune5
    /// are 7 to 12, FormRune0 to FormRune3 are 13 to 16, and ClassRune0 to ClassRune2 are 17 to 19.
    /// </summary>
    public enum SpellRuneType
    {
        None,

        PowerRune0,
        PowerRune1,
        PowerRune2,
        PowerRune3,
        PowerRune4,
        PowerRune5,

        ElementRune0,
        ElementRune1,
        ElementRune2,
        ElementRune3,
        ElementRune4,
        ElementRune5,

        FormRune0,
        FormRune1,
        FormRune2,
        FormRune3,

        ClassRune0,
        ClassRune1,
        ClassRune2,
    }

    /// <summary>
    /// A bit set where each member owns one bit, so spells can combine types with |. For example,
    /// FireArcane | FireResistance = 17. The next free bit after AirArcane is 536870912. Bit 31 is the
    /// last one an int enum can hold.
    /// </summary>
    [System.Flags]
    [ProtoContract(EnumPassthru = true)]
    public enum SpellType
    {
        /// <summary>
        /// None is the empty set: value.HasFlag(SpellType.None) is true for every value, so a check
        /// for no flags needs == None.
        /// </summary>
        [ProtoEnum(Name = "None")] None = 0,
        [ProtoEnum(Name = "FireArcane")] FireArcane = 1,
        [ProtoEnum(Name = "IceArcane")] IceArcane = 2,
        [ProtoEnum(Name = "PoisonArcane")] PoisonArcane = 4,
        [ProtoEnum(Name = "LightArcane")] LightArcane = 8,
        [ProtoEnum(Name = "FireResistance")] FireResistance = 16,
        [ProtoEnum(Name = "IceResistance")] IceResistance = 32,
        [ProtoEnum(Name = "PoisonResistance")] PoisonResistance = 64,
        [ProtoEnum(Name = "LightResistance")] LightResistance = 128,
        [ProtoEnum(Name = "NatureArcane")] NatureArcane = 256,
        [ProtoEnum(Name = "ConjurationArcane")] ConjurationArcane = 512,
        [ProtoEnum(Name = "Invisibility")] Invisibility = 1024,
        [ProtoEnum(Name = "UnderwaterBreathing")] UnderwaterBreathing = 2048,
        [ProtoEnum(Name = "Portal")] Portal = 4096,
        [ProtoEnum(Name = "Lightweight")] Lightweight = 8192,
        [ProtoEnum(Name = "StrengthIncrease")] StrengthIncrease = 16384,
        [ProtoEnum(Name = "DexterityIncrease")] DexterityIncrease = 32768,
        [ProtoEnum(Name = "LuckIncrease")] LuckIncrease = 65536,
        [ProtoEnum(Name = "HealRegeneration")] HealRegeneration = 131072,
        [ProtoEnum(Name = "Heal")] Heal = 262144,
        [ProtoEnum(Name = "Armor")] Armor = 524288,
        [ProtoEnum(Name = "Benediction")] Benediction = 1048576,
        [ProtoEnum(Name = "Weapon")] Weapon = 2097152,
        /// <summary>
        /// Arcane, Buff and Damage are single bits of their own and do not combine the element
        /// bits. FireArcane | IceArcane is 3, not Arcane.
        /// </summary>
        [ProtoEnum(Name = "Arcane")] Arcane = 4194304,
        [ProtoEnum(Name = "Buff")] Buff = 8388608,
        [ProtoEnum(Name = "Damage")] Damage = 16777216,
        [ProtoEnum(Name = "LifeSteal")] LifeSteal = 33554432,
        [ProtoEnum(Name = "Sprint")] Sprint = 67108864,
        [ProtoEnum(Name = "ManaBoost")] ManaBoost = 134217728,
        [ProtoEnum(Name = "AirArcane")] AirArcane = 268435456
    }

    /// <summary>
    /// Offensive is 0, so it is the value of an unset field. ReturnSpellUtilityEnumType instead
    /// falls back to Utility for unknown text.
    /// </summary>
    public enum SpellUtilityType
    {
        Offensive, Defensive, Utility
    }

    /// <summary>
    /// SpiritLevel1 is 1 and SpiritLevel8 is 8, so each integer value equals its level number.
    /// </summary>
    public enum SpiritType
    {
        None,
        SpiritLevel1,
        SpiritLevel2,
        SpiritLevel3,
        SpiritLevel4,
        SpiritLevel5,
        SpiritLevel6,
        SpiritLevel7,
        SpiritLevel8,
    }

    /// <summary>
    /// Backs the StaffType slot. FireStaff is 1 and SunStaff is 11.
    /// </summary>
    public enum StaffType
    {
        None,
        FireStaff,
        FrostStaff,
        LightStaff,
        ManaStaff,
        PoisonStaff,
        StoneStaff,
        SummoningStaff,
        ShamanStaff,
        WoodStaff,
        DruidStaff,
        SunStaff
    }

    /// <summary>
    /// Backs the ThrowingWeaponType slot. ShortJavelin is 1 and Stone is 13.
    /// </summary>
    public enum ThrowingWeaponType
    {
        None,
        ShortJavelin,
        LongJavelin,
        ThrowingAxe,
        ThrowingVicousAxe,
        ThrowingKnife,
        ThrowingKnifeCursed,
        Shuriken,
        Spear,
        FireBomb,
        IceBomb,
        PoisonBomb,
        LightBomb,
        Stone,
    }

    /// <summary>
    /// Serialized by protobuf-net as 0, 1 and 2. Empty is 0, so it is the value of an unset field.
    /// </summary>
    [ProtoContract(EnumPassthru = true)]
    public enum TorchStatus
    {
        [ProtoEnum(Name = "Empty")] Empty,
        [ProtoEnum(Name = "Half")] Half,
        [ProtoEnum(Name = "Full")] Full
    }

    /// <summary>
    /// Backs the treasureMapType slot, whose category string is "treasureMap".
    /// TreasureMap_Beach06_Under01 is 1 and TreasureMap_Beach_Allayna01 is 8.
    /// </summary>
    public enum TreasureMapType
    {
        [ProtoEnum(Name = "None")] None,
        [ProtoEnum(Name = "TreasureMap_Beach06_Under01")] TreasureMap_Beach06_Under01,
        [ProtoEnum(Name = "TreasureMap_Beach06_Under02")] TreasureMap_Beach06_Under02,
        [ProtoEnum(Name = "TreasureMap_Beach06_Under03")] TreasureMap_Beach06_Under03,
        [ProtoEnum(Name = "TreasureMap_Beach06_Under04")] TreasureMap_Beach06_Under04,
        [ProtoEnum(Name = "TreasureMap_ForestCastle01")] TreasureMap_ForestCastle01,
        [ProtoEnum(Name = "TreasureMap_ForestRuins01")] TreasureMap_ForestRuins01,
        [ProtoEnum(Name = "TreasureMap_Beach01_Joymanda01")] TreasureMap_Beach01_Joymanda01,
        [ProtoEnum(Name = "TreasureMap_Beach_Allayna01")] TreasureMap_Beach_Allayna01,
    }

    /// <summary>
    /// Backs the TrousersType slot. StrapTrousers is 1 and GuardianTrousers is 15.
    /// </summary>
    public enum TrousersType
    {
        None,
        StrapTrousers,
        PaddedTrousers,
        ProtectiveTrousers,
        TravelersTrousers,
        FurTrousers,
        LeatherTrousers,
        RefinedTrousers,
        ToughenedTrousers,
        FortifiedLeatherTrousers,
        FortifiedDarkTrousers,
        HeavyTrousers,
        ScaledTrousers,
        ChainTrousers,
        PlatedTrousers,
        GuardianTrousers
    }

    /// <summary>
    /// Backs the TwoHandWeaponType slot. BroadSword is 1 and SwordStatueComplete is 19.
    /// </summary>
    public enum TwoHandWeaponType
    {
        None,
        BroadSword,
        Claymore,
        Espadon,
        GreatSword,
        GreatHammer,
        GiantClub,
        GiantSpikedClub,
        Maul,
        ScytheOfJustice,
        SpikedMaul,
        ButcherGreatAxe,
        BoneRipper,
        BattleGreatAxe,
        RipperCleaver,
        GoldGreatAxe,
        OrnateGreateAxe,
        WingsOfJustice,
        GreateAxeDeamonSlayer,
        SwordStatueComplete
    }

    /// <summary>
    /// A separate type from WeaponSlashType even though their first members line up. Converting by
    /// integer maps Bullet, 4 here, to Arrow, 4 there.
    /// </summary>
    public enum WeaponAttackCategory
    {
        None,
        Blunt,
        Piercing,
        Slash,
        Bullet
    }

    /// <summary>
    /// Small is 0, so it is the value of an unset field.
    /// </summary>
    public enum WeaponSize
    {
        Small,
        Large
    }

    /// <summary>
    /// Values run from None at 0 to Bomb at 6. Blunt, Pierce and Slash sit at the same positions as
    /// Blunt, Piercing and Slash in WeaponAttackCategory.
    /// </summary>
    public enum WeaponSlashType
    {
        None,
        Blunt,
        Pierce,
        Slash,
        Arrow,
        Bolt,
        Bomb
    }

    /// <summary>
    /// Values run from None at 0 to Ammo at 13, in declaration order. This is a separate type from
    /// WeaponSlashType, so Arrow is 1 here but 4 there.
    /// </summary>
    public enum WeaponType
    {
        None,
        Arrow,
        Axe,
        Bolt,
        Bomb,
        Bow,
        CrossBow,
        Dagger,
        Hammer,
        Staff,
        Sword,
        Throw,
        Pistol,
        Ammo
    }
}
