using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Classes;

/// <summary>
/// Class used to store all informations about the player class in a scriptable object
/// </summary>
[Serializable]
[ProtoContract]
public class Classes
{
    /// <summary>
    /// Set the possible classes, this enum is a flag enum, set them using binary bits value like 1,2,4,8,16, etc..
    /// </summary>
    [Flags]
    [ProtoContract(EnumPassthru = true)]
    public enum Class
    {
        /// <summary>
        /// Common is zero, so it has no bit of its own and can't be tested with HasFlag; the class
        /// lists below leave it out.
        /// </summary>
        [ProtoEnum(Name = "Common", Value = 0)] Common = 0,
        /// <summary>
        /// Each class is its own bit, so several classes can share one int. The raw int is what
        /// gets saved, so changing a value changes what old saves load as.
        /// </summary>
        [ProtoEnum(Name = "Ranger", Value = 1)] Ranger = 1,
        [ProtoEnum(Name = "Warrior", Value = 2)] Warrior = 2,
        [ProtoEnum(Name = "Mage", Value = 4)] Mage = 4,
        [ProtoEnum(Name = "Artisan", Value = 8)] Artisan = 8,
        [ProtoEnum(Name = "Enchanter", Value = 16)] Enchanter = 16,
        [ProtoEnum(Name = "Necromancer", Value = 32)] Necromancer = 32,
        [ProtoEnum(Name = "Priest", Value = 64)] Priest = 64,
        [ProtoEnum(Name = "Paladin", Value = 128)] Paladin = 128,
        [ProtoEnum(Name = "Barbarian", Value = 256)] Barbarian = 256,
        [ProtoEnum(Name = "Thief", Value = 512)] Thief = 512,
        [ProtoEnum(Name = "Vagabond", Value = 1024)] Vagabond = 1024,
        [ProtoEnum(Name = "Scholar", Value = 2048)] Scholar = 2048,
        [ProtoEnum(Name = "Commoner", Value = 4096)] Commoner = 4096,
    }

    /// <summary>
    /// Global class bonus when applying the starting gear
    /// </summary>
    public enum UniqueClassBonusType
    {
        /// <summary>
        /// None is zero, so a default value means no bonus.
        /// </summary>
        None = 0,
        ScholarXPBonus,
        ThiefChestBonus,
    }

    /// <summary>
    /// The ProtoMember numbers are the save keys. A field can be renamed without touching saves,
    /// but a number must never be reused or changed.
    /// </summary>
    [ProtoMember(1)]
    public string className;
    [ProtoMember(2)]
    public int id;
    [ProtoMember(3)]
    public bool isAvailable;

    [ProtoMember(4)]
    public int hpPerLevel;
    [ProtoMember(5)]
    public int mpPerLevel;
    [ProtoMember(6)]
    public int baseHPModifier;
    [ProtoMember(7)]
    public int baseMPModifier;

    /// <summary>
    /// Read positionally, one entry per ability, in the order the rest of the game uses.
    /// </summary>
    [ProtoMember(8)]
    public int[] minAbilitiesReqs;

    //Resistance
    [ProtoMember(9)]
    public int[] resistanceBonuses;
    /// <summary>
    /// Paired by index with resistanceBonuses, so both arrays must keep the same length and order.
    /// </summary>
    [ProtoMember(10)]
    public string[] resistances;
    [ProtoMember(11)]
    public int[] resistancesEveryLevels;

    //Abilities
    [ProtoMember(12)]
    public int[] abilityBonuses;
    [ProtoMember(13)]
    public string[] abilities;
    /// <summary>
    /// Paired by index with abilityBonuses.
    /// </summary>
    [ProtoMember(14)]
    public int[] abilitiesEveryLevels;

    //Gear
    [ProtoMember(15)]
    public string[] startingGear;
    /// <summary>
    /// Paired by index with startingGear. An amount of zero or less counts as no gear in
    /// ReturnIfClassHasStartingGear.
    /// </summary>
    [ProtoMember(16)]
    public int[] gearAmount;

    [ProtoMember(17)]
    public int maxAbilityPointsStart;

    //Skill Points
    [ProtoMember(18)]
    public int skillPointsBonus;
    [ProtoMember(19)]
    public int skillPointsEveryLevels;

    //Skills
    [ProtoMember(20)]
    public string[] startingSkills;
    /// <summary>
    /// Paired by index with startingSkills.
    /// </summary>
    [ProtoMember(21)]
    public int[] skillsPointsAtStart;

    //Runes
    [ProtoMember(22)]
    public string[] startingRunes;

    //Spells
    [ProtoMember(23)]
    public string[] startingSpells;

    //Immunities
    [ProtoMember(24)]
    public int[] immunitiesBonuses;
    /// <summary>
    /// Paired by index with immunitiesBonuses. IsImmuneToEffect reads only these names.
    /// </summary>
    [ProtoMember(25)]
    public string[] immunities;

    //Unique stats that depend of the class (example: thief has a bonus to find locked objects)
    [ProtoMember(30)]
    public string[] uniqueClassDesc;
    /// <summary>
    /// Paired by index with uniqueClassDesc. The lookup compares each entry against the lowercased
    /// bonus type name, so an entry must read like "scholarxpbonus" to match.
    /// </summary>
    [ProtoMember(31)]
    public int[] uniqueClassBonuses;

    //Options
    [ProtoMember(40)]
    public bool unlockAllRunes;
    [ProtoMember(50)]
    public bool unlockAllSpells;

    /// <summary>
    /// Tag 500 sits far from the others, so new fields can take lower numbers without clashing.
    /// </summary>
    [ProtoMember(500)] public Class characterClass;

