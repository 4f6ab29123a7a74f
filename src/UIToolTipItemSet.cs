/*
 * Builds an item tooltip once, at the end of the frame it starts in. Start reads the assigned Item
 * and clones text-row templates under contentGroup for each stat that applies, in a fixed order:
 * armor, weapon or projectile damage, runes, effects, durability, bonuses, a right-click hint and
 * weight. Numeric rows get a coloured difference from ReturnValueComparison, which compares
 * against items that InventoryManager returns for the same item type. The durability row stays
 * live: a PlayerFormulas.ItemIsDamaged subscription, held only while the object is enabled,
 * rewrites it through UpdateItemDurability whenever this Item is the damaged one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIToolTipItemSet : MonoBehaviour
{
    /// <summary>
    /// Switched on from Start only when IsEquippedSection is true.
    /// </summary>
    [SerializeField] GameObject equippedSection;
    /// <summary>
    /// Template cloned under contentGroup as a heading row for rune enchant lists and for the
    /// item-properties block.
    /// </summary>
    [Tooltip("Property Title for specific item with properties")]
    [SerializeField] GameObject propertyTitle;
    /// <summary>
    /// Switched on from Start only for scrolls with a positive minimum intelligence requirement.
    /// </summary>
    [SerializeField] GameObject requirementTitle;
    /// <summary>
    /// Template cloned once per ability, resistance or bonus-type row and for rune enchant details.
    /// </summary>
    [Tooltip("Property value for the item")]
    [SerializeField] GameObject propertyText;
    /// <summary>
    /// Template cloned for most single-stat rows: armor, damage, cooldown, pistol lines, effects,
    /// requirements, durability and the right-click hint.
    /// </summary>
    [Tooltip("Generic attribute for the item")]
    [SerializeField] GameObject attributeText;
    /// <summary>
    /// Switched on when the item is a weapon, or is of an armor or shield class.
    /// </summary>
    [Tooltip("If the item has default attributes - like weapon, armor, etc.")]
    [SerializeField] GameObject itemAttributeTitle;
    /// <summary>
    /// Template cloned once, as the last row, for the weight line.
    /// </summary>
    [SerializeField] GameObject weightText;
    /// <summary>
    /// Parent transform for every cloned row, so the rows appear in the order Start creates them.
    /// </summary>
    [SerializeField] GameObject contentGroup;
    [SerializeField] TextMeshProUGUI contentText;
    [SerializeField] TextMeshProUGUI titleText;
    [SerializeField] Image imageSkill;
    /// <summary>
    /// Its parent object is activated only when a treasure map sprite is found.
    /// </summary>
    [SerializeField] Image treasureMapSprite;
    /// <summary>
    /// Receives one runePrefab clone per spell combination entry; its parent is activated after
    /// they are all added.
    /// </summary>
    [SerializeField] Transform runeGroup;
    [SerializeField] GameObject runePrefab;
    /// <summary>
    /// Set only in Start, for items with maxDurability above zero, and rewritten later by
    /// UpdateItemDurability.
    /// </summary>
    TextMeshProUGUI durabilityTextMeshGO;

    [Tooltip("This is used to hide some information when the item is from the Quest Log Reward.")]
    [HideInInspector] public bool isQuestItemReward = false;
    public bool IsEquippedSection { get; set; }
    /// <summary>
    /// Must be assigned before Start resumes after its end-of-frame wait, or the tooltip logs a
    /// message and stops.
    /// </summary>
    public InventoryManager.Item Item { get; set; }

    private void OnEnable()
    {
        // Removing before adding keeps one subscription even if OnEnable runs again without a
        // matching OnDisable.
        PlayerFormulas.ItemIsDamaged -= ItemIsDamaged;
        PlayerFormulas.ItemIsDamaged += ItemIsDamaged;
    }
    private void OnDisable()
    {
        PlayerFormulas.ItemIsDamaged -= ItemIsDamaged;
    }
    #region New Inventory Update -> Update Durability here
    /// <summary>
    /// Event handler: reacts only when the damaged item is this tooltip's Item, and then rewrites
    /// the durability row.
    /// </summary>
    void ItemIsDamaged(InventoryManager.Item item)
    {
        if (item != Item)
        {
            return;
        }
        UpdateItemDurability();
    }

    /// <summary>
    /// Returns the signed gap between the selected value and the equipped one, for example 12 armor
    /// against 8 gives 4.
    /// </summary>
    float? ReturnBestValue(float valueToCompare, float equippedValue)
    {
        float? bestValue = null;
        if (!bestValue.HasValue)
            bestValue = valueToCompare - equippedValue;
        else
            if (valueToCompare - equippedValue > bestValue || valueToCompare - equippedValue < bestValue)
            bestValue = valueToCompare - equippedValue;
        return bestValue;
    }
    #endregion
    /// <summary>
    /// Returns a coloured " (+x)" suffix comparing selectedItemValue with each item in
    /// theOtherItems; the flags choose which field is read, and with none of them set, weight is
    /// compared. Each pass overwrites bestValue, so the result reflects the last item that sets it.
    /// Resistance and ability comparisons leave bestValue untouched when the other item lacks that
    /// name, and clear it when that item's bonus is not positive.
    /// </summary>
    string ReturnValueComparison(List<InventoryManager.Item> theOtherItems, float selectedItemValue, bool isArmorClass = false, bool isWeaponClass = false, bool isProjectileClass = false,
        bool isDmgMin = false, bool isDmgMax = false, bool isDelay = false, bool isMinMaxRange = false, bool isDurability = false, bool isAbility = false, string abilityName = "", bool isResistance = false, string resistanceName = "")
    {
        float? bestValue = null;
        bool isFloatBelow1 = false;
        // No items to compare means no suffix at all.
        if (theOtherItems.Count < 1)
            return string.Empty;
        for (int i = 0; i < theOtherItems.Count; i++)
        {
            if (isArmorClass)
            {
                bestValue = ReturnBestValue(selectedItemValue, theOtherItems[i].resourcesItem.armorClass);
            }
            else if (isWeaponClass || isProjectileClass)
            {
                // Stays at a fresh default when the other item is neither a weapon nor a
                // projectile, so its fields are the default values of CombatAttributes.
                ResourceManager.CombatAttributes weaponAttributes = new ResourceManager.CombatAttributes();
                if (ResourceManager.Instance.ReturnIsWeapon(theOtherItems[i].resourcesItem, out ResourceManager.CombatAttributes result))
                    weaponAttributes = result;
                else
                {
                    if (ResourceManager.Instance.ReturnProjectileWithRequirement(theOtherItems[i].resourcesItem, out ResourceManager.CombatAttributes resultProjectile))
                        weaponAttributes = resultProjectile;
                }
                if (isDmgMin)
                {
                    bestValue = ReturnBestValue(selectedItemValue, weaponAttributes.minAtkDmg);
                }
                else if (isDmgMax)
                {
                    bestValue = ReturnBestValue(selectedItemValue, weaponAttributes.maxAtkDmg);
                }
                else if (isDelay)
                {
                    bestValue = ReturnBestValue(selectedItemValue, weaponAttributes.useDelay);
                }
            }
            else if (isDurability)
            {
                bestValue = ReturnBestValue(selectedItemValue, theOtherItems[i].resourcesItem.currentDurability);
            }
            else if (isResistance)
            {
                // Resistance names and resistanceBonuses are parallel arrays, so the name's index
                // selects the bonus.
                int valueIndex = Array.IndexOf(theOtherItems[i].resourcesItem.resistances, resistanceName);
                if (valueIndex != -1)
                {
                    if (theOtherItems[i].resourcesItem.resistanceBonuses[valueIndex] > 0)
                    {
                        bestValue = ReturnBestValue(selectedItemValue, theOtherItems[i].resourcesItem.resistanceBonuses[valueIndex]);
                    }
                    else
                        bestValue = null;
                }
            }
            else if (isAbility)
            {
                // Same parallel-array lookup as resistances, with abilities and abilityBonuses.
                int valueIndex = Array.IndexOf(theOtherItems[i].resourcesItem.abilities, abilityName);
                if (valueIndex != -1)
                {
                    if (theOtherItems[i].resourcesItem.abilityBonuses[valueIndex] > 0)
                    {
                        bestValue = ReturnBestValue(selectedItemValue, theOtherItems[i].resourcesItem.abilityBonuses[valueIndex]);
                    }
                    else
                        bestValue = null;
                }
            }
            else
            {
                bestValue = ReturnBestValue(selectedItemValue, theOtherItems[i].resourcesItem.weight);
                // Marks the weight case: two-decimal rounding, and a higher value is coloured as
                // worse.
                isFloatBelow1 = true;
            }
        }
        // A null or zero difference yields an empty suffix, so equal items show no comparison.
        if (!bestValue.HasValue || bestValue.Value == 0)
            return string.Empty;
        // Rounding
        bestValue = isFloatBelow1 ? MathF.Round(bestValue.Value, 2) : MathF.Round(bestValue.Value, 1);
        // Negative values already print their own minus sign, so only positive ones need a "+".
        string symboleToConcat = bestValue.Value > 0 ? "+" : "";
        string symboleConcat = string.Empty;
        // Damage ranges are built from two calls: the min call gives " (2-" and the max call gives
        // "3)", concatenated into " (2-3)". Abs drops the sign in these two parts.
        if (isMinMaxRange && isDmgMin)
        {
            symboleConcat = " (" + Mathf.Abs(bestValue.Value).ToString() + "-";
        }
        else if (isMinMaxRange && isDmgMax)
        {
            symboleConcat = Mathf.Abs(bestValue.Value).ToString() + ")";
        }
        else
            symboleConcat = " (" + symboleToConcat + bestValue.Value.ToString() + ")";
        // For most stats a positive difference uses the increase colour; for weight and delay the
        // colours swap, so +0.5s delay or +2.25kg shows as a decrease.
        Color valueColor = !isFloatBelow1 && !isDelay ? (bestValue.Value > 0 ? UIColorTemplate.Instance.colorTextIncreaseStat : UIColorTemplate.Instance.colorTextDecreaseStat) :
            (bestValue.Value > 0 ? UIColorTemplate.Instance.colorTextDecreaseStat : UIColorTemplate.Instance.colorTextIncreaseStat);
        return UIColorTemplate.Instance.ReturnSetColorString(valueColor.ToHexString(), symboleConcat);
    }
    // Start is called before the first frame update
    IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        if (IsEquippedSection)
            equippedSection.SetActive(true);
        // The skill image sprite is looked up by this GameObject's name, not by the item.
        imageSkill.sprite = ResourceManager.Instance.GetSprite(name);
        if (Item == null)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Informative, ("Item was null, Cancelled popup! : " + name), Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            yield break;
        }
        // Setting title
        List<InventoryManager.Item> itemsToCompare = InventoryManager.Instance.ReturnSameItemTypeEquippedToCompare(Item, null);
        string titleNameLocalized = ParamLocalizationManager.LocalizedQualityItem(Item.resourcesItem);
        // Quest and recipe markers are appended to the title in parentheses.
        string isQuest = Item.resourcesItem.IsQuestItem() ? " (" + LocalizationManager.GetTranslation(LocalizationPathsList.ReturnLocalizationPathForResourceItem(Item.resourcesItem, true)) + ")" : string.Empty;
        string isRecipe = Item.resourcesItem.IsRecipe() ? " (" + LocalizationManager.GetTranslation(UICraftingTextTemplate.instance.recipeItem) + ")" : string.Empty;
        // When LocalizeDeadCharacter returns true, its title and content replace the normal title
        // and description.
        bool isPlayerCharStr = ParamLocalizationManager.LocalizeDeadCharacter(Item.resourcesItem, out string titlePlayer, out string contentPlayer);
        if (isPlayerCharStr)
            titleNameLocalized = titlePlayer;
        titleText.text = titleNameLocalized + isQuest + isRecipe;
        // Setting contents
        contentText.text = isPlayerCharStr ? contentPlayer : LocalizationManager.GetTranslation(LocalizationPathsList.ReturnLocalizationPathForResourceItem(Item.resourcesItem) + Item.resourcesItem.description);


        // Setting values if recipe
        if (Item.resourcesItem.IsRecipe() && !string.IsNullOrEmpty(contentText.text))
            contentText.text = char.ToUpper(contentText.text[0]) + contentText.text.Substring(1);
        if (!string.IsNullOrEmpty(Item.resourcesItem.playerName))
            contentText.text = ParamLocalizationManager.LocalizedPlayerCraftingSkills(contentText.text, Item.resourcesItem);
        // Fallback so the description area is never blank.
        if (string.IsNullOrEmpty(contentText.text))
            contentText.text = "Missing Description";

        // Rendering Active Durability
        float durabilityPercent = PlayerFormulas.ItemDurability.ReturnCurrentEfficiencyPercent(Item);
        string colorHex = UIColorTemplate.Instance.ReturnHexColorForItemDurability(Item, out _);
        // --> Verify MIN-MAX threshold to display effect
        // Armor
        if (Item.resourcesItem.armorClass != 0 && !Item.resourcesItem.IsRecipe())
        {
            // Shows the degraded value beside the base one, for example armor 20 at 0.75 gives
            // "(15)" in the durability colour; omitted when maxDurability is 0 or efficiency is
            // exactly 1.
            var isCompromised = Item.resourcesItem.maxDurability > 0 && durabilityPercent != 1 ? " <color=#" + colorHex + ">(" + Mathf.RoundToInt(Item.resourcesItem.armorClass * durabilityPercent) + ")</color>" : string.Empty;
            var currentArmorClassEfficiency = Instantiate(attributeText, contentGroup.transform).GetComponent<TextMeshProUGUI>();
            currentArmorClassEfficiency.text = LocalizationManager.GetTranslation(UICraftingTextTemplate.instance.armorClassText) + ": +" + Item.resourcesItem.armorClass + isCompromised + ReturnValueComparison(itemsToCompare, Item.resourcesItem.armorClass, isArmorClass: true);
        }
        // Weapon or Projectile (use attack damage and range)
        ResourceManager.CombatAttributes combatAttributes;
        // combatAttributes ends up null for items that are neither weapon nor projectile, which
        // skips the damage block.
        bool isWeaponCrit = false;
        // Weapon values
        if (ResourceManager.Instance.ReturnIsWeapon(Item.resourcesItem) ||
            ResourceManager.Instance.ReturnIfClassIsArmorOrShield(Item.resourcesItem))
            itemAttributeTitle.SetActive(true);
        // isWeaponCrit is true only for weapons. It gates the cooldown line and its comparison,
        // and picks the weapon or projectile damage comparison.
        if (ResourceManager.Instance.ReturnIsWeapon(Item.resourcesItem, out ResourceManager.CombatAttributes result))
        {
            combatAttributes = result;
            isWeaponCrit = true;
        }
        else
        {
            // Or Projectile values
            if (ResourceManager.Instance.ReturnProjectileWithRequirement(Item.resourcesItem, out ResourceManager.CombatAttributes resultProjectile))
                combatAttributes = resultProjectile;
            else
                combatAttributes = null;
        }
        // Pistol
        if (Item.resourcesItem.resourceClass == ResourcesEnum.Class.Pistol)
        {
            // Range in meters is tiles times grid size, for example 6 tiles with gridSize 2 gives
            // 12.
            var shotRangeText = Instantiate(attributeText, contentGroup.transform).GetComponent<TextMeshProUGUI>();
            shotRangeText.text = LocalizationManager.GetTranslation(UICraftingTextTemplate.instance.pistolAttackRange) + ": " + Item.resourcesItem.maxTravelDistanceTile * PlayerMovement.Instance.gridSize + " " + LocalizationManager.GetTranslation(UICraftingTextTemplate.instance.meters);
            var shotAmountText = Instantiate(attributeText, contentGroup.transform).GetComponent<TextMeshProUGUI>();
            shotAmountText.text = LocalizationManager.GetTranslation(UICraftingTextTemplate.instance.pistolShot) + ": " + Item.resourcesItem.nbOfBullets + " " + LocalizationManager.GetTranslation(UICraftingTextTemplate.instance.pistolBullets);
        }
        // Render actual Item in Slot and tooltip
        if (combatAttributes != null)
        {
            // Min Dmg
            var isMinCompromised = Item.resourcesItem.maxDurability > 0 && durabilityPercent != 1 ? " <color=#" + colorHex + ">(" + Mathf.RoundToInt(combatAttributes.minAtkDmg * durabilityPercent) + "-" + Mathf.RoundToInt(combatAttributes.maxAtkDmg * durabilityPercent) + ")</color>" : string.Empty;
            var currentWeaponDmgMinEfficiency = Instantiate(attributeText, contentGroup.transform).GetComponent<TextMeshProUGUI>();
            currentWeaponDmgMinEfficiency.text = LocalizationManager.GetTranslation(UICraftingTextTemplate.instance.dmgRangeText) + ": " + combatAttributes.minAtkDmg + "-" + combatAttributes.maxAtkDmg + isMinCompromised +
                ReturnValueComparison(itemsToCompare, combatAttributes.minAtkDmg, isWeaponClass: isWeaponCrit, isProjectileClass: !isWeaponCrit, isDmgMin: true, isMinMaxRange: true) +
                ReturnValueComparison(itemsToCompare, combatAttributes.maxAtkDmg, isWeaponClass: isWeaponCrit, isProjectileClass: !isWeaponCrit, isDmgMax: true, isMinMaxRange: true);
            // Weapon Use Delay
            if (isWeaponCrit)
            {
                var currentWeaponUseDelay = Instantiate(attributeText, contentGroup.transform).GetComponent<TextMeshProUGUI>();
                currentWeaponUseDelay.text = LocalizationManager.GetTranslation(UICraftingTextTemplate.instance.coolDownText) + ": " + combatAttributes.useDelay + "s" + ReturnValueComparison(itemsToCompare, combatAttributes.useDelay, isWeaponClass: isWeaponCrit, isProjectileClass: isWeaponCrit, isDelay: true);
            }
        }
        // Rune Restriction to equipment quality type (Rare, Epic and whatever)
        if (Item.resourcesItem.itemTypeEnum == ResourcesEnum.ItemType.EnchantedRune)
        {
            // Runes get a heading and a localized list of the items they can enchant.
            var runeConstructionTitleText = Instantiate(propertyTitle, contentGroup.transform).GetComponent<TextMeshProUGUI>();
            runeConstructionTitleText.text = LocalizationManager.GetTranslation(UICraftingTextTemplate.instance.canEnchantText);
            var runeConstructionContentText = Instantiate(propertyText, contentGroup.transform).GetComponent<TextMeshProUGUI>();
            runeConstructionContentText.text = ParamLocalizationManager.LocalizeRuneProperties(Item.resourcesItem, LocalizationManager.GetTranslation(UICraftingTextTemplate.instance.canEnchantItemListText));
        }
        // Affects Stats / Spells
        if (!string.IsNullOrEmpty(Item.resourcesItem.affectedStat) && !Item.resourcesItem.IsRecipe())
        {
            var currentAffectedStatObject = Instantiate(attributeText, contentGroup.transform);
            // Poison shows a minus sign; the other timed effects show a plus.
            var currentPoisonEffect = Item.resourcesItem.affectedStat == ResourcesEnum.AbilityType.Poison.ToString() ? ": -" : ": +";
            // Timed effects get an "s" suffix on bonusStat; every other stat is shown as a plain
            // "+value".
            var currentEffectStat = ReturnIfAffectedStatisSecond(Item.resourcesItem) ? currentPoisonEffect + Item.resourcesItem.bonusStat + "s" : ": +" + Item.resourcesItem.bonusStat;
            currentAffectedStatObject.GetComponent<TextMeshProUGUI>().text = LocalizationManager.GetTranslation(Item.resourcesItem.affectedStat) + currentEffectStat;
        }
        // Spell requirements
        if (Item.resourcesItem.itemTypeEnum == ResourcesEnum.ItemType.Scroll && Item.resourcesItem.minIntReq > 0)
        {
            requirementTitle.SetActive(true);
            var currentAttribute = Instantiate(attributeText, contentGroup.transform);
            var minIntReqText = ": " + Item.resourcesItem.minIntReq;
            currentAttribute.GetComponent<TextMeshProUGUI>().text = LocalizationManager.GetTranslation(UICraftingTextTemplate.instance.minIntReqText) + minIntReqText;
        }
        // Sprite for maps
        if (Item.resourcesItem.itemTypeEnum == ResourcesEnum.ItemType.TreasureMap && !string.IsNullOrEmpty(Item.resourcesItem.textureName))
        {
            // The parent panel is only shown if a sprite was actually found.
            treasureMapSprite.sprite = AssetsManager.Instance.ReturnSelectedSprite(Item.resourcesItem.textureName, UICraftingTextTemplate.instance.treasureMapPlanText);
            if (treasureMapSprite.sprite != null)
                treasureMapSprite.transform.parent.gameObject.SetActive(true);
        }
        // Sprite for books - only the ones with spell compatibility
        if (Item.resourcesItem.itemTypeEnum == ResourcesEnum.ItemType.Book && !string.IsNullOrEmpty(Item.resourcesItem.bookSpellRef))
        {
            // None is removed before the loop so that category index i lines up with
            // spellCombinaison[i].
            List<ResourcesEnum.RuneType> runeTypeCategories = SpellsManager.Instance.ReturnRuneTypeCategory();
            Spells spellReference = SpellsManager.Instance.ReturnSpellReference(Item.resourcesItem.bookSpellRef);
            runeTypeCategories.Remove(ResourcesEnum.RuneType.None);
            for (int i = 0; i < spellReference.spellCombinaison.Length; i++)
            {
                var currentRuneObject = Instantiate(runePrefab, runeGroup);
                foreach (var runeImage in currentRuneObject.GetComponentsInChildren<Image>(true))
                {
                    // Only images carrying the rune-image tag are changed; other images in the
                    // prefab keep their sprites.
                    if (!runeImage.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.UIRuneImage)))
                        continue;
                    // The sprite name is the rune category name followed by the combination value
                    // at the same index.
                    runeImage.sprite = AssetsManager.Instance.ReturnSelectedSprite(runeTypeCategories[i].ToString() + spellReference.spellCombinaison[i].ToString(), UICraftingTextTemplate.instance.spellRuneText);
                }
            }
            runeGroup.parent.gameObject.SetActive(true);
        }
        // Durability
        if (Item.resourcesItem.maxDurability > 0)
        {
            // Kept in durabilityTextMeshGO so later damage events can rewrite this same row.
            var currentDurabilityObject = Instantiate(attributeText, contentGroup.transform);
            durabilityTextMeshGO = currentDurabilityObject.GetComponent<TextMeshProUGUI>();
            UpdateItemDurability();
        }
        // Bonus Types and Types description.
        if (Item.resourcesItem.ReturnIfItemHasBonuses())
        {
            var bonusTitleText = Instantiate(propertyTitle, contentGroup.transform).GetComponent<TextMeshProUGUI>();
            bonusTitleText.text = LocalizationManager.GetTranslation(UICraftingTextTemplate.instance.itemProperties);
        }
        // One colour shared by all ability, resistance and bonus-type rows below.
        Color colorBonusText = UIColorItemIconTemplate.Instance.ReturnItemTextBonusColor(Item.resourcesItem);

        // Rendering Item Skills and Resistance Bonuses to Scroll Effect or Item equip.
        if (Item.resourcesItem.abilityBonuses != null && !Item.resourcesItem.IsRecipe())
        {
            for (int i = 0; i < Item.resourcesItem.abilityBonuses.Length; i++)
            {
                // Zero bonuses are skipped, so only non-zero entries get a row.
                if (Item.resourcesItem.abilityBonuses[i] != 0)
                {
                    // Bonus text is coloured first and the comparison suffix is appended
                    // afterwards, so the suffix keeps its own colour.
                    var currentAbilityText = Instantiate(propertyText, contentGroup.transform).GetComponent<TextMeshProUGUI>();
                    currentAbilityText.text = LocalizationManager.GetTranslation("Skills/" + Item.resourcesItem.abilities[i]) + ": +" + Item.resourcesItem.abilityBonuses[i];
                    currentAbilityText.text = ParamLocalizationManager.SetColorEffect(false, colorBonusText, currentAbilityText.text);
                    currentAbilityText.text += ReturnValueComparison(itemsToCompare, Item.resourcesItem.abilityBonuses[i], isAbility: true, abilityName: Item.resourcesItem.abilities[i]);
                }
            }
        }
        if (Item.resourcesItem.resistanceBonuses != null && !Item.resourcesItem.IsRecipe())
        {
            for (int i = 0; i < Item.resourcesItem.resistanceBonuses.Length; i++)
            {
                if (Item.resourcesItem.resistanceBonuses[i] != 0)
                {
                    var currentResistanceText = Instantiate(propertyText, contentGroup.transform).GetComponent<TextMeshProUGUI>();
                    // The resistance key is the resistance name followed by the resistance suffix
                    // under "Skills/".
                    currentResistanceText.text = LocalizationManager.GetTranslation("Skills/" + Item.resourcesItem.resistances[i] + UICraftingTextTemplate.instance.resistance) + ": +" + Item.resourcesItem.resistanceBonuses[i];
                    currentResistanceText.text = ParamLocalizationManager.SetColorEffect(false, colorBonusText, currentResistanceText.text);
                    currentResistanceText.text += ReturnValueComparison(itemsToCompare, Item.resourcesItem.resistanceBonuses[i], isResistance: true, resistanceName: Item.resourcesItem.resistances[i]);
                }
            }
        }
        // Bonus Types and Types description.
        if (Item.resourcesItem.bonusTypes != null && !Item.resourcesItem.IsRecipe())
        {
            // bonusTypes and bonuses are read with the same index i.
            for (int i = 0; i < Item.resourcesItem.bonusTypes.Length; ++i)
            {
                if (!string.IsNullOrEmpty(Item.resourcesItem.bonusTypes[i]))
                {
                    var currentStatStatsText = Instantiate(propertyText, contentGroup.transform);
                    // When no skill matches the bonus type, the description suffix is empty.
                    var bonusDesc = SkillsManager.instance.ReturnSkillBasedOnBonusType(Item.resourcesItem.bonusTypes[i]);
                    var bonusDescStr = bonusDesc == null ? "" : bonusDesc.bonusDesc;
                    var generateTextTMP = currentStatStatsText.GetComponent<TextMeshProUGUI>();
                    if (generateTextTMP != null)
                    {
                        var valueStr = string.Empty;
                        if (Item.resourcesItem.bonuses != null && Item.resourcesItem.bonuses.Length > 0)
                            valueStr = ": +" + Item.resourcesItem.bonuses[i] + bonusDescStr;
                        generateTextTMP.text = LocalizationManager.GetTranslation("Skills/" + Item.resourcesItem.bonusTypes[i]) + valueStr;
                        generateTextTMP.text = ParamLocalizationManager.SetColorEffect(false, colorBonusText, generateTextTMP.text);
                    }
                    else
                        Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, ("No TextMeshPro Available!"), Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
                }
            }
        }

        // Quest reward tooltips skip both the excerpt and the right-click hint.
        if (!isQuestItemReward)
        {
            // Journal and quest log object part to hide front link and render few extracted words.
            if (Item.resourcesItem.itemTypeEnum == ResourcesEnum.ItemType.Book || Item.resourcesItem.itemTypeEnum == ResourcesEnum.ItemType.Scroll)
            {
                if (Item.resourcesItem.isStory || Item.resourcesItem.isQuestItem)
                {
                    // Quest items take the quest log entry for their state; story items take their
                    // journal text.
                    string currentStoryText = Item.resourcesItem.isQuestItem ? QuestLog.GetQuestEntry(Item.resourcesItem.questName, Item.resourcesItem.questEntryState) : LocalizationManager.GetTranslation("Journal/" + Item.resourcesItem.journalContent);
                    // Validation to set sentence from Journal Entries
                    if (!string.IsNullOrEmpty(Item.resourcesItem.journalContent) && Item.resourcesItem.IsQuestItem())
                    {
                        var currentJournalEntry = LocalizationManager.GetTranslation("Journal/" + Item.resourcesItem.journalContent);
                        if (!string.IsNullOrEmpty(currentJournalEntry))
                            currentStoryText = currentJournalEntry;
                    }
                    if (!string.IsNullOrEmpty(currentStoryText))
                    {
                        contentText.text = currentStoryText;
                        // Extracting only first sentence
                        contentText.text = currentStoryText.Contains(".") ? contentText.text.Substring(0, contentText.text.IndexOf(".") + 1) : currentStoryText;
                        contentText.text += "..";
                    }
                }
            }
            // Journal, Quest Item, Rune part warning to say to add somewhere.
            if (Item.resourcesItem.itemTypeEnum == ResourcesEnum.ItemType.Book || Item.resourcesItem.itemTypeEnum == ResourcesEnum.ItemType.Scroll || Item.resourcesItem.itemTypeEnum == ResourcesEnum.ItemType.Rune
                || (Item.resourcesItem.itemTypeEnum == ResourcesEnum.ItemType.Spirit || Item.resourcesItem.IsPotionWithEffect() || Item.resourcesItem.IsPotionWater()) || Item.resourcesItem.itemTypeEnum == ResourcesEnum.ItemType.Recipe)
            {
                // The row is created for every listed type, even before a hint is chosen.
                var currentAddText = Instantiate(attributeText, contentGroup.transform).GetComponent<TextMeshProUGUI>();
                string addText = string.Empty;
                string openParenthesis = "(";
                string closingParenthesis = ")";
                // The first matching condition wins; for example a book with bookSpellRef shows
                // the add-spell hint even if it is consumable.
                if (Item.resourcesItem.itemTypeEnum == ResourcesEnum.ItemType.Recipe)
                    addText = LocalizationManager.GetTranslation("MouseRightClickAddRecipe");
                else if (Item.resourcesItem.itemTypeEnum == ResourcesEnum.ItemType.Rune)
                    addText = LocalizationManager.GetTranslation("MouseRightClickAddRune");
                else if (!string.IsNullOrEmpty(Item.resourcesItem.bookSpellRef))
                    addText = LocalizationManager.GetTranslation("MouseRightClickAddSpell");
                else if (!Item.resourcesItem.IsSpellScroll() && (Item.resourcesItem.IsStory() || Item.resourcesItem.IsQuestItem()) && Item.resourcesItem.isConsumable)
                    addText = Item.resourcesItem.isQuestItem ? LocalizationManager.GetTranslation("MouseRightClickAddQuest") : LocalizationManager.GetTranslation("MouseRightClickAddJournal");
                else if (Item.resourcesItem.IsSpellScroll())
                    addText = LocalizationManager.GetTranslation("MouseRightClickScrollCastSpell");
                else if (Item.resourcesItem.itemTypeEnum == ResourcesEnum.ItemType.Book && Item.resourcesItem.isConsumable)
                    addText = LocalizationManager.GetTranslation("MouseRightClickAddStatBook");
                else if (Item.resourcesItem.itemTypeEnum == ResourcesEnum.ItemType.Spirit)
                    addText = LocalizationManager.GetTranslation("MouseRightClickConsumeSpirit");
                else if (Item.resourcesItem.IsPotionWithEffect() || Item.resourcesItem.IsPotionWater())
                    addText = LocalizationManager.GetTranslation("MouseRightClickDrinkPotion");
                else
                    addText = LocalizationManager.GetTranslation("MouseRightClickUse");
                // The hint is written only when the chosen translation is not empty.
                if (addText != string.Empty)
                    currentAddText.text = openParenthesis + addText + closingParenthesis;
            }
        }
        // Rendering Weight
        var currentWeight = Instantiate(weightText, contentGroup.transform).GetComponent<TextMeshProUGUI>();
        // Weight is always the last row, and its comparison uses the two-decimal, higher-is-worse
        // rules.
        currentWeight.text = LocalizationManager.GetTranslation(UICraftingTextTemplate.instance.weightText) + ": " + Item.resourcesItem.weight + "kg" + ReturnValueComparison(itemsToCompare, Item.resourcesItem.weight);
    }

    // Allowing actual time refresh.
    void UpdateItemDurability()
    {
        // Writes into durabilityTextMeshGO, which Start creates only for items with maxDurability
        // above zero.
        float durabilityPercent = PlayerFormulas.ItemDurability.ReturnCurrentWarningPercent(Item);
        string colorType = UIColorTemplate.Instance.ReturnCurrentDurabilityColor(durabilityPercent, out _).ToHexString();
        // Plain current durability when efficiency is exactly 1; otherwise it is wrapped in the
        // warning colour. An item with maxDurability 0 yields 0 and takes the coloured form.
        string durability = (Item.resourcesItem.maxDurability > 0 ? PlayerFormulas.ItemDurability.ReturnCurrentEfficiencyPercent(Item) : 0) == 1f ? Item.resourcesItem.ReturnUICurrentDurability().ToString() : (" <color=#" + colorType + ">" + Item.resourcesItem.ReturnUICurrentDurability().ToString() + "</color>");
        // Projectiles show only the shatter label followed by maxDurability; other items show
        // "current/max".
        string actualText = ResourceManager.Instance.ReturnIsProjectile(Item.resourcesItem) ? LocalizationManager.GetTranslation("ShatterChance") + ": " :
            LocalizationManager.GetTranslation("Durability") + ": " + durability + "/";
        durabilityTextMeshGO.text = actualText + Item.resourcesItem.maxDurability.ToString();
    }
    /// <summary>
    /// True for the four effect types whose bonusStat is shown as seconds; it reads Item rather
    /// than its argument.
    /// </summary>
    bool ReturnIfAffectedStatisSecond(ResourcesItem item)
    {
        return Item.resourcesItem.affectedStat == ResourcesEnum.AbilityType.Poison.ToString() || Item.resourcesItem.affectedStat == ResourcesEnum.AbilityType.BreathingUnderwater.ToString() ||
            Item.resourcesItem.affectedStat == ResourcesEnum.AbilityType.LightWeight.ToString() || Item.resourcesItem.affectedStat == ResourcesEnum.AbilityType.Invisibility.ToString() ? true : false;
    }
}
