using ProtoBuf;
using System;
using UnityEngine;
using static Utils;

/// <summary>
/// Used for scriptable object: Creatures
/// </summary>
[Serializable]
[ProtoContract]
public class Creatures
{
    /// <summary>
    /// The ProtoMember numbers are the save keys. A number must never be renumbered or reused.
    /// </summary>
    [ProtoMember(1)]
    public string creatureName;

    /// <summary>
    /// Set the different types of the creature (dictate graphics and prefab) NOTE: Not used as a flag
    /// </summary>
    [ProtoContract(EnumPassthru = true)]
    public enum CreatureType
    {
        /// <summary>
        /// The integer values are stored, so new creature types go at the end and existing values
        /// must stay as they are.
        /// </summary>
        [ProtoEnum(Name = "None", Value = 0)]None = 0
    ,
        [ProtoEnum(Name = "Spider", Value = 1)]
        Spider = 1
,
        [ProtoEnum(Name = "Mummy", Value = 3)]
        Mummy = 2
,
        [ProtoEnum(Name = "GolemEarth", Value = 4)]
        GolemEarth = 3
,
        [ProtoEnum(Name = "Plant", Value = 5)]
        Plant = 4
,
        [ProtoEnum(Name = "StoneFly", Value = 6)]
        StoneFly = 5
,
        [ProtoEnum(Name = "SkeletonCaptain", Value = 7)]
        SkeletonCaptain = 6
,
        [ProtoEnum(Name = "SkeletonGrunt", Value = 9)]
        SkeletonGrunt = 7
,
        [ProtoEnum(Name = "Wasp", Value = 10)]
        Wasp = 8
,
        [ProtoEnum(Name = "Slime", Value = 11)]
        Slime = 9
,
        [ProtoEnum(Name = "Deamoness", Value = 12)]
        Deamoness = 10
,
        [ProtoEnum(Name = "WormDark", Value = 13)]
        WormDark = 11
,
        [ProtoEnum(Name = "WormEarth", Value = 13)]
        WormEarth = 12
,
        [ProtoEnum(Name = "SkeletonGruntWeak", Value = 14)]
        SkeletonGruntWeak = 13
,
        [ProtoEnum(Name = "SpiderSkeleton", Value = 15)]
        SpiderSkeleton = 14
,
        [ProtoEnum(Name = "SkeletonFrost", Value = 16)]
        SkeletonFrost = 15
,
        [ProtoEnum(Name = "ScorpionDark", Value = 17)]
        ScorpionDark = 16
,
        [ProtoEnum(Name = "ScorpionEarth", Value = 18)]
        ScorpionEarth = 17
,
        [ProtoEnum(Name = "GiantFrost", Value = 19)]
        GiantFrost = 18
,
        [ProtoEnum(Name = "GiantForest", Value = 20)]
        GiantForest = 19
,
        [ProtoEnum(Name = "GiantCave", Value = 21)]
        GiantCave = 20
,
        [ProtoEnum(Name = "Construct", Value = 22)]
        Construct = 21
,
        [ProtoEnum(Name = "Sorceress", Value = 23)]
        Sorceress = 22
,
        [ProtoEnum(Name = "ToadMan_Cave", Value = 24)]
        ToadMan_Cave = 23,

        [ProtoEnum(Name = "ToadMan_Forest", Value = 25)]
        ToadMan_Forest = 24,
        [ProtoEnum(Name = "DeepSea_Dweller", Value = 26)]
        DeepSea_Dweller = 25,
        [ProtoEnum(Name = "DeepSea_Shaman", Value = 27)]
        DeepSea_Shaman = 26,
        [ProtoEnum(Name = "DeepSea_Warrior", Value = 28)]
        DeepSea_Warrior = 27,
        [ProtoEnum(Name = "FrostHermit", Value = 29)]
        FrostHermit = 28,

