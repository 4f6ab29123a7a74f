using System;
using System.Collections.Generic;
using UnityEngine;
using HighlightPlus;
using I2.Loc;
using System.Linq;

//Localize UI Outside Of Script 
public class ParamLocalizationManager
{
	//Rune Properties
	public static string LocalizeRuneProperties(ResourcesItem item, string text)
	{
		// Each key is both a placeholder name in the text and a localization term; a value above
		// zero means the item carries that property.
		Dictionary<string, int> dicoEnchantableProperties = item.ReturnEnchantableItemClass();

		// Counts properties already written, so only the second and later ones get a leading
		// comma, e.g. "Fire, Frost, Poison".
		int num = 0;
		foreach (KeyValuePair<string, int> kvp in dicoEnchantableProperties)
		{
			//Property is present
			if (kvp.Value > 0)
			{
				// The separator depends on dictionary order, so the comma lands before whichever
				// present property the loop reaches second.
				text = text.Replace(ReturnReplaceSegment(kvp.Key), (num > 0 ? ", " : "")
					+ LocalizationManager.GetTranslation(kvp.Key));
				num++;
			}
			else
			{
				// Properties the item lacks are still cleared so their placeholder never shows up
				// in the final text.
				text = text.Replace(ReturnReplaceSegment(kvp.Key), "");
			}
		}

		return text;
	}

	//Text To Localize
	static readonly string playerName = "PLAYERNAME";
	static readonly string playerTitle = "PLAYERTITLE";
	static readonly string playerClass = "PLAYERCLASS";
	static readonly string craftedBy = "CraftedBy";

	static readonly string uniqueClassBonus = "UNIQUECLASSBONUS";

	//Skill to Localize
	static readonly string skills = "SKILLS";
	static readonly string skillsName = "skill";

	//Skills to Localize
	static readonly string extractingSkillName = "RuneExtracting";
	static readonly string embeddingSkillName = "RuneEmbedding";

	static readonly string embeddingSkillReq = "EmbeddingSkillReq";
	static readonly string extractingSkillReq = "ExtractingSkillReq";
	static readonly string noRuneAddedReq = "NoRuneAddedReq";
	static readonly string noItemAddedReq = "NoItemAddedReq";

	static readonly string skillPoints = "SKILLPOINTS";
	static readonly string skillName = "SKILLNAME";

	//Crafting
	static readonly string craftingStation = "CRAFTING_STATION";
	static readonly string craftFireCamp = "CAMPFIRE";
	static readonly string repairAnyStation = "ANY_STATION";
	static readonly string station = "STATION";
	static readonly string craftTier = "TIER";
	static readonly string repairAnyStationReq = "RepairAnyStation";

	//Require Array
	static readonly string craftStationMissingReqTier = "CraftStationMissingReqTier";
	static readonly string craftFireCampMissingReqTier = "CraftFireCampMissingReqTier";

	static readonly string craftFireCampMissingReq = "CraftFireCampMissingReq";
	static readonly string repairFireCampMissingReq = "RepairFireCampMissingReq";
	static readonly string uncraftFireCampMissingReq = "UncraftFireCampMissingReq";
	static readonly string craftStationMissingReq = "CraftStationMissingReq";

	static readonly string craftMissingReqIngredients = "CraftMissingReqIngredients";

	static readonly string stationReqsNothingSelected = "StationReqsNothingSelected";
	static readonly string suffixCraftingStation = "Station";
	static readonly string lockClosedSlotEnchant = "LockClosedSlotEnchant";
	static readonly string tierName = "Tier";

	/// <summary>
	/// Requirements for crafting and enchanting
	/// Crafting: Station or campfire required + tier + if item or not can be craft if station is necessary
	/// Enchanting : Extracting skill or Embedding skill required to extract/embed rune from/to item
	/// </summary>
	static readonly string returnLineEnd = "<br>";

	//Class variables used as placeholders in the class texts
	public enum ClassVariables
	{
		hpPerLevel,
		mpPerLevel,
		resistanceBonuses,
		resistancesEveryLevels,
		abilityBonuses,
		abilitiesEveryLevels,
		startingGear,
		gearAmount,
		skillPointsBonus,
		skillPointsEveryLevels,
		startingSkills,
		skillsPointsAtStart
	}

