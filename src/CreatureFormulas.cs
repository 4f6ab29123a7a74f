/*
 * Computes creature level, HP, XP and strength scaling from a per-size property table, difficulty
 * settings and New Game Plus modifiers supplied by DifficultyLevelManager, and player data from
 * PlayerManager. UpdateCreatureStats is the entry point: it maps the creature's size string to the
 * enum and picks the matching table row unless an override is passed. It then derives the level
 * from the player's level and feeds that level into the HP and XP formulas before scaling them by
 * difficulty and NG+ factors. The first instance to be enabled registers itself as the static
 * Instance.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

public class CreatureFormulas : MonoBehaviour
{
    /// <summary>
    /// One row per size; ReturnCreatureProperty takes the first row whose size matches, so later
    /// rows with the same size are ignored.
    /// </summary>
    [System.Serializable]
    public class CreatureProperties
    {
        public string creatureName;
        public CreatureSize size;
        public float creatureBaseHP;
        public float creatureHealthModifier;
        public float creatureXPModifier;
        public float creatureStrengthModifier;
    }

    [SerializeField]
    public List<CreatureProperties> creaturePropertiesList = new List<CreatureProperties>();
    [Header("")]
    public Creatures myDebugCreature;

    public string creatureSize;
    public string maxHP;
    public string lvl;
    public string baseXP;

    /// <summary>
    /// Set in OnEnable only while null, so a later enabled instance does not replace the first one.
    /// </summary>
    public static CreatureFormulas Instance { get; set; }

    public enum CreatureSize
    {
        Tiny,
        Small,
        Normal,
        Large,
        VeryLarge,
        Huge,
        VeryHuge,
        ExtraHuge,
        Giant
    }

    // Variables for creature damages
    [Header("Creature Damages Variables")]
    [SerializeField]
    private float strModifier = 0.035f;


    // Variables for creature hp
    [Header("Creature HP Variables")]
    [SerializeField]
    [Tooltip("This value modifie the overall result of the creature HP. Modifier should be changed a little bit at a time.")]
    [Range(0.5f, 2)]
    private float hpCreatureGlobalModifier = 1;
    /// <summary>
    /// Flat HP added before the global modifier, independent of creature level.
    /// </summary>
    [SerializeField]
    private int hpLevelBase = 70;
    [SerializeField]
    private float hpConstitutionBase = 0.036f;
    /// <summary>
    /// Used as modifier times player count only when there is more than one player: 2 players give
    /// 1.4 and 3 give 2.1, while a single player gets 1.
    /// </summary>
    [SerializeField]
    private float hpPlayerGroupModifier = 0.7f; // Formule Modifiée par rapport au nombre de joueurs


    [Header("Creature XP Variables")]
    [SerializeField]
    [Tooltip("This value modifie the overall result of the creature XP. Modifier should be changed a little bit at a time.")]
    [Range(0.5f, 2)]
    private float xpCreatureGlobalModifier = 1;
    [SerializeField]
    private float xpLevelBase = 10;
    [SerializeField]
    private int xpBase = 45;
    [SerializeField]
    private float xpSpecialAbilityBonus = 1.1f;

    private void OnEnable()
    {
        if (Instance == null)
            Instance = this;
    }

    /// <summary>
    /// Values outside the declared members fall through to "Normal".
    /// </summary>
    private string CreatureSizeToString(CreatureSize creatureSize)
    {
        switch (creatureSize)
        {
            case CreatureSize.Tiny:
                return "Tiny";
            case CreatureSize.Small:
                return "Small";
            case CreatureSize.Normal:
                return "Normal";
            case CreatureSize.Large:
                return "Large";
            case CreatureSize.VeryLarge:
                return "VeryLarge";
            case CreatureSize.Huge:
                return "Huge";
            case CreatureSize.VeryHuge:
                return "VeryHuge";
            case CreatureSize.ExtraHuge:
                return "ExtraHuge";
            case CreatureSize.Giant:
                return "Giant";
            default:
                return "Normal";
        }
    }

    /// <summary>
    /// Matching is exact and case-sensitive; any other string, including null, falls back to
    /// Normal.
    /// </summary>
    private CreatureSize CreatureSizeToEnum(string creatureSize)
    {
        switch (creatureSize)
        {
            case "Tiny":
                return CreatureSize.Tiny;
            case "Small":
                return CreatureSize.Small;
            case "Normal":
                return CreatureSize.Normal;
            case "Large":
                return CreatureSize.Large;
            case "VeryLarge":
                return CreatureSize.VeryLarge;
            case "Huge":
                return CreatureSize.Huge;
            case "VeryHuge":
                return CreatureSize.VeryHuge;
            case "ExtraHuge":
                return CreatureSize.ExtraHuge;
            case "Giant":
                return CreatureSize.Giant;
            default:
                return CreatureSize.Normal;
        }
    }

    // Function that return the Creature strenght modifier
    public float ReturnCreatureStrengthModifier(int creatureLevel)
    {
        float creatureLevelModifier = 0;
        // Without a DifficultyLevelManager the NG+ term stays 0, so level 10 gives 1 + 10 * 0.035
        // = 1.35.
        if (DifficultyLevelManager.Instance)
        {
            DifficultyLevelManager.Instance.ReturnCurrentNGPlusModifiers(out _, out _, out creatureLevelModifier);
        }

        return 1 + (creatureLevel * strModifier) + creatureLevelModifier;
    }

    public void UpdateCreatureStats(Creatures myCreature, DifficultyLevelManager.DifficultyProperties difficultyProperties = null, CreatureFormulas.CreatureProperties creatureProperties = null)
    {
        CreatureSize creatureSize = CreatureSizeToEnum(myCreature.creatureSize);
        CreatureProperties myChosenCreatureProperties = ReturnCreatureProperty(creatureSize);
        // A supplied row replaces the table lookup entirely.
        if (creatureProperties != null) myChosenCreatureProperties = creatureProperties;

        DifficultyLevelManager.DifficultyProperties myChosenDifficultyProperties = DifficultyLevelManager.Instance.ReturnDifficultyProperties();
        float hpNGPlusModifier, xpNGPlusModifier, levelNGPlusModifier;
        // NG+ modifiers come from the manager even when difficultyProperties is supplied; that
        // argument replaces only the difficulty row.
        DifficultyLevelManager.Instance.ReturnCurrentNGPlusModifiers(out hpNGPlusModifier, out xpNGPlusModifier, out levelNGPlusModifier);
        if (difficultyProperties != null) myChosenDifficultyProperties = difficultyProperties;

        // The level must be assigned first because both ReturnCreatureHP and ReturnCreatureXP read
        // myCreature.level.
        myCreature.level = ReturnCreatureLevel(myChosenDifficultyProperties);

        // maxHP is the difficulty-scaled HP multiplied by the NG+ HP modifier, and hp starts
        // equal to maxHP.
        myCreature.hp = Mathf.RoundToInt(ReturnCreatureHP(myChosenCreatureProperties, myCreature) * (1 + myChosenDifficultyProperties.modifierCreatureHP));
        myCreature.maxHP = Mathf.RoundToInt(myCreature.hp * hpNGPlusModifier);
        myCreature.hp = myCreature.maxHP;

        // Rounded after the difficulty step and again after NG+: a raw 100 with modifierCreatureXP
        // 0.2 gives 120, then an NG+ factor of 1.5 gives 180.
        myCreature.baseXP = Mathf.RoundToInt(ReturnCreatureXP(myChosenCreatureProperties, myCreature) * (1 + myChosenDifficultyProperties.modifierCreatureXP));
        myCreature.baseXP = Mathf.RoundToInt(myCreature.baseXP * xpNGPlusModifier);

        // Bosses still get scaled HP and XP but keep their attack and chase values unchanged.
        if (myCreature.creatureType == Creatures.CreatureType.BossFight) return;
        else
        {
            // These adjust the creature's current values in place, so each call compounds them; a
            // percent of 0.2 shortens the delay by 20%.
            myCreature.atkSpeedDelay *= 1 - myChosenDifficultyProperties.modifierAttackSpeedDelayPercent;
            myCreature.minChaseDistance += myChosenDifficultyProperties.modifierChaseDistance;
            myCreature.maxChaseDistance += myChosenDifficultyProperties.modifierChaseDistance;
            // For example 50 with a 0.1 success modifier becomes 55.
            myCreature.chanceToChase = Mathf.RoundToInt(myCreature.chanceToChase * (1 + myChosenDifficultyProperties.modifierChasePercentSuccess));
        }
    }

    private int ReturnCreatureLevel(DifficultyLevelManager.DifficultyProperties currentDifficulty)
    {
        // Stays 1 when there is no PlayerManager or it returns no player.
        int averagePlayerLevel = 1;

        if (PlayerManager.Instance != null)
        {
            PlayerManager.Player myPlayer = PlayerManager.Instance.ReturnCharacterPlayer();

            if(myPlayer != null)
            {
                averagePlayerLevel = myPlayer.attributes.currentLevel;
            }
        }

        // One bonus level per full offset step of player level: level 10 with offset 5 adds 2.
        int addedLevelFromMultiplier = (int)System.Math.Floor((double)(averagePlayerLevel / currentDifficulty.modifierCreatureLevelIncreaseOffset));

        // Negative bonuses are clamped to zero; with modifierCreatureLevel 1, player level 10 and
        // offset 5 the result is 1 + 10 + 2 = 13.
        int finalLevel = currentDifficulty.modifierCreatureLevel + averagePlayerLevel + (addedLevelFromMultiplier > 0 ? addedLevelFromMultiplier : 0);

        return  finalLevel;
    }

    private CreatureProperties ReturnCreatureProperty(CreatureSize creatureSize)
    {
        // List order decides which row wins when several share a size.
        List<CreatureProperties> tempMyProperties = creaturePropertiesList.Where(x => x.size == creatureSize).ToList();
        if (tempMyProperties.Count > 0)
        {
            return tempMyProperties[0];
        }
        return null;
    }
    private float ReturnCreatureHP(CreatureProperties creatureProperties, Creatures myCreature)
    {
        // Team size scales HP through playerNbModifier; without a PlayerManager a single player is
        // assumed.
        int nbPlayer;
        if (PlayerManager.Instance == null)
            nbPlayer = 1;
        else
            nbPlayer = PlayerManager.Instance.ReturnAllCharacterInTeam().Count();

        float playerNbModifier = nbPlayer > 1 ? (hpPlayerGroupModifier * nbPlayer) : 1;
        // Example with base HP 10, level 5, health modifier 1 and one player: 10 * 5 * 1 * (1 + 5
        // * 0.036) = 59, plus 70 gives 129, times a global modifier of 1 stays 129.
        return ((hpLevelBase + 
                 creatureProperties.creatureBaseHP * 
                 myCreature.level * 
                 creatureProperties.creatureHealthModifier * 
                 (1 + myCreature.level * hpConstitutionBase) * playerNbModifier) * 
                hpCreatureGlobalModifier);      
    }

    private float ReturnCreatureXP(CreatureProperties creatureProperties, Creatures myCreature)
    {
        float specialAbilityModifier = 1f;
        // Creatures with special abilities earn xpSpecialAbilityBonus times the XP.
        if (myCreature.ReturnIfCreatureHasSpecialAbilities())
        {
            specialAbilityModifier = xpSpecialAbilityBonus;
        }
        // At level 10 the base part is 10 * 10 + (45 - 5) = 140, which is then multiplied by the
        // size, strength, ability and global factors.
        return ((xpLevelBase * myCreature.level + (xpBase - myCreature.level / 2)) * // XP is in a line relative to level
                creatureProperties.creatureXPModifier * // XP is modified by creature size
                creatureProperties.creatureStrengthModifier * // XP is modified by creature strength
                specialAbilityModifier *
                xpCreatureGlobalModifier);
    }
}
