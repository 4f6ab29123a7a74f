/*
 * Declares the saved data records for skills, spells and traits, a set of item types built on
 * ResourcesItem that add no members, and static helpers that turn those records into categories,
 * effect summaries and titles. Each record marks its persisted fields with protobuf-net
 * ProtoMember numbers, while sprites and similar runtime values carry no number and stay out of
 * the stream. Spells parses its string fields through ResourcesEnum on each call and copies its
 * effect fields into a SpellEffects object for callers. TitleTables reads a player's skill list,
 * sums the levels of skills from chosen classes and maps the filled share onto the Titles enum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Declares no members of its own, so its data and behaviour come entirely from ResourcesItem; the
/// same holds for the other empty item classes below.
/// </summary>
[Serializable]
[ProtoBuf.ProtoContract]
public class Ring : ResourcesItem
{

}
[Serializable]
[ProtoBuf.ProtoContract]
public class Scroll : ResourcesItem
{

}
[Serializable]
[ProtoBuf.ProtoContract]
public class Shield : ResourcesItem
{

}
/// <summary>
/// Protobuf-net identifies each field by its ProtoMember number, so renumbering or reusing a number
/// breaks reading data written with the old numbers, while renaming a field is harmless.
/// </summary>
[Serializable]
[ProtoBuf.ProtoContract]
public class Skills
{



    [ProtoBuf.ProtoMember(1)]
    public string skillName;
    [ProtoBuf.ProtoMember(2)]
    public int id;
    [ProtoBuf.ProtoMember(3)]
    public string skillClass;
    [ProtoBuf.ProtoMember(4)]
    public int currentLevel;
    [ProtoBuf.ProtoMember(5)]
    public int tempLevel;
    [ProtoBuf.ProtoMember(6)]
    public int maxLevel;
    [ProtoBuf.ProtoMember(7)]
    public bool isUnlockable;
    [ProtoBuf.ProtoMember(8)]
    public string[] unlockCondition;
    [ProtoBuf.ProtoMember(9)]
    public int[] unlockLevel;
    [ProtoBuf.ProtoMember(10)]
    public int[] skillCost;
    [ProtoBuf.ProtoMember(11)]
    public string[] skillCostClass;
    [ProtoBuf.ProtoMember(12)]
    public string[] childrenSkills;
    [ProtoBuf.ProtoMember(13)]
    public string skillBaseDescription;
    [ProtoBuf.ProtoMember(14)]
    public string skillUpgradeDescription;
    [ProtoBuf.ProtoMember(15)]
    public string spriteName;
    [ProtoBuf.ProtoMember(16)]
    public bool isUnlocked;
    [ProtoBuf.ProtoMember(17)]
    public string[] bonusTypes;
    [ProtoBuf.ProtoMember(18)]
    public float[] bonuses;
    [ProtoBuf.ProtoMember(19)]
    public string bonusDesc;
    [ProtoBuf.ProtoMember(20)]
    public ResourcesEnum.EffectBonusType effectBonusTypeEnum;
    [ProtoBuf.ProtoMember(21)]
    public int unlockPlayerLevel;
    [ProtoBuf.ProtoMember(22)]
    public int spentSkillPoints;

    [ProtoBuf.ProtoMember(23)]
    public float dmgApplied;



    [ProtoBuf.ProtoMember(24)]
    public string dmgAppliedDesc;
    [ProtoBuf.ProtoMember(25)]
    public string linkedSpellName;

    [ProtoBuf.ProtoMember(26)]
    public float[] bonusesDuration;

    [ProtoBuf.ProtoMember(27)]
    public string bonusesDurationDesc;


    /// <summary>
    /// Runtime-only sprite: it has no ProtoMember number, so protobuf-net skips it, and
    /// NonSerialized also keeps it out of Unity's and .NET's own serializers.
    /// </summary>
    [NonSerialized]
    public Sprite sprite;


    [ProtoBuf.ProtoMember(30)]
    public bool isBonusPercent;

    /// <summary>
    /// Enum.GetValues returns the values sorted by value, so the list runs Common, Primary,
    /// Secondary, Tertiary, Quaternian, Forbidden, Profession; no instance state is used.
    /// </summary>
    public List<SkillCategory> ReturnAllPlayerSkillCategory()
    {
        return Enum.GetValues(typeof(SkillCategory)).Cast<SkillCategory>().ToList();

    }


    [ProtoBuf.ProtoMember(40)]
    public string[] requiredStats;


    [ProtoBuf.ProtoMember(41)]
    public int[] requireStatsLevel;
    /// <summary>
    /// Treats its argument as a rank from 0 to 5, not as the flag value: 3 gives Tertiary, whose
    /// value is 4. Zero, negatives and anything above 5 all give Common, and no input yields
    /// Profession.
    /// </summary>
    public SkillCategory ReturnSkillCategoryIndex(int skillCost)
    {
        switch (skillCost)
        {
            case 1:
                return SkillCategory.Primary;
            case 2:
                return SkillCategory.Secondary;
            case 3:
                return SkillCategory.Tertiary;
            case 4:
                return SkillCategory.Quaternian;
            case 5:
                return SkillCategory.Forbidden;
            case 0:
                return SkillCategory.Common;
            default:
                return SkillCategory.Common;
        }
    }

    /// <summary>
    /// Values are powers of two so categories can be OR-ed together, with Common as zero meaning no
    /// flag set; EnumPassthru makes protobuf-net write the raw integer, so existing members must
    /// keep their numbers.
    /// </summary>
    [ProtoBuf.ProtoContract(EnumPassthru = true)]
    [Flags]
    public enum SkillCategory
    {
        [ProtoBuf.ProtoEnum(Name = "Common", Value = 0)]
        Common = 0,

        [ProtoBuf.ProtoEnum(Name = "Primary", Value = 1)]
        Primary = 1,

        [ProtoBuf.ProtoEnum(Name = "Secondary", Value = 2)]
        Secondary = 2,

        [ProtoBuf.ProtoEnum(Name = "Tertiary", Value = 4)]
        Tertiary = 4,

        [ProtoBuf.ProtoEnum(Name = "Quaternian", Value = 8)]
        Quaternian = 8,

        [ProtoBuf.ProtoEnum(Name = "Forbidden", Value = 16)]
        Forbidden = 16,

        [ProtoBuf.ProtoEnum(Name = "Profession", Value = 32)]
        Profession = 32,



    }

    /// <summary>
    /// Only single categories from Primary to Forbidden get their own text; Profession, Common and
    /// combined flags such as Primary | Secondary, whose value 3 matches no case, all fall to
    /// "Common".
    /// </summary>
    public static string ReturnSkillCategoryString(SkillCategory skillCategory)
    {
        switch (skillCategory)
        {
            case SkillCategory.Primary:
                return "Primary";
            case SkillCategory.Secondary:
                return "Secondary";

            case SkillCategory.Tertiary:
                return "Tertiary";
            case SkillCategory.Quaternian:
                return "Quaternian";
            case SkillCategory.Forbidden:
                return "Forbidden";
            case SkillCategory.Common:
                return "Common";
            default:
                return "Common";
        }
    }

}

[Serializable]
[ProtoBuf.ProtoContract]
public class SpellRune : ResourcesItem
{

}
[Serializable]
[ProtoBuf.ProtoContract]
public class Spells
{
    [ProtoBuf.ProtoMember(1)]
    public int id;
    [ProtoBuf.ProtoMember(2)]
    public string spellName;
    [ProtoBuf.ProtoMember(3)]
    public int level;
    [ProtoBuf.ProtoMember(4)]
    public float coolDown;
    [ProtoBuf.ProtoMember(5)]
    public int baseEffectBonus;
    [ProtoBuf.ProtoMember(6)]
    public float baseManaCost;
    [ProtoBuf.ProtoMember(7)]
    public float baseDuration;
    [ProtoBuf.ProtoMember(8)]
    public float remainingDuration;
    [ProtoBuf.ProtoMember(9)]
    public string spellType;
    [ProtoBuf.ProtoMember(10)]
    public ResourcesEnum.SpellType spellTypeEnum;
    [ProtoBuf.ProtoMember(11)]
    public string[] skillsReq;
    [ProtoBuf.ProtoMember(12)]
    public int[] skillsReqLevel;
    [ProtoBuf.ProtoMember(13)]
    public string statReq;
    [ProtoBuf.ProtoMember(14)]
    public int statReqLevel;
    [ProtoBuf.ProtoMember(15)]
    public string spellDesc;
    [ProtoBuf.ProtoMember(16)]
    public string spriteName;
    [ProtoBuf.ProtoMember(17)]
    public int[] spellCombinaison;

    [ProtoBuf.ProtoMember(18)]
    public bool hasBuff;
    [ProtoBuf.ProtoMember(20)]
    public int dotDmg;  //if -1, not dot dmg
    [ProtoBuf.ProtoMember(21)]
    public int dotTickDelay;
    [ProtoBuf.ProtoMember(22)]
    public int dotTickNb;
    [ProtoBuf.ProtoMember(23)]
    public int dotTickNbRemaining;
    [ProtoBuf.ProtoMember(24)]
    public int buffBonusOvertime;
    [ProtoBuf.ProtoMember(25)]
    public bool affectGroup;
    [ProtoBuf.ProtoMember(26)]
    public int buffBonus;

    [NonSerialized]
    public Sprite spellSprite;
    /// <summary>
    /// Has no ProtoMember number, so protobuf-net does not save it and it reads as false on any
    /// freshly created or loaded instance.
    /// </summary>
    public bool isPowerCalculated = false;
    [ProtoBuf.ProtoMember(40)]
    public bool isLearnt;
    [ProtoBuf.ProtoMember(41)]
    public bool canBeLearnt;



    [ProtoBuf.ProtoMember(42)]
    public bool isPotion;


    /// <summary>
    /// These defaults of -1 mark the values as unset; ReturnSpellEffects passes spellDuration and
    /// spellDmg through unchanged, so callers can receive -1 rather than zero.
    /// </summary>
    [ProtoBuf.ProtoMember(50)]
    public float spellDuration = -1;


    [ProtoBuf.ProtoMember(51)]
    public int spellDmg = -1;
    [ProtoBuf.ProtoMember(52)]
    public int potionBonusStat = -1;




    [ProtoBuf.ProtoMember(60)]
    public string spellUtilityType;


    /// <summary>
    /// Parses spellUtilityType through ResourcesEnum and derives the matching scroll bonus type for
    /// Offensive, Defensive and Utility. Any other parsed value leaves the out parameter at None,
    /// which is assigned before the switch so every path sets it.
    /// </summary>
    public ResourcesEnum.SpellUtilityType ReturnSpellUtilityEnumType(out ResourcesEnum.EffectBonusType effectBonusType)
    {
        ResourcesEnum.SpellUtilityType utilityType = ResourcesEnum.ReturnSpellUtilityEnumType(spellUtilityType);
        effectBonusType = ResourcesEnum.EffectBonusType.None;
        switch (utilityType)
        {
            case ResourcesEnum.SpellUtilityType.Offensive:
                effectBonusType = ResourcesEnum.EffectBonusType.ScrollSpellOffensive;
                break;
            case ResourcesEnum.SpellUtilityType.Defensive:
                effectBonusType = ResourcesEnum.EffectBonusType.ScrollSpellDefensive;
                break;
            case ResourcesEnum.SpellUtilityType.Utility:
                effectBonusType = ResourcesEnum.EffectBonusType.ScrollSpellUtility;
                break;
        }
        return utilityType;
    }




    /// <summary>
    /// Returns a table index, not a modifier: integer division by 10 already drops the remainder,
    /// so level 37 gives 3 and Math.Floor changes nothing. Results past the last index of
    /// PlayerFormulas.spellPowerDmgModifier are clamped, so with a five-entry table level 73 gives
    /// 4; only the upper end is clamped.
    /// </summary>
    public int ReturnSpellPowerForCreatureDmgs(int level)
    {
        int returnedPowervalueOnATable = (int)Math.Floor((double)(level / 10));

        if (returnedPowervalueOnATable > PlayerFormulas.spellPowerDmgModifier.Length - 1)
        {
            returnedPowervalueOnATable = PlayerFormulas.spellPowerDmgModifier.Length - 1;
        }
        return returnedPowervalueOnATable;
    }
    //Under water breathing, Invisibility, Lightweight are translated into "potions" into the loot and use effectTexts

    public bool ReturnIfPotionHasDurationFromSpellType()
    {
        return spellTypeEnum == ResourcesEnum.SpellType.UnderwaterBreathing || spellTypeEnum == ResourcesEnum.SpellType.Invisibility || spellTypeEnum == ResourcesEnum.SpellType.Lightweight;
    }

    /// <summary>
    /// Re-parses the string on every call and returns true only when it parses to Utility.
    /// </summary>
    public bool ReturnIfSpellUtilityType()
    {
        if (ResourcesEnum.ReturnSpellUtilityEnumType(spellUtilityType) == ResourcesEnum.SpellUtilityType.Utility)
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// Plain value holder filled by ReturnSpellEffects; it has no protobuf contract, so
    /// protobuf-net does not persist it.
    /// </summary>
    public class SpellEffects
    {
        public int dotDmg;
        public int effectEverySeconds;
        public int totalEffectDuration;
        public int buffBonus;
        public int buffBonusOvertime;
        public float spellDuration;
        public int dmgs;
        public float mpCost;
    }
    /// <summary>
    /// Derives each flag from the spell's own fields and copies values into a new SpellEffects;
    /// nothing on the spell itself is changed.
    /// </summary>
    public void ReturnSpellEffects(out bool isHealingOvertime, out bool isBuff, out bool isDot, out bool isResistance, out bool hasDuration, out bool isUtilityType, out SpellEffects effects)
    {
        effects = new SpellEffects();
        // Only positive values count, so both zero and -1 mean no damage over time; the same
        // positive test decides healing over time and buffs.
        isDot = dotDmg > 0;
        isHealingOvertime = buffBonusOvertime > 0;
        isBuff = buffBonus > 0;
        // Case-insensitive substring test, so any spellType containing the word, such as
        // "FireResistance", matches; spellType must not be null or this throws.
        isResistance = spellType.Contains("resistance", System.StringComparison.InvariantCultureIgnoreCase);
        // Mirrors hasBuff, not spellDuration, so a spell with a duration value but hasBuff false
        // reports no duration.
        hasDuration = hasBuff;
        isUtilityType = ReturnIfSpellUtilityType();
        effects.dotDmg = dotDmg;
        effects.effectEverySeconds = dotTickDelay;
        // Uses the full tick count, not dotTickNbRemaining: 5 ticks every 2 gives 10, in the same
        // unit as dotTickDelay.
        effects.totalEffectDuration = dotTickNb * dotTickDelay;
        effects.spellDuration = spellDuration;
        effects.dmgs = spellDmg;
        effects.buffBonusOvertime = buffBonusOvertime;
        effects.buffBonus = buffBonus;
        effects.mpCost = baseManaCost;
    }
}
[Serializable]
[ProtoBuf.ProtoContract]
public class Spirits : ResourcesItem
{

}
[Serializable]
[ProtoBuf.ProtoContract]
public class Staff : ResourcesItem
{

}
[Serializable]
[ProtoBuf.ProtoContract]
public class ThrowingWeapon : ResourcesItem
{

}
/// <summary>
/// All members are static, so callers use it without a component instance even though it derives
/// from MonoBehaviour.
/// </summary>
public class TitleTables : MonoBehaviour
{

    private static List<Titles> ReturnAllTitles()
    {
        return Enum.GetValues(typeof(Titles)).Cast<Titles>().ToList();
    }

    public static string ReturnTitleStringFromEnum(Titles myTitle)
    {
        return myTitle.ToString();
    }
    /// <summary>
    /// Enum.TryParse is case-sensitive here and also accepts numeric strings such as "3"; on
    /// failure it returns false and titleEnum is None.
    /// </summary>
    public static bool ReturnTitleEnum(string myTitleName, out Titles titleEnum)
    {
        return Enum.TryParse(myTitleName, out titleEnum);
    }

    /// <summary>
    /// Filters the player's skills by the string form of each requested class, sums their max and
    /// current levels, and splits the max total into as many equal integer steps as there are
    /// titles.
    /// </summary>
    public static Titles ReturnTitleFromPlayerSkillsLevel(PlayerManager.Player currentPlayer, List<Classes.Class> classesToCheck)
    {
        List<string> playerSkillsClassesToCheck = new List<string>();
        for (int i = 0; i < classesToCheck.Count; i++)
        {
            playerSkillsClassesToCheck.Add(Classes.ReturnPlayerClassString(classesToCheck[i]));
        }
        //Get the player skills level to convert into titles
        int playerSkillsMaxed = 0;
        int playerSkillsFilled = 0;

        for (int i = 0; i < currentPlayer.playerSkills.Count; i++)
        {
            if (playerSkillsClassesToCheck.Contains(currentPlayer.playerSkills[i].skillClass))
            {
                playerSkillsMaxed += currentPlayer.playerSkills[i].maxLevel;
                playerSkillsFilled += currentPlayer.playerSkills[i].currentLevel;
            }
        }
        var titles = ReturnAllTitles();
        // With nine titles, a max total below 9 gives a step of zero, which returns None before
        // any division by zero can happen.
        int stepPerPlayerLevel = playerSkillsMaxed / titles.Count;
        if (stepPerPlayerLevel <= 0)
        {
            return titles[0];
        }
        // Example: max 90 gives step 10; filled 35 gives 35 / 10 - 1 = 2, so ProfessionLvl2.
        // Filled 10 to 19 gives index 0 and below 10 gives -1, both None, and any index outside
        // the list also falls back to None.
        int checkedTitleIndex = playerSkillsFilled / stepPerPlayerLevel - 1;
        if (titles.Count > checkedTitleIndex && checkedTitleIndex >= 0)
        {
            return titles[checkedTitleIndex];
        }
        else
            return titles[0];
    }
    /// <summary>
    /// Title lookup indexes the list from ReturnAllTitles, which is sorted by value, so members
    /// must stay contiguous from 0 for an index to match its level; EnumPassthru stores the raw
    /// integer.
    /// </summary>
    [ProtoBuf.ProtoContract(EnumPassthru = true)]
    public enum Titles
    {
        [ProtoBuf.ProtoEnum(Name = "None", Value = 0)]
        None = 0,
        [ProtoBuf.ProtoEnum(Name = "ProfessionLvl1", Value = 1)]
        ProfessionLvl1 = 1,
        [ProtoBuf.ProtoEnum(Name = "ProfessionLvl2", Value = 2)]
        ProfessionLvl2 = 2,
        [ProtoBuf.ProtoEnum(Name = "ProfessionLvl3", Value = 3)]
        ProfessionLvl3 = 3,
        [ProtoBuf.ProtoEnum(Name = "ProfessionLvl4", Value = 4)]
        ProfessionLvl4 = 4,
        [ProtoBuf.ProtoEnum(Name = "ProfessionLvl5", Value = 5)]
        ProfessionLvl5 = 5,
        [ProtoBuf.ProtoEnum(Name = "ProfessionLvl6", Value = 6)]
        ProfessionLvl6 = 6,
        [ProtoBuf.ProtoEnum(Name = "ProfessionLvl7", Value = 7)]
        ProfessionLvl7 = 7,
        [ProtoBuf.ProtoEnum(Name = "ProfessionLvl8", Value = 8)]
        ProfessionLvl8 = 8,
    }

}
/// <summary>
/// Holds one trait or affliction definition; characterTrait links the record to a TraitsClass
/// member, and traitSprite is runtime-only like the other sprites.
/// </summary>
[Serializable]
[ProtoBuf.ProtoContract]
public class Traits
{

    [ProtoBuf.ProtoMember(1)]
    public int id;
    [ProtoBuf.ProtoMember(2)]
    public string traitName;
    [ProtoBuf.ProtoMember(3)]
    public bool isAffliction;
    [ProtoBuf.ProtoMember(4)]
    public int[] bonuses;
    [ProtoBuf.ProtoMember(5)]
    public string[] bonusDesc;

    [ProtoBuf.ProtoMember(6)]
    public string traitDesc;
    [ProtoBuf.ProtoMember(7)]
    public string spriteName;
    [ProtoBuf.ProtoMember(8)]
    public int traitCntModifier;

    [ProtoBuf.ProtoMember(9)]
    public string bonusDescTxt;

    [NonSerialized]
    public Sprite traitSprite;

    [ProtoBuf.ProtoMember(10)]
    public TraitsClass characterTrait;

    /// <summary>
    /// Members run contiguously from 0 to 20 and are saved as their integers, so a new entry needs
    /// a fresh number rather than reusing one.
    /// </summary>
    [ProtoBuf.ProtoContract(EnumPassthru = true)]
    public enum TraitsClass
    {

        [ProtoBuf.ProtoEnum(Name = "None", Value = 0)]
        None = 0,

        [ProtoBuf.ProtoEnum(Name = "ADHD", Value = 1)]
        ADHD = 1,

        [ProtoBuf.ProtoEnum(Name = "EagleEye", Value = 2)]
        EagleEye = 2,

        [ProtoBuf.ProtoEnum(Name = "StrongHands", Value = 3)]
        StrongHands = 3,

        [ProtoBuf.ProtoEnum(Name = "Energized", Value = 4)]
        Energized = 4,

        [ProtoBuf.ProtoEnum(Name = "Lightweight", Value = 5)]
        Lightweight = 5,

        [ProtoBuf.ProtoEnum(Name = "StrongSkin", Value = 6)]
        StrongSkin = 6,

        [ProtoBuf.ProtoEnum(Name = "Thrifty", Value = 7)]
        Thrifty = 7,

        [ProtoBuf.ProtoEnum(Name = "Learner", Value = 8)]
        Learner = 8,

        [ProtoBuf.ProtoEnum(Name = "Teacher", Value = 9)]
        Teacher = 9,






        [ProtoBuf.ProtoEnum(Name = "Aquaman", Value = 10)]
        Aquaman = 10,

        [ProtoBuf.ProtoEnum(Name = "ScalpTenderness", Value = 11)]
        ScalpTenderness = 11,

        [ProtoBuf.ProtoEnum(Name = "WeakHands", Value = 12)]
        WeakHands = 12,

        [ProtoBuf.ProtoEnum(Name = "Slow", Value = 13)]
        Slow = 13,

        [ProtoBuf.ProtoEnum(Name = "Clumsy", Value = 14)]
        Clumsy = 14,

        [ProtoBuf.ProtoEnum(Name = "Claustrophobia", Value = 15)]
        Claustrophobia = 15,

        [ProtoBuf.ProtoEnum(Name = "Arachnophobia", Value = 16)]
        Arachnophobia = 16,

        [ProtoBuf.ProtoEnum(Name = "FlatulenceDisorder", Value = 17)]
        FlatulenceDisorder = 17,

        [ProtoBuf.ProtoEnum(Name = "OneEyed", Value = 18)]
        OneEyed = 18,

        [ProtoBuf.ProtoEnum(Name = "Inattentive", Value = 19)]
        Inattentive = 19,

        [ProtoBuf.ProtoEnum(Name = "Brainless", Value = 20)]
        Brainless = 20,






    }
}
[Serializable]
[ProtoBuf.ProtoContract]
public class TreasureMap : ResourcesItem
{

}
[Serializable]
[ProtoBuf.ProtoContract]
public class Trousers : ResourcesItem
{

}
[Serializable]
[ProtoBuf.ProtoContract]
public class TwoHandWeapon : ResourcesItem
{

}