	/// <summary>
	/// Replace the skill point cost placeholder of the given skill category
	/// (SKILL_COST_COMMON, SKILL_COST_PRIMARY, SKILL_COST_SECONDARY, SKILL_COST_TERTIARY, SKILL_COST_QUATERNIAN) with the current cost
	/// </summary>
	/// <returns>return formated skill points category cost</returns>
	public static string LocalizeSkillPointCategoryCost(string skillCategoryTitleText, string skillCategory)
	{
		// Without the formulas instance there is no cost to show, so the text is returned with its
		// placeholder left in.
		if (PlayerFormulas.Instance == null || string.IsNullOrEmpty(skillCategoryTitleText))
		{
			return skillCategoryTitleText;
		}

		// The category arrives as a string; a name that is not a SkillCategory member leaves the
		// text untouched.
		bool parsed = Skills.SkillCategory.TryParse(skillCategory, out Skills.SkillCategory skillType);

		if (!parsed)
		{
			return skillCategoryTitleText;
		}

		switch (skillType)
		{
			case Skills.SkillCategory.Common:
				//When category common of skill required, the text contains the common template to prepare to be replace
				if (skillCategoryTitleText.Contains(skillCommon))
				{
					// Costs are stored as non-integers and rounded for display, e.g. 2.5 becomes 2
					// under banker's rounding in Mathf.RoundToInt.
					skillCategoryTitleText = skillCategoryTitleText.Replace(ReturnReplaceSegment(skillCommon), Mathf.RoundToInt(PlayerFormulas.Instance.SkillPointsCommon).ToString());
					break;
				}
				break;

			case Skills.SkillCategory.Primary:
				//When category primary of skill required, the text contains the primary template to prepare to be replace
				if (skillCategoryTitleText.Contains(skillPrimary))
				{
					skillCategoryTitleText = skillCategoryTitleText.Replace(ReturnReplaceSegment(skillPrimary), Mathf.RoundToInt(PlayerFormulas.Instance.SkillPointsPrimary).ToString());
					break;
				}
				break;

			case Skills.SkillCategory.Secondary:
				//When category secondary of skill required, the text contains the secondary template to prepare to be replace
				if (skillCategoryTitleText.Contains(skillSecondary))
				{
					skillCategoryTitleText = skillCategoryTitleText.Replace(ReturnReplaceSegment(skillSecondary), Mathf.RoundToInt(PlayerFormulas.Instance.SkillPointsSecondary).ToString());
					break;
				}
				break;

			case Skills.SkillCategory.Tertiary:
				//When category tertiary of skill required, the text contains the tertiary template to prepare to be replace
				if (skillCategoryTitleText.Contains(skillTertiary))
				{
					skillCategoryTitleText = skillCategoryTitleText.Replace(ReturnReplaceSegment(skillTertiary), Mathf.RoundToInt(PlayerFormulas.Instance.SkillPointsTertiary).ToString());
					break;
				}
				break;

			case Skills.SkillCategory.Quaternian:
				//When category quaternian of skill required, the text contains the quaternian template to prepare to be replace
				if (skillCategoryTitleText.Contains(skillQuaternian))
				{
					skillCategoryTitleText = skillCategoryTitleText.Replace(ReturnReplaceSegment(skillQuaternian), Mathf.RoundToInt(PlayerFormulas.Instance.SkillPointsQuaternian).ToString());
					break;
				}
				break;

			default:
				break;
		}

		return skillCategoryTitleText;
	}

	/// <summary>
	/// Replace the placeholder into values for spell base cool down time (SPELL_COOLDOWN), min level to equip (SPELL_MINLEVEL) and base mana cost (SPELL_MANACOST)
	/// </summary>
	public static string LocalizeSpellBonus(string spellDesc, Spells spell)
	{
		if (spell != null && !string.IsNullOrEmpty(spellDesc))
		{
			if (spellDesc.Contains(spellCooldown))
			{
				spellDesc = spellDesc.Replace(ReturnReplaceSegment(spellCooldown), Mathf.RoundToInt(spell.coolDown).ToString());
			}

			if (spellDesc.Contains(spellMinLevel))
			{
				// The minimum level uses only the first entry of skillsReqLevel; when no bonus
				// exists in the array the placeholder stays in the text.
				if (PlayerFormulas.ReturnIfBonusExistsInArray(spell.skillsReqLevel))
				{
					spellDesc = spellDesc.Replace(ReturnReplaceSegment(spellMinLevel), Mathf.RoundToInt(spell.skillsReqLevel[0]).ToString());
				}
			}

			if (spellDesc.Contains(spellManaCost))
			{
				spellDesc = spellDesc.Replace(ReturnReplaceSegment(spellManaCost), Mathf.RoundToInt(spell.baseManaCost).ToString());
			}
		}

		return spellDesc;
	}

