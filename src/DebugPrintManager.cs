/*
 * Holds one inspector toggle per game subsystem that switches that subsystem's debug output on or
 * off, reached by other code through the static Instance. The class only stores the flags and
 * reads none of them itself; every flag starts false.
 */
using UnityEngine;

public class DebugPrintManager : MonoBehaviour
{
    /// <summary>
    /// Only this class can assign it. The first enabled instance keeps it, later ones are ignored,
    /// and it is not cleared when the object is disabled or destroyed.
    /// </summary>
    public static DebugPrintManager Instance { get; private set; }

    [Header("Force Debug Prints in Build")]
    public bool overwriteDebugPrintStandalone = false;

    [Header("Debug Animation")]
    public bool enableAnimationDebug = false;

    [Header("Debug Trigger Detection")]
    public bool enableTriggerDetection = false;

    [Header("Creature Generator")]
    public bool enableCreatureGeneratorDebug = false;

    [Header("AI Pathfinding")]
    public bool enableAIDebug = false;

    [Header("Torch Consumable")]
    public bool enableTorchDebug = false;

    [Header("Barks")]
    public bool enableBarksQuestDebug = false;


    [Header("Quests")]
    public bool enableQuestsDebug = false;


    [Header("Loot Drop items")]
    public bool enableLootDebug = false;

    [Header("Durability")]
    public bool enableDurabilityDebug = false;

    [Header("Save Games")]
    public bool enableSaveGameDebug = false;

    [Header("Loading")]
    public bool enableLoadingScreenDebug = false;
    /// <summary>
    /// Has no Header of its own, so it appears under the Loading label together with the flag
    /// above.
    /// </summary>
    public bool enableStreamingDebug = false;

    [Header("Audio")]
    public bool enableAudioDebug = false;


    [Header("Drag Handler")]
    public bool enableDragHandlerDebug = false;

    [Header("Combat")]
    public bool enableCombatDebug = false;
    /// <summary>
    /// These three also appear under the Combat label, because a Header draws its label only above
    /// the field that carries it.
    /// </summary>
    public bool enableWeaponStatsDebug = false;
    public bool enableSlashDamagesDebug = false;
    public bool enableSecondaryEffectsDebug = false;


    [Header("Death")]
    public bool enableDeathDebug = false;

    [Header("Skills")]
    public bool enableSkillsDebug = false;

    [Header("Spells")]
    public bool enableSpellsDebug = false;

    [Header("Traits")]
    public bool enableTraitsDebug = false;

    [Header("Formula")]
    public bool enablePlayerFormulaDebug = false;

    [Header("Crafting")]
    public bool enableHarvestingDebug = false;
    public bool enableCraftingDebug = false;

    private void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

}