        [ProtoEnum(Name = "GolemIce", Value = 31)]
        GolemIce = 29,
        [ProtoEnum(Name = "GolemFire", Value = 32)]
        GolemFire = 30,
        [ProtoEnum(Name = "SkullFire", Value = 33)]
        SkullFire = 31,
        [ProtoEnum(Name = "SkullIce", Value = 34)]
        SkullIce = 32,
        [ProtoEnum(Name = "SkullPoison", Value = 35)]
        SkullPoison = 33,
        [ProtoEnum(Name = "GolemNightmare", Value = 36)]
        GolemNightmare = 34,
        [ProtoEnum(Name = "SkullFire", Value = 37)]
        SkullFireNightmare = 35,
        [ProtoEnum(Name = "SkullIce", Value = 38)]
        SkullIceNightmare = 36,
        [ProtoEnum(Name = "SkullPoison", Value = 39)]
        SkullPoisonNightmare = 37,
        [ProtoEnum(Name = "ScorpionDarkNightmare", Value = 40)]
        ScorpionDarkNightmare = 38,
        [ProtoEnum(Name = "DeamonessNightmare", Value = 41)]
        DeamonessNightmare = 39,
        [ProtoEnum(Name = "WormDarkNightmare", Value = 42)]
        WormDarkNightmare = 40,
        [ProtoEnum(Name = "SkeletonGruntWeakNightmare", Value = 43)]
        SkeletonGruntWeakNightmare = 41,
        [ProtoEnum(Name = "SkeletonGruntNightmare", Value = 44)]
        SkeletonGruntNightmare = 42,
        [ProtoEnum(Name = "SpiderNightmare", Value = 45)]
        SpiderNightmare = 43,
        [ProtoEnum(Name = "WaspNightmare", Value = 46)]
        WaspNightmare = 44,
        [ProtoEnum(Name = "GiantFire", Value = 47)]
        GiantFire = 45,
        [ProtoEnum(Name = "ScorpionSkeleton", Value = 48)]
        ScorpionSkeleton = 46,
        [ProtoEnum(Name = "WaspSkeleton", Value = 49)]
        WaspSkeleton = 47,
        [ProtoEnum(Name = "SpiderSand", Value = 50)]
        SpiderSand = 48,
        [ProtoEnum(Name = "DeamonessStatue", Value = 51)]
        DeamonessStatue = 49,
        [ProtoEnum(Name = "KnightStatue", Value = 52)]
        KnightStatue = 50,
        [ProtoEnum(Name = "SorceressBanshee", Value = 53)]
        SorceressBanshee = 51,
        [ProtoEnum(Name = "SorceressIce", Value = 54)]
        SorceressIce = 52,
        [ProtoEnum(Name = "SorceressForest", Value = 55)]
        SorceressForest = 53,
        [ProtoEnum(Name = "SorceressBansheeClone", Value = 56)]
        SorceressBansheeClone = 54,
        [ProtoEnum(Name = "SorceressIceClone", Value = 57)]
        SorceressIceClone = 55,
        [ProtoEnum(Name = "SorceressForestClone", Value = 58)]
        SorceressForestClone = 56,
        [ProtoEnum(Name = "SorceressClone", Value = 59)]
        SorceressClone = 57,
        [ProtoEnum(Name = "Bats", Value = 60)]
        Bats = 58,
        [ProtoEnum(Name = "WormSand", Value = 61)]
        WormSand = 59,
        [ProtoEnum(Name = "ScorpionSand", Value = 62)]
        ScorpionSand = 60,
        [ProtoEnum(Name = "SkeletonPirateGrunt01", Value = 63)]
        SkeletonPirateGrunt01 = 61,
        [ProtoEnum(Name = "SkeletonPirateCaptain", Value = 64)]
        SkeletonPirateCaptain = 62,
        [ProtoEnum(Name = "ConstructNightmare", Value = 65)]
        ConstructNightmare = 63,
        [ProtoEnum(Name = "ToadManNightmare", Value = 66)]
        ToadManNightmare = 64,
        [ProtoEnum(Name = "BatsNightmare", Value = 67)]
        BatsNightmare = 65,
        [ProtoEnum(Name = "GiantNightmare", Value = 68)]
        GiantNightmare = 66,
        [ProtoEnum(Name = "SkeletonPirateGrunt02", Value = 69)]
        SkeletonPirateGrunt02 = 67,
        [ProtoEnum(Name = "Mermaid", Value = 70)]
        Mermaid = 68,
        [ProtoEnum(Name = "MermaidNightmare", Value = 71)]
        MermaidNightmare = 69,
        [ProtoEnum(Name = "KnightGhost", Value = 72)]
        KnightGhost = 70,
        [ProtoEnum(Name = "SorceressGhost", Value = 73)]
        SorceressGhost = 71,
        [ProtoEnum(Name = "SorceressGhostClone", Value = 74)]
        SorceressGhostClone = 72,
        [ProtoEnum(Name = "BossFight", Value = 75)]
        BossFight = 73,