	/// <summary>
	/// Replace the placeholder into values for skill bonus (SKILL_BONUS), skill bonus type (SKILL_BONUS_TYPE), skill dmg applied (SKILL_DMG), 
	/// skill dmg type applied (SKILL_DMG_TYPE), skill bonus duration (SKILL_BONUS_DURATION) and skill bonus duration type (SKILL_BONUS_DURATION_TYPE)
	/// </summary>
	public static string LocalizeSkillBonus(string skillDesc, Skills skill)
	{
		if (skill != null && !string.IsNullOrEmpty(skillDesc))
		{
			// SKILL_BONUS is a prefix of SKILL_BONUS_TYPE and SKILL_BONUS_DURATION, so Contains
			// can match those too, but Replace targets the full bracketed segment and leaves them
			// alone.
			if (skillDesc.Contains(skillBonus))
			{
				// Only the first bonus value is shown, and only if the array reports one;
				// otherwise the SKILL_BONUS placeholder is kept.
				if (PlayerFormulas.ReturnIfBonusExistsInArray(skill.bonuses))
				{
					skillDesc = skillDesc.Replace(ReturnReplaceSegment(skillBonus), skill.bonuses[0].ToString());
				}
			}

			if (skillDesc.Contains(skillBonusType))
			{
				skillDesc = skillDesc.Replace(ReturnReplaceSegment(skillBonusType), skill.bonusDesc);
			}

			if (skillDesc.Contains(dmgApplied))
			{
				skillDesc = skillDesc.Replace(ReturnReplaceSegment(dmgApplied), Mathf.RoundToInt(skill.dmgApplied).ToString());
			}

			if (skillDesc.Contains(dmgAppliedType))
			{
				skillDesc = skillDesc.Replace(ReturnReplaceSegment(dmgAppliedType), skill.dmgAppliedDesc);
			}

			if (skillDesc.Contains(skillBonusDuration))
			{
				// Duration also comes from the first array entry and is rounded to whole units.
				if (PlayerFormulas.ReturnIfBonusExistsInArray(skill.bonusesDuration))
				{
					skillDesc = skillDesc.Replace(ReturnReplaceSegment(skillBonusDuration), Mathf.RoundToInt(skill.bonusesDuration[0]).ToString());
				}
			}

			if (skillDesc.Contains(skillBonusDurationType))
			{
				skillDesc = skillDesc.Replace(ReturnReplaceSegment(skillBonusDurationType), skill.bonusesDurationDesc);
			}
		}

		return skillDesc;
	}

	/// <summary>
	/// Replace the placeholder into values for the rune extracting skill name (RuneExtracting), the rune embedding skill name (RuneEmbedding) and skills (SKILLS)
	/// </summary>
	public static string LocalizeSkillsIconFeedback(string textToUpdate)
	{
		// Contains tests the bare name while Replace needs the braces, so the check can pass for
		// plain words and then replace nothing.
		if (textToUpdate.Contains(extractingSkillName))
		{
			textToUpdate = textToUpdate.Replace(ReturnReplaceSegment(extractingSkillName), SetColorEffect(true, true, LocalizationManager.GetTranslation("Skills/" + extractingSkillName)));
		}

		if (textToUpdate.Contains(embeddingSkillName))
		{
			textToUpdate = textToUpdate.Replace(ReturnReplaceSegment(embeddingSkillName), SetColorEffect(true, true, LocalizationManager.GetTranslation("Skills/" + embeddingSkillName)));
		}

        if (textToUpdate.Contains(skills))
        {
            // The SKILLS placeholder is filled from the generic "skill" term, not from a skill of
            // its own.
            textToUpdate = textToUpdate.Replace(ReturnReplaceSegment(skills), SetColorEffect(true, true, LocalizationManager.GetTranslation("Skills/" + skillsName)));
        }

        return textToUpdate;
	}

