using System.Collections.Generic;
using System;
using System.Linq;

/// <summary>
/// this class serves to return a Dictionary of the enum names, now converted to an enum
/// </summary>
public static class EnumToString
{

    // ResourceEnum

    public static Dictionary<string, ResourcesEnum.ResistanceType> DictOfResistanceTypeEnums = new Dictionary<string, ResourcesEnum.ResistanceType>();
    public static Dictionary<string, ResourcesEnum.Class> DictOfClassTypeEnums = new Dictionary<string, ResourcesEnum.Class>();
    public static Dictionary<ResourcesEnum.Class, string> DictOfClassString = new Dictionary<ResourcesEnum.Class, string>();
    public static Dictionary<ResourcesEnum.QuestType, string> DictOfQuestItemString = new Dictionary<ResourcesEnum.QuestType, string>();
    public static Dictionary<string, ResourcesEnum.AbilityType> DictOfAbilityTypeEnums = new Dictionary<string, ResourcesEnum.AbilityType>();
    public static Dictionary<string, ResourcesEnum.EffectBonusType> DictOfEffectBonusTypeEnums = new Dictionary<string, ResourcesEnum.EffectBonusType>();
    public static Dictionary<ResourcesEnum.EffectBonusType, string> DictOfEffectBonusString = new Dictionary<ResourcesEnum.EffectBonusType, string>();
    public static Dictionary<string, Creatures.CreatureType> DictOfCreatureTypeEnums = new Dictionary<string, Creatures.CreatureType>();
    public static Dictionary<Creatures.CreatureType, string> DictOfCreatureString = new Dictionary<Creatures.CreatureType, string>();
    public static Dictionary<string, ResourcesEnum.SpellType> DictOfSpellTypeEnums = new Dictionary<string, ResourcesEnum.SpellType>();
    public static Dictionary<ResourcesEnum.SpellType, string> DictOfSpellStrings = new Dictionary<ResourcesEnum.SpellType, string>();

    // GameplayTrigger
    public static Dictionary<GameplayTrigger.TriggerStateRequired, string> DictOfTriggerStateRequired = new Dictionary<GameplayTrigger.TriggerStateRequired, string>();
    public static Dictionary<GameplayTrigger.TriggerStateCurrent, string> DictOfTriggerStateCurrent = new Dictionary<GameplayTrigger.TriggerStateCurrent, string>();


    /// <summary>
    /// Fills every lookup table; call once before any Return method that has no lazy fill, or those
    /// throw on lookup.
    /// </summary>
    public static void SetAllEnumToString()
    {
        SetCreatureTypeEnumString();
        SetCreatureString();
        SetTriggerStateCurrent();
        SetTriggerStateRequired();
        SetSpellTypeEnumString();
        SetBonusEffectTypeEnumString();
        SetResistanceEnumString();
        SetAbilityEnumString();
        SetBonusEffectString();
        SetResourcesClassTypeEnumString();
        SetResourcesClassString();
        SetResourcesQuestString();
        SetSpellString();

    }

    public static void SetTriggerStateRequired()
    {
        // Maps each enum value to its declared name, so the text equals the enum identifier.
        DictOfTriggerStateRequired = Enum.GetNames(typeof(GameplayTrigger.TriggerStateRequired))
                            .ToDictionary(x => (GameplayTrigger.TriggerStateRequired)Enum.Parse(typeof(GameplayTrigger.TriggerStateRequired), x), x => x);
    }

    public static void SetTriggerStateCurrent()
    {
        DictOfTriggerStateCurrent = Enum.GetNames(typeof(GameplayTrigger.TriggerStateCurrent))
                           .ToDictionary(x => (GameplayTrigger.TriggerStateCurrent)Enum.Parse(typeof(GameplayTrigger.TriggerStateCurrent), x), x => x);
    }


    /// <summary>
    /// Fill the dictionary that gets a SpellType enum from a string. <br/>
    /// <br/>
    /// You can get the string from an enum with the DictOfSpellStrings dict.
    /// </summary>
    public static void SetSpellTypeEnumString()
    {
        // Name-to-enum tables ignore case, so "fire" and "Fire" find the same entry; enum-to-name
        // tables compare values exactly.
        DictOfSpellTypeEnums = Enum.GetNames(typeof(ResourcesEnum.SpellType)).ToDictionary(x => x, x => (ResourcesEnum.SpellType)Enum.Parse(typeof(ResourcesEnum.SpellType), x), StringComparer.OrdinalIgnoreCase);
    }