        [ProtoEnum(Name = "KnightHuman", Value = 76)]
        KnightHuman = 74,
        [ProtoEnum(Name = "Demon", Value = 77)]
        Demon = 75,
        [ProtoEnum(Name = "SkeletonLich", Value = 78)]
        SkeletonLich = 76,
        [ProtoEnum(Name = "DemonNightmare", Value = 79)]
        DemonNightmare = 77,
        [ProtoEnum(Name = "WaspIce", Value = 80)]
        WaspIce = 78,
    }

    //THIS MUST STAY CONSTANT FOR SAVE PURPOSES (use unique incremental numbers, do not modify previous values, add new values for new resistances at the end of the enum)
    [Flags]
    [ProtoContract(EnumPassthru = true)]
    public enum CreatureResistance
    {
        /// <summary>
        /// Each resistance is its own bit, so several can be combined in one field.
        /// </summary>
        [ProtoEnum(Name = "None", Value = 0)] None = 0,
        [ProtoEnum(Name = "Bleeding", Value = 1)] Bleeding = 1,
        [ProtoEnum(Name = "Fire", Value = 2)] Fire = 2,
        [ProtoEnum(Name = "Ice", Value = 4)] Ice = 4,
        [ProtoEnum(Name = "Poison", Value = 8)] Poison = 8,
        [ProtoEnum(Name = "Light", Value = 16)] Light = 16,
        [ProtoEnum(Name = "Earth", Value = 32)] Earth = 32,
        [ProtoEnum(Name = "Nature", Value = 64)] Nature = 64,
        [ProtoEnum(Name = "Conjuration", Value = 128)] Conjuration = 128,
        /// <summary>
        /// All is its own bit, not the union of the bits above, so code must test it explicitly.
        /// </summary>
        [ProtoEnum(Name = "All", Value = 4096)] All = 4096,
    };

    [ProtoMember(2)]
    public CreatureType creatureType;
    [ProtoMember(3)]
    public int level;
    [ProtoMember(4)]
    public float hp;
    [ProtoMember(5)]
    public int atkRange;
    [ProtoMember(6)]
    public float atkSpeedDelay;
    [ProtoMember(7)]
    public float moveSpeedDelay;
    [ProtoMember(8)]
    public float dmgModifier;
    [ProtoMember(9)]
    public string creatureImmunity;
    /// <summary>
    /// This field can hold a combination of resistance flags.
    /// </summary>
    [ProtoMember(10)]
    public CreatureResistance creatureImmunityEnum;
    [ProtoMember(11)]

    /// <summary>
    /// Importing base HP in the database
    /// </summary>
    public string baseHP;
    [ProtoMember(12)]

    /// <summary>
    /// Importing weapon type from the database
    /// </summary>
    public string weaponType;
    [ProtoMember(13)]
    public int id;
    [ProtoMember(14)]

    /// <summary>
    /// Importing movement speed from the database
    /// </summary>
    public string moveSpeed;
    [ProtoMember(15)]
    public string atkSpeed;
    [ProtoMember(16)]
    public bool isDead;
    [ProtoMember(17)]

    /// <summary>
    /// Importing weakness type from the database
    /// </summary>
    public string creatureWeakness;
    [ProtoMember(18)]
    public CreatureResistance creatureWeaknessEnum;
    [ProtoMember(19)]
    public string armorType;
    [ProtoMember(20)]
    public float bonusAC;
    [ProtoMember(21)]
    public float reductionDmg;
    [ProtoMember(22)]
    public string creatureSize;

    /// <summary>
    /// Importing creature strength from the database
    /// </summary>
    [ProtoMember(23)]
    public string creatureStrength;
    [ProtoMember(24)]
    public float reductionEffect;

    //List of right hand attacks
    [ProtoMember(25)]
    public string[] attackRightHand;
    [ProtoMember(26)]

    //List of left hand attacks
    public string[] attackLeftHand;
    [ProtoMember(27)]

    //List of center attacks
    public string[] attackCenter;
    [ProtoMember(28)]