	/// <summary>
	/// Replace the placeholder into values for fire camp or crafting station name, tier
	/// </summary>
	public static string LocalizeCraftingIconFeedback(string textToUpdate, ResourcesEnum.CraftingToolRequirement craftingTool)
	{
		if (textToUpdate.Contains(craftingStation))
		{
			// The station term is built as the station name plus "Station", so each crafting tool
			// needs a matching term in the sheet.
			textToUpdate = textToUpdate.Replace(ReturnReplaceSegment(craftingStation),
				SetColorEffect(true, true, LocalizationManager.GetTranslation(ResourcesEnum.ReturnCraftingStationName(craftingTool) + suffixCraftingStation)));
		}

		if (textToUpdate.Contains(craftFireCamp))
		{
			// The CAMPFIRE placeholder always names the campfire, whatever tool was passed in.
			textToUpdate = textToUpdate.Replace(ReturnReplaceSegment(craftFireCamp),
				SetColorEffect(true, true, LocalizationManager.GetTranslation(ResourcesEnum.ReturnCraftingStationName(ResourcesEnum.CraftingToolRequirement.CampFire) + suffixCraftingStation)));
		}

		if (textToUpdate.Contains(craftTier))
		{
			textToUpdate = textToUpdate.Replace(ReturnReplaceSegment(craftTier),
				SetColorEffect(true, true, LocalizationManager.GetTranslation(tierName)));
		}

		if (textToUpdate.Contains(repairAnyStation))
		{
			textToUpdate = textToUpdate.Replace(ReturnReplaceSegment(repairAnyStation),
				SetColorEffect(true, true, LocalizationManager.GetTranslation(repairAnyStationReq)));
		}

		return textToUpdate;
	}

	/// <summary>
	/// Option to replace the placeholder into values for enchanting slot icon
	/// </summary>
	public static string LocalizeEnchantingSlotFeedback()
	{
		// The locked-slot text always names the enchanting station, whichever station is open.
		return LocalizationManager.GetTranslation(lockClosedSlotEnchant).Replace(ReturnReplaceSegment(craftingStation), SetColorEffect(true, true,
			LocalizationManager.GetTranslation(ResourcesEnum.ReturnCraftingStationName(ResourcesEnum.CraftingToolRequirement.Enchanting) + suffixCraftingStation)));
	}

    /// <summary>
    /// Option to replace the placeholder into values for the missing rune, item or skill level needed to extract or embed runes
    /// </summary>
    public static string LocalizeCraftingButtonFeedback(bool isStationReq, ResourcesEnum.CraftingToolRequirement craftingTool)
    {
		// Assumes the enchanting UI instance exists; the item in the enchant slot decides between
		// extracting and embedding.
		InventoryManager.Item itemInEnchantSlot = UICraftingEnchanting.Instance.ReturnCurrentItemInEnchantSlot();

		// An item that already carries runes means extraction; an empty slot or unenchanted item
		// means embedding.
		bool isItemEnchanted = itemInEnchantSlot != null && itemInEnchantSlot.resourcesItem.IsEnchanted();

		string feedbackText;
		int runeNumber;
		bool isSkillLevel;

		//Extracting
		if (isItemEnchanted)
		{
			feedbackText = LocalizeString("Skills/", extractingSkillReq) + returnLineEnd;
			runeNumber = itemInEnchantSlot.resourcesItem.ReturnRuneAmountInItem();
			isSkillLevel = itemInEnchantSlot.resourcesItem.ReturnIfRunesCanBeExtracted();
		}
		//Embedding
		else
		{
			feedbackText = LocalizeString("Skills/", embeddingSkillReq) + returnLineEnd;
			runeNumber = UICraftingEnchanting.Instance.ReturnNbOfRunesInSlots();
			isSkillLevel = UICraftingEnchanting.Instance.ReturnIfEnchantmentSkillMeetLevelReqs(ResourcesEnum.EffectBonusType.RuneEmbedding, out int storeSkillUnleash);
		}

		//if the player meet criteria (skill level, minimum rune number, feedback is empty)
		if ((itemInEnchantSlot == null && runeNumber < 1) || (isSkillLevel && runeNumber > 0))
		{
			return string.Empty;
		}

		// An item with no runes to act on gets its own message in place of the skill requirement.
		if (itemInEnchantSlot != null && runeNumber < 1)
		{
			feedbackText = LocalizeString("Skills/", noRuneAddedReq);
		}
		else if (itemInEnchantSlot == null && runeNumber > 0)
		{
			feedbackText = LocalizeString("Skills/", noItemAddedReq);
		}
		//skill level too low for the runes to extract or embed
		else
		{
			// The skill requirement message shows the rune count in the SKILLPOINTS slot, so the
			// required level is read as the number of runes.
			feedbackText = feedbackText.Replace(ReturnReplaceSegment(skillName),
				SetColorEffect(true, true, LocalizeString("Skills/", isItemEnchanted ? extractingSkillName : embeddingSkillName)));

			feedbackText = feedbackText.Replace(ReturnReplaceSegment(skillPoints),
				SetColorEffect(true, true, runeNumber.ToString()));
		}

		return feedbackText;
    }

