/*
 * Fills the character sheet's attribute, armor class, dodge, resistance and carry-weight labels
 * for the currently selected character. Each refresh reads values from PlayerFormulas, formats
 * them with Utils.ReturnValueToString and tints buffed values with UIColorTemplate colours.
 * OnEnable subscribes to selection, inventory, stat, skill, buff, item-damage, save-reload and
 * panel events, and each of them ends in the same refresh; the panel event only triggers it for
 * the Inventory panel. OnDisable removes the same handlers. Nothing is written until
 * UpdateUIVisibilityState(true) has been called, so the owner must set visibility before values
 * appear.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UICharacterStats : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI strStat;
    [SerializeField] TextMeshProUGUI dextStat;
    [SerializeField] TextMeshProUGUI constStat;
    [SerializeField] TextMeshProUGUI WisdStat;
    [SerializeField] TextMeshProUGUI luckStat;
    [SerializeField] TextMeshProUGUI armorClassStat;
    [SerializeField] TextMeshProUGUI dodgeStat;
    [SerializeField] TextMeshProUGUI fireResistance;
    [SerializeField] TextMeshProUGUI iceResistance;
    [SerializeField] TextMeshProUGUI poisonResistance;
    [SerializeField] TextMeshProUGUI lightResistance;

    [SerializeField] GameObject weightTextGroup;
    [SerializeField] TextMeshProUGUI weightCurrentText;
    [SerializeField] TextMeshProUGUI weightMaxText;

    /// <summary>
    /// Gate checked by RefreshCharacterStats; it starts false, so the refreshes from Start and
    /// OnEnable do nothing until UpdateUIVisibilityState(true) has been called.
    /// </summary>
    private bool IsUIVisible { get; set; }

    private void Start()
    {
        RefreshCharacterStats();
    }

    private void OnEnable()
    {
        RefreshCharacterStats();
        // Removing before adding keeps a handler from being attached twice if OnEnable runs again;
        // removing a handler that is not attached does nothing, so the first enable is unaffected.
        RemoveEvents();
        UICharacterIconCreation.CharacterSelectionChanged += RefreshCharacterStats;
        InventoryManager.InventoryChanged += RefreshCharacterStats;
        PlayerManager.CharacterUpdateStat += RefreshCharacterStats;
        SpellsManager.BuffHasChanged += RefreshCharacterStats;
        PlayerFormulas.ItemIsDamaged += ItemIsDamaged;
        SaveGameManager.SaveGameIsReloaded += SaveGameIsReloaded;
        PlayerManager.CharacterUpdateSkill += RefreshCharacterStats;
        UIMainWindow.PanelHasChanged += PanelHasChanged;
    }

    private void OnDisable()
    {
        RemoveEvents();
    }

    /// <summary>
    /// Must mirror every subscription in OnEnable, because these are static events: a handler left
    /// out here stays attached after this component is disabled.
    /// </summary>
    private void RemoveEvents()
    {
        UICharacterIconCreation.CharacterSelectionChanged -= RefreshCharacterStats;
        InventoryManager.InventoryChanged -= RefreshCharacterStats;
        PlayerManager.CharacterUpdateStat -= RefreshCharacterStats;
        SpellsManager.BuffHasChanged -= RefreshCharacterStats;
        PlayerFormulas.ItemIsDamaged -= ItemIsDamaged;
        SaveGameManager.SaveGameIsReloaded -= SaveGameIsReloaded;
        PlayerManager.CharacterUpdateSkill -= RefreshCharacterStats;
        UIMainWindow.PanelHasChanged -= PanelHasChanged;
    }

    /// <summary>
    /// The damaged item is ignored; any damage simply triggers a full refresh.
    /// </summary>
    private void ItemIsDamaged(InventoryManager.Item item)
    {
        RefreshCharacterStats();
    }

    public void SaveGameIsReloaded()
    {
        RefreshCharacterStats();
    }

    /// <summary>
    /// Only a switch to the Inventory panel refreshes; every other panel type is ignored.
    /// </summary>
    private void PanelHasChanged(UIPanelButtonSwitch.PanelType panelType)
    {
        if (panelType == UIPanelButtonSwitch.PanelType.Inventory)
        {
            RefreshCharacterStats();
        }
    }

    public void UpdateUIVisibilityState(bool isVisible)
    {
        IsUIVisible = isVisible;
    }

    /// <summary>
    /// Rebuilds every label on each call. It returns early and leaves the labels as they were when
    /// there is no PlayerManager, the panel is not marked visible, or no character is selected.
    /// </summary>
    private void RefreshCharacterStats()
    {
        if (PlayerManager.Instance == null)
        {
            return;
        }
        if (!IsUIVisible)
        {
            return;
        }

        PlayerManager.Player player = PlayerManager.Instance.ReturnCurrentSelectedCharacter();
        if (player == null)
        {
            return;
        }
        // Attributes
        PlayerFormulas.ReturnStatsBonusesFromItemsAndSpells(player, out PlayerFormulas.StatsBonus strengthStat, out PlayerFormulas.StatsBonus dextStats, out PlayerFormulas.StatsBonus consStats, out PlayerFormulas.StatsBonus wisdomStat, out PlayerFormulas.StatsBonus luckStats);
        strStat.text = Utils.ReturnValueToString(strengthStat.bonusStat);
        dextStat.text = Utils.ReturnValueToString(dextStats.bonusStat);
        constStat.text = Utils.ReturnValueToString(consStats.bonusStat);
        WisdStat.text = Utils.ReturnValueToString(wisdomStat.bonusStat);
        luckStat.text = Utils.ReturnValueToString(luckStats.bonusStat);
        // Colour is set on every refresh, so a stat whose buff has ended goes back to
        // colorTextWhite the next time this runs.
        ChangeColorStat(strengthStat.isStatBuffed, strStat);
        ChangeColorStat(dextStats.isStatBuffed, dextStat);
        ChangeColorStat(luckStats.isStatBuffed, luckStat);
        ChangeColorStat(consStats.isStatBuffed, constStat);
        ChangeColorStat(wisdomStat.isStatBuffed, WisdStat);

        // Armor Class
        armorClassStat.text = Utils.ReturnValueToString(PlayerFormulas.ReturnArmorClass(player, out PlayerFormulas.StatsBonus armorclassBuff));
        // ReturnArmorClass gives the shown value as its result and the buff flag through its out
        // parameter.
        ChangeColorStat(armorclassBuff.isStatBuffed, armorClassStat);

        // Dodge Stat
        dodgeStat.text = Utils.ReturnValueToString(PlayerFormulas.ReturnDodgeBaseStat(player));

        // Resistance Stat
        PlayerFormulas.ReturnResistanceBonusesForPlayerStats(player, out PlayerFormulas.StatsBonus fireBuffs, out PlayerFormulas.StatsBonus iceBuff, out PlayerFormulas.StatsBonus poisonBuff, out PlayerFormulas.StatsBonus lightBuff);
        fireResistance.text = Utils.ReturnValueToString(fireBuffs.bonusStat);
        iceResistance.text = Utils.ReturnValueToString(iceBuff.bonusStat);
        poisonResistance.text = Utils.ReturnValueToString(poisonBuff.bonusStat);
        lightResistance.text = Utils.ReturnValueToString(lightBuff.bonusStat);
        ChangeColorStat(fireBuffs.isStatBuffed, fireResistance);
        ChangeColorStat(iceBuff.isStatBuffed, iceResistance);
        ChangeColorStat(poisonBuff.isStatBuffed, poisonResistance);
        ChangeColorStat(lightBuff.isStatBuffed, lightResistance);

        // Player Weight
        float currentWeight = PlayerFormulas.ReturnCurrentWeight(player);
        // The current weight is a float and the maximum an int; both go through the same Utils
        // formatting.
        int maxWeight = PlayerFormulas.ReturnAndSetCurrentMaxWeight(player);

        weightCurrentText.text = Utils.ReturnValueToString(currentWeight);
        weightMaxText.text = Utils.ReturnValueToString(maxWeight);

        // Passing true includes inactive children, so weight labels that are hidden right now are
        // still recoloured and show the right colour once they appear.
        TextMeshProUGUI[] weightTextObjects = weightTextGroup.GetComponentsInChildren<TextMeshProUGUI>(true);
        foreach (TextMeshProUGUI textWeightElement in weightTextObjects)
        {
            // The load value from ReturnCurrentPlayerLoad is used directly as an index into
            // colorRangeWarning, so it has to stay within that collection's range. Every text
            // under weightTextGroup gets the same warning colour.
            textWeightElement.color = UIColorTemplate.Instance.colorRangeWarning[PlayerFormulas.ReturnCurrentPlayerLoad(player)];
        }
    }

    /// <summary>
    /// Two-state tint: a buffed value uses colorTextIncreaseStat and anything else uses
    /// colorTextWhite.
    /// </summary>
    private void ChangeColorStat(bool hasBuff, TextMeshProUGUI text)
    {
        text.color = hasBuff ? UIColorTemplate.Instance.colorTextIncreaseStat : UIColorTemplate.Instance.colorTextWhite;
    }
}