    /// <summary>
    /// Fill the dictionary that gets a string from a SpellType enum. <br/>
    /// You can get the enum from a string with the DictOfSpellTypeEnums dict.
    /// </summary>
    public static void SetSpellString()
    {
        DictOfSpellStrings = Enum.GetNames(typeof(ResourcesEnum.SpellType))
                            .ToDictionary(x => (ResourcesEnum.SpellType)Enum.Parse(typeof(ResourcesEnum.SpellType), x), x => x);
    }





    /// <summary>
    /// Fill the dictionary that gets a Class enum from a string. <br/>
    /// <br/>
    /// You can get the string from an enum with the DictOfClassString dict.
    /// </summary>
    public static void SetResourcesClassTypeEnumString()
    {
        // ToDictionary throws if two names differ only in case, because the comparer makes them
        // the same key.
        DictOfClassTypeEnums = Enum.GetNames(typeof(ResourcesEnum.Class)).ToDictionary(x => x, x => (ResourcesEnum.Class)Enum.Parse(typeof(ResourcesEnum.Class), x), StringComparer.OrdinalIgnoreCase);
    }


    /// <summary>
    /// Fill the dictionary that gets a string from a Class enum. <br/>
    /// You can get the enum from a string with the DictOfClassTypeEnums dict.
    /// </summary>
    public static void SetResourcesClassString()
    {
        // Two names with the same numeric value make Enum.Parse give the same key twice, and
        // ToDictionary then throws.
        DictOfClassString = Enum.GetNames(typeof(ResourcesEnum.Class))
                            .ToDictionary(x => (ResourcesEnum.Class)Enum.Parse(typeof(ResourcesEnum.Class), x), x => x);
    }



    public static void SetResourcesQuestString()
    {
        DictOfQuestItemString = Enum.GetNames(typeof(ResourcesEnum.QuestType))
                            .ToDictionary(x => (ResourcesEnum.QuestType)Enum.Parse(typeof(ResourcesEnum.QuestType), x), x => x);
    }

    public static void SetCreatureTypeEnumString()
    {
        DictOfCreatureTypeEnums = Enum.GetNames(typeof(Creatures.CreatureType)).ToDictionary(x => x, x => (Creatures.CreatureType)Enum.Parse(typeof(Creatures.CreatureType), x), StringComparer.OrdinalIgnoreCase);
    }

    public static void SetCreatureString()
    {
        DictOfCreatureString = Enum.GetNames(typeof(Creatures.CreatureType))
                           .ToDictionary(x => (Creatures.CreatureType)Enum.Parse(typeof(Creatures.CreatureType), x), x => x);
    }

    public static void SetBonusEffectTypeEnumString()
    {
        DictOfEffectBonusTypeEnums = Enum.GetNames(typeof(ResourcesEnum.EffectBonusType)).ToDictionary(x => x, x => (ResourcesEnum.EffectBonusType)Enum.Parse(typeof(ResourcesEnum.EffectBonusType), x), StringComparer.OrdinalIgnoreCase);
    }

    public static void SetBonusEffectString()
    {
        DictOfEffectBonusString = Enum.GetNames(typeof(ResourcesEnum.EffectBonusType))
                           .ToDictionary(x => (ResourcesEnum.EffectBonusType)Enum.Parse(typeof(ResourcesEnum.EffectBonusType), x), x => x);
    }

    public static void SetResistanceEnumString()
    {
        DictOfResistanceTypeEnums = Enum.GetNames(typeof(ResourcesEnum.ResistanceType)).ToDictionary(x => x, x => (ResourcesEnum.ResistanceType)Enum.Parse(typeof(ResourcesEnum.ResistanceType), x), StringComparer.OrdinalIgnoreCase);
    }


    public static void SetAbilityEnumString()
    {
        DictOfAbilityTypeEnums = Enum.GetNames(typeof(ResourcesEnum.AbilityType)).ToDictionary(x => x, x => (ResourcesEnum.AbilityType)Enum.Parse(typeof(ResourcesEnum.AbilityType), x), StringComparer.OrdinalIgnoreCase);
    }


    /// <summary>
    /// Get the Class enum from a string.
    /// </summary>
    public static ResourcesEnum.Class ReturnClassTypeEnumsFromString(string value)
    {
        // Throws KeyNotFoundException for an unknown name or if the table was never filled; null
        // throws ArgumentNullException.
        return DictOfClassTypeEnums[value];
    }