    /// <summary>
    /// Option to replace the placeholder into values for lacking the right station or firecamp related to the workshop needed
    /// </summary>
    public static string LocalizeCraftingButtonFeedback(bool isNothingSelected, bool isUncraft, bool isRepair, bool isFirecampReq, bool isStationReq, bool isTierStationReq, bool isTierCampReq,
		bool isIngredientsReq, ResourcesEnum.CraftingToolRequirement craftingTool)
	{
		//Check if fire camp missing at the same time as tier requirement missing, overwrite the tier camp requirements
		if (isFirecampReq)
		{
			isTierCampReq = false;
		}

		//Check if station requirement missing at the same time as tier requirement missing, overwrite the the tier station requirements
		if (isStationReq)
		{
			isTierStationReq = false;
		}

		//a return between sentence
		string returnLine;

		//display fire camp is missing first (because really special recipe)

		//craft fire camp required display
		string feedbackText = isFirecampReq ? LocalizationManager.GetTranslation(craftFireCampMissingReq) + returnLineEnd
		//no firecamp
			: "";

		//insert a return to line if something is here
		if (isFirecampReq)
		{
			returnLine = returnLineEnd;
		}
		else
		{
			returnLine = string.Empty;
		}

		//craft station required display
		feedbackText += isStationReq ? returnLine + LocalizationManager.GetTranslation(craftStationMissingReq) + returnLineEnd
		//no station
			: "";

		//insert a return to line if something is here
		if (isFirecampReq | isStationReq)
		{
			returnLine = returnLineEnd;
		}
		else
		{
			returnLine = string.Empty;
		}

		//station tier missing
		feedbackText += isTierStationReq ? returnLine + LocalizationManager.GetTranslation(craftStationMissingReqTier) + returnLineEnd
		//tier ok
			: "";

		//insert a return to line if something is here
		if (isFirecampReq | isStationReq | isTierStationReq)
		{
			returnLine = returnLineEnd;
		}
		else
		{
			returnLine = string.Empty;
		}

		//fire camp tier missing
		feedbackText += isTierCampReq ? returnLine + LocalizationManager.GetTranslation(craftFireCampMissingReqTier) + returnLineEnd
		//tier ok
			: "";

		//insert a return to line if something is here
		if (isFirecampReq | isStationReq | isTierStationReq | isTierCampReq)
		{
			returnLine = returnLineEnd;
		}
		else
		{
			returnLine = string.Empty;
		}

		//ingredients missing
		feedbackText += isIngredientsReq ? returnLine + LocalizationManager.GetTranslation(craftMissingReqIngredients) + returnLineEnd
		//ingredients ok
			: "";

		// The first three modes discard everything built above and replace it with their own
		// single message.
		if (isNothingSelected)
		{
			//replace by station classic because empty
			feedbackText = LocalizationManager.GetTranslation(stationReqsNothingSelected).Replace(ReturnReplaceSegment(station), 
				SetColorEffect(true, true, LocalizationManager.GetTranslation(station))) + returnLineEnd;
		}
		else if (isUncraft)
		{
			//uncraft
			feedbackText = LocalizationManager.GetTranslation(uncraftFireCampMissingReq).Replace(ReturnReplaceSegment(repairAnyStation), 
				SetColorEffect(true, true, LocalizationManager.GetTranslation(repairAnyStationReq))) + returnLineEnd;

			feedbackText = feedbackText.Replace(ReturnReplaceSegment(craftFireCamp),
				SetColorEffect(true, true, LocalizationManager.GetTranslation(ResourcesEnum.ReturnCraftingStationName(ResourcesEnum.CraftingToolRequirement.CampFire) + suffixCraftingStation)));

			//ingredients missing
			feedbackText += isIngredientsReq ? returnLineEnd + LocalizationManager.GetTranslation(craftMissingReqIngredients) + returnLineEnd
			//ingredients ok
				: "";
		}
		else if(isRepair)
		{
			//Repair
			feedbackText = LocalizationManager.GetTranslation(repairFireCampMissingReq).Replace(ReturnReplaceSegment(repairAnyStation),
				SetColorEffect(true, true, LocalizationManager.GetTranslation(repairAnyStationReq))) + returnLineEnd;

			feedbackText = feedbackText.Replace(ReturnReplaceSegment(craftFireCamp),
				SetColorEffect(true, true, LocalizationManager.GetTranslation(ResourcesEnum.ReturnCraftingStationName(ResourcesEnum.CraftingToolRequirement.CampFire) + suffixCraftingStation)));

			//ingredients missing
			feedbackText += isIngredientsReq ? returnLineEnd + LocalizationManager.GetTranslation(craftMissingReqIngredients) + returnLineEnd
			//ingredients ok
				: "";
		}
		//Common Fire Camp Tier Ref
		else if (isFirecampReq | isTierCampReq)
		{
			feedbackText = feedbackText.Replace(ReturnReplaceSegment(craftFireCamp), SetColorEffect(true, true,
				LocalizationManager.GetTranslation(ResourcesEnum.ReturnCraftingStationName(craftingTool) + suffixCraftingStation)));
		}
		//Common Workshop Tier Ref
		else if (isStationReq | isTierStationReq)
		{
			feedbackText = feedbackText.Replace(ReturnReplaceSegment(craftingStation), SetColorEffect(true, true,
				LocalizationManager.GetTranslation(ResourcesEnum.ReturnCraftingStationName(craftingTool) + suffixCraftingStation)));
		}

		//Tier Ref
		if (isTierCampReq | isTierStationReq)
		{
			feedbackText = feedbackText.Replace(ReturnReplaceSegment(craftTier), SetColorEffect(true, true,
				LocalizationManager.GetTranslation(tierName)));
		}

		return feedbackText;
	}

