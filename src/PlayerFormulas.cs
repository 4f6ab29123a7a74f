/*
 * Holds the character rules for XP and levelling, health and mana, resistances and
 * secondary-effect rolls, hit, critical, dodge and block chances, weapon damage, lock picking,
 * item wear and crafted-item improvement. A scene component copies its inspector values into
 * static fields on Awake, and the static methods read only those statics. Most formulas first
 * gather a character's totals from attributes, equipped items scaled by durability efficiency,
 * skill bonuses and active buffs, then roll Random.Range against the result. Changes to health,
 * mana, level and durability are written straight onto the passed objects and announced through
 * static events.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static InventoryManager;
using static PlayerFormulas;
using static PlayerManager;
using static ResourceManager;
using static ResourceManager.CombatAttributes;
using static ResourcesEnum;

/// <summary>
/// Scene component whose serialized fields are tuning values; nearly everything else is static, so
/// callers need a reference only for the skill point properties.
/// </summary>
public class PlayerFormulas : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to run OnEnable; later instances leave it unchanged. Unity runs
    /// Awake before OnEnable on the same object, so the static copy in UpdateFormulas has already
    /// happened when this is assigned.
    /// </summary>
    public static PlayerFormulas Instance { get; set; } = null;

    /// <summary>
    /// Each point of the Luck modifier adds this fraction to the per-level lock-pick term in
    /// ReturnIfPlayerUnlockedChest; a Luck modifier of 6 makes each level count 1.3 times.
    /// </summary>
    public const float percentForLockPicking = 0.05f;
    public const int minLevelDelayBetweenLockPicking = 1;
    /// <summary>
    /// Flat chance, in percent, that every lock-pick roll starts from before the level term is
    /// added.
    /// </summary>
    public const int baseValueForLockPick = 8;

    /// <summary>
    /// dmg carries the negative health change as passed to UpdatePlayerHealth, and isPoison tells
    /// whether the caller marked it as poison.
    /// </summary>
    public delegate void OnPlayerDamaged(PlayerManager.Player currentPlayer, int dmg, bool isPoison);
    /// <summary>
    /// isPlayerDead is true when a character dies or is killed and false when RevivePlayer brings
    /// it back, so one event serves both directions.
    /// </summary>
    public delegate void OnPlayerDeath(PlayerManager.Player player, bool isPlayerDead);
    public delegate void OnPlayerLevelup();
    public delegate void OnPlayerSecondChance(PlayerManager.Player player);
    public delegate void OnPlayerVitalsChanged();
    public delegate void OnItemDamaged(InventoryManager.Item item);
    public delegate void OnSpellDamages(PlayerManager.Player currentPlayer, Spells spell);

    /// <summary>
    /// Static events keep every subscriber referenced until it unsubscribes.
    /// </summary>
    public static event OnPlayerDeath PlayerIsDead;
    public static event OnPlayerLevelup PlayerLevelup;
    /// <summary>
    /// Raised when a lethal change is cancelled by the second-chance check in UpdatePlayerHealth,
    /// just before health is refilled.
    /// </summary>
    public static event OnPlayerSecondChance PlayerSecondChance;
    /// <summary>
    /// Raised after XP, health or mana changes in UpdateXP, UpdatePlayerHealth, UpdateCurrentMana
    /// and RevivePlayer.
    /// </summary>
    public static event OnPlayerVitalsChanged PlayerVitalsChanged;
    public static event OnPlayerDamaged PlayerIsDamaged;
    /// <summary>
    /// Raised for each wear step on an item that was not already broken, and once when it breaks.
    /// </summary>
    public static event OnItemDamaged ItemIsDamaged;
    /// <summary>
    /// Raised when a character fails the secondary-effect roll in PlayerResistsTheEffect.
    /// </summary>
    public static event OnSpellDamages SpellDoesSecondaryEffects;

    /// <summary>
    /// Added to the weapon's own useDelay when harvesting without the matching tool.
    /// </summary>
    [Header("Harvesting Modifiers")]
    [Tooltip("The delay between harvesting \"attack\" when NOT using the correct tool")]
    [SerializeField]
    private float harvestingWeaponDelayVar = 1.25f;
    /// <summary>
    /// Used as the whole delay, replacing useDelay, when the matching tool is held.
    /// </summary>
    [Tooltip("The delay between harvesting \"attack\" when using the correct tool")]
    [SerializeField]
    private float harvestingUsingToolsDelayVar = 0.75f;

    /// <summary>
    /// Copied to DurabilityDmg.harvestingDurabilityLossPercent; it is a fixed loss per harvest, not
    /// scaled by any damage.
    /// </summary>
    [SerializeField]
    [Tooltip("When using an harvesting tool, this is the loss value for the durability")]
    private float harvestingDurabilityLossPercentVar = 0.05f;

    /// <summary>
    /// Multiplies that fixed loss when no harvesting tool is used; with these inspector values a
    /// wrong tool loses 0.05 * 20 = 1 durability per harvest.
    /// </summary>
    [Tooltip("When not using an harvesting tool, the penalty is multiplied by this value")]
    [SerializeField]
    private float harvestingDurabilityLossPercentModifierVar = 20f;



    /// <summary>
    /// Share of crafting resources returned on dismantle, read through
    /// ReturnCraftingResourcePercentValue; it has no static copy.
    /// </summary>
    [Header("Crafting")]
    public float keepCraftingResourcesPercentOnDismantle = 0.75f;

    [Header("Skills Points")]
    [SerializeField]
    private int skillPointsPrimary = 1;
    [SerializeField]
    private int skillPointsCommon = 1;
    [SerializeField]
    private int skillPointsSecondary = 2;
    [SerializeField]
    private int skillPointsTertiary = 3;
    [SerializeField]
    private int skillPointsQuaternian = 4;

    [Header("XP Modifiers")]
    [SerializeField]
    private float xpModifierForNPCsVar = 0.8f;
    [SerializeField]
    private int xpLevelBaseVar = 4;
    [SerializeField]
    private int xpLevelIncVar = 2;
    [SerializeField]
    private int xpLevelNightmareMaxIncVar = 1;
    [SerializeField]
    private int xpCurrentLevelNightmareRatioVar = 3;
    [SerializeField]
    private int xpBaseVar = 45;
    [SerializeField]
    private float xpCreatureModifierVar = 0.05f;
    [SerializeField]
    private float xpPlayerModifierVar = 5;
    [Tooltip("This is a bonus that is added per character in the team. As the XP is distributed between all the characters")]
    [SerializeField]
    private float xpIndividualModifierBonusVar = 0.15f;

    [Header("Stats Modifiers")]
    [SerializeField]
    private int baseHPModifierVar = 7;
    [SerializeField]
    private float baseHPPerLevelModifierVar = 0.5f;
    [SerializeField]
    private int baseMPModifierVar = 5;
    [SerializeField]
    private float baseMPPerLevelModifierVar = 0.45f;
    [SerializeField]
    private int weightModifierVar = 3;
    [SerializeField]
    private float weightWarningPercentVar = 0.1f;
    [SerializeField]
    private float minPercentForScalpTendernessVar = 0.5f;
    [SerializeField]
    private float maxHealthOnReviveVar = 0.1f;

    [Header("Spells and Magic")]
    [SerializeField]
    private float spellOnScrollManaCostVar = 2f;
    /// <summary>
    /// Indexed by the powerLevel passed to UpdateSpellPower; copied element by element over the
    /// existing static array rather than replacing it.
    /// </summary>
    [SerializeField]
    private float[] spellPowerDmgModifierVar = { 1f, 1.1f, 1.2f, 1.3f, 1.4f, 1.5f, 1.6f, 1.7f, 1.8f, 1.9f, 2f };
    /// <summary>
    /// Copied element by element over spellPowerManaModifier in the same way.
    /// </summary>
    [SerializeField]
    private float[] spellPowerManaModifierVar = { 1f, 1.2f, 1.3f, 1.4f, 1.5f, 1.6f };
    [SerializeField]
    private int defaultSpellManaOnFizzleVar = 15;

    [Header("Resistances and Abilities")]
    [SerializeField]
    private float statIncreaseLuckBaseVar = 3.55f;
    [SerializeField]
    private float statIncreaseBaseVar = 0.085f;
    [SerializeField]
    private float statIncreaseDexterityBaseVar = 0.045f;
    [SerializeField]
    private float statIncreaseConstitutionBaseVar = 0.06f;
    [SerializeField]
    private float defaultBonusDextStatMinNotReachedVar = 0.5f;

    [SerializeField]
    private int resistanceDmgModifierVar = 12;
    [SerializeField]
    private int minStatValueForBonusVar = 16;
    [SerializeField]
    private int minStatValueForLuckBonusVar = 16;

    [SerializeField]
    private float resistanceEffectModifierVar = 23f;
    [SerializeField]
    private float resistanceDmgForEffectModifierVar = 0.7f;

    [Header("Attack")]
    [SerializeField]
    private float secondAttackDelayVar = 0.25f;
    [SerializeField]
    private float fireGunSecondBulletVar = 0.1f;
    [SerializeField]
    private float extraDamagesDelayVar = 0.1f;
    [SerializeField]
    private float defaultMissChanceVar = 75;
    [SerializeField]
    private float defaultCritModifierVar = 0.1f;
    [SerializeField]
    private float modifierPlayerVsCreatureVar = 1f;
    [SerializeField]
    private float defaultDodgeModifierVar = 20;
    [SerializeField]
    private float defaultDodgeLevelModifierVar = 0.4f;
    [SerializeField]
    private float defaultDodgeEncombranceModifierVar = 9f;
    [SerializeField]
    private float defaultBlockModifierVar = 4;
    [SerializeField]
    private float defaultBlockLevelModifierVar = 0.2f;
    [SerializeField]
    private float defaultDmgModifierVar = 14f;
    [SerializeField]
    private float defaultDextBonusModifierVar = 6f;
    [SerializeField]
    private float defaultACRatingIncrementBonusVar = 8f;

    [Range(0, 2)]
    [Header("Durability Damages")]
    [Tooltip("This is a PERCENT (%) modifier based on the actual formula. We add this modifier to the total durability to allow more chance to resist.")]
    [SerializeField]
    private float throwItemDurabilityModifierVar = 0.1f;
    [SerializeField]
    private float armorDurabilityLossPercentVar = 0.1f;
    [SerializeField]
    private float shieldDurabilityLossPercentVar = 0.2f;
    [SerializeField]
    private float weaponDurabilityLossPercentVar = 0.1f;
    [SerializeField]
    private float jewelDurabilityLossPercentVar = 0.05f;
    [SerializeField]
    private float fallDurabilityLossPercentVar = 0.025f;
    [SerializeField]
    private float wallDurabilityDmgVar = 0.25f;

    /// <summary>
    /// Both values are handed out through ReturnFallDmgPerTile and ReturnNoDmgMaxFallDistance;
    /// nothing in this class applies them.
    /// </summary>
    [Header("Fall Dmgs from Holes")]
    [Tooltip("Fall dmg per tile (3m) when falling from a hole or jumping down.")]
    [SerializeField]
    private float fallDmgPerTileValue = 15f;
    [Tooltip("Max distance to fall safely (no damages applied)")]
    [SerializeField]
    private float noDmgMaxFallDistanceValue = 3f;

    /// <summary>
    /// Ascending thresholds on the durability ratio, paired index for index with
    /// itemDurabilityEfficiency; ReturnCurrentEfficiencyPercent picks the first threshold the ratio
    /// does not exceed.
    /// </summary>
    [Header("Item Durability")]
    [SerializeField]
    private float[] warningPercentVar = { 0f, 0.5f, 1f };
    [SerializeField]
    private float[] itemDurabilityEfficiencyVar = { 0.1f, 0.5f, 1f };

    /// <summary>
    /// Static working values read by every formula; their initialisers hold only until Awake
    /// overwrites them with the inspector values, so code running earlier sees these.
    /// </summary>
    private static float fallDmgPerTile = 15f;
    private static float noDmgMaxFallDistance = 3f;

    private static float xpModifierForNPCs = 0.8f;
    private static int xpLevelBase = 4;
    private static int xpLevelInc = 2;
    private static int xpLevelNightmareMaxInc = 1;
    private static int xpCurrentLevelNightmareRatio = 3;
    private static int xpBase = 45;
    /// <summary>
    /// Neither has an inspector field, so ReturnQuestXPReward always uses these: a boost adds 5
    /// percentage points and a penalty halves the percent.
    /// </summary>
    private static float xpBoost = 5f;
    private static float xpPenalties = 0.5f;
    private static float xpCreatureModifier = 0.05f;
    private static float xpPlayerModifier = 5;
    private static float xpIndividualModifierBonus = 0.15f;

    private static int baseHPModifier = 7;
    private static float baseHPPerLevelModifier = 0.5f;
    private static int baseMPModifier = 5;
    private static float baseMPPerLevelModifier = 0.45f;
    private static int weightModifier = 3;
    private static float weightWarningPercent = 0.1f;
    private static float minPercentForScalpTenderness = 0.5f;
    private static float maxHealthOnRevive = 0.1f;

    /// <summary>
    /// Public, so other code can read them directly; they change when Awake runs UpdateFormulas.
    /// </summary>
    public static float spellOnScrollManaCost = 2f;
    public static float[] spellPowerDmgModifier = { 1f, 1.1f, 1.2f, 1.3f, 1.4f, 1.5f, 1.6f, 1.7f, 1.8f, 1.9f, 2f };
    private static float[] spellPowerManaModifier = { 1f, 1.2f, 1.3f, 1.4f, 1.5f, 1.6f };
    private static int defaultSpellManaOnFizzle = 15;

    /// <summary>
    /// Per-point multipliers used by ReturnStatBonusModifier once a stat passes its threshold; Luck
    /// multiplies statIncreaseBase by statIncreaseLuckBase.
    /// </summary>
    private static float statIncreaseBase = 0.065f;
    private static float statIncreaseLuckBase = 3;
    private static float statIncreaseDexterityBase = 0.045f;
    private static float statIncreaseConstitutionBase = 0.06f;
    private static float defaultBonusDextStatMinNotReached = 0.5f;

    /// <summary>
    /// resistanceDmgModifier serves both as the flat resistance at or below the threshold and as a
    /// factor above it.
    /// </summary>
    private static int resistanceDmgModifier = 12;
    private static int minStatValueForBonus = 16;
    private static int minStatValueForLuckBonus = 12;

    /// <summary>
    /// Base resist chance in percent and the weight of each resistance point in
    /// ReturnIfPlayerResistsSecondaryEffect.
    /// </summary>
    private static float resistanceEffectModifier = 23f;
    private static float resistanceDmgForEffectModifier = 0.7f;

    /// <summary>
    /// Harvest delays read by ReturnHarvestingDelayForWeapon.
    /// </summary>
    private static float harvestingWeaponDelay = 1.25f;
    private static float harvestingUsingToolsDelay = 0.75f;

    public static float secondAttackDelay = 0.25f;
    public static float fireGunSecondBulletDelay = 0.1f;
    public static float extraDamagesDelay = 0.1f;

    /// <summary>
    /// Used as the base hit chance in percent by the three hit-percentage methods, which then move
    /// it by level difference and bonuses.
    /// </summary>
    private static float defaultMissChance = 75;
    private static float defaultCritModifier = 0.1f;
    private static float modifierPlayerVsCreature = 1f;
    private static float defaultDodgeModifier = 20;
    private static float defaultDodgeLevelModifier = 0.4f;
    private static float defaultDodgeEncombranceModifier = 9f;
    private static float defaultBlockModifier = 4;
    private static float defaultBlockLevelModifier = 0.2f;
    private static float defaultDmgModifier = 14f;
    private static float defaultDextBonusModifier = 6f;
    private static float defaultACRatingIncrementBonus = 8f;

    /// <summary>
    /// Instance properties over the serialized skill point counts; reading them needs a live
    /// component, unlike the static formulas.
    /// </summary>
    public int SkillPointsPrimary { get { return skillPointsPrimary; } }
    public int SkillPointsCommon { get { return skillPointsCommon; } }
    public int SkillPointsSecondary { get { return skillPointsSecondary; } }
    public int SkillPointsTertiary { get { return skillPointsTertiary; } }
    public int SkillPointsQuaternian { get { return skillPointsQuaternian; } }


    #region Unity Functions

    /// <summary>
    /// Registers the first enabled component as Instance; a second component leaves the first in
    /// place but still runs its own Awake, so its inspector values overwrite the statics.
    /// </summary>
    private void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// Copies the inspector values into the statics once at load; editing them later in play mode
    /// does not reach the formulas until UpdateFormulas runs again.
    /// </summary>
    private void Awake()
    {
        UpdateFormulas();
    }


    #endregion


    #region Public Functions

    /// <summary>
    /// Searches the scene with FindObjectOfType on every call instead of using Instance; with no
    /// component loaded that search returns null and the field access throws.
    /// </summary>
    public static float ReturnCraftingResourcePercentValue()
    {
        return FindObjectOfType<PlayerFormulas>().keepCraftingResourcesPercentOnDismantle;
    }

    #endregion

    #region Generics

    /// <summary>
    /// Carries one stat or resistance total: bonusStat is the final value, isStatBuffed flags it as
    /// boosted, and bonusFromSkillLevel is the class-level resistance part, filled only by
    /// ReturnResistanceBonuses.
    /// </summary>
    public class StatsBonus
    {
        public bool isStatBuffed;
        public int bonusStat;
        public int  bonusFromSkillLevel;
    }

    /// <summary>
    /// Pushes every inspector value into its static counterpart, including fields of the nested
    /// DurabilityDmg and ItemDurability classes. Arrays are copied by index into the existing
    /// static arrays, so an inspector array longer than its static target would throw an index
    /// error.
    /// </summary>
    private void UpdateFormulas()
    {
        fallDmgPerTile = fallDmgPerTileValue;
        noDmgMaxFallDistance = noDmgMaxFallDistanceValue;

        harvestingWeaponDelay = harvestingWeaponDelayVar;
        harvestingUsingToolsDelay = harvestingUsingToolsDelayVar;

        xpModifierForNPCs = xpModifierForNPCsVar;
        xpLevelBase = xpLevelBaseVar;
        xpLevelInc = xpLevelIncVar;
        xpLevelNightmareMaxInc = xpLevelNightmareMaxIncVar;
        xpCurrentLevelNightmareRatio = xpCurrentLevelNightmareRatioVar;
        xpBase = xpBaseVar;
        xpCreatureModifier = xpCreatureModifierVar;
        xpPlayerModifier = xpPlayerModifierVar;
        xpIndividualModifierBonus = xpIndividualModifierBonusVar;

        baseHPModifier = baseHPModifierVar;
        baseHPPerLevelModifier = baseHPPerLevelModifierVar;
        baseMPModifier = baseMPModifierVar;
        baseMPPerLevelModifier = baseMPPerLevelModifierVar;
        weightModifier = weightModifierVar;
        weightWarningPercent = weightWarningPercentVar;
        minPercentForScalpTenderness = minPercentForScalpTendernessVar;
        maxHealthOnRevive = maxHealthOnReviveVar;

        for (int i = 0; i < spellPowerDmgModifierVar.Length; i++)
        {
            spellPowerDmgModifier[i] = spellPowerDmgModifierVar[i];
        }

        for (int i = 0; i < spellPowerManaModifierVar.Length; i++)
        {
            spellPowerManaModifier[i] = spellPowerManaModifierVar[i];
        }

        spellOnScrollManaCost = spellOnScrollManaCostVar;
        defaultSpellManaOnFizzle = defaultSpellManaOnFizzleVar;

        statIncreaseBase = statIncreaseBaseVar;
        statIncreaseDexterityBase = statIncreaseDexterityBaseVar;
        statIncreaseConstitutionBase = statIncreaseConstitutionBaseVar;
        statIncreaseLuckBase = statIncreaseLuckBaseVar;
        defaultBonusDextStatMinNotReached = defaultBonusDextStatMinNotReachedVar;

        resistanceDmgModifier = resistanceDmgModifierVar;
        minStatValueForBonus = minStatValueForBonusVar;
        minStatValueForLuckBonus = minStatValueForLuckBonusVar;

        resistanceEffectModifier = resistanceEffectModifierVar;
        resistanceDmgForEffectModifier = resistanceDmgForEffectModifierVar;

        secondAttackDelay = secondAttackDelayVar;
        fireGunSecondBulletDelay = fireGunSecondBulletVar;
        extraDamagesDelay = extraDamagesDelayVar;

        defaultMissChance = defaultMissChanceVar;
        defaultCritModifier = defaultCritModifierVar;
        modifierPlayerVsCreature = modifierPlayerVsCreatureVar;
        defaultDodgeModifier = defaultDodgeModifierVar;
        defaultDodgeLevelModifier = defaultDodgeLevelModifierVar;
        defaultDodgeEncombranceModifier = defaultDodgeEncombranceModifierVar;
        defaultBlockModifier = defaultBlockModifierVar;
        defaultBlockLevelModifier = defaultBlockLevelModifierVar;
        defaultDmgModifier = defaultDmgModifierVar;
        defaultDextBonusModifier = defaultDextBonusModifierVar;
        defaultACRatingIncrementBonus = defaultACRatingIncrementBonusVar;

        ItemDurability.throwItemDurabilityModifier = throwItemDurabilityModifierVar;

        DurabilityDmg.armorDurabilityLossPercent = armorDurabilityLossPercentVar;
        DurabilityDmg.shieldDurabilityLossPercent = shieldDurabilityLossPercentVar;
        DurabilityDmg.weaponDurabilityLossPercent = weaponDurabilityLossPercentVar;
        DurabilityDmg.jewelsDurabilityLossPercent = jewelDurabilityLossPercentVar;
        DurabilityDmg.harvestingDurabilityLossPercent = harvestingDurabilityLossPercentVar;
        DurabilityDmg.harvestingDurabilityLossPercentModifier = harvestingDurabilityLossPercentModifierVar;

        DurabilityDmg.fallDurabilityLossPercent = fallDurabilityLossPercentVar;
        DurabilityDmg.wallDurabilityDmg = wallDurabilityDmgVar;

        for (int i = 0; i < warningPercentVar.Length; i++)
        {
            ItemDurability.warningPercent[i] = warningPercentVar[i];
        }

        for (int i = 0; i < itemDurabilityEfficiencyVar.Length; i++)
        {
            ItemDurability.itemDurabilityEfficiency[i] = itemDurabilityEfficiencyVar[i];
        }
    }

    #region Fall Damages

    public static float ReturnFallDmgPerTile()
    {
        return fallDmgPerTile;
    }
    public static float ReturnNoDmgMaxFallDistance()
    {
        return noDmgMaxFallDistance;
    }

    #endregion

    #region HP / MP

    /// <summary>
    /// Health from a constitution value alone, con * 7 + con * 0.5 with these modifiers, so 10
    /// constitution gives 75; ReturnMaxHealth uses class modifiers instead.
    /// </summary>
    public static int ReturnPlayerHP(int constitutionValue)
    {
        return Mathf.RoundToInt(constitutionValue * baseHPModifier + constitutionValue * baseHPPerLevelModifier);
    }

    /// <summary>
    /// Wisdom 10 gives 10 * 5 + 10 * 0.45 = 54.5, which Mathf.RoundToInt rounds to the even 54.
    /// </summary>
    public static int ReturnPlayerMP(int wisdomValue)
    {
        return Mathf.RoundToInt(wisdomValue * baseMPModifier + wisdomValue * baseMPPerLevelModifier);
    }
    /// <summary>
    /// At or above minStatValueForBonus the value scales with the stat; below it a flat
    /// resistanceDmgModifier comes back. With 0.085 and 12, a stat of 20 gives round(20.4) = 20 and
    /// a stat of 15 gives 12.
    /// </summary>
    public static int ReturnPlayerResistance(int res)
    {
        if (res >= minStatValueForBonus)
        {
            return Mathf.RoundToInt(statIncreaseBase * resistanceDmgModifier * res);
        }
        return resistanceDmgModifier;
    }

    /// <summary>
    /// Strength 14 with modifier 3 gives 42.
    /// </summary>
    public static int ReturnMaxWeight(int weight)
    {
        return weightModifier * weight;
    }

    #endregion

    #region XP

    /// <summary>
    /// Returns 0, with an optional log, when no main character exists. At or above the character's
    /// level XP grows by xpCreatureModifier per level of difference: base 100, creature 12 against
    /// character 10 gives 100 * 1.1 = 110.
    /// </summary>
    public static int ReturnCreatureXPDeath(Creatures currentCreature)
    {
        float xp = 0;
        PlayerManager.Player currentPlayer = PlayerManager.Instance.ReturnCharacterPlayer();
        if (currentPlayer == null)
        {
            if (DebugPrintManager.Instance.enablePlayerFormulaDebug)
            {
                Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "No player character found!");
            }
            return 0;
        }

        if (currentCreature.level >= currentPlayer.attributes.currentLevel)
        {
            xp = currentCreature.baseXP * (1 + xpCreatureModifier * (currentCreature.level - currentPlayer.attributes.currentLevel));
        }
        else
        {
            // Creatures below the player's level lose 1 / xpPlayerModifier of base XP per level of
            // difference, down to none. Base 100, creature level 8 against player level 10 gives 100 * 0.6 = 60.
            xp = currentCreature.baseXP * Mathf.Max(0, 1 - (currentPlayer.attributes.currentLevel - (float)currentCreature.level) / xpPlayerModifier);
        }

        return Mathf.RoundToInt(xp);
    }

    /// <summary>
    /// XP for the character's level: xpLevelBase * level * (level * xpLevelInc + xpBase - level).
    /// At level 3 with the defaults that is 4 * 3 * (6 + 42) = 576. A null character falls back to
    /// the level 1 value, 184.
    /// </summary>
    public static int ReturnCurrentXPLevel(PlayerManager.Player currentPlayer)
    {
        if (currentPlayer == null)
        {
            if (DebugPrintManager.Instance.enablePlayerFormulaDebug)
            {
                Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "No player character found!");
            }
            return xpLevelBase * (xpLevelInc + (xpBase - 1));
        }

        int level = currentPlayer.attributes.currentLevel;
        return xpLevelBase * level * (level * xpLevelInc + (xpBase - level));
    }

    /// <summary>
    /// The reward is a percent of the current level's requirement. A boost adds xpBoost plus
    /// extraBoostReward percentage points before the penalty halves the sum: 10 percent with both
    /// at level 3 gives 576 * 7.5 / 100 = 43.
    /// </summary>
    public static int ReturnQuestXPReward(float xpPercent, bool isBoostXP, bool isPenaltiesXP, float extraBoostReward = 0f)
    {
        int xp = ReturnCurrentXPLevel(PlayerManager.Instance.ReturnCharacterPlayer());
        xpPercent = isBoostXP ? xpPercent + xpBoost + extraBoostReward : xpPercent;
        xpPercent = isPenaltiesXP ? xpPercent * xpPenalties : xpPercent;
        return Mathf.RoundToInt(xp * xpPercent / 100);
    }

    /// <summary>
    /// Same formula as ReturnCurrentXPLevel without the null fallback; UpdatePlayerLevel calls it
    /// after raising the level, so it yields the new level's requirement.
    /// </summary>
    public static int ReturnNextXPLevel(PlayerManager.Player currentPlayer)
    {
        int level = currentPlayer.attributes.currentLevel;
        return xpLevelBase * level * (level * xpLevelInc + (xpBase - level));
    }


    #endregion

    #region XP and HP Distribution


    /// <summary>
    /// Splits xp across the team. Each living member gets its trait-adjusted amount times
    /// individualPercent, which for more than one member is 1/n * (1 + n *
    /// xpIndividualModifierBonus): three members at 0.15 give 1/3 * 1.45 = 0.483, so the team
    /// receives more in total than xp. NPCs outside the team receive the unadjusted share. The
    /// return value is the share of the last living member processed, or 0 if none.
    /// </summary>
    public static int UpdateAllPlayersXP(int xp, bool isUpdateXPFromNightmare = false, bool isSpiritXP = false)
    {
        List<Player> currentPlayers = PlayerManager.Instance.ReturnAllCharacterInTeam();
        bool isTeacher = false;
        int teacherBonus = 0;
        int[] teacherValues;
        // Spirit XP skips the split; each member instead gets xp percent of its own next-level
        // requirement.
        float individualPercent = isSpiritXP ? 1 : (float)(1f / currentPlayers.Count * (1 + currentPlayers.Count * (currentPlayers.Count > 1 ? xpIndividualModifierBonus : 0)));
        int teacherForcedXP = 0;

        // Finds the first living member with the Teacher trait; its value then applies to every
        // member and replaces each member's own Learner bonus.
        for (int i = 0; i < currentPlayers.Count; i++)
        {
            if (isSpiritXP)
            {
                break;
            }
            if (!currentPlayers[i].IsPlayerDead && TraitsManager.instance.ReturnPlayerTrait(currentPlayers[i], out teacherValues, Traits.TraitsClass.Teacher))
            {
                isTeacher = true;
                teacherBonus = teacherValues[0];
                break;
            }
        }
        for (int i = 0; i < currentPlayers.Count; i++)
        {
            int forcedXP = xp;
            if (!currentPlayers[i].IsPlayerDead)
            {
                if (!isSpiritXP)
                {
                    int[] currentValues;
                    if (!isTeacher)
                    {
                        int[] learnerValues;
                        if (TraitsManager.instance.ReturnPlayerTrait(currentPlayers[i], out learnerValues, Traits.TraitsClass.Learner))
                        {
                            // Integer percentages: xp 100 with a Learner value of 20 adds 20, and
                            // fractions below 1 are dropped.
                            forcedXP += xp * learnerValues[0] / 100;
                        }
                    }
                    else
                    {
                        forcedXP += xp * teacherBonus / 100;
                    }
                    // Brainless is applied after Teacher or Learner and subtracts a percent of the
                    // original xp, not of the boosted amount.
                    if (TraitsManager.instance.ReturnPlayerTrait(currentPlayers[i], out currentValues, Traits.TraitsClass.Brainless))
                    {
                        forcedXP -= xp * currentValues[0] / 100;
                    }
                }
                else
                {
                    // nextXPLevel 576 and xp 10 give 57, and individualPercent is 1 here.
                    forcedXP = currentPlayers[i].attributes.nextXPLevel * xp / 100;
                }

                // Overwritten for each living member, which is why the method returns the last
                // one's share.
                teacherForcedXP = Mathf.RoundToInt(forcedXP * individualPercent);
                if (!isUpdateXPFromNightmare)
                {
                    UpdateXP(currentPlayers[i], teacherForcedXP);
                }
                else
                {
                    // Nightmare XP is handed to NightmareManager to store instead of being applied
                    // now.
                    NightmareManager.Instance.SavePlayersXP(currentPlayers[i], teacherForcedXP);
                }
            }
        }

        if (!isUpdateXPFromNightmare)
        {
            // The NPC share uses unadjusted xp, so team traits never reach characters outside the
            // team; UpdateAllNPCPlayers then multiplies it by xpModifierForNPCs.
            UpdateAllNPCPlayers(Mathf.RoundToInt(xp * individualPercent));
        }
        else
        {
            NightmareManager.Instance.SaveNPCsXP(Mathf.RoundToInt(xp * individualPercent));
        }
        return teacherForcedXP;
    }

    /// <summary>
    /// Gives every NPC outside the team round(xp * xpModifierForNPCs), so 100 becomes 80, and
    /// levels them in a loop like UpdateXP but without achievements, the level-up event or the
    /// level-up UI.
    /// </summary>
    public static void UpdateAllNPCPlayers(int xp, bool isFromNightmare = false)
    {
        List<Player> currentPlayers = PlayerManager.Instance.ReturnAllNPCsPlayerNotInTeam();
        float xpResult = Mathf.Round(xp * xpModifierForNPCs);
        int levelToVerify = 0;

        for (int i = 0; i < currentPlayers.Count; i++)
        {
            currentPlayers[i].attributes.currentXp += (int)xpResult;
            levelToVerify = 0;
            // Each pass consumes one level's requirement, so one large grant can raise several
            // levels.
            while (currentPlayers[i].attributes.currentXp >= currentPlayers[i].attributes.nextXPLevel)
            {
                UpdatePlayerLevel(currentPlayers[i]);

                PlayerManager.Instance.AddSkillPoint(currentPlayers[i]);

                PlayerManager.Instance.IncreaseCurrentPlayerStat(currentPlayers[i]);
                levelToVerify++;
                // From nightmare XP, once xpLevelNightmareMaxInc levels are gained any remaining
                // excess is cut to a third of the new requirement, which ends the loop: a
                // requirement of 900 leaves 300 XP.
                if (levelToVerify >= xpLevelNightmareMaxInc & isFromNightmare & currentPlayers[i].attributes.currentXp >= currentPlayers[i].attributes.nextXPLevel)
                {
                    currentPlayers[i].attributes.currentXp = currentPlayers[i].attributes.nextXPLevel / xpCurrentLevelNightmareRatio;
                }
            }
        }
    }

    /// <summary>
    /// Defaults to nightmare mode, unlike UpdateXP, and does nothing when no team member has the
    /// id.
    /// </summary>
    public static void UpdateXPFromPlayerGUID(string id, int xp, bool isFromNightmare = true)
    {
        List<Player> currentPlayers = PlayerManager.Instance.ReturnAllCharacterInTeam();
        for (int i = 0; i < currentPlayers.Count; i++)
        {
            if (currentPlayers[i]._Id == id)
            {
                UpdateXP(currentPlayers[i], xp, isFromNightmare);
                return;
            }
        }
    }

    /// <summary>
    /// Adds xp and levels up while currentXp reaches nextXPLevel, each pass going through
    /// PlayerLevelUp. A negative xp lowers currentXp but never lowers the level.
    /// PlayerVitalsChanged fires once after the loop.
    /// </summary>
    public static void UpdateXP(PlayerManager.Player currentPlayer, int xp, bool isFromNightmare = false)
    {
        currentPlayer.attributes.currentXp += xp;
        int levelToVerify = 0;
        while (currentPlayer.attributes.currentXp >= currentPlayer.attributes.nextXPLevel)
        {
            PlayerLevelUp(currentPlayer);
            levelToVerify++;
            // Same nightmare cap as in UpdateAllNPCPlayers.
            if (levelToVerify >= xpLevelNightmareMaxInc & isFromNightmare & currentPlayer.attributes.currentXp >= currentPlayer.attributes.nextXPLevel)
            {
                currentPlayer.attributes.currentXp = currentPlayer.attributes.nextXPLevel / xpCurrentLevelNightmareRatio;
            }
        }
        PlayerVitalsChanged?.Invoke();
    }

    /// <summary>
    /// Runs the stat side of a level-up first, then achievement checks for the main character only,
    /// then the level-up event and UI prompt, so subscribers see the new level and refilled health.
    /// </summary>
    private static void PlayerLevelUp(PlayerManager.Player currentPlayer)
    {
        UpdatePlayerLevel(currentPlayer);

        PlayerManager.Instance.AddSkillPoint(currentPlayer);

        PlayerManager.Instance.IncreaseCurrentPlayerStat(currentPlayer);

        if (currentPlayer.attributes.isCharacterPlayer)
        {
            // Each level achievement receives the current level as progress and is sent on every
            // level-up.
            SteamworksAchievements.Instance.UpdateAchievement(SteamworksAchievements.AchievementEnums.PlayerLevel10, true, true, currentPlayer.attributes.currentLevel);
            SteamworksAchievements.Instance.UpdateAchievement(SteamworksAchievements.AchievementEnums.PlayerLevel25, true, true, currentPlayer.attributes.currentLevel);
            SteamworksAchievements.Instance.UpdateAchievement(SteamworksAchievements.AchievementEnums.PlayerLevel50, true, true, currentPlayer.attributes.currentLevel);

            if (currentPlayer.playerTraits.Count >= 5)
            {
                SteamworksAchievements.Instance.UpdateAchievement(SteamworksAchievements.AchievementEnums.PlayerMinTrait05Level10);
            }
            if (currentPlayer.HasTraitOneEye() && currentPlayer.attributes.currentLevel >= 10)
            {
                SteamworksAchievements.Instance.UpdateAchievement(SteamworksAchievements.AchievementEnums.PlayerTraitOneEyeLevel10);
            }
        }

        PlayerLevelup?.Invoke();
        UICanvasManager.instance.SetLevelUpInfo(true);
    }

    /// <summary>
    /// Order matters: the level rises first, the old requirement is subtracted, and only then is
    /// nextXPLevel recomputed for the new level; recomputing first would subtract the wrong amount.
    /// Level 3 with 600 XP against 576 becomes level 4 with 24 XP and a new requirement of 4 * 4 *
    /// (8 + 41) = 784.
    /// </summary>
    private static void UpdatePlayerLevel(PlayerManager.Player currentPlayer)
    {
        // Player level
        currentPlayer.attributes.currentLevel += 1;

        // Xp is updated by removing all the points from the current level to get only the percentage remaining to complete the next level
        currentPlayer.attributes.currentXp -= currentPlayer.attributes.nextXPLevel;

        // Player next level xp requirements
        currentPlayer.attributes.nextXPLevel = ReturnNextXPLevel(currentPlayer);

        // Player Health
        currentPlayer.attributes.maxHealth = ReturnMaxHealth(currentPlayer);
        // Levelling refills health here and mana below.
        currentPlayer.attributes.currentHealth = currentPlayer.attributes.maxHealth;

        // Player Mana
        currentPlayer.attributes.maxMana = ReturnMaxMana(currentPlayer);
        currentPlayer.attributes.currentMana = currentPlayer.attributes.maxMana;

        // Class check for scholar
        if (currentPlayer.attributes.playerClass == Classes.Class.Scholar)
        {
            // The Scholar bonus is a percent of the new requirement added as XP: 10 percent of 784
            // adds 78, which can push UpdateXP's loop into another level.
            int extraBonus = ClassesManager.Instance.ReturnCharacterClass(Classes.Class.Scholar).ReturnUniqueClassBonus(Classes.UniqueClassBonusType.ScholarXPBonus);
            if (extraBonus > 0)
            {
                currentPlayer.attributes.currentXp += currentPlayer.attributes.nextXPLevel * extraBonus / 100;
            }
        }
    }

    #endregion

    #region Load and Weight

    /// <summary>
    /// Sums item weight times stack size, counting a stack size of 0 as one item, rounds to two
    /// decimals and caches the result in attributes.currentWeight, which ReturnCurrentPlayerLoad
    /// reads.
    /// </summary>
    public static float ReturnCurrentWeight(PlayerManager.Player currentPlayer)
    {
        float weight = 0;
        for (int i = 0; i < currentPlayer.inventory.Count; i++)
        {
            int stackable = currentPlayer.inventory[i].resourcesItem.currentStackable;
            if (stackable == 0)
            {
                stackable = 1;
            }
            weight += currentPlayer.inventory[i].resourcesItem.weight * stackable;
        }
        weight = (float)System.Math.Round(weight, 2);
        currentPlayer.attributes.currentWeight = weight;
        return weight;
    }

    /// <summary>
    /// Return the total of stat reduction applied to the team 
    /// </summary>
    /// <param name="deathPenalty"></param>
    /// <param name="weightPenalty"></param>
    public static void ReturnTotalMovePenalties(out float deathPenalty, out float weightPenalty)
    {
        List<Player> currentPlayers = PlayerManager.Instance.ReturnAllCharacterInTeam();
        weightPenalty = 0f;
        deathPenalty = 0f;
        int[] currentValues;
        for (int i = 0; i < currentPlayers.Count; i++)
        {
            // Slow lowers the weight penalty while an overload above level 1 raises it by 1, so
            // per member the two can cancel.
            if (TraitsManager.instance.ReturnPlayerTrait(currentPlayers[i], out currentValues, Traits.TraitsClass.Slow))
            {
                weightPenalty -= currentValues[0] / 10;
            }

            if (ReturnCurrentPlayerLoad(currentPlayers[i]) > 1)
            {
                weightPenalty += 1;
            }

            // deathPenalty is the count of dead members.
            if (currentPlayers[i].IsPlayerDead)
            {
                deathPenalty += 1;
            }
        }
    }

    /// <summary>
    /// Returns 0 up to maxWeight minus the warning margin, 2 at or above maxWeight, 1 between: with
    /// maxWeight 100 and 0.1, 90 gives 0, 95 gives 1, 100 gives 2. It reads cached weights, so it
    /// is only as fresh as the last ReturnCurrentWeight and ReturnAndSetCurrentMaxWeight.
    /// </summary>
    public static int ReturnCurrentPlayerLoad(PlayerManager.Player currentPlayer)
    {
        if (currentPlayer.attributes.currentWeight <= currentPlayer.attributes.maxWeight - (float)(currentPlayer.attributes.maxWeight * weightWarningPercent))
        {
            return 0;
        }
        if (currentPlayer.attributes.currentWeight >= currentPlayer.attributes.maxWeight)
        {
            return 2;
        }
        return 1;
    }

    /// <summary>
    /// Capacity from strength with items and buffs, scaled by the WeightBonus percent after that
    /// bonus is rounded to a whole number: strength 14, modifier 3 and 10 percent give round(46.2)
    /// = 46. The result is cached in attributes.maxWeight.
    /// </summary>
    public static int ReturnAndSetCurrentMaxWeight(PlayerManager.Player currentPlayer)
    {
        StatsBonus strength, dexterity, constitution, wisdom, luck;
        ReturnStatsBonusesFromItemsAndSpells(currentPlayer, out strength, out dexterity, out constitution, out wisdom, out luck);

        // Player weight and load
        float extraBonus = (int)Mathf.Round(ReturnExtraBonusPerTypeFromEquippedAndSkills(EffectBonusType.WeightBonus, currentPlayer));
        int weight = Mathf.RoundToInt(strength.bonusStat * weightModifier * (1f + extraBonus / 100f));

        currentPlayer.attributes.maxWeight = weight;
        return weight;
    }


    #endregion

    #region Health

    /// <summary>
    /// Class base (raw constitution * class baseHPModifier) plus class hpPerLevel times level,
    /// scaled by the Constitution modifier and truncated, then flat HealthBonus. Constitution 12,
    /// class modifier 8, 5 per level at level 4: 96 + 20 = 116, modifier 1 since 12 is under the
    /// threshold, plus a bonus of 10 is 126. Current health is capped to the new maximum.
    /// </summary>
    public static int ReturnMaxHealth(PlayerManager.Player currentPlayer)
    {
        // Player Health
        int extraBonus = (int)Mathf.Round(ReturnExtraBonusPerTypeFromEquippedAndSkills(EffectBonusType.HealthBonus, currentPlayer));
        int health = ReturnPlayerBaseHP(currentPlayer) + (ReturnPlayerHPPerLevel(currentPlayer) * currentPlayer.attributes.currentLevel);
        // The cast truncates: at constitution 18 the modifier is 1.08, and 116 * 1.08 = 125.28
        // becomes 125.
        health = (int)(health * ReturnStatBonusModifier(currentPlayer, AbilityType.Constitution));
        health += extraBonus;
        currentPlayer.attributes.maxHealth = health;

        if (currentPlayer.attributes.currentHealth > health)
        {
            currentPlayer.attributes.currentHealth = health;
        }

        return health;
    }

    /// <summary>
    /// Example: 80 health and percentDmg 0.25 give -20, and unless isRestoreHealth is set each item
    /// also wears by 20 * fallDurabilityLossPercent.
    /// </summary>
    public static void UpdatePlayersHealthBasedOnPercentage(float percentDmg, bool isRestoreHealth)
    {
        List<Player> currentPlayers = PlayerManager.Instance.ReturnAllCharacterInTeam();
        for (int i = 0; i < currentPlayers.Count; i++)
        {
            // Each member loses that share of its own health once; its items wear as from a team hit.
            int hpModifier = -(int)(currentPlayers[i].attributes.currentHealth * percentDmg);
            if (!isRestoreHealth)
            {
                DurabilityDmg.SetDurabilityLossOnGroupFall(currentPlayers[i], Mathf.Abs(hpModifier));
            }
            UpdatePlayerHealth(currentPlayers[i], hpModifier, false);
        }
    }

    /// <summary>
    /// hpModifier is signed, negative to hurt; isRestoreHealth skips the fall checks and the
    /// durability loss.
    /// </summary>
    public static void UpdateAllPlayersHealth(int hpModifier, bool isFallDmg, bool isRestoreHealth)
    {
        List<Player> currentPlayers = PlayerManager.Instance.ReturnAllCharacterInTeam();

        for (int i = 0; i < currentPlayers.Count; i++)
        {
            // Each player's trait reduces only that player's share of the damage.
            int playerHpModifier = hpModifier;

            if (!isRestoreHealth)
            {
                //If fall DMG we need to modify our target only if we are not lightweight and we have a fall DMGs reduction trait
                if (isFallDmg)
                {
                    // A Lightweight buff skips the member entirely, so it takes neither damage nor
                    // wear.
                    if (SpellsManager.Instance.ReturnIfPlayerHasBuff(currentPlayers[i], SpellType.Lightweight))
                    {
                        continue;
                    }

                    int[] values;
                    if (TraitsManager.instance.ReturnPlayerTrait(currentPlayers[i], out values, Traits.TraitsClass.Lightweight))
                    {
                        // Both terms are negative: -30 with a trait value of 50 becomes -30 -
                        // (-1500 / 100) = -15.
                        playerHpModifier -= (hpModifier * values[0]) / 100;
                    }
                }

                // Items wear from the reduced amount.
                DurabilityDmg.SetDurabilityLossOnGroupFall(currentPlayers[i], Mathf.Abs(playerHpModifier));
            }

            UpdatePlayerHealth(currentPlayers[i], playerHpModifier, false);
        }
    }

    /// <summary>
    /// damages goes straight to UpdatePlayerHealth, so callers pass a negative number to hurt; wear
    /// uses its absolute value times trapDurabilityLossPercent. A null list means the whole team.
    /// </summary>
    public static void UpdateAllPlayersHealthAndDurabilityFromTraps(List<PlayerManager.Player> players, int damages)
    {
        if (players == null)
        {
            players = PlayerManager.Instance.ReturnAllCharacterInTeam();
        }
        for (int i = 0; i < players.Count; i++)
        {
            DurabilityDmg.SetDurabilityLossOnGroupTrap(players[i], Mathf.Abs(damages));

            UpdatePlayerHealth(players[i], damages, false);
        }
    }

    /// <summary>
    /// Central health change. Dead characters and the team-wide ignore-damage flag turn it into a
    /// no-op for healing too, with no events. Falling below 1 either consumes a second chance and
    /// refills health, or sets 0, marks death and raises PlayerIsDead; healing is capped at
    /// maxHealth.
    /// </summary>
    public static void UpdatePlayerHealth(PlayerManager.Player currentPlayer, int hpModifier, bool isPoison = false)
    {
        if (currentPlayer.IsPlayerDead)
        {
            return;
        }

        if (CombatManager.Instance.IsTeamIgnoreDmgs)
        {
            return;
        }

        // The ScalpTenderness check only triggers a camera effect and never changes the amount
        // applied.
        if (hpModifier < 0 && PlayerManager.Instance.ReturnIfPlayerHasTrait(currentPlayer, Traits.TraitsClass.ScalpTenderness) && hpModifier > currentPlayer.attributes.currentHealth * minPercentForScalpTenderness && CameraEffects.Instance)
        {
            CameraEffects.Instance.TriggerScalpEffect(true);
        }

        currentPlayer.attributes.currentHealth += hpModifier;
        if (currentPlayer.attributes.currentHealth < 1)
        {
            // On a second chance the character returns at full maxHealth, and PlayerIsDamaged
            // still fires below with the lethal amount.
            if (InventoryManager.Instance.ReturnIfSecondChance(true))
            {
                PlayerSecondChance?.Invoke(currentPlayer);
                currentPlayer.attributes.currentHealth = currentPlayer.attributes.maxHealth;
            }
            else
            {
                currentPlayer.attributes.currentHealth = 0;
                currentPlayer.IsPlayerDead = true;
                PlayerIsDead?.Invoke(currentPlayer, true);

                if (SteamworksAchievements.Instance)
                {
                    SteamworksAchievements.Instance.UpdateAchievement(SteamworksAchievements.AchievementEnums.WelcomeDeath);
                }
            }
        }
        else if (currentPlayer.attributes.currentHealth > currentPlayer.attributes.maxHealth)
        {
            currentPlayer.attributes.currentHealth = currentPlayer.attributes.maxHealth;
        }

        // Only losses raise PlayerIsDamaged; the second-chance and death paths still reach this.
        if (hpModifier < 0)
        {
            PlayerIsDamaged?.Invoke(currentPlayer, hpModifier, isPoison);
        }

        PlayerVitalsChanged?.Invoke();
    }

    /// <summary>
    /// Bypasses UpdatePlayerHealth, so there is no second chance, no damage or vitals event and no
    /// death achievement; only PlayerIsDead fires, for every member, dead or not.
    /// </summary>
    public static void KillAllPlayers()
    {
        List<Player> currentPlayers = PlayerManager.Instance.ReturnAllCharacterInTeam();
        for (int i = 0; i < currentPlayers.Count; i++)
        {
            currentPlayers[i].attributes.currentHealth = 0;
            currentPlayers[i].IsPlayerDead = true;
            PlayerIsDead?.Invoke(currentPlayers[i], true);
        }
    }

    /// <summary>
    /// With requiresBones a dead member is revived only when some team member carries its body, and
    /// that body item is then removed from the carrier; without it every dead member is revived.
    /// RevivePlayer triggers resurrection achievements on each revive, the final call adds one more
    /// based on counts that only the bones path fills, and isFromNightmare suppresses only that
    /// final call.
    /// </summary>
    public static void ReviveAllPlayers(bool requiresBones = false, bool isFromNightmare = false)
    {
        List<Player> currentPlayers = PlayerManager.Instance.ReturnAllCharacterInTeam();
        // Snapshot taken before any revive, so revived members stay in this list for the rest of
        // the loops.
        List<Player> currentPlayersDead = currentPlayers.Where(x => x.IsPlayerDead).ToList();
        int characters = 0;
        int npc = 0;

        if (requiresBones)
        {
            for (int i = 0; i < currentPlayers.Count; i++)
            {
                for (int j = 0; j < currentPlayersDead.Count; j++)
                {
                    InventoryManager.Item bodyInInventory;
                    if (currentPlayers[i].HasBodyInInventory(currentPlayersDead[j]._Id, out bodyInInventory))
                    {
                        RevivePlayer(currentPlayersDead[j]);

                        if (currentPlayersDead[j].attributes.isCharacterPlayer)
                        {
                            characters++;
                        }
                        else
                        {
                            npc++;
                        }

                        if (bodyInInventory != null)
                        {
                            currentPlayers[i].inventory.Remove(bodyInInventory);
                        }
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < currentPlayers.Count; i++)
            {
                if (currentPlayers[i].IsPlayerDead)
                {
                    RevivePlayer(currentPlayers[i]);
                }
            }
        }

        if (!isFromNightmare)
        {
            TriggerResurrectionAchievements(characters > 0, npc > 0);
        }
    }

    /// <summary>
    /// Restores maxHealth * maxHealthOnRevive, so 126 at 0.1 gives 13, clears the bones and
    /// dropped-body flags, then raises PlayerIsDead with false and PlayerVitalsChanged. On a living
    /// character it still resets health to that fraction.
    /// </summary>
    public static void RevivePlayer(PlayerManager.Player currentPlayer)
    {
        currentPlayer.IsPlayerDead = false;
        currentPlayer.attributes.currentHealth = Mathf.RoundToInt(currentPlayer.attributes.maxHealth * maxHealthOnRevive);
        currentPlayer.attributes.isPlayerBonesGenerated = false;
        currentPlayer.attributes.isPlayerBodyDropped = false;
        PlayerIsDead?.Invoke(currentPlayer, false);
        PlayerVitalsChanged?.Invoke();

        TriggerResurrectionAchievements(currentPlayer.attributes.isCharacterPlayer, !currentPlayer.attributes.isCharacterPlayer);
    }

    private static void TriggerResurrectionAchievements(bool isCharacterPlayer, bool isNPC)
    {
        if (isCharacterPlayer)
        {
            SteamworksAchievements.Instance.UpdateAchievement(SteamworksAchievements.AchievementEnums.PlayerResurrection);
        }
        if (isNPC)
        {
            SteamworksAchievements.Instance.UpdateAchievement(SteamworksAchievements.AchievementEnums.NPCResurrection);
        }
    }

    /// <summary>
    /// Revives the first team member whose id matches, whether or not it is dead, and reports
    /// whether one was found.
    /// </summary>
    public static bool IsPlayerRevived(string playerGUID)
    {
        List<Player> currentPlayers = PlayerManager.Instance.ReturnAllCharacterInTeam();
        for (int i = 0; i < currentPlayers.Count; i++)
        {
            if (currentPlayers[i]._Id == playerGUID)
            {
                RevivePlayer(currentPlayers[i]);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Return the dead NPC matching the given GUID.
    /// </summary>
    /// <param name="npcGUID"></param>
    /// <returns>Return the current NPC Player</returns>
    public static Player ReturnNPCToRessurect(string npcGUID)
    {
        // Returns whatever the lookup writes to its out value; its bool result is not checked.
        Player returnedPlayer;
        PlayerManager.Instance.ReturnIfNPCIsDeadFromGUID(npcGUID, out returnedPlayer);
        return returnedPlayer;
    }

    #endregion

    #region Mana

    /// <summary>
    /// Uses the raw constitution attribute, without item or buff bonuses, and looks up the class on
    /// every call.
    /// </summary>
    private static int ReturnPlayerBaseHP(PlayerManager.Player currentPlayer)
    {
        Classes currentClass = ClassesManager.Instance.ReturnCharacterClass(currentPlayer.attributes.playerClass);

        return currentPlayer.attributes.constitution * currentClass.baseHPModifier;
    }

    private static int ReturnPlayerHPPerLevel(PlayerManager.Player currentPlayer)
    {
        return ClassesManager.Instance.ReturnCharacterClass(currentPlayer.attributes.playerClass).hpPerLevel;
    }

    /// <summary>
    /// Unlike ReturnMaxHealth there is no Wisdom multiplier: raw wisdom * class baseMPModifier plus
    /// class mpPerLevel * level plus flat ManaBonus. Wisdom 10, modifier 6, 4 per level at level 5:
    /// 60 + 20 = 80. Current mana is capped to the result.
    /// </summary>
    public static int ReturnMaxMana(PlayerManager.Player currentPlayer)
    {
        int extraBonus = (int)Mathf.Round(ReturnExtraBonusPerTypeFromEquippedAndSkills(EffectBonusType.ManaBonus, currentPlayer));
        int mana = ReturnPlayerBaseMP(currentPlayer) + ReturnPlayerMPPerLevel(currentPlayer) * currentPlayer.attributes.currentLevel + extraBonus;
        currentPlayer.attributes.maxMana = mana;
        if (currentPlayer.attributes.currentMana > mana)
        {
            currentPlayer.attributes.currentMana = mana;
        }

        return mana;
    }

    /// <summary>
    /// Spending the exact amount is allowed: 10 mana against a cost of 10 returns true.
    /// </summary>
    public static bool ReturnIfPlayerCanUseMana(PlayerManager.Player currentPlayer, int mp)
    {
        if (currentPlayer.attributes.currentMana - mp < 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Signed change clamped to 0..maxMana; dead characters are skipped with no event.
    /// </summary>
    public static void UpdateCurrentMana(PlayerManager.Player currentPlayer, int mp)
    {
        if (currentPlayer.IsPlayerDead)
        {
            return;
        }

        currentPlayer.attributes.currentMana += mp;
        if (currentPlayer.attributes.currentMana < 0)
        {
            currentPlayer.attributes.currentMana = 0;
        }

        else if (currentPlayer.attributes.currentMana > currentPlayer.attributes.maxMana)
        {
            currentPlayer.attributes.currentMana = currentPlayer.attributes.maxMana;
        }

        PlayerVitalsChanged?.Invoke();
    }

    private static int ReturnPlayerBaseMP(PlayerManager.Player currentPlayer)
    {
        Classes currentClass = ClassesManager.Instance.ReturnCharacterClass(currentPlayer.attributes.playerClass);
        return currentPlayer.attributes.wisdom * currentClass.baseMPModifier;
    }

    private static int ReturnPlayerMPPerLevel(PlayerManager.Player currentPlayer)
    {
        return ClassesManager.Instance.ReturnCharacterClass(currentPlayer.attributes.playerClass).mpPerLevel;
    }

    #endregion

    #region Spells and Damages

    /// <summary>
    /// A fizzle costs the fixed defaultSpellManaOnFizzle, clamped at 0 by UpdateCurrentMana.
    /// </summary>
    public static void UpdateManaOnFizzle(PlayerManager.Player currentPlayer)
    {
        UpdateCurrentMana(currentPlayer, -defaultSpellManaOnFizzle);
    }


    /// <summary>
    /// When a spell is triggered. Return true if player has enough Mana
    /// </summary>
    /// <param name="currentPlayer"></param>
    /// <param name="currentSpell"></param>
    public static bool ReturnSpellCostAndDmg(PlayerManager.Player currentPlayer, Spells currentSpell)
    {
        // The cost is checked before anything changes, so on false neither mana nor spell power is
        // touched. Only the rounded baseManaCost counts; spellPowerManaModifier plays no part
        // here.
        int cost = Mathf.RoundToInt(currentSpell.baseManaCost);
        if (!ReturnIfPlayerCanUseMana(currentPlayer, cost))
        {
            return false;
        }

        UpdateCurrentMana(currentPlayer, -cost);
        UpdateSpellPower(currentPlayer, currentSpell);
        return true;
    }
    /// <summary>
    /// Writes scaled values into the spell object. The factor is spellPowerDmgModifier[powerLevel]
    /// times the Wisdom modifier (1 with no caster) times the skill and arcane multipliers.
    /// spellDmg and spellDuration come from base values, but buffBonus and dotDmg scale their
    /// current values, so a second call on the same object scales those two again.
    /// </summary>
    public static void UpdateSpellPower(PlayerManager.Player currentPlayer, Spells currentSpell, int powerLevel = 0)
    {
        if (DebugPrintManager.Instance.enableSpellsDebug)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Spells, "BEFORE - Spell Power is not updated yet -> currentSpell.spellDmg: " + currentSpell.spellDmg +
                " currentSpell.dotDmg : " + currentSpell.dotDmg +
                " currentSpell.spellDuration: " + currentSpell.spellDuration +
                " currentSpell.buffBonus: " + currentSpell.buffBonus +
                " currentSpell.hasBuff: " + currentSpell.hasBuff);
        }

        float power = currentPlayer != null ? ReturnStatBonusModifier(currentPlayer, AbilityType.Wisdom) : 1f;
        // powerLevel must index spellPowerDmgModifier, 0 to 10 with the default array.
        float powerDmg = spellPowerDmgModifier[powerLevel];
        float skillMultiplier = 1;
        float skillMultiplyBonus = 0;
        float arcaneMultiplier = 1f;
        if (currentPlayer != null)
        {
            Skills spellSkill = PlayerManager.Instance.ReturnPlayerSkillFromSpellName(currentPlayer, currentSpell.spellName.ToString());
            if (spellSkill != null)
            {
                float extraBonus = ReturnPlayerSkillBonus(spellSkill.effectBonusTypeEnum, currentPlayer);
                // A percent skill bonus multiplies the result; a flat one is added to the base
                // value before scaling.
                if (spellSkill.isBonusPercent)
                {
                    skillMultiplier += extraBonus / 100;
                }
                else
                {
                    skillMultiplyBonus = extraBonus;
                }
            }
            // The arcane bonus is in percent, so 15 becomes a multiplier of 1.15.
            arcaneMultiplier += ReturnArcaneBonusModifier(currentPlayer, currentSpell) / 100;
        }
        if (currentSpell.baseEffectBonus > 0)
        {
            // Example: baseEffectBonus 20, power level 0, Wisdom modifier 1.7, 10 percent skill, 5
            // percent arcane: 20 * 1.7 * 1.1 * 1.05 = 39.27, stored as 39.
            currentSpell.spellDmg = Mathf.RoundToInt(powerDmg * (currentSpell.baseEffectBonus + skillMultiplyBonus) * power * skillMultiplier * arcaneMultiplier);
        }
        if (currentSpell.buffBonus > 0)
        {
            currentSpell.buffBonus = Mathf.RoundToInt(powerDmg * (currentSpell.buffBonus + skillMultiplyBonus) * power * skillMultiplier * arcaneMultiplier);
        }
        if (currentSpell.dotDmg > 0)
        {
            // dotDmg gets no flat skill bonus, unlike spellDmg and buffBonus.
            currentSpell.dotDmg = Mathf.RoundToInt(powerDmg * currentSpell.dotDmg * power * skillMultiplier * arcaneMultiplier);
        }

        // Duration is always recomputed and remainingDuration restarted, so a spell with
        // baseDuration 0 ends at 0.
        currentSpell.spellDuration = Mathf.RoundToInt(powerDmg * currentSpell.baseDuration * power * skillMultiplier * arcaneMultiplier);
        currentSpell.remainingDuration = currentSpell.spellDuration;
        currentSpell.isPowerCalculated = true;

        if (DebugPrintManager.Instance.enableSpellsDebug)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Spells, "AFTER - Spell Power is updated -> currentSpell.spellDmg: " + currentSpell.spellDmg +
                " currentSpell.dotDmg : " + currentSpell.dotDmg +
                " currentSpell.spellDuration: " + currentSpell.spellDuration +
                " currentSpell.buffBonus: " + currentSpell.buffBonus +
                " currentSpell.hasBuff: " + currentSpell.hasBuff);
        }
    }

    /// <summary>
    /// Adds skill level times bonuses[0] for every player skill whose linkedSpellName equals any
    /// entry of skillsReq, so a skill matching two entries counts twice. Level 3 with a bonus of 5
    /// gives 15.
    /// </summary>
    private static float ReturnArcaneBonusModifier(PlayerManager.Player player, Spells spell)
    {
        float arcaneBonus = 0;
        for (int i = 0; i < spell.skillsReq.Length; i++)
        {
            for (int j = 0; j < player.playerSkills.Count; j++)
            {
                if (spell.skillsReq[i] == player.playerSkills[j].linkedSpellName)
                {
                    if (ReturnIfBonusExistsInArray(player.playerSkills[j].bonuses))
                    {
                        arcaneBonus += player.playerSkills[j].currentLevel * player.playerSkills[j].bonuses[0];
                    }
                }
            }
        }
        return arcaneBonus;
    }


    /// <summary>
    /// When a creature is attacking the player with a spell. This function is called to verify the damage applied
    /// </summary>
    /// <param name="currentPlayer"></param>
    public static void PlayerIsAttackedWithSpell(PlayerManager.Player currentPlayer, Spells currentSpell, out ResistanceType resistance)
    {
        // The out value defaults to Ice, and it stays Ice for dead targets and for spell types
        // without a branch below, which take full damage.
        resistance = ResistanceType.Ice;
        if (currentPlayer.IsPlayerDead)
        {
            return;
        }

        StatsBonus fire, ice, poison, light;
        ReturnResistanceBonuses(currentPlayer, out fire, out ice, out poison, out light);

        float resistanceModifier = 0;
        bool isPoison = false;
        if (currentSpell.spellTypeEnum == SpellType.LightArcane)
        {
            resistanceModifier = light.bonusStat;
            resistance = ResistanceType.Light;
        }
        else if (currentSpell.spellTypeEnum == SpellType.PoisonArcane)
        {
            resistanceModifier = poison.bonusStat;
            resistance = ResistanceType.Poison;
            isPoison = true;
        }
        else if (currentSpell.spellTypeEnum == SpellType.IceArcane)
        {
            resistanceModifier = ice.bonusStat;
            resistance = ResistanceType.Ice;
        }

        // Resistance is a percent of the spell damage: 40 damage against 25 light resistance gives
        // -(40 - 10) = -30.
        int hpModifier = -(currentSpell.spellDmg - Mathf.RoundToInt(currentSpell.spellDmg * resistanceModifier / 100f));
        UpdatePlayerHealth(currentPlayer, hpModifier, isPoison);
    }

    public static void PlayerResistsTheEffect(PlayerManager.Player currentPlayer, Spells currentSpell, ResistanceType resistance, Creatures currentCreatures, out bool isPoison)
    {
        // The resist roll runs before the dead check, so a random number is drawn even for dead
        // targets, and isPoison is set in every case.
        bool hasResistForEffect = ReturnIfPlayerResistsSecondaryEffect(currentPlayer, currentCreatures, resistance);
        isPoison = resistance == ResistanceType.Poison ? true : false;
        if (currentPlayer.IsPlayerDead)
        {
            return;
        }
        if (!hasResistForEffect)
        {
            SpellDoesSecondaryEffects?.Invoke(currentPlayer, currentSpell);
        }
        else
        {
            if (DebugPrintManager.Instance.enableSecondaryEffectsDebug)
            {
                Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Combat, "Player Resisted the effect: " + currentPlayer.attributes.name + " " + hasResistForEffect.ToString());
            }
        }
    }

    /// <summary>
    /// Turns a stat total into a multiplier: 1 at or below the threshold (0 for Luck), otherwise
    /// stat times a per-stat factor, so the step is not continuous. With 0.085, wisdom 16 gives 1
    /// and 20 gives 1.7; dexterity 17 at 0.045 gives 0.765, under the at-threshold value. Luck's 0
    /// lets callers treat it as absent. Each call rebuilds all five totals.
    /// </summary>
    private static float ReturnStatBonusModifier(PlayerManager.Player currentPlayer, AbilityType ability)
    {
        StatsBonus strBonus, dexBonus, constBonus, wisdomBonus, luckBonus;
        ReturnStatsBonusesFromItemsAndSpells(currentPlayer, out strBonus, out dexBonus, out constBonus, out wisdomBonus, out luckBonus);
        switch (ability)
        {
            case AbilityType.Strength:
                if (strBonus.bonusStat <= minStatValueForBonus)
                {
                    return 1f;
                }
                return statIncreaseBase * strBonus.bonusStat;
            case AbilityType.Dexterity:
                if (dexBonus.bonusStat <= minStatValueForBonus)
                {
                    return 1f;
                }
                return statIncreaseDexterityBase * dexBonus.bonusStat;
            case AbilityType.Constitution:
                if (constBonus.bonusStat <= minStatValueForBonus)
                {
                    return 1f;
                }
                return statIncreaseConstitutionBase * constBonus.bonusStat;
            case AbilityType.Wisdom:
                if (wisdomBonus.bonusStat <= minStatValueForBonus)
                {
                    return 1f;
                }
                return statIncreaseBase * wisdomBonus.bonusStat;
            case AbilityType.Luck:
                if (luckBonus.bonusStat <= minStatValueForLuckBonus)
                {
                    return 0;
                }
                return statIncreaseBase * statIncreaseLuckBase * luckBonus.bonusStat;
            default:
                return 1f;
        }
    }

    #region Resistance

    /// <summary>
    /// Adds display flags on top of ReturnResistanceBonuses: a resistance counts as buffed when,
    /// after removing its class-level part, it exceeds the constitution baseline plus the
    /// skill-only bonus, so equipment and spell gains set the flag.
    /// </summary>
    public static void ReturnResistanceBonusesForPlayerStats(PlayerManager.Player currentPlayer, out StatsBonus fire, out StatsBonus ice, out StatsBonus poison, out StatsBonus light)
    {
        ReturnResistanceBonuses(currentPlayer, out fire, out ice, out poison, out light);
        // An extra of 0 yields just the constitution baseline.
        int defaultStatBonus = Mathf.RoundToInt(ReturnResistanceBonusPerType(currentPlayer, 0));
        float fireRes = ReturnPlayerSkillBonus(EffectBonusType.ResistFireBonus, currentPlayer);
        float iceRes = ReturnPlayerSkillBonus(EffectBonusType.ResistIceBonus, currentPlayer);
        float lightRes = ReturnPlayerSkillBonus(EffectBonusType.ResistLightBonus, currentPlayer);
        float poisonRes = ReturnPlayerSkillBonus(EffectBonusType.ResistPoisonBonus, currentPlayer);
        fire.isStatBuffed = fireRes + defaultStatBonus < fire.bonusStat - fire.bonusFromSkillLevel;
        ice.isStatBuffed = iceRes + defaultStatBonus < ice.bonusStat - ice.bonusFromSkillLevel;
        poison.isStatBuffed = poisonRes + defaultStatBonus < poison.bonusStat - poison.bonusFromSkillLevel;
        light.isStatBuffed = lightRes + defaultStatBonus < light.bonusStat - light.bonusFromSkillLevel;
    }

    /// <summary>
    /// Each total is the constitution baseline plus raw item resistances (not scaled by
    /// durability), bonus types from items and skills, resistance buffs and the class-level bonus.
    /// Item 5, bonus types 3, no buff, baseline 12 and class bonus 4 give 24.
    /// </summary>
    public static void ReturnResistanceBonuses(PlayerManager.Player currentPlayer, out StatsBonus fire, out StatsBonus ice, out StatsBonus poison, out StatsBonus light)
    {
        List<InventoryManager.Item> currentEquipments = InventoryManager.Instance.ReturnAllEquippedItems(currentPlayer);
        int fireEquipment = 0;
        int poisonEquipment = 0;
        int iceEquipment = 0;
        int lightEquipment = 0;
        for (int i = 0; i < currentEquipments.Count; i++)
        {
            fireEquipment += currentEquipments[i].resourcesItem.fireResistanceBonus;
            iceEquipment += currentEquipments[i].resourcesItem.iceResistanceBonus;
            poisonEquipment += currentEquipments[i].resourcesItem.poisonResistanceBonus;
            lightEquipment += currentEquipments[i].resourcesItem.lightResistanceBonus;
        }

        int fireSkill = Mathf.RoundToInt(ReturnExtraBonusPerTypeFromEquippedAndSkills(EffectBonusType.ResistFireBonus, currentPlayer));
        int iceSkill = Mathf.RoundToInt(ReturnExtraBonusPerTypeFromEquippedAndSkills(EffectBonusType.ResistIceBonus, currentPlayer));
        int lightSkill = Mathf.RoundToInt(ReturnExtraBonusPerTypeFromEquippedAndSkills(EffectBonusType.ResistLightBonus, currentPlayer));
        int poisonSkill = Mathf.RoundToInt(ReturnExtraBonusPerTypeFromEquippedAndSkills(EffectBonusType.ResistPoisonBonus, currentPlayer));

        List<Spells> currentSpellsBuff = SpellsManager.Instance.ReturnAllBuffForPlayer(currentPlayer);
        int fireSpell = ReturnSpellBonus(SpellType.FireResistance, currentSpellsBuff);
        int iceSpell = ReturnSpellBonus(SpellType.IceResistance, currentSpellsBuff);
        int poisonSpell = ReturnSpellBonus(SpellType.PoisonResistance, currentSpellsBuff);
        int lightSpell = ReturnSpellBonus(SpellType.LightResistance, currentSpellsBuff);

        // isStatBuffed here ignores item resistances; ReturnResistanceBonusesForPlayerStats
        // recomputes it for display.
        fire = new StatsBonus() { bonusStat = Mathf.RoundToInt(ReturnResistanceBonusPerType(currentPlayer, fireEquipment + fireSkill + fireSpell)), isStatBuffed = fireSpell > 0 || fireSkill > 0 };
        ice = new StatsBonus() { bonusStat = Mathf.RoundToInt(ReturnResistanceBonusPerType(currentPlayer, iceEquipment + iceSkill + iceSpell)), isStatBuffed = iceSpell > 0 || iceSkill > 0 };
        poison = new StatsBonus() { bonusStat = Mathf.RoundToInt(ReturnResistanceBonusPerType(currentPlayer, poisonEquipment + poisonSkill + poisonSpell)), isStatBuffed = poisonSpell > 0 || poisonSkill > 0 };
        light = new StatsBonus() { bonusStat = Mathf.RoundToInt(ReturnResistanceBonusPerType(currentPlayer, lightEquipment + lightSkill + lightSpell)), isStatBuffed = lightSpell > 0 || lightSkill > 0 };

        int fireSkillBonus;
        int iceSkillBonus;
        int poisonSkillBonus;
        int lightSkillBonus;
        ReturnPlayerResistanceClassBonusPerLevel(currentPlayer, out fireSkillBonus, out iceSkillBonus, out poisonSkillBonus, out lightSkillBonus);
        fire.bonusFromSkillLevel = fireSkillBonus;
        ice.bonusFromSkillLevel = iceSkillBonus;
        poison.bonusFromSkillLevel = poisonSkillBonus;
        light.bonusFromSkillLevel = lightSkillBonus;

        fire.bonusStat += fireSkillBonus;
        ice.bonusStat += iceSkillBonus;
        poison.bonusStat += poisonSkillBonus;
        light.bonusStat += lightSkillBonus;
    }

    /// <summary>
    /// Walks the class's parallel arrays resistances, resistancesEveryLevels and resistanceBonuses,
    /// skipping empty names and zero intervals. The bonus is resistanceBonuses[i] * (level /
    /// interval), kept only when the level divides exactly: interval 5 and bonus 2 give 4 at level
    /// 10 and 0 at level 11. A later entry for the same resistance replaces an earlier one.
    /// </summary>
    public static void ReturnPlayerResistanceClassBonusPerLevel(PlayerManager.Player currentPlayer, out int fire, out int ice, out int poison, out int light)
    {
        Classes currentClass = ClassesManager.Instance.ReturnCharacterClass(currentPlayer.attributes.playerClass);
        fire = 0;
        ice = 0;
        poison = 0;
        light = 0;
        for (int i = 0; i < currentClass.resistances.Length; i++)
        {
            if (!string.IsNullOrEmpty(currentClass.resistances[i]) && currentClass.resistancesEveryLevels.Length > i && currentClass.resistancesEveryLevels[i] != 0)
            {
                int result = System.Math.DivRem(currentPlayer.attributes.currentLevel, currentClass.resistancesEveryLevels[i], out int remainder);
                int resistanceBonus = currentClass.resistanceBonuses[i] * result;
                if (currentClass.resistances[i] == ReturnResistanceString(ResistanceType.Ice))
                {
                    ice = remainder == 0 ? resistanceBonus :  0;
                }
                else if (currentClass.resistances[i] == ReturnResistanceString(ResistanceType.Poison))
                {
                    poison = remainder == 0 ? resistanceBonus : 0;
                }
                else if (currentClass.resistances[i] == ReturnResistanceString(ResistanceType.Fire))
                {
                    fire = remainder == 0 ? resistanceBonus : 0;
                }
                else if (currentClass.resistances[i] == ReturnResistanceString(ResistanceType.Light))
                {
                    light = remainder == 0 ? resistanceBonus : 0;
                }
            }
        }
    }

    /// <summary>
    /// Sums buffBonus over active buffs of the given type, so stacked buffs of one type add up.
    /// </summary>
    private static int ReturnSpellBonus(SpellType spellType, List<Spells> spellBonuses)
    {
        int bonus = 0;
        for (int i = 0; i < spellBonuses.Count; i++)
        {
            if (spellType == spellBonuses[i].spellTypeEnum)
            {
                bonus += spellBonuses[i].buffBonus;
            }
        }
        return bonus;
    }

    /// <summary>
    /// A constitution total at or below the threshold yields resistanceDmgModifier, above it
    /// statIncreaseBase * resistanceDmgModifier * constitution; the extra bonus is added before
    /// rounding, so constitution 20 at 0.085 with bonus 3 gives round(23.4) = 23.
    /// </summary>
    private static int ReturnResistanceBonusPerType(PlayerManager.Player currentPlayer, int bonus)
    {
        StatsBonus con, dex, str, wis, luck;
        ReturnStatsBonusesFromItemsAndSpells(currentPlayer, out str, out dex, out con, out wis, out luck);
        return Mathf.RoundToInt((con.bonusStat <= minStatValueForBonus ? resistanceDmgModifier : statIncreaseBase * resistanceDmgModifier * con.bonusStat) + bonus);
    }

    /// <summary>
    /// Checks in order class immunity, an item or skill immunity for the type, and
    /// ResistanceType.None; any of these resists outright. Otherwise it rolls 0 to 100 against 23 +
    /// resistance * 0.7 + level difference + Luck modifier. Resistance 24, character 10 against
    /// creature 12, no luck: 23 + 16.8 - 2 = 37.8, so rolls 0 to 37 resist.
    /// </summary>
    public static bool ReturnIfPlayerResistsSecondaryEffect(PlayerManager.Player currentPlayer, Creatures myCreature, ResistanceType resistanceType)
    {
        //Check for class immunity
        Classes currentClass = ClassesManager.Instance.ReturnCharacterClass(currentPlayer.attributes.playerClass);
        if (currentClass.IsImmuneToEffect(ReturnResistanceString(resistanceType)))
        {
            return true;
        }
        StatsBonus fire, ice, poison, light;
        ReturnResistanceBonuses(currentPlayer, out fire, out ice, out poison, out light);
        int resistanceBonus = 0;
        switch (resistanceType)
        {
            case ResistanceType.Fire:
                if (Mathf.Round(ReturnExtraBonusPerTypeFromEquippedAndSkills(EffectBonusType.ImmunityFire, currentPlayer)) > 0)
                {
                    return true;
                }
                resistanceBonus = fire.bonusStat;
                break;
            case ResistanceType.Ice:
                if (Mathf.Round(ReturnExtraBonusPerTypeFromEquippedAndSkills(EffectBonusType.ImmunityIce, currentPlayer)) > 0)
                {
                    return true;
                }
                resistanceBonus = ice.bonusStat;
                break;
            case ResistanceType.Light:
                if (Mathf.Round(ReturnExtraBonusPerTypeFromEquippedAndSkills(EffectBonusType.ImmunityLight, currentPlayer)) > 0)
                {
                    return true;
                }
                resistanceBonus = light.bonusStat;
                break;
            case ResistanceType.Poison:
                if (Mathf.Round(ReturnExtraBonusPerTypeFromEquippedAndSkills(EffectBonusType.ImmunityPoison, currentPlayer)) > 0)
                {
                    return true;
                }
                resistanceBonus = poison.bonusStat;
                break;
            case ResistanceType.None:
                return true;
            // Other types fall through with a resistance of 0.
            default:
                break;
        }
        int myCreatureLevel;
        // Without a creature the level term is 0.
        if (myCreature == null)
        {
            myCreatureLevel = currentPlayer.attributes.currentLevel;
        }
        else
        {
            myCreatureLevel = myCreature.level;
        }
        float luckBonus = ReturnStatBonusModifier(currentPlayer, AbilityType.Luck);
        if (DebugPrintManager.Instance.enablePlayerFormulaDebug)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Formulas, "ReturnIfPlayerResistsSecondaryEffect : luckBonus: " + luckBonus.ToString());
        }
        float result = resistanceEffectModifier + (resistanceBonus * resistanceDmgForEffectModifier) + (currentPlayer.attributes.currentLevel - myCreatureLevel) + luckBonus;
        int dice = Random.Range(0, 101);
        if (dice <= result)
        {
            if (DebugPrintManager.Instance.enableSecondaryEffectsDebug)
            {
                Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Combat, "Player resists to Secondary Effects: " + result + " Dice: " + dice);
            }
            return true;
        }
        return false;
    }

    #endregion


    #region Stats

    /// <summary>
    /// Each equipped item's stat bonuses are scaled by its durability efficiency and rounded per
    /// item, so +3 strength at 0.5 adds 2 (1.5 rounds to even). Bonus types from items and skills
    /// are added next, then buffs for strength, dexterity and luck only. isStatBuffed is set
    /// whenever the total bonus is positive.
    /// </summary>
    public static void ReturnStatsBonusesFromItemsAndSpells(PlayerManager.Player currentPlayer, out StatsBonus strength, out StatsBonus dexterity, out StatsBonus constitution, out StatsBonus wisdom, out StatsBonus luck)
    {
        // Without an InventoryManager the item part is empty.
        List<InventoryManager.Item> equipments = InventoryManager.Instance != null ? InventoryManager.Instance.ReturnAllEquippedItems(currentPlayer) : new List<InventoryManager.Item>();
        int strengthBonusEquipment = 0;
        int dexterityBonusEquipment = 0;
        int constitutionBonusEquipment = 0;
        int wisdomBonusEquipment = 0;
        int luckBonusEquipment = 0;
        for (int i = 0; i < equipments.Count; i++)
        {
            float ratio = PlayerFormulas.ItemDurability.ReturnCurrentEfficiencyPercent(equipments[i]);
            strengthBonusEquipment += Mathf.RoundToInt(ratio * equipments[i].resourcesItem.strBonus);
            dexterityBonusEquipment += Mathf.RoundToInt(ratio * equipments[i].resourcesItem.dextBonus);
            constitutionBonusEquipment += Mathf.RoundToInt(ratio * equipments[i].resourcesItem.constBonus);
            wisdomBonusEquipment += Mathf.RoundToInt(ratio * equipments[i].resourcesItem.wisdomBonus);
            luckBonusEquipment += Mathf.RoundToInt(ratio * equipments[i].resourcesItem.luckBonus);
        }

        strengthBonusEquipment += (int)Mathf.Round(ReturnExtraBonusPerTypeFromEquippedAndSkills(EffectBonusType.StrengthBonus, currentPlayer));
        dexterityBonusEquipment += (int)Mathf.Round(ReturnExtraBonusPerTypeFromEquippedAndSkills(EffectBonusType.DexterityBonus, currentPlayer));
        constitutionBonusEquipment += (int)Mathf.Round(ReturnExtraBonusPerTypeFromEquippedAndSkills(EffectBonusType.ConstitutionBonus, currentPlayer));
        wisdomBonusEquipment += (int)Mathf.Round(ReturnExtraBonusPerTypeFromEquippedAndSkills(EffectBonusType.WisdomBonus, currentPlayer));
        luckBonusEquipment += (int)Mathf.Round(ReturnExtraBonusPerTypeFromEquippedAndSkills(EffectBonusType.LuckBonus, currentPlayer));

        List<Spells> currentSpellsBuff = SpellsManager.Instance.ReturnAllBuffForPlayer(currentPlayer);
        int strengthTotalBonus = ReturnBuffBonus(SpellType.StrengthIncrease, currentSpellsBuff) + strengthBonusEquipment;
        strength = new StatsBonus() { bonusStat = currentPlayer.attributes.strength + strengthTotalBonus, isStatBuffed = strengthTotalBonus > 0 };
        int dexterityTotalBonus = ReturnBuffBonus(SpellType.DexterityIncrease, currentSpellsBuff) + dexterityBonusEquipment;
        dexterity = new StatsBonus() { bonusStat = currentPlayer.attributes.dexterity + dexterityTotalBonus, isStatBuffed = dexterityTotalBonus > 0 };
        constitution = new StatsBonus() { bonusStat = currentPlayer.attributes.constitution + constitutionBonusEquipment, isStatBuffed = constitutionBonusEquipment > 0 };
        wisdom = new StatsBonus() { bonusStat = currentPlayer.attributes.wisdom + wisdomBonusEquipment, isStatBuffed = wisdomBonusEquipment > 0 };
        int luckTotalBonus = ReturnBuffBonus(SpellType.LuckIncrease, currentSpellsBuff) + luckBonusEquipment;
        luck = new StatsBonus() { bonusStat = currentPlayer.attributes.luck + luckTotalBonus, isStatBuffed = luckTotalBonus > 0 };
    }

    /// <summary>
    /// A buff with a positive potionBonusStat contributes that value instead of its buffBonus.
    /// </summary>
    private static int ReturnBuffBonus(SpellType spellType, List<Spells> buffBonuses)
    {
        int bonus = 0;
        for (int i = 0; i < buffBonuses.Count; i++)
        {
            if (spellType == buffBonuses[i].spellTypeEnum)
            {
                if (buffBonuses[i].potionBonusStat > 0)
                {
                    bonus += buffBonuses[i].potionBonusStat;
                    continue;
                }

                bonus += buffBonuses[i].buffBonus;
            }
        }
        return bonus;
    }

    #endregion

    #endregion

    #region Combat/Weapons

    /// <summary>
    /// The matching tool replaces the weapon delay with a fixed harvestingUsingToolsDelay; anything
    /// else adds harvestingWeaponDelay to useDelay, so 1.0 becomes 2.25.
    /// </summary>
    public static float ReturnHarvestingDelayForWeapon(ResourcesItem item, CraftingToolRequirement requirement)
    {
        if (item.IsHarvestingTool(requirement))
        {
            return harvestingUsingToolsDelay;
        }

        return item.useDelay + harvestingWeaponDelay;
    }

    /// <summary>
    /// dexBonus is the percent of damage removed: (14 + armor class) * Dexterity modifier / 6 *
    /// LightSphere multiplier, rounded. Armor class 16 with modifier 1 and no sphere gives 30 / 6 =
    /// 5, so 50 damage becomes 47.5 and the 2.5 absorbed wears the armor.
    /// </summary>
    public static float ReturnDamagesWithArmorReduction(PlayerManager.Player currentPlayer, int dmg)
    {
        List<Spells> currentSpellsArmor = SpellsManager.Instance.ReturnAllBuffForPlayer(currentPlayer);
        float lightMultiplier = 1f;
        for (int i = 0; i < currentSpellsArmor.Count; i++)
        {
            if (currentSpellsArmor[i].spellName == SpellName.LightSphere.ToString())
            {
                // Only the last LightSphere buff in the list counts; a buffBonus of 20 makes it
                // 1.2.
                lightMultiplier = 1 + (currentSpellsArmor[i].buffBonus / 100f);
            }
        }

        float dexBonus, dmgResult;
        StatsBonus ac;
        dexBonus = Mathf.Round((defaultDmgModifier + ReturnArmorClass(currentPlayer, out ac)) * ReturnStatBonusModifier(currentPlayer, AbilityType.Dexterity) / defaultDextBonusModifier * lightMultiplier);
        dmgResult = dmg - dmg * (1 - (dexBonus / 100));
        // The flags ask for jewel and armor wear, but the branches in UpdateItemDurability are
        // exclusive and armor comes first, so only armor and shields wear.
        UpdateItemDurability(currentPlayer, true, true, false, false, true, dmgResult, null);
        return dmg * (1 - dexBonus / 100);
    }

    /// <summary>
    /// Raw armor class of worn armor, ignoring durability, used as the encumbrance penalty in
    /// dodge. An ignore bonus skips its armor category only when the summed bonus equals exactly 1.
    /// </summary>
    public static float ReturnAllArmorClassForEncombrance(PlayerManager.Player currentPlayer)
    {
        List<InventoryManager.Item> equipments = InventoryManager.Instance.ReturnAllEquippedItems(currentPlayer);
        float lightBonus = ReturnExtraBonusPerTypeFromEquippedAndSkills(EffectBonusType.IgnoreEquippedACLight, currentPlayer);
        float heavyBonus = ReturnExtraBonusPerTypeFromEquippedAndSkills(EffectBonusType.IgnoreEquippedACHeavy, currentPlayer);

        float allArmor = 0;
        for (int i = 0; i < equipments.Count; i++)
        {
            if (ResourceManager.Instance.ReturnIfClassIsArmor(equipments[i].resourcesItem.GetType()))
            {
                if (ResourceManager.Instance.ReturnIfArmorIsLight(equipments[i].resourcesItem.armorTypeEnum) && lightBonus == 1)
                {
                    continue;
                }
                if (ResourceManager.Instance.ReturnIfArmorIsHeavy(equipments[i].resourcesItem.armorTypeEnum) && heavyBonus == 1)
                {
                    continue;
                }

                allArmor += equipments[i].resourcesItem.armorClass;
            }
        }

        return allArmor;
    }

    /// <summary>
    /// Light and heavy armor class scaled by durability efficiency and their percent bonuses,
    /// shields added without those bonuses, plus spell armor and the StrongSkin trait value. The
    /// out value carries only the spell part.
    /// </summary>
    public static float ReturnArmorClass(PlayerManager.Player currentPlayer, out StatsBonus ac)
    {
        List<InventoryManager.Item> equipments = InventoryManager.Instance.ReturnAllEquippedItems(currentPlayer);
        float lightArmorBonus = Mathf.Round(ReturnExtraBonusPerTypeFromEquippedAndSkills(EffectBonusType.ArmorClassLightArmorBonus, currentPlayer));
        float heavyArmorBonus = Mathf.Round(ReturnExtraBonusPerTypeFromEquippedAndSkills(EffectBonusType.ArmorClassHeavyArmorBonus, currentPlayer));

        float lightArmor = 0;
        float heavyArmor = 0;
        float shield = 0;
        for (int i = 0; i < equipments.Count; i++)
        {
            float ratio = PlayerFormulas.ItemDurability.ReturnCurrentEfficiencyPercent(equipments[i]);
            if (ResourceManager.Instance.ReturnIfArmorIsLight(equipments[i].resourcesItem.armorTypeEnum))
            {
                lightArmor += ratio * equipments[i].resourcesItem.armorClass;
            }
            else if (ResourceManager.Instance.ReturnIfArmorIsHeavy(equipments[i].resourcesItem.armorTypeEnum))
            {
                heavyArmor += ratio * equipments[i].resourcesItem.armorClass;
            }

            if (equipments[i].resourcesItem.resourceClass == Class.Shield)
            {
                shield += ratio * equipments[i].resourcesItem.armorClass;
            }
        }

        int[] strongSkinValue;
        TraitsManager.instance.ReturnPlayerTrait(currentPlayer, out strongSkinValue, Traits.TraitsClass.StrongSkin);

        lightArmor *= 1 + lightArmorBonus / 100;
        heavyArmor *= 1 + heavyArmorBonus / 100;
        List<Spells> currentSpellsArmor = SpellsManager.Instance.ReturnAllBuffForPlayer(currentPlayer);
        int spellsArmor = ReturnSpellBonus(SpellType.Armor, currentSpellsArmor);
        ac = new StatsBonus() { bonusStat = spellsArmor, isStatBuffed = spellsArmor > 0 };
        return Mathf.Round(spellsArmor + lightArmor + heavyArmor + shield + strongSkinValue[0]);
    }

    /// <summary>
    /// An Inattentive player may miss outright on a 0 to 99 roll at or below the trait value. The
    /// base chance then comes from the attacker type, and Claustrophobia moves it (value 1
    /// outdoors, value 0 otherwise; added when the player attacks, subtracted when a creature
    /// does). A 0 to 100 roll at or below the chance hits, and a critical is rolled only on a hit
    /// with an unbroken weapon.
    /// </summary>
    public static bool ReturnIfMeleeAttackHitTarget(PlayerManager.Player currentPlayer, Creatures creature, bool isPlayerAttacking, out bool isCriticalSuccess, bool isWeaponBroken = false, bool isCreatureAttackingCreature = false, Creatures creatureTarget = null)
    {
        float chanceResult;
        bool hasClaustrophobia;
        int[] claustroValue;
        int result;
        int[] inattentiveValue;
        if (isPlayerAttacking)
        {
            if (TraitsManager.instance.ReturnPlayerTrait(currentPlayer, out inattentiveValue, Traits.TraitsClass.Inattentive) && Random.Range(0, 100) <= inattentiveValue[0])
            {
                isCriticalSuccess = false;
                return false;
            }
        }

        // The trait is looked up on currentPlayer even in creature-versus-creature fights.
        hasClaustrophobia = TraitsManager.instance.ReturnPlayerTrait(currentPlayer, out claustroValue, Traits.TraitsClass.Claustrophobia);
        if (isPlayerAttacking)
        {
            chanceResult = ReturnPlayerHitPercentage(currentPlayer, creature);
            if (hasClaustrophobia)
            {
                if (PlayerManager.AreaTypeName == AreaLocation.AreaType.Exterior)
                {
                    chanceResult += claustroValue[1];
                }
                else
                {
                    chanceResult += claustroValue[0];
                }
            }
        }
        else
        {
            if (isCreatureAttackingCreature == false)
            {
                chanceResult = ReturnCreatureHitPercentage(currentPlayer, creature);
            }
            else
            {
                chanceResult = ReturnCreatureVsCreatureHitPercentage(creatureTarget, creature);
            }
            if (hasClaustrophobia)
            {
                if (PlayerManager.AreaTypeName == AreaLocation.AreaType.Exterior)
                {
                    chanceResult -= claustroValue[1];
                }
                else
                {
                    chanceResult -= claustroValue[0];
                }
            }
        }
        // A chance of 64.5 means rolls 0 to 64 hit, 65 of 101 outcomes.
        result = Random.Range(0, 101);
        if (DebugPrintManager.Instance.enableWeaponStatsDebug)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Combat, "Result Attack : " + result.ToString() + " Result Chance: " + chanceResult.ToString());
        }
        if (result <= chanceResult)
        {
            if (isWeaponBroken)
            {
                isCriticalSuccess = false;
            }
            else
            {
                isCriticalSuccess = ReturnIfCriticalHit(currentPlayer, creature, isPlayerAttacking, isCreatureAttackingCreature, creatureTarget);
            }
            return true;
        }
        isCriticalSuccess = false;
        return false;
    }

    /// <summary>
    /// This is the function to use in order to calculate the Player hit chance vs a Creature
    /// We use the level difference, plus the modifications with skills, item equipped and luck
    /// </summary>
    /// <param name="currentPlayer"></param>
    /// <param name="creature"></param>
    /// <returns></returns>
    private static float ReturnPlayerHitPercentage(PlayerManager.Player currentPlayer, Creatures creature)
    {
        float skillBonus = Mathf.Round(ReturnExtraBonusPerTypeFromEquippedAndSkills(EffectBonusType.MeleeWeaponHitBonus, currentPlayer));
        float luckBonus = ReturnStatBonusModifier(currentPlayer, AbilityType.Luck);
        // Luck enlarges only the skill bonus, so without MeleeWeaponHitBonus luck adds nothing
        // here; skill 10 with Luck modifier 20 becomes 12.
        luckBonus = luckBonus > 0 ? 1 + (luckBonus / 100f) : 1;
        skillBonus *= luckBonus;
        if (DebugPrintManager.Instance.enablePlayerFormulaDebug)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Formulas, "ReturnPlayerHitPercentage: " + skillBonus + "*" + luckBonus);
        }

        // Level 10 against 12 with that bonus: (75 - 2) * 1.12 = 81.76.
        return (defaultMissChance + ((currentPlayer.attributes.currentLevel - creature.level) * modifierPlayerVsCreature)) * (1 + (skillBonus / 100));
    }

    /// <summary>
    /// This is the function to use for calculating the creature hit chance vs the player
    /// </summary>
    /// <param name="currentPlayer"></param>
    /// <param name="creature"></param>
    /// <returns></returns>
    private static float ReturnCreatureHitPercentage(PlayerManager.Player currentPlayer, Creatures creature)
    {
        float luckBonus = ReturnStatBonusModifier(currentPlayer, AbilityType.Luck);
        luckBonus = luckBonus > 0 ? 1 + (luckBonus / 100f) : 1;
        // Luck divides the base: modifier 20 gives 75 / 1.2 = 62.5, and creature 12 against
        // character 10 adds 2 for 64.5.
        float result = (defaultMissChance / luckBonus + ((creature.level - currentPlayer.attributes.currentLevel) * modifierPlayerVsCreature));
        if (DebugPrintManager.Instance.enablePlayerFormulaDebug)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Formulas, "ReturnCreatureHitPercentage - (luckBonus): - " + luckBonus.ToString() + " result: " + result);
        }
        return result;
    }

    /// <summary>
    /// Not scaled by modifierPlayerVsCreature or luck: level 8 against 10 gives 73.
    /// </summary>
    private static float ReturnCreatureVsCreatureHitPercentage(Creatures creatureTarget, Creatures creature)
    {
        return defaultMissChance + (creature.level - creatureTarget.level);
    }

    /// <summary>
    /// Critical chance is the attack's own hit chance times max(1, Dexterity modifier) times
    /// defaultCritModifier plus CriticalHitBonus; the floor of 1 stops a modifier like 0.765 from
    /// lowering crits. Hit chance 81.76, modifier 1.2, bonus 5: 9.81 + 5 = 14.81.
    /// </summary>
    private static bool ReturnIfCriticalHit(PlayerManager.Player currentPlayer, Creatures creature, bool isPlayerAttacking, bool isCreatureAttackingCreature, Creatures creatureTarget)
    {
        float hitResult;
        float extraBonus = 0;
        float keenEyeMultiplier = 1f;
        if (isPlayerAttacking)
        {
            hitResult = ReturnPlayerHitPercentage(currentPlayer, creature);
        }
        else
        {
            hitResult = isCreatureAttackingCreature ? ReturnCreatureVsCreatureHitPercentage(creatureTarget, creature) : ReturnCreatureHitPercentage(currentPlayer, creature);
        }

        if (!isCreatureAttackingCreature && currentPlayer != null)
        {
            extraBonus = Mathf.Round(ReturnExtraBonusPerTypeFromEquippedAndSkills(EffectBonusType.CriticalHitBonus, currentPlayer));
            
            keenEyeMultiplier = ReturnStatBonusModifier(currentPlayer, AbilityType.Dexterity);
            if (keenEyeMultiplier < 1)
            {
                keenEyeMultiplier = 1f;
            }
        }

        float result = hitResult * keenEyeMultiplier * defaultCritModifier + extraBonus;
        int dice = Random.Range(0, 101);

        if (DebugPrintManager.Instance.enableWeaponStatsDebug)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Combat, "Critical Hit Result : " + (hitResult * keenEyeMultiplier * defaultCritModifier) + " + Bonus: " + extraBonus + "Dice: " + dice);
        }
        // Critical achievements are sent only for player attacks.
        if (dice <= result)
        {
            //Achievement
            if (isPlayerAttacking)
            {
                SteamworksAchievements.Instance.UpdateAchievement(SteamworksAchievements.AchievementEnums.CombatCriticalHit10);
                SteamworksAchievements.Instance.UpdateAchievement(SteamworksAchievements.AchievementEnums.CombatCriticalHit50);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Display value without luck or level: (Dexterity modifier * 20 - armor / 9) * (1 + DodgeBonus
    /// / 100). Modifier 1, armor 27, bonus 10: (20 - 3) * 1.1 = 18.7, shown as 19.
    /// </summary>
    public static int ReturnDodgeBaseStat(PlayerManager.Player currentPlayer)
    {
        float skillBonus = Mathf.Round(ReturnExtraBonusPerTypeFromEquippedAndSkills(EffectBonusType.DodgeBonus, currentPlayer));
        return Mathf.RoundToInt(((ReturnStatBonusModifier(currentPlayer, AbilityType.Dexterity) * defaultDodgeModifier) - (ReturnAllArmorClassForEncombrance(currentPlayer) / defaultDodgeEncombranceModifier)) * (1 + (skillBonus / 100)));
    }
    /// <summary>
    /// Adds the Luck modifier to the Dexterity modifier before the * 20 and 0.4 per level over the
    /// creature, then hits on a 0 to 100 roll at or below the result; a result below 0 never
    /// dodges.
    /// </summary>
    public static bool ReturnIfDodgeSuccess(PlayerManager.Player currentPlayer, Creatures creature, bool isPlayerAttacking)
    {
        float skillBonus = Mathf.Round(ReturnExtraBonusPerTypeFromEquippedAndSkills(EffectBonusType.DodgeBonus, currentPlayer));
        float luckBonus = ReturnStatBonusModifier(currentPlayer, AbilityType.Luck);
        float result = ((ReturnStatBonusModifier(currentPlayer, AbilityType.Dexterity) + luckBonus) * defaultDodgeModifier + ((currentPlayer.attributes.currentLevel - creature.level) * defaultDodgeLevelModifier) - (ReturnAllArmorClassForEncombrance(currentPlayer) / defaultDodgeEncombranceModifier)) * (1 + (skillBonus / 100));
        if (DebugPrintManager.Instance.enablePlayerFormulaDebug)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Formulas, "ReturnIfDodgeSuccess extraBonus: " + skillBonus + " + luckBonus: " +  luckBonus + " result: " + result);
        }

        if (Random.Range(0, 101) <= result)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Per equipped shield: armorClass / weight * Strength modifier + armorClass / 8, times
    /// durability efficiency. Armor 10, weight 5, modifier 1 at full durability: 2 + 1.25 = 3.25.
    /// </summary>
    private static float ReturnACRating(PlayerManager.Player currentPlayer)
    {
        List<InventoryManager.Item> equipments = InventoryManager.Instance.ReturnAllEquippedItems(currentPlayer);

        float trueACRateing = 0;
        for (int i = 0; i < equipments.Count; i++)
        {
            if (equipments[i].resourcesItem.resourceClass == Class.Shield)
            {
                float ratio = PlayerFormulas.ItemDurability.ReturnCurrentEfficiencyPercent(equipments[i]);
                float ACRating = equipments[i].resourcesItem.armorClass / equipments[i].resourcesItem.weight * ReturnStatBonusModifier(currentPlayer, AbilityType.Strength) + equipments[i].resourcesItem.armorClass / defaultACRatingIncrementBonus;
                trueACRateing += ACRating * ratio;
            }
        }

        return trueACRateing;
    }

    /// <summary>
    /// Display value: luck is added after the skill multiplier and there is no level term, whereas
    /// ReturnIfBlockSuccess has a level term and no luck.
    /// </summary>
    public static int ReturnBlockValue(PlayerManager.Player currentPlayer)
    {
        float skillBonus = Mathf.Round(ReturnExtraBonusPerTypeFromEquippedAndSkills(EffectBonusType.BlockBonus, currentPlayer));
        float result = ((defaultBlockModifier * ReturnStatBonusModifier(currentPlayer, AbilityType.Strength)) + ReturnACRating(currentPlayer)) * (1 + (skillBonus / 100));
        float luckBonus = ReturnStatBonusModifier(currentPlayer, AbilityType.Luck);
        result += luckBonus;
        if (DebugPrintManager.Instance.enablePlayerFormulaDebug)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Formulas, "ReturnBlockValue extraBonus: " + skillBonus + " + luckBonus: " + luckBonus + " result: " + result);
        }
        return Mathf.RoundToInt(result);
    }

    /// <summary>
    /// Without an equipped shield it fails before any roll. Success wears the shield by damages *
    /// shieldDurabilityLossPercent, so 30 gives 6.
    /// </summary>
    public static bool ReturnIfBlockSuccess(PlayerManager.Player currentPlayer, Creatures creature, int damages)
    {
        InventoryManager.Item shield = null;
        if (!InventoryManager.Instance.ReturnIfShieldEquipped(currentPlayer, ref shield))
        {
            return false;
        }

        float skillBonus = Mathf.Round(ReturnExtraBonusPerTypeFromEquippedAndSkills(EffectBonusType.BlockBonus, currentPlayer));
        
        float result = ((defaultBlockModifier * ReturnStatBonusModifier(currentPlayer, AbilityType.Strength)) + ReturnACRating(currentPlayer) + ((currentPlayer.attributes.currentLevel - creature.level) * defaultBlockLevelModifier)) * (1 + (skillBonus / 100));
        if (Random.Range(0, 101) <= result)
        {
            if (shield != null)
            {
                DurabilityDmg.SetItemDurabilityLoss(damages, PlayerFormulas.DurabilityDmg.DurabilityType.Shield, shield);
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Min and max damage are (base + Weapon buff) * stat modifier (Dexterity for ranged and
    /// thrown, Strength otherwise) * (1 + class bonus percent) + trait bonus, then times durability
    /// efficiency and rounded. Min 4, max 8, buff 2, modifier 1, class 10, trait 3 at efficiency
    /// 0.5: 9.6 and 14 become 5 and 7. returnedDmgs is a rounded random value in that range.
    /// </summary>
    public static float[] ReturnWeaponTotalDmg(PlayerManager.Player currentPlayer, ResourceManager.CombatAttributes attributes, InventoryManager.Item item, bool isDoingDmgs, out int returnedDmgs, out bool isDmgBuffed)
    {
        float classBonus = 0;
        float traitBonus = 0;
        int[] strongHandsValue;
        bool hasStrongHands = TraitsManager.instance.ReturnPlayerTrait(currentPlayer, out strongHandsValue, Traits.TraitsClass.StrongHands);
        int[] eagleEyeValue;
        bool hasEagleEye;
        hasEagleEye = TraitsManager.instance.ReturnPlayerTrait(currentPlayer, out eagleEyeValue, Traits.TraitsClass.EagleEye);
        // StrongHands applies to melee and EagleEye to ranged and thrown weapons; both are flat.
        if (hasStrongHands)
        {
            if (attributes.itemClass == Class.OneHandWeapon || attributes.itemClass == Class.TwoHandWeapon)
            {
                traitBonus = strongHandsValue[0];
            }
        }
        if (hasEagleEye)
        {
            if (attributes.itemClass == Class.RangeWeapon || attributes.itemClass == Class.ThrowingWeapon)
            {
                traitBonus = eagleEyeValue[0];
            }
        }
        // Warriors get only the one- or two-hand bonus, other classes a bonus by weapon type. The
        // bow, crossbow and thrown bonuses below replace any earlier value, and crossbow wins when
        // an item counts as both.
        if (currentPlayer.attributes.playerClass == Classes.Class.Warrior)
        {
            if (attributes.itemClass == Class.OneHandWeapon)
            {
                classBonus = Mathf.Round(ReturnExtraBonusPerTypeFromEquippedAndSkills(EffectBonusType.AdditionalDmgOneHandWarrior, currentPlayer));
            }
            else if (attributes.itemClass == Class.TwoHandWeapon)
            {
                classBonus = Mathf.Round(ReturnExtraBonusPerTypeFromEquippedAndSkills(EffectBonusType.AdditionalDmgTwoHandWarrior, currentPlayer));
            }
        }
        else
        {
            if (attributes.itemClass == Class.OneHandWeapon)
            {
                if (item.resourcesItem.weaponTypeEnum == WeaponType.Dagger)
                {
                    classBonus = Mathf.Round(ReturnExtraBonusPerTypeFromEquippedAndSkills(EffectBonusType.DaggerMastery, currentPlayer));
                }
                else if (item.resourcesItem.weaponTypeEnum == WeaponType.Sword)
                {
                    classBonus = Mathf.Round(ReturnExtraBonusPerTypeFromEquippedAndSkills(EffectBonusType.AdditionalDmgOneHandSword, currentPlayer));
                }
                else if (item.resourcesItem.weaponTypeEnum == WeaponType.Hammer)
                {
                    classBonus = Mathf.Round(ReturnExtraBonusPerTypeFromEquippedAndSkills(EffectBonusType.AdditionalDmgOneHandHammer, currentPlayer));
                }
                else if (item.resourcesItem.weaponTypeEnum == WeaponType.Axe)
                {
                    classBonus = Mathf.Round(ReturnExtraBonusPerTypeFromEquippedAndSkills(EffectBonusType.AdditionalDmgOneHandAxe, currentPlayer));
                }
            }
            else if (attributes.itemClass == Class.TwoHandWeapon)
            {
                if (item.resourcesItem.weaponTypeEnum == WeaponType.Sword)
                {
                    classBonus = Mathf.Round(ReturnExtraBonusPerTypeFromEquippedAndSkills(EffectBonusType.AdditionalDmgTwoHandsSword, currentPlayer));
                }
                else if (item.resourcesItem.weaponTypeEnum == WeaponType.Hammer)
                {
                    classBonus = Mathf.Round(ReturnExtraBonusPerTypeFromEquippedAndSkills(EffectBonusType.AdditionalDmgTwoHandsHammer, currentPlayer));
                }
                else if (item.resourcesItem.weaponTypeEnum == WeaponType.Axe)
                {
                    classBonus = Mathf.Round(ReturnExtraBonusPerTypeFromEquippedAndSkills(EffectBonusType.AdditionalDmgTwoHandsAxe, currentPlayer));
                }
            }
        }

        if (attributes.itemClass == Class.RangeWeapon)
        {
            if (item.resourcesItem.ReturnIfExtraBonusBow())
            {
                classBonus = Mathf.Round(ReturnExtraBonusPerTypeFromEquippedAndSkills(EffectBonusType.AdditionalDmgBowWeapon, currentPlayer));
            }
            if (item.resourcesItem.ReturnIfExtraBonusCrossbow())
            {
                classBonus = Mathf.Round(ReturnExtraBonusPerTypeFromEquippedAndSkills(EffectBonusType.AdditionalDmgCrossBowWeapon, currentPlayer));
            }
        }
        else if (attributes.itemClass == Class.ThrowingWeapon)
        {
            classBonus = Mathf.Round(ReturnExtraBonusPerTypeFromEquippedAndSkills(EffectBonusType.AdditionalDmgProjectile, currentPlayer));
        }

        // Only the class bonus sets isDmgBuffed; traits and buffs do not.
        isDmgBuffed = classBonus > 0;
        float dexBonus = attributes.itemClass == Class.ThrowingWeapon || attributes.itemClass == Class.RangeWeapon ? ReturnStatBonusModifier(currentPlayer, AbilityType.Dexterity) : ReturnStatBonusModifier(currentPlayer, AbilityType.Strength);
        List<Spells> currentSpells = SpellsManager.Instance.ReturnAllBuffForPlayer(currentPlayer);
        int spellModifier = ReturnSpellBonus(SpellType.Weapon, currentSpells);
        float newMinDmg = (attributes.minAtkDmg + spellModifier) * dexBonus * (1 + (classBonus / 100f)) + traitBonus;
        float newMaxDmg = (attributes.maxAtkDmg + spellModifier) * dexBonus * (1 + (classBonus / 100f)) + traitBonus;
        // Efficiency is read before this hit's wear is applied.
        float durabilityRatio = PlayerFormulas.ItemDurability.ReturnCurrentEfficiencyPercent(item);
        if (isDoingDmgs)
        {
            // Wear uses the weapon's base damage spread, not the damage dealt: min 4 and max 8
            // wear 4 * 0.1 = 0.4.
            PlayerFormulas.DurabilityDmg.SetItemDurabilityLoss(attributes.maxAtkDmg - attributes.minAtkDmg, PlayerFormulas.DurabilityDmg.DurabilityType.Weapon, item);
        }
        
        newMinDmg = Mathf.RoundToInt(newMinDmg * durabilityRatio);
        newMaxDmg = Mathf.RoundToInt(newMaxDmg * durabilityRatio);

        returnedDmgs = (int)Mathf.Round(Random.Range(newMinDmg, newMaxDmg));

        return new float[]{ newMinDmg, newMaxDmg };
    }

    #endregion

    #region Picking Locks

    /// <summary>
    /// Tries eligible players in order and stops at the first success, returning the earlier ones
    /// in playersWhoFailed. Chance is 8 + level * (1 + Luck modifier * 0.05) on a 0 to 99 roll:
    /// level 10 with no luck gives 18, so 19 of 100 rolls succeed. A null or empty list gives index
    /// -1 and false.
    /// </summary>
    public static bool ReturnIfPlayerUnlockedChest(List<PlayerManager.Player> eligiblePlayers, out List<PlayerManager.Player> playersWhoFailed, out int successPlayerIndex)
    {
        playersWhoFailed = new List<PlayerManager.Player>();
        if (eligiblePlayers != null && eligiblePlayers.Count > 0)
        {
            for (int i = 0; i < eligiblePlayers.Count; i++)
            {
                float luckBonus = ReturnStatBonusModifier(eligiblePlayers[i], AbilityType.Luck);
                float result = baseValueForLockPick + (eligiblePlayers[i].attributes.currentLevel * (1 + (luckBonus * percentForLockPicking)));
                if (Random.Range(0, 100) <= result)
                {
                    successPlayerIndex = i;
                    return true;
                }
                playersWhoFailed.Add(eligiblePlayers[i]);
            }
        }

        successPlayerIndex = -1;
        return false;
    }

    #endregion

    #region Resources

    /// <summary>
    /// The summed bonus is the success percent on a 0 to 100 roll, so a bonus of 0 still succeeds
    /// on a roll of 0.
    /// </summary>
    public static bool ReturnIfSkillBonusIsSuccess(EffectBonusType effectBonusType, PlayerManager.Player currentPlayer)
    {
        float classBonus = ReturnExtraBonusPerTypeFromEquippedAndSkills(effectBonusType, currentPlayer);
        int result = Random.Range(0, 101);
        if (DebugPrintManager.Instance.enableSkillsDebug)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Skills, "Is the Skill bonus a success? " + effectBonusType.ToString() + ": " + result + " <= " + classBonus);
        }
        return result <= classBonus;
    }

    /// <summary>
    /// bonusTypes holds enum names as strings, matched to bonuses by index; item values are not
    /// scaled by durability. Skill bonuses are then added, weighted by skill level.
    /// </summary>
    public static float ReturnExtraBonusPerTypeFromEquippedAndSkills(EffectBonusType effectBonusType, PlayerManager.Player currentPlayer)
    {
        List<InventoryManager.Item> equipments = InventoryManager.Instance != null ? InventoryManager.Instance.ReturnAllEquippedItems(currentPlayer) : new List<InventoryManager.Item>();
        float result = 0;
        string comparisonString = effectBonusType.ToString();
        for (int i = 0; i < equipments.Count; i++)
        {
            if (equipments[i].resourcesItem.bonusTypes != null)
            {
                for (int j = 0; j < equipments[i].resourcesItem.bonusTypes.Length; j++)
                {
                    if (equipments[i].resourcesItem.bonusTypes[j] == comparisonString && ReturnIfBonusExistsInArray(equipments[i].resourcesItem.bonuses))
                    {
                        result += equipments[i].resourcesItem.bonuses[j];
                    }
                }
            }
        }
        result += ReturnPlayerSkillBonus(effectBonusType, currentPlayer);
        return result;
    }

    /// <summary>
    /// Same sum for one given item, equipped or not, plus the skill bonus.
    /// </summary>
    public static float ReturnExtraWeaponBonusPerType(EffectBonusType effectBonusType, InventoryManager.Item currentItem, PlayerManager.Player currentPlayer)
    {
        float result = 0;
        string comparisonString = effectBonusType.ToString();
        for (int j = 0; currentItem.resourcesItem.bonusTypes != null && j < currentItem.resourcesItem.bonusTypes.Length; j++)
        {
            if (currentItem.resourcesItem.bonusTypes[j] == comparisonString && ReturnIfBonusExistsInArray(currentItem.resourcesItem.bonuses))
            {
                result += currentItem.resourcesItem.bonuses[j];
            }
        }
        result += ReturnPlayerSkillBonus(effectBonusType, currentPlayer);
        return  result;
    }
    /// <summary>
    /// Each matching bonus is multiplied by the skill's currentLevel: bonus 2 at level 3 gives 6.
    /// </summary>
    public static float ReturnPlayerSkillBonus(EffectBonusType effectBonusType, PlayerManager.Player currentPlayer)
    {
        List<Skills> playerSkills = currentPlayer.playerSkills;
        float result = 0;
        string comparisonString = effectBonusType.ToString();
        for (int i = 0; i < playerSkills.Count; i++)
        {
            for (int j = 0; j < playerSkills[i].bonusTypes.Length; j++)
            {
                if (playerSkills[i].bonusTypes != null && playerSkills[i].bonusTypes[j] == comparisonString && ReturnIfBonusExistsInArray(playerSkills[i].bonuses))
                {
                    result += playerSkills[i].bonuses[j] * playerSkills[i].currentLevel;
                }
            }
        }
        return result;
    }

    public static bool ReturnIfBonusExistsInArray(float[] bonuses)
    {
        return bonuses != null && bonuses.Length > 0;
    }

    public static bool ReturnIfBonusExistsInArray(int[] bonuses)
    {
        return bonuses != null && bonuses.Length > 0;
    }

    /// <summary>
    /// Converts damage into durability loss per item category with the percents copied on Awake;
    /// trapDurabilityLossPercent has no inspector field and keeps its initial value.
    /// </summary>
    public static class DurabilityDmg
    {
        /// <summary>
        /// Percent of damages to remove (taken from Fall Formula) (IN PERCENT 0.75f = 75%)
        /// </summary>
        public static float armorDurabilityLossPercent = 0.1f;
        public static float shieldDurabilityLossPercent = 0.2f;
        public static float weaponDurabilityLossPercent = 0.1f;
        public static float jewelsDurabilityLossPercent = 0.05f;
        public static float harvestingDurabilityLossPercent = 0.05f;
        public static float harvestingDurabilityLossPercentModifier = 2f;
        public static float fallDurabilityLossPercent = 0.025f;
        public static float trapDurabilityLossPercent = 0.02f;
        public static float wallDurabilityDmg = 0.25f;

        /// <summary>
        /// Projectiles never wear from falls; other items lose dmgs * fallDurabilityLossPercent, so
        /// 40 gives 1.
        /// </summary>
        private static int ReturnDurabilityLossFromFall(InventoryManager.Item item, int dmgs)
        {
            if (ResourceManager.Instance.ReturnIsProjectile(item.resourcesItem))
            {
                return 0;
            }

            return Mathf.RoundToInt(dmgs * fallDurabilityLossPercent);
        }

        private static int ReturnDurabilityLossFromTraps(InventoryManager.Item item, int dmgs)
        {
            if (ResourceManager.Instance.ReturnIsProjectile(item.resourcesItem))
            {
                return 0;
            }

            return Mathf.RoundToInt(dmgs * trapDurabilityLossPercent);
        }

        /// <summary>
        /// Applies to every inventory item, equipped or not.
        /// </summary>
        public static void SetDurabilityLossOnGroupFall(PlayerManager.Player player, int dmgs)
        {
            for (int i = 0; i < player.inventory.Count; i++)
            {
                int damageTaken = ReturnDurabilityLossFromFall(player.inventory[i], dmgs);
                UpdateDurabilityItemFeedback(player.inventory[i], damageTaken);
            }
        }

        public static void SetDurabilityLossOnGroupTrap(PlayerManager.Player player, int dmgs)
        {
            for (int i = 0; i < player.inventory.Count; i++)
            {
                int damageTaken = ReturnDurabilityLossFromTraps(player.inventory[i], dmgs);
                UpdateDurabilityItemFeedback(player.inventory[i], damageTaken);
            }
        }

        /// <summary>
        /// Projectiles are skipped before any category. Harvesting loss is fixed and ignores
        /// absorbedDmg, and None falls to the default using wallDurabilityDmg. The loss stays
        /// fractional and is subtracted as a float.
        /// </summary>
        public static void SetItemDurabilityLoss(float absorbedDmg, DurabilityType durabilityType, InventoryManager.Item item)
        {
            float damageTaken = 0f;

            if (ResourceManager.Instance.ReturnIsProjectile(item.resourcesItem))
            {
                return;
            }
            switch (durabilityType)
            {
                case DurabilityType.Armor:
                    damageTaken = absorbedDmg * armorDurabilityLossPercent;
                    break;
                case DurabilityType.Shield:
                    damageTaken = absorbedDmg * shieldDurabilityLossPercent;
                    break;
                case DurabilityType.Weapon:
                    damageTaken = absorbedDmg * weaponDurabilityLossPercent;
                    break;
                case DurabilityType.Jewel:
                    damageTaken = absorbedDmg * jewelsDurabilityLossPercent;
                    break;
                case DurabilityType.HarvestingTool:
                    damageTaken = harvestingDurabilityLossPercent;
                    break;
                case DurabilityType.NoHarvestingTool:
                    damageTaken = harvestingDurabilityLossPercent * harvestingDurabilityLossPercentModifier;
                    break;
                default:
                    damageTaken = absorbedDmg * wallDurabilityDmg;
                    break;
            }
            UpdateDurabilityItemFeedback(item, damageTaken);
        }

        public enum DurabilityType
        {
            None,
            Armor,
            Shield,
            Weapon,
            Jewel,
            HarvestingTool,
            NoHarvestingTool
        }
    }


    #region Item Durability

    /// <summary>
    /// Maps an item's remaining durability ratio to a stepped efficiency that scales stats, armor
    /// and damage.
    /// </summary>
    public static class ItemDurability
    {
        /// <summary>
        /// This is the list of Ratio Used. 0f = 0% and should correspond to the itemDurabilityEfficiency Value
        /// </summary>
        public static float[] warningPercent = { 0f, 0.5f, 1f };

        /// <summary>
        /// This is the value for the warningPercent used. 0.1f = 10%
        /// </summary>
        public static float[] itemDurabilityEfficiency = { 0.1f, 0.5f, 1f };

        public static float throwItemDurabilityModifier = 0.1f;

        #region Public functions

        /// <summary>
        /// For projectiles and throwables returns true when a 0 to 100 roll is below maxDurability
        /// / (1 + throwItemDurabilityModifier): max 55 at 0.1 gives 50, true for 50 of 101 rolls.
        /// Other items and null return false.
        /// </summary>
        public static bool ReturnIfProjectileIsDestroyOnHit(InventoryManager.Item item)
        {
            if (item != null)
            {
                if (ResourceManager.Instance.ReturnIsProjectile(item.resourcesItem) || ResourceManager.Instance.ReturnIsThrowable(item.resourcesItem))
                {
                    int result = UnityEngine.Random.Range(0, 101);
                    if (DebugPrintManager.Instance.enableDurabilityDebug)
                    {
                        Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Formulas, "Dice result for projectile durability check: " + result + " " + item.resourcesItem.itemName + " durability:" + (item.resourcesItem.maxDurability / (1f + throwItemDurabilityModifier)));
                    }
                    if (result < item.resourcesItem.maxDurability / (1f + throwItemDurabilityModifier))
                    {
                        return true;
                    }
                }
            }
            else
            {
                Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "Projectile / Throw item is null and cannot be destroyed on hit from the player formula script.");
            }
            return false;
        }

        /// <summary>
        /// Clamps current / max to 0..1 and returns the efficiency paired with the first threshold
        /// it does not exceed: 30 of 100 is 0.3, past 0 but within 0.5, so 0.5; 0 gives 0.1 and 80
        /// gives 1.
        /// </summary>
        public static float ReturnCurrentEfficiencyPercent(InventoryManager.Item item)
        {
            if (item == null)
            {
                Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "item seems to be null: " + (item == null ? "null item" : item.resourcesItem.itemName));
            }
            float itemUsedValue = item.resourcesItem.currentDurability / item.resourcesItem.maxDurability;

            if (item.resourcesItem.currentDurability >= item.resourcesItem.maxDurability)
            {
                itemUsedValue = 1;
            }

            if (itemUsedValue <= 0)
            {
                itemUsedValue = 0f;
            }

            for (int i = 0; i < warningPercent.Length; i++)
            {
                if (itemUsedValue <= warningPercent[i])
                {
                    if (DebugPrintManager.Instance != null && DebugPrintManager.Instance.enableDurabilityDebug)
                    {
                        Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Formulas, "itemDurabilityEfficiency : " + itemDurabilityEfficiency[i] + " itemUsedRatio: " + itemUsedValue + " item.resourcesItem.currentDurability : " + item.resourcesItem.currentDurability);
                    }
                    return itemDurabilityEfficiency[i];
                }
            }
            // Reached only if the ratio exceeds every threshold, which the clamp to 1 prevents
            // while the last threshold is 1.
            return itemDurabilityEfficiency[itemDurabilityEfficiency.Length - 1];
        }

        /// <summary>
        /// Same clamped ratio without the step lookup.
        /// </summary>
        public static float ReturnCurrentWarningPercent(InventoryManager.Item item)
        {
            float itemUsedValue = item.resourcesItem.currentDurability / item.resourcesItem.maxDurability;

            if (item.resourcesItem.currentDurability >= item.resourcesItem.maxDurability)
            {
                itemUsedValue = 1;
            }

            if (itemUsedValue <= 0)
            {
                itemUsedValue = 0f;
            }
            return itemUsedValue;
        }

        #endregion
    }



    #endregion

    /// <summary>
    /// Broken items take no further loss. Dropping below 1 snaps durability to 0, marks the item
    /// broken, plays the broken feedback and raises ItemIsDamaged once. Otherwise the first time
    /// efficiency reaches itemDurabilityEfficiency[1] or below the item is marked damaged with its
    /// own feedback, and ItemIsDamaged fires on every call; already-broken items raise nothing.
    /// </summary>
    private static void UpdateDurabilityItemFeedback(InventoryManager.Item item, float loss)
    {
        if (!item.resourcesItem.isWeaponBroken)
        {
            item.resourcesItem.currentDurability -= loss;
        }

        if (DebugPrintManager.Instance.enablePlayerFormulaDebug)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Combat, "Item : " + item.resourcesItem.itemName + " loss durability: " + loss + " item.resourcesItem.currentDurability: " + item.resourcesItem.currentDurability);
        }
        if (item.resourcesItem.currentDurability < 1 && !item.resourcesItem.isWeaponBroken)
        {
            item.resourcesItem.currentDurability = 0;
            item.resourcesItem.isWeaponBroken = true;

            PlayBrokenItemFeedback(true, false);
            ItemIsDamaged?.Invoke(item);
        }
        else if (!item.resourcesItem.isWeaponBroken)
        {
            if (ItemDurability.ReturnCurrentEfficiencyPercent(item) <= ItemDurability.itemDurabilityEfficiency[1] && !item.resourcesItem.isWeaponDamaged)
            {
                item.resourcesItem.isWeaponDamaged = true;

                PlayBrokenItemFeedback(false, true);
            }
            ItemIsDamaged?.Invoke(item);
        }
    }

    private static void PlayBrokenItemFeedback(bool isBroken, bool isDamaged)
    {
        UIAudioManager.Instance.PlayDurabilityItemSound(isDamaged);
        TutorialManager.Instance.TriggerDurabilityTutorial(isBroken, isDamaged);
    }

    /// <summary>
    /// Lets other classes raise ItemIsDamaged without changing durability, since a static event can
    /// only be invoked from inside this class.
    /// </summary>
    public static void InvokeItemDurabilityLoss(InventoryManager.Item item)
    {
        ItemIsDamaged?.Invoke(item);
    }

    /// <summary>
    /// One category wears per call, and only when isDamaged is true: armor (shields included
    /// through ReturnIfClassIsArmorOrShield), else weapons other than throwables, else shields,
    /// else jewels.
    /// </summary>
    public static void UpdateItemDurability(PlayerManager.Player currentPlayer, bool isJewel, bool isArmor, bool isWeapon, bool isShield, bool isDamaged, float absorbedDmg, InventoryManager.Item item)
    {
        if (isArmor && isDamaged)
        {
            List<InventoryManager.Item> equipments = InventoryManager.Instance.ReturnAllEquippedItems(currentPlayer);
            for (int i = 0; i < equipments.Count; i++)
            {
                if (ResourceManager.Instance.ReturnIfClassIsArmorOrShield(equipments[i].resourcesItem))
                {
                    DurabilityDmg.SetItemDurabilityLoss(absorbedDmg, PlayerFormulas.DurabilityDmg.DurabilityType.Armor, equipments[i]);
                }
            }
        }
        else if (isWeapon && isDamaged)
        {
            List<InventoryManager.Item> equipments = InventoryManager.Instance.ReturnAllEquippedItems(currentPlayer);
            for (int i = 0; i < equipments.Count; i++)
            {
                if (ResourceManager.Instance.ReturnIsWeaponExceptThrow(equipments[i].resourcesItem))
                {
                    DurabilityDmg.SetItemDurabilityLoss(absorbedDmg, PlayerFormulas.DurabilityDmg.DurabilityType.Weapon, equipments[i]);
                }
            }
        }

        else if (isShield && isDamaged)
        {
            List<InventoryManager.Item> equipments = InventoryManager.Instance.ReturnAllEquippedItems(currentPlayer);
            for (int i = 0; i < equipments.Count; i++)
            {
                if (ResourceManager.Instance.ReturnIfClassIsShield(equipments[i].resourcesItem))
                {
                    DurabilityDmg.SetItemDurabilityLoss(absorbedDmg, PlayerFormulas.DurabilityDmg.DurabilityType.Shield, equipments[i]);
                }
            }
        }
        else if (isJewel && isDamaged)
        {
            List<InventoryManager.Item> equipments = InventoryManager.Instance.ReturnAllEquippedItems(currentPlayer);
            for (int i = 0; i < equipments.Count; i++)
            {
                if (ResourceManager.Instance.ReturnIfClassIsJewel(equipments[i].resourcesItem))
                {
                    DurabilityDmg.SetItemDurabilityLoss(absorbedDmg, PlayerFormulas.DurabilityDmg.DurabilityType.Jewel, equipments[i]);
                }
            }
        }
    }

    /// <summary>
    /// Works on a fresh copy from ReturnResourcesItemNewSerialized and returns null if that fails.
    /// Every matching category applies in turn, so an item that is both armor and shield gets both
    /// sets. Weight divides by 1 + mastery percent, 6 at 20 percent becoming 5; durability gains
    /// are flat and current durability is refilled.
    /// </summary>
    public static ResourcesItem ReturnArtisanImprovedItem(ResourcesItem myCraftedItem, PlayerManager.Player currentPlayer)
    {
        ResourcesItem newResourceItem = ResourceManager.Instance.ReturnResourcesItemNewSerialized(myCraftedItem);
        if (newResourceItem == null)
        {
            return null;
        }

        if (ResourceManager.Instance.ReturnIfIsArmor(newResourceItem))
        {
            newResourceItem.weight /= (1 + ReturnPlayerSkillBonus(EffectBonusType.ArmorMastery, currentPlayer) / 100);
            newResourceItem.maxDurability += (int)ReturnPlayerSkillBonus(EffectBonusType.ArmorQualityForging, currentPlayer);
            newResourceItem.armorClass = newResourceItem.armorClass + (int)ReturnPlayerSkillBonus(EffectBonusType.ArmorResistanceForging, currentPlayer);
            newResourceItem.currentDurability = newResourceItem.maxDurability;
        }
        if (ResourceManager.Instance.ReturnIsWeapon(newResourceItem))
        {
            newResourceItem.useDelay -= ReturnPlayerSkillBonus(EffectBonusType.WeaponMastery, currentPlayer);
            // useDelay drops by the flat WeaponMastery bonus but not below 1.
            if (newResourceItem.useDelay < 1)
            {
                newResourceItem.useDelay = 1;
            }
            newResourceItem.maxDurability += (int)ReturnPlayerSkillBonus(EffectBonusType.WeaponQualityForging, currentPlayer);
            int bonus = (int)ReturnPlayerSkillBonus(EffectBonusType.WeaponSharpenedForging, currentPlayer);
            newResourceItem.dmgRange[0] += bonus;
            newResourceItem.dmgRange[1] += bonus;
            newResourceItem.currentDurability = newResourceItem.maxDurability;
        }
        if (ResourceManager.Instance.ReturnIfClassIsShield(newResourceItem))
        {
            newResourceItem.weight /= (1 + ReturnPlayerSkillBonus(EffectBonusType.ShieldMastery, currentPlayer) / 100);
            newResourceItem.maxDurability += (int)ReturnPlayerSkillBonus(EffectBonusType.ShieldQualityForging, currentPlayer);
            newResourceItem.armorClass = newResourceItem.armorClass + (int)ReturnPlayerSkillBonus(EffectBonusType.ShieldResistanceForging, currentPlayer);
            newResourceItem.currentDurability = newResourceItem.maxDurability;
        }
        if (ResourceManager.Instance.ReturnIfClassIsJewel(newResourceItem))
        {
            newResourceItem.maxDurability += (int)ReturnPlayerSkillBonus(EffectBonusType.JewellerForging, currentPlayer);
            float bonus = ReturnPlayerSkillBonus(EffectBonusType.JewellerMastery, currentPlayer);
            // Any positive JewellerMastery doubles max durability after the forging bonus,
            // whatever its size.
            newResourceItem.maxDurability *= bonus > 0 ? 2 : 1;
            newResourceItem.currentDurability = newResourceItem.maxDurability;
        }

        return newResourceItem;
    }

    #endregion

    #endregion
}