    //Bool for keyword added after the name (indicate if the attack can poison the player or not)
    public bool canPoison;
    [ProtoMember(29)]

    //Indicate a special effect that must be executed after casting a spell
    public string spellSecondaryEffect;
    [ProtoMember(30)]

    //If true, let the creature attack with group members at the same time, set specific distance for this before
    public bool isAttackGroup;
    [ProtoMember(31)]

    //True if the creature has melee attacks or set ranged attacks through groups
    public bool isAttackSpell; // If blank or false creature will skip attack sequences

    [ProtoMember(32)]
    public int projectileSpeed; // Effect is created the moment the animation is playing, might ve a little out of sync

    [ProtoMember(33)]
    public int baseXP; // Experience gain for killing this creature

    [ProtoMember(40)]
    public bool isStunned; // Creature is unable to move or take action for a set amount of seconds

    [ProtoMember(41)]
    public bool isFrozen; // Creature is unable to move or take action for a set amount of seconds

    [ProtoMember(42)]
    public bool isRooted; // Creature is unable to move and take action for a set amount of seconds

    [ProtoMember(49)]
    public string[] specialAbilities; // List of special abilities
    /// <summary>
    /// Read by index alongside specialAbilities and maxDistanceUse.
    /// ReturnIfCreatureHasSpecialAbilities requires these lengths to match.
    /// </summary>
    [ProtoMember(50)]
    public int[] minDistanceUse; // Used to determine a subset of targeting range.  Should be less than main targeting range
    [ProtoMember(51)]
    public int[] maxDistanceUse; // Ability can only be used between a min & max range
    [ProtoMember(52)]
    public float[] specialRangeSuccess; // Chance to use ability. 1 = 100%, 0= 0%
    [ProtoMember(53)]
    public float chargeDmg; // Used for charge attack only. Determines amount of damage to be done
    [ProtoMember(54)]
    public float stunDuration; // A charge attack has a chance to stun for a number of seconds
    [ProtoMember(55)]
    public bool ignoreAllTraps;
    [ProtoMember(56)]
    public bool ignoreGroundTraps; // Used for special ability 'Fly'.  Allowes a creature to cross a trap sqaure without triggering the trap
    [ProtoMember(57)]
    public bool isFlying; // Used for special ability 'Fly'.  Allowes a creature to cross a trap square without triggering the trap
    [ProtoMember(58)]
    public bool isNotAnimated; // Used for non-animatable sprites based creatures (standing still sprites)
    [ProtoMember(59)]
    public bool isKamikaze;
    [ProtoMember(60)]
    public string kamikazeDmgEffect; // 2 - Used for kamikaze special attack ONLY. Chance to apply corresponding damage effect after death. Use 'none' for normal explosion
    [ProtoMember(61)]
    public float nightmareModifier;
    [ProtoMember(62)]
    public bool isCreatureInNightmare; // Apply the nightmare effect on the creature

    /// <summary>
    /// Minimal attack range before the creature has any chance of attacking the player
    /// </summary>
    [ProtoMember(70)]
    public float atkRangeSuccess; // 2 - Minimal range before creature has any chance of attacking player. Chance based on value (1 = 100%, 0 = 0%)
    [ProtoMember(71)]
    public int minChaseDistance; // 2 - Minimal distance before creature starts chasing    
    [ProtoMember(72)]
    public int maxChaseDistance; // 2 - Maximmum distance before creature stops chasing
    [ProtoMember(73)]
    public int chanceToChase; // 2 - 0 to 100.  Decides the chance to start chasing when in range

    /// <summary>
    /// Chance to trigger creature range when he miss his attack
    /// </summary>
    [ProtoMember(74)]
    public int[] nbOfMissAtk; // 2 - Nb of miss attack before creature is triggering it's chase distance timer

    /// <summary>
    /// CanUseSpecialAbility treats hp below this value as proof the creature has been hit, so maxHP
    /// must be set to the starting hp.
    /// </summary>
    [ProtoMember(80)]
    public float maxHP; // 3 - Used for temporary damage tracking for creatures that can run away at low HP

    /// <summary>
    /// If true, use avaiblable special abilities after the creature is hit once by the player
    /// </summary>
    [ProtoMember(90)]
    public bool useAbilitiesAfterHit;//  = true means creature will have to be hit once before using its special ability //  = false will make the creature use their special abilities before