	/// <summary>
	/// Replace the Unique Class Bonus text with the current one. If it is empty, this will just return the normal text
	/// </summary>
	public static string LocalizeUniqueClassBonus(string bonus, string textToCheck)
	{
		// Returns early only when both are empty; a null textToCheck with a non-empty bonus will
		// throw on Replace.
		if (string.IsNullOrEmpty(textToCheck) && string.IsNullOrEmpty(bonus))
		{
			return textToCheck;
		}

		return textToCheck.Replace(ReturnReplaceSegment(uniqueClassBonus), bonus);
	}

	static readonly string resistanceDescLoc = "RESISTANCETYPE";
	/// <summary>
	/// take the text received, look for the place holder in the text and replace it with string.empty or the value
	/// </summary>
	public static string LocalizeClassResistanceBonus(string textToCheck, string textToReplace)
	{
		// Same rule as the class bonus: both empty returns the input, a null text with a value
		// throws.
		if (string.IsNullOrEmpty(textToCheck) && string.IsNullOrEmpty(textToReplace))
		{
			return textToCheck;
		}

		return textToCheck.Replace(ReturnReplaceSegment(resistanceDescLoc), textToReplace);
	}

	/// <summary>
	/// useLoca true, display the class loca, else, find the replace place holder with empty or a value
	/// </summary>
	public static string LocalizeClassText(string classPrefixTxt, string text, ClassVariables classVariables, string textToCheck = null)
	{
		string textFileAffix = classVariables.ToString();
		// A text passed in is used as is; only null, not empty, falls back to the class term built
		// from prefix plus variable name.
		string textLearnClassFinal = textToCheck ?? LocalizationManager.GetTranslation("Classes/" + classPrefixTxt + textFileAffix);
		// All enum values are tried because placeholders in class texts appear in no fixed order.
		List<ClassVariables> listOfEnums = Enum.GetValues(typeof(ClassVariables))
			.Cast<ClassVariables>()
			.Select(x => x)
			.ToList<ClassVariables>();

		//Loop for each enum to check if one of them is contain in the text (cause all words are mixed up with different letter before/after, so there is no numeric order)
		for (int i = 0; i < listOfEnums.Count; i++)
		{
			if (!string.IsNullOrEmpty(textLearnClassFinal))
			{
				//Replace only the one the have the concording variable
				if (listOfEnums[i] == classVariables && textLearnClassFinal.Contains(listOfEnums[i].ToString().ToUpper()))
				{
					textLearnClassFinal = textLearnClassFinal.Replace(ReturnReplaceSegment(listOfEnums[i].ToString().ToUpper()), text);
					// Only the first matching placeholder is replaced per call; a text with
					// several needs one call each.
					break;
				}
			}
		}

		return textLearnClassFinal;
	}

