/*
 * Supplies the tuning values for the current difficulty level and the multipliers for new game
 * plus runs. ReturnDifficultyProperties picks the designer-filled entry that matches the player's
 * chosen level, or the inspector override when it is ticked. ReturnCurrentNGPlusModifiers derives
 * HP, XP and damage multipliers from the new game plus count of the save being played.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class DifficultyLevelManager : MonoBehaviour
{
    /// <summary>
    /// Each name is given a fixed protobuf-net value, so stored data maps back to the same level;
    /// EnumPassthru has protobuf-net handle the enum as its plain integer.
    /// </summary>
    [System.Serializable]
    [ProtoBuf.ProtoContract(EnumPassthru = true)]
    public enum DifficultyLevel
    {
        [ProtoBuf.ProtoEnum(Name = "Easy", Value = 0)]
        Easy,
        [ProtoBuf.ProtoEnum(Name = "Normal", Value = 1)]
        Normal,
        [ProtoBuf.ProtoEnum(Name = "Hard", Value = 2)]
        Hard,
        [ProtoBuf.ProtoEnum(Name = "Insane", Value = 3)]
        Insane,
        [ProtoBuf.ProtoEnum(Name = "Nightmare", Value = 4)]
        Nightmare
    }

    /// <summary>
    /// Fractions set on 0 to 1 sliders. Each base value is applied once, and each per-run value is
    /// multiplied by the new game plus count.
    /// </summary>
    [System.Serializable]
    public class NewGamePlusModifiers
    {
        [Range(0f, 1f)]
        public float baseHPIncrease = 0.2f;
        [Range(0f, 1f)]
        public float hpIncreasePerNewGamePlus = 0.1f;

        [Range(0f, 1f)]
        public float baseXPIncrease = 0.2f;
        [Range(0f, 1f)]
        public float xpIncreasePerNewGamePlus = 0.1f;

        [Range(0f, 1f)]
        public float baseDmgIncrease = 0.1f;
        [Range(0f, 1f)]
        public float dmgIncreasePerNewGamePlus = 0.1f;
    }

    [System.Serializable]
    public class DifficultyProperties
    {
        public DifficultyLevel difficultyLevel;


        [Tooltip("Decrease in PERCENT of the Total Durability for the spawned loot"), Range(0f, 1f)]
        public float modifierDurabilityOnLootSpawnMin;
        [Range(0f, 1f)]
        public float modifierDurabilityOnLootSpawnMax;

        [Range(-1f, 2f), Tooltip("Increase in PERCENT of the Total HP the creature gets")]
        public float modifierCreatureHP;

        [Tooltip("Increase in PERCENT the health result based on the size of the Creature (multiplier)"), Range(-1f, 2f)]
        public float modifierCreatureXP;

        [Range(-2, 10), Tooltip("Increase the creature base level when spawned (compare to the player's level)")]
        public int modifierCreatureLevel;
        [Tooltip("For each [x] levels we increase by + [1] the creature level (rounded down): player level [10] / [3] => +[3] lvls")]
        public int modifierCreatureLevelIncreaseOffset = -1;

        [Range(-2, 10), Tooltip("Add the value to both min/max chase distance in nb of tiles")]
        public int modifierChaseDistance;

        [Tooltip("Increase the chase success percentage in PERCENT"), Range(-0.5f, 0.75f)]
        public float modifierChasePercentSuccess;

        [Tooltip("Add the value (%) to the success rate for the special ability attack"), Range(-0.5f, 0.75f)]
        public float modifierSpecialAbilityTrackingDistanceMax;

        [Tooltip("Reduce the delay for the attack in PERCENT"), Range(-0.5f, 0.75f)]
        public float modifierAttackSpeedDelayPercent;

        [Range(-30, 30),Tooltip("Add the value to the default respawn delay for the creatures")]
        public int modifierCreatureRespawnReduceDelay;

        [Range(-1, 10), Tooltip("Add clones to the Multiply feature based on the difficulty")]
        public int modifierCreatureCloneSpawn;

        /// <summary>
        /// Unity's float Random.Range returns a value between the two bounds with both included;
        /// equal bounds return that value.
        /// </summary>
        public float ReturnDurabilityOnLootSpawn()
        {
            return Random.Range(modifierDurabilityOnLootSpawnMin, modifierDurabilityOnLootSpawnMax);
        }
    }

    [SerializeField]
    private bool overrideDifficultyLevel;

    [SerializeField, ConditionalHide("overrideDifficultyLevel", true)]
    private DifficultyLevel difficultyLevelOverride = DifficultyLevel.Normal;

    /// <summary>
    /// Meant to hold one entry per level. Duplicate levels are accepted, but only the first is ever
    /// returned.
    /// </summary>
    [SerializeField]
    public List<DifficultyProperties> difficultyProperties = new List<DifficultyProperties>();

    [SerializeField]
    public NewGamePlusModifiers newGamePlusModifiers = new NewGamePlusModifiers();

    public static DifficultyLevelManager Instance;

    private void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// When the override is ticked it replaces the player's setting. The first entry with a
    /// matching level wins, and null is returned when none matches, so callers must handle a level
    /// that has no entry.
    /// </summary>
    public DifficultyProperties ReturnDifficultyProperties()
    {
        var myDifficulty = SettingsManager.CurrentPlayerGlobalSettings.difficultyLevel;

        if (overrideDifficultyLevel)
        {
            myDifficulty = difficultyLevelOverride;
        }

        var difPropQuery = difficultyProperties.Where(x => x.difficultyLevel == myDifficulty).ToList();

        if (difPropQuery.Count > 0)
        {
            return difPropQuery[0];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// All three stay at 1 when there is no SaveGameManager, no current save, or a new game plus
    /// count of zero or less. Example with defaults and count 1: HP is 1 + (0.2 + 1 * 0.1) / 100 =
    /// 1.003, and XP is the same.
    /// </summary>
    public void ReturnCurrentNGPlusModifiers(out float hpModifier, out float xpModifier, out float dmgModifier)
    {
        hpModifier = 1f;
        xpModifier = 1f;
        dmgModifier = 1f;


        if (SaveGameManager.Instance)
        {
            // The save being played, not the newest one
            var currentSaveGameStats = SaveGameManager.ReturnCurrentSaveGameInfo();
            if (currentSaveGameStats != null)
            {
                if (currentSaveGameStats.currentNewGamePlusValue > 0)
                {
                    hpModifier = 1f + (newGamePlusModifiers.baseHPIncrease + (currentSaveGameStats.currentNewGamePlusValue * newGamePlusModifiers.hpIncreasePerNewGamePlus))/ 100f;
                    xpModifier = 1f + (newGamePlusModifiers.baseXPIncrease + (currentSaveGameStats.currentNewGamePlusValue * newGamePlusModifiers.xpIncreasePerNewGamePlus)) / 100f;
                    // Like HP and XP this has 1 added: with
                    // defaults and new game plus 2 it is 1 + (0.1 + 0.2) / 100 = 1.003.
                    dmgModifier = 1f + (newGamePlusModifiers.baseDmgIncrease + (currentSaveGameStats.currentNewGamePlusValue * newGamePlusModifiers.dmgIncreasePerNewGamePlus)) / 100f;
                }
            }
        }
    }
}