    /// <summary>
    /// Respawn delay used for nightmare only, when in 0 it's disable, need to be set in minutes
    /// </summary>
    [ProtoMember(100)]
    public float respawnDelayInMinutes;
    [ProtoMember(110)]
    public bool isUniqueItemSpawned;

    /// <summary>
    /// Weakness weapon category (use the Resource enum to set it correctly for creatures)
    /// </summary>
    [ProtoMember(200)]
    public string weaknessToWeaponCategory;
    [ProtoMember(201)]
    public ResourcesEnum.WeaponAttackCategory weaknessToWeaponCategoryEnum;
    [ProtoMember(202)]
    public int weaknessPercent;

    /// <summary>
    /// Resistance weapon category (use the Resource enum to set it correctly for creatures)
    /// </summary>
    [ProtoMember(210)]
    public string resistanceToWeaponCategory;
    [ProtoMember(211)]
    public int resistanceToWeaponPercent;

    /// <summary>
    /// Used to set the creature unique special ability
    /// </summary>
    public CreatureSpecialAbility.SpecialAbility specialAbility;

    /// <summary>
    /// If set to true, the creature isn't triggered by the player when nearby, it have to be set to false to be triggered
    /// </summary>
    [Tooltip("Set to true if the creature is hidden and should not be triggered by the player")]
    public bool IscreatureHidden { get; set; }

    /// <summary>
    /// Return true if the creature can use some special abilities
    /// </summary>
    /// <returns></returns>
    public bool CanUseSpecialAbility()
    {
        //Avoid creature using abilities after being hit
        return !useAbilitiesAfterHit || hp < maxHP;
    }

    /// <summary>
    /// Used to increase damages if the creature has some resistance against the player weapon type, if true, return the resistance percentage
    /// </summary>
    /// <param name="item"></param>
    /// <param name="incDamagePercent"></param>
    /// <returns></returns>
    public bool ReturnCreatureResistanceWeaponDamages(ResourcesItem item, out float incDamagePercent)
    {
        // Set to 0 first, so callers get a defined value when there is no match.
        incDamagePercent = 0.0f;
        if (resistanceToWeaponCategory == item.weaponAttackCategory)
        {
            incDamagePercent = (1 + (resistanceToWeaponPercent / 100f));
        }
        // String equality is ordinal, and two null strings compare equal.
        return resistanceToWeaponCategory == item.weaponAttackCategory;
    }

    /// <summary>
    /// Used to increase damages if the creature has some weakness against the player weapon type, if true, return the wea percentage
    /// </summary>
    /// <param name="item"></param>
    /// <param name="incDamagePercent"></param>
    /// <returns></returns>
    public bool ReturnCreatureWeaknessWeaponDamages(ResourcesItem item, out float incDamagePercent)
    {
        incDamagePercent = 0.0f;
        if (weaknessToWeaponCategory == item.weaponAttackCategory)
        {
            // For example, a weaknessPercent of 25 gives a multiplier of 1.25. Integer percents
            // are divided by 100f, so the division is never truncated.
            incDamagePercent = (1 + (weaknessPercent / 100f));
        }
        return weaknessToWeaponCategory == item.weaponAttackCategory;
    }

    /// <summary>
    /// Scale the creature damages by his level
    /// </summary>
    /// <returns></returns>
    public float ReturnDmgModifier()
    {
        // The flat dmgModifier is multiplied by a factor that depends on the creature's level.
        return dmgModifier * CreatureFormulas.Instance.ReturnCreatureStrengthModifier(level);
    }

    /// <summary>
    /// Check if the creature arrays are well set between them, debug if not matching
    /// </summary>
    /// <returns></returns>
    public bool ReturnIfCreatureHasSpecialAbilities()
    {
        //Check if the creature has special abilities
        if (specialAbilities.Length < 1)
        {
            // An empty array means no abilities, but a null array throws here.
            return false;
        }
        // The ability arrays are read by index together, so any length mismatch disables all
        // abilities rather than risking an out-of-range read.
        if (specialAbilities.Length != maxDistanceUse.Length)
        {
            if (DebugPrintManager.Instance.enableCombatDebug)
                DebugCustomDisplay(true, null, DebugCode.HighWarning, "The specialAbilities array length are not matching the maxDistanceUse array length: " + creatureName,
                    DebugCode.Informative, "", DebugCode.Informative, "", DebugCode.Informative, "");
            return false;
        }
        // Together with the check above, this makes all three arrays the same length.
        if (maxDistanceUse.Length != minDistanceUse.Length)
        {
            if (DebugPrintManager.Instance.enableCombatDebug)
                DebugCustomDisplay(true, null, DebugCode.HighWarning, "The maxDistanceUse array length are not matching the minDistanceUse array length: " + creatureName,
                    DebugCode.Informative, "", DebugCode.Informative, "", DebugCode.Informative, "");
            return false;
        }
        return true;
    }     
    