	/// <summary>
	/// Take the ResourcesItem from the UI, check down and replace the good text in the file into crafted by playername, class and playertitle if exist
	/// </summary>
	public static string LocalizedPlayerCraftingSkills(string text, ResourcesItem item)
	{
		// Items with no crafter name keep the given text; otherwise the given text is discarded
		// for the crafted-by template.
		if (item == null)
		{
			return text;
		}

		if (string.IsNullOrEmpty(item.playerName))
		{
			return text;
		}

		//localize the crafted by text
		text = LocalizeString("Titles/", craftedBy);

		//Replace player name
		if (text.Contains(playerName))
		{
			text = text.Replace(ReturnReplaceSegment(playerName), item.playerName);
		}

		if (text.Contains(playerTitle))
		{
			if (item.playerTitle == TitleTables.Titles.None)
			{
				// A None title clears the placeholder so no title word appears.
				text = text.Replace(ReturnReplaceSegment(playerTitle), "");
			}
			else
			{
				text = text.Replace(ReturnReplaceSegment(playerTitle), LocalizeString("Titles/", TitleTables.ReturnTitleStringFromEnum(item.playerTitle)));
			}
		}

		if (text.Contains(playerClass))
		{
			text = text.Replace(ReturnReplaceSegment(playerClass), LocalizeString("Skills/", Classes.ReturnPlayerClassString(item.playerClass)));
		}

		return text;
	}

	/// <summary>
	/// Return string with the {[PREFIXQUALITY?]} and {[SUFFIXQUALITY?]} ref updated with the good loca quality
	/// </summary>
	public static string LocalizedQualityItem(ResourcesItem item)
	{
		if (item == null)
		{
			return string.Empty;
		}

		// Passing the item makes LocalizeString use the item's own path and, for recipes, the item
		// name.
		string itemNameFinal = LocalizeString("Resources/", item.itemName, item);
		string prefixFinal = item.hasPrefixName ? EnchantingTables.ReturnStringEquivalentFromRunePrefixQuality(item.prefixItemName) : string.Empty;
		string suffixFinal = item.hasSuffixName ? EnchantingTables.ReturnStringEquivalentFromRuneSuffixQuality(item.suffixItemName) : string.Empty;

		//localize the quality to the description, replace with empty if empty
		if (itemNameFinal != null)
		{
			//First localize the first quality item
			if (itemNameFinal.Contains(qualityParam))
			{
				// An absent prefix or suffix becomes an empty string, leaving extra spaces that
				// the final Trim removes at the ends.
				itemNameFinal = itemNameFinal.Replace(ReturnReplaceSegment(qualityParam), LocalizeQualityItem(prefixFinal));
			}

			//Then localize the second quality item
			if (itemNameFinal.Contains(suffixParam))
			{
				itemNameFinal = itemNameFinal.Replace(ReturnReplaceSegment(suffixParam), LocalizeQualityItem(suffixFinal));
			}
		}
		//empty case if something went wrong
		else
		{
			itemNameFinal = string.Empty;
		}

		//Return the text in the middle of the two text trimmed
		return itemNameFinal.Trim();
	}