    /// <summary>
    /// Return true if the player class is a disabled class (currently the Necromancer)
    /// </summary>
    /// <param name="playerClass"></param>
    /// <returns></returns>
    public static bool ReturnIfClassIsDisabled(string playerClass)
    {
        // This is an exact, case-sensitive string comparison against the name from
        // ReturnPlayerClassString.
        if (ReturnPlayerClassString(Class.Necromancer) == playerClass)
            return true;

        return false;
    }

    /// <summary>
    /// Returns the playerclass to string (used for readable class name)
    /// </summary>
    /// <param name="playerClass"></param>
    /// <returns></returns>
    public static string ReturnPlayerClassString(Class playerClass)
    {
        // Each case matches a single value, so a combined flag value falls through to the empty
        // string.
        switch (playerClass)
        {
            case Class.Common:
                return "Common";
            case Class.Ranger:
                return "Ranger";
            case Class.Warrior:
                return "Warrior";
            case Class.Mage:
                return "Mage";
            case Class.Artisan:
                return "Artisan";
            case Class.Enchanter:
                return "Enchanter";
            case Class.Necromancer:
                return "Necromancer";
            case Class.Priest:
                return "Priest";
            case Class.Paladin:
                return "Paladin";
            case Class.Barbarian:
                return "Barbarian";
            case Class.Thief:
                return "Thief";
            case Class.Vagabond:
                return "Vagabond";
            case Class.Scholar:
                return "Scholar";
            case Class.Commoner:
                return "Commoner";
            default:
                return "";
        }
    }

    /// <summary>
    /// Return all the different class of the character in a list Enum
    /// </summary>
    /// <returns></returns>
    public static List<Class> ReturnAllPlayerClass()
    {
        // Enum.GetValues returns the values in ascending order, so the list runs from Ranger to
        // Commoner.
        return Enum.GetValues(typeof(Class)).Cast<Class>().Where(x => x != Class.Common).ToList();
    }

    /// <summary>
    /// Return all the different class of the character as a list of strings
    /// </summary>
    /// <returns></returns>
    public static List<string> ReturnAllPlayerClassToString()
    {
        // ToString gives the identifier names, which match ReturnPlayerClassString for single-flag
        // values.
        return Enum.GetValues(typeof(Class)).Cast<Class>().Where(x => x != Class.Common).Select(x => x.ToString()).ToList();
    }

    /// <summary>
    /// Return true if the player class is available to choose on the main menu
    /// </summary>
    /// <returns></returns>
    public bool IsClassAvailable()
    {
        return isAvailable;
    }

    /// <summary>
    /// Return true if the player class is immune to one of the effects passed in parameter
    /// </summary>
    /// <param name="resistanceType"></param>
    /// <returns></returns>
    public bool IsImmuneToEffect(string resistanceType)
    {
        // This is an exact, case-sensitive match. An empty array returns false, and a null array
        // throws.
        foreach (var immunity in immunities)
            if (immunity == resistanceType)
                return true;

        return false;
    }

    /// <summary>
    /// Return specific class bonuses, depending of the bonus type passed in parameter,
    /// Use the corresponding array index for the right bonus amount, return -1 if failed
    /// </summary>
    /// <param name="classBonusType"></param>
    /// <returns></returns>
    public int ReturnUniqueClassBonus(UniqueClassBonusType classBonusType)
    {
        // Only ScholarXPBonus and ThiefChestBonus are looked up. Every other type reaches the final -1.
        if (classBonusType == UniqueClassBonusType.ScholarXPBonus || classBonusType == UniqueClassBonusType.ThiefChestBonus)
        {
            // Returning -1 on a length mismatch keeps the loop from indexing past the shorter
            // array.
            if (uniqueClassDesc.Length != uniqueClassBonuses.Length)
            {
                //WARNING, the two class description AND bonuses must have the same length
                return -1;
            }

            // The first matching description wins, so later duplicates are never read.
            for (int i = 0; i < uniqueClassBonuses.Length; i++)
            {
                // For example, ScholarXPBonus becomes "scholarxpbonus" before the comparison.
                if (uniqueClassDesc[i] == classBonusType.ToString().ToLower())
                {
                    return uniqueClassBonuses[i];
                }
            }
        }

        //Automatic fail
        return -1;
    }

    /// <summary>
    /// Return true if the class has resistance bonuses associated
    /// </summary>
    /// <returns></returns>
    public bool ReturnIfClassHasResistanceBonuses()
    {
        // Only strictly positive entries count, so zeros used as placeholders still report no
        // bonus. An empty array returns false.
        return resistanceBonuses.Any(x => x > 0);
    }

    /// <summary>
    /// Return true if the class has Ability bonuses associated
    /// </summary>
    /// <returns></returns>
    public bool ReturnIfClassHasAbilityBonuses()
    {
        // Same rule as above: only positive entries count.
        return abilityBonuses.Any(x => x > 0);
    }

    /// <summary>
    /// Return true if the class has immunities bonuses associated
    /// </summary>
    /// <returns></returns>
    public bool ReturnIfClassHasImmunities()
    {
        // Same rule as above: only positive entries count.
        return immunitiesBonuses.Any(x => x > 0);
    }

    /// <summary>
    /// Return true if the class has unique class bonuses associated
    /// </summary>
    /// <returns></returns>
    public bool ReturnIfClassHasUniqueClassBonuses()
    {
        // Same rule as above: only positive entries count.
        return uniqueClassBonuses.Any(x => x > 0);
    }

    /// <summary>
    /// Return true if the class has starting gear
    /// </summary>
    /// <returns></returns>
    public bool ReturnIfClassHasStartingGear()
    {
        // Same rule as above: only positive entries count.
        return gearAmount.Any(x => x > 0);
    }
}