    /// <summary>
    /// Check if the creature should have his radius set back to his maxChaseDistance
    /// </summary>
    /// <returns></returns>
    public bool ReturnIfCreatureTriggerRangeAfterMissAttack(Vector3 creatureAttackPosition)
    {
        // Missed attacks only count toward the trigger while the creature attacks from the same
        // position. Unity's Vector3 comparison allows a tiny tolerance.
        if (creatureTriggerRangeAfterMissAttack.creaturePosition != creatureAttackPosition)
            return false;

        // At least two entries are needed, for the lower and upper bound. The defaults overwrite
        // the array, so the warning appears only once per instance.
        if (nbOfMissAtk.Length < 2)
        {
            DebugCustomDisplay(true, null, DebugCode.HighWarning, "The nbOfMissAtk array is not set correctly for: " + creatureName + ", setting default values.",
                    DebugCode.Informative, "", DebugCode.Informative, "", DebugCode.Informative, "");
            nbOfMissAtk = new int[] { 3, 5 };
        }

        // Random.Range with int arguments excludes the upper bound, so the defaults {3, 5} give a
        // threshold of 3 or 4, drawn fresh on every call.
        bool triggered = creatureTriggerRangeAfterMissAttack.nbOfMissedAttacks >= UnityEngine.Random.Range(nbOfMissAtk[0], nbOfMissAtk[1]);

        //Refresh MissedAttacks after returning the result
        if (triggered)
        {
            // The counter resets only when the trigger fires, so misses keep adding up until then.
            creatureTriggerRangeAfterMissAttack.nbOfMissedAttacks = 0;
        }
        return triggered;
    }

    /// <summary>
    /// Increase the creature miss value
    /// </summary>
    /// <param name="creatureAttackPosition"></param>
    public void IncreaseCreatureMissAttackValue(Vector3 creatureAttackPosition)
    {
        if (creatureTriggerRangeAfterMissAttack.creaturePosition != creatureAttackPosition)
        {
            // A new attack position starts a fresh count, and this miss counts as the first one.
            creatureTriggerRangeAfterMissAttack.creaturePosition = creatureAttackPosition;
            creatureTriggerRangeAfterMissAttack.nbOfMissedAttacks = 1;
        }
        else
        {
            creatureTriggerRangeAfterMissAttack.nbOfMissedAttacks++;
        }
    }

    /// <summary>
    /// Return the creature rotation to look to the player 180° angle on Y
    /// </summary>
    /// <returns></returns>
    public Vector3? ReturnCreatureOrientationFacingPlayer()
    {
        Vector3 playerRotation = new Vector3();
        if (PlayerPositionManager.Instance)
        {
            playerRotation = PlayerPositionManager.Instance.MyPlayer.PlayerLastKnownRotation.eulerAngles;
            // The player's yaw minus 180 turns the creature toward the player. For example, a
            // player yaw of 30 gives -150. The x and z angles are copied unchanged.
            return new Vector3(playerRotation.x, playerRotation.y - 180, playerRotation.z);
        }
        // Null means there is no player manager to read from, so callers must keep the current
        // rotation.
        return null;
    }

    /// <summary>
    /// Tracks the missed attacks of the creature at a given attack position
    /// </summary>
    public class CreatureTriggerRangeAfterMissAttack
    {
        public Vector3 creaturePosition;
        public int nbOfMissedAttacks;
    }

    /// <summary>
    /// This field has no ProtoMember, so miss tracking is not saved. The initializer gives each
    /// instance its own tracker, so the methods above never see it as null.
    /// </summary>
    public CreatureTriggerRangeAfterMissAttack creatureTriggerRangeAfterMissAttack = new CreatureTriggerRangeAfterMissAttack();
}