	///<summary>
	/// true = item is a character that is dead
	/// </summary>
	public static bool LocalizeDeadCharacter(ResourcesItem item, out string name, out string desc)
	{
		// Both outputs are always set to empty first, so callers get empty strings for anything
		// that is not a corpse.
		bool isCharacter = item.IsCharacterCorpse(out string characterName);
		desc = string.Empty;
		name = string.Empty;

		if (isCharacter)
		{
			name = LocalizationManager.GetTranslation(deadBodyLoc)
				.Replace(ReturnReplaceSegment(npcNameTemplate), characterName);

			desc = LocalizationManager.GetTranslation(deadBodyDescLoc)
				.Replace(ReturnReplaceSegment(npcNameTemplate), characterName);
		}

		return isCharacter;
	}

	/// <summary>
	/// Every placeholder in the localized texts is written as {[NAME]}; e.g. "TIER" becomes
	/// "{[TIER]}".
	/// </summary>
	private static string ReturnReplaceSegment(string overrideSegment)
	{
		return "{[" + overrideSegment + "]}";
	}

	//References
	private static readonly string qualityParam = "QUALITY_ITEM";
	private static readonly string suffixParam = "SUFFIX_ITEM";
	private static readonly string skillBonus = "SKILL_BONUS";
	private static readonly string skillBonusType = "SKILL_BONUS_TYPE";
	private static readonly string dmgApplied = "SKILL_DMG";
	private static readonly string dmgAppliedType = "SKILL_DMG_TYPE";
	private static readonly string skillBonusDuration = "SKILL_BONUS_DURATION";
	private static readonly string skillBonusDurationType = "SKILL_BONUS_DURATION_TYPE";
	private static readonly string spellCooldown = "SPELL_COOLDOWN";
	private static readonly string spellMinLevel = "SPELL_MINLEVEL";
	private static readonly string spellManaCost = "SPELL_MANACOST";

	//References
	static readonly string skillCommon = "SKILL_COST_COMMON";
	static readonly string skillPrimary = "SKILL_COST_PRIMARY";
	static readonly string skillSecondary = "SKILL_COST_SECONDARY";
	static readonly string skillTertiary = "SKILL_COST_TERTIARY";
	static readonly string skillQuaternian = "SKILL_COST_QUATERNIAN";

	//References
	static readonly string npcNameTemplate = "NPC_NAME";
	static readonly string deadBodyLoc = "DeadCharacter";
	static readonly string deadBodyDescLoc= "deadcharacter_desc";

	private static string LocalizeQualityItem(string loc)
	{
		if (string.IsNullOrEmpty(loc))
		{
			return string.Empty;
		}

		return LocalizationManager.GetTranslation("Enchantment/" + loc);
	}

	/// <summary>
	/// An empty term returns an empty string without a lookup; with an item, the path argument is
	/// ignored.
	/// </summary>
	private static string LocalizeString(string path, string loc, ResourcesItem item = null)
	{
		if (string.IsNullOrEmpty(loc))
		{
			return string.Empty;
		}

		if (item != null)
		{
			path = LocalizationPathsList.ReturnLocalizationPathForResourceItem(item, false);

			//since item name recipe are recipe + item name, it uses the item name to localize
			if (item.IsRecipe())
			{
				loc = item.ReturnItemNameFromRecipeName();
			}
		}

		return LocalizationManager.GetTranslation(path + loc);
	}

	//Default color custom effect for bold and colored text
	private static string SetColorEffect(bool isBold, bool isColored, string text)
	{
		// isBold and isColored are independent; uncoloured text is still wrapped in a white color
		// tag.
		string colorText = isColored ? UIColorTemplate.Instance.colorTextTitleLight.ToHexString() : Color.white.ToHexString();

		return (isBold ? "<b>" : "") + "<color=#" + colorText + ">" + text + "</color>" + (isBold ? "</b>" : "");
	}

	//Optional color argument
	public static string SetColorEffect(bool isBold, Color color, string text)
	{
		string colorText = color.ToHexString();

		return (isBold ? "<b>" : "") + "<color=#" + colorText + ">" + text + "</color>" + (isBold ? "</b>" : "");
	}

	public static string SetColorEffectForTutorial(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return string.Empty;
		}

		string colorTextBold = UIColorTemplate.Instance.colorTextTutorialBoldContent.ToHexString();
		string boldStart = "<b><color=#" + colorTextBold + ">";
		// The closing tags come in the same order as the opening ones, not nested in reverse.
		string boldEnd = "</b></color>";

		// Replace <b> and </b>
		return text.Replace("<b>", boldStart).Replace("</b>", boldEnd);
	}

}