    /// <summary>
    /// Get the string from a Class enum. 
    /// </summary>
    public static string ReturnClassTypeStringFromEnum(ResourcesEnum.Class value)
    {
        return DictOfClassString[value];
    }



    /// <summary>
    /// Get the quest string from a QuestType enum. 
    /// </summary>
    public static string ReturnQuestStringFromEnum(ResourcesEnum.QuestType value)
    {
        return DictOfQuestItemString[value];
    }

    /// <summary>
    /// Get the SpellType enum from a string.
    /// </summary>
    public static ResourcesEnum.SpellType ReturnSpellTypeEnumsFromString(string value)
    {
        return DictOfSpellTypeEnums[value];
    }


    /// <summary>
    /// Get the spell string from a SpellType enum. 
    /// </summary>
    public static string ReturnSpellStringFromTypeEnum(ResourcesEnum.SpellType spell)
    {
        return DictOfSpellStrings[spell];
    }



    /// <summary>
    /// Get the CreatureString from a CreatureType enum.
    /// </summary>
    public static string ReturnCreatureStringFromEnum(Creatures.CreatureType creatureType)
    {
        // Fills the table on first use, so this lookup works without SetAllEnumToString.
        if (DictOfCreatureString.Count < 1)
        {
            SetCreatureString();
        }
        if (DictOfCreatureString.ContainsKey(creatureType))
        {
            return DictOfCreatureString[creatureType];
        }
        else
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "No creature found!" + creatureType.ToString());
        }
        // An unknown value logs an error and returns an empty string rather than throwing.
        return string.Empty;
    }

    /// <summary>
    /// Get the CreatureType enum from a string.
    /// </summary>
    public static Creatures.CreatureType ReturnCreatureTypeEnumsFromString(string value)
    {
        // Fills the table on first use, so this lookup works without SetAllEnumToString.
        if (DictOfCreatureTypeEnums.Count < 1)
        {
            SetCreatureTypeEnumString();
        }
        // A null value throws here, since Dictionary rejects null keys before the log branch.
        if (DictOfCreatureTypeEnums.ContainsKey(value))
        {
            return DictOfCreatureTypeEnums[value];
        }
        else
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "No creature found!" + value);
        }

        // Unknown names log an error and fall back to None instead of throwing.
        return Creatures.CreatureType.None;
    }

    /// <summary>
    /// Get the EffectBonusType enum from a string.
    /// </summary>
    public static ResourcesEnum.EffectBonusType ReturnEffectBonusTypeEnumsFromString(string value)
    {
        // Throws for an unknown name or an unfilled table; there is no lazy fill here.
        return DictOfEffectBonusTypeEnums[value];
    }

    /// <summary>
    /// Get the string from a EffectBonusType enum. 
    /// </summary>
    public static string ReturnEffectBonusTypeFromEnum(ResourcesEnum.EffectBonusType value)
    {
        return DictOfEffectBonusString[value];
    }


    /// <summary>
    /// Get the ResistanceType enum from a string.
    /// </summary>
    public static ResourcesEnum.ResistanceType ReturnResistanceTypeEnumsFromString(string value)
    {
        // Throws for an unknown name or an unfilled table; there is no lazy fill here.
        return DictOfResistanceTypeEnums[value];
    }



    /// <summary>
    /// Get the AbilityType enum from a string.
    /// </summary>
    public static ResourcesEnum.AbilityType ReturnAbilityTypeEnumsFromString(string value)
    {
        return DictOfAbilityTypeEnums[value];
    }

    /// <summary>
    /// Get the state string from a trigger TriggerStateCurrentEnum.
    /// </summary>
    public static string ReturnTriggerStateCurrentString(GameplayTrigger.TriggerStateCurrent value)
    {
        // Fills the table on first use; an enum value outside the declared names still throws.
        if (DictOfTriggerStateCurrent.Count < 1)
        {
            SetTriggerStateCurrent();
        }
        return DictOfTriggerStateCurrent[value];
    }

    /// <summary>
    /// get the state string from a trigger triggerStateRequiredEnum.
    /// </summary>
    public static string ReturnTriggerStateRequiredString(GameplayTrigger.TriggerStateRequired value)
    {
        // Fills the table on first use; an enum value outside the declared names still throws.
        if (DictOfTriggerStateRequired.Count < 1)
        {
            SetTriggerStateRequired();
        }
        return DictOfTriggerStateRequired[value];
    }
}
