/*
 * Builds a spell tooltip on Start from the spell whose name matches this GameObject's name. A
 * reference spell supplies the sprite, mana cost, cooldown, prerequisites and rune combination. A
 * serialized copy is updated with the current character's spell power and supplies the description
 * and effect values. Stat rows are cloned from the spellStatsText template and filled by swapping
 * the UNSET placeholders, prerequisite rows restart from the original prerequisite text, and one
 * rune icon is created per combination entry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using TMPro;
using HighlightPlus;
using I2.Loc;
using static ResourcesEnum;

public class UITooltipSpells : MonoBehaviour {
	#region Properties 

	[SerializeField]
	private TextMeshProUGUI spellStatsText;
	[SerializeField]
	private TextMeshProUGUI prequerisiteText;
	[SerializeField]
	private TextMeshProUGUI prequerisiteInscribeText;
	[SerializeField]
	private TextMeshProUGUI contentText;
	[SerializeField]
	private TextMeshProUGUI titleText;
	[SerializeField]
	private Image imageSkill;

	[SerializeField]
	private Transform runeGroup;
	[SerializeField]
	private GameObject runePrefab;
	#endregion

	#region Main 
	void Start() {
		Spells spell = SpellsManager.Instance.ReturnSpellReference(this.gameObject.name);
		// Both lookups use the same name, but only the serialized copy is checked for null. The
		// spell power update below changes only this copy.
		var spellToManipulate = SpellsManager.Instance.ReturnSerializedSpell(this.gameObject.name);

		if (spellToManipulate == null)
			return;

		PlayerFormulas.UpdateSpellPower(PlayerManager.Instance.ReturnCurrentSelectedCharacter(), spellToManipulate);


		//Update the UI 
		contentText.text = LocalizationManager.GetTranslation("Spells/" + spellToManipulate.spellDesc);
		titleText.text = LocalizationManager.GetTranslation("Spells/" + spellToManipulate.spellName);
		imageSkill.sprite = spell.spellSprite;


		//Update the UI glyphe power 
		contentText.text = ParamLocalizationManager.LocalizeSpellBonus(contentText.text, spellToManipulate);


		//We get the description of the associated effects 
		bool affectPlayer, affectCreature, affectOverTime, affectRegen, affectDuration, heal;
		Spells.SpellEffects spellEffect;

		// Fills the effect flags and values that decide which stat rows are added below.
		spellToManipulate.ReturnSpellEffects(out affectRegen, out affectCreature, out affectOverTime, out affectPlayer, 
			out affectDuration, out heal, out spellEffect);

		//do we modify the text? 
		var effectLevelReqText = prequerisiteText.text;
		//Special case
		string spellColonText = LocalizationManager.CurrentLanguage == "English" ? ":" : " :";

		//other spellstats details 
		if (((affectPlayer || affectCreature) && !heal) || (heal && affectCreature)) {
			// At most one of these branches adds rows: a flat buff (player or creature without
			// healing, or healing aimed at a creature) labelled with the spell type, a damage plus
			// damage-over-time pair, a regeneration row, or plain damage. Each clone is moved to
			// the template's sibling index, which pushes the template down, so rows appear above
			// it in creation order.
			var go = Instantiate(this.spellStatsText.gameObject, this.spellStatsText.transform.parent);
			var text = go.GetComponentInChildren<TextMeshProUGUI>();
			go.transform.SetSiblingIndex(this.spellStatsText.transform.GetSiblingIndex());
			// The value goes into UNSET_LEVELREQ, UNSET_LEVEL is emptied, and UNSET receives the
			// translated key plus the language's colon.
			UpdateSpellTextTemplateDescription(text, "+" + spellEffect.buffBonus.ToString(), "", "Spells/" + spellToManipulate.spellType, spellColonText);
		} else if (affectOverTime) {
			var goOverTime = Instantiate(this.spellStatsText.gameObject, this.spellStatsText.transform.parent);
			var textmeshpro = goOverTime.GetComponentInChildren<TextMeshProUGUI>();
			goOverTime.transform.SetSiblingIndex(this.spellStatsText.transform.GetSiblingIndex());
			UpdateSpellTextTemplateDescription(textmeshpro, "+" + spellEffect.dmgs.ToString(), "", "spelldmg", spellColonText);

			var goDotText = Instantiate(this.spellStatsText.gameObject, this.spellStatsText.transform.parent);
			textmeshpro = goDotText.GetComponentInChildren<TextMeshProUGUI>();
			goDotText.transform.SetSiblingIndex(this.spellStatsText.transform.GetSiblingIndex());
			// The row reads as the damage, the translated "spellovertime" word, the tick interval
			// in seconds, the translated "spellfor" word and the total duration formatted by
			// Utils.ReturnTimeInMimutes.
			var txtDotText = "+" + spellEffect.dotDmg.ToString() + " " + LocalizationManager.GetTranslation("spellovertime") + " " + spellEffect.effectEverySeconds.ToString() + "s "
				+ LocalizationManager.GetTranslation("spellfor") + " " + Utils.ReturnTimeInMimutes(spellEffect.totalEffectDuration);
			UpdateSpellTextTemplateDescription(textmeshpro, txtDotText, "", "spelldot", spellColonText);
		} else if (affectRegen) {
			var goDotText = Instantiate(this.spellStatsText.gameObject, this.spellStatsText.transform.parent);
			var itmp = goDotText.GetComponentInChildren<TextMeshProUGUI>();
			goDotText.transform.SetSiblingIndex(this.spellStatsText.transform.GetSiblingIndex());
			var txtDotText = "+" + spellEffect.buffBonusOvertime.ToString() + " " + LocalizationManager.GetTranslation("HP") + " " + LocalizationManager.GetTranslation("spellovertime") + " " + spellEffect.effectEverySeconds.ToString() + "s "
				+ LocalizationManager.GetTranslation("spellfor") + " " + Utils.ReturnTimeInMimutes(spellEffect.totalEffectDuration);
			UpdateSpellTextTemplateDescription(itmp, txtDotText, "", "spellregen", spellColonText);
		} else if (!heal && spellEffect.dmgs > 0) {
			var goDotText = Instantiate(this.spellStatsText.gameObject, this.spellStatsText.transform.parent);
			var itmp = goDotText.GetComponentInChildren<TextMeshProUGUI>();
			goDotText.transform.SetSiblingIndex(this.spellStatsText.transform.GetSiblingIndex());
			UpdateSpellTextTemplateDescription(itmp, "+" + spellEffect.dmgs.ToString(), "", "spelldmg", spellColonText);
		}

		// Separate from the chain above: a duration row is added when the effect reports a
		// duration, or when a damaging spell has a positive spellDuration.
		if (affectDuration || (spellEffect.dmgs > 0 && spellEffect.spellDuration > 0)) {
			var goDuration = Instantiate(this.spellStatsText.gameObject, this.spellStatsText.transform.parent);
			var itmp = goDuration.GetComponentInChildren<TextMeshProUGUI>();
			goDuration.transform.SetSiblingIndex(this.spellStatsText.transform.GetSiblingIndex());
			UpdateSpellTextTemplateDescription(itmp, Utils.ReturnTimeInMimutes(spellEffect.spellDuration), "", "spellduration", spellColonText);
		}

		//Up
		UpdateSpellTextTemplateDescription(this.spellStatsText, spell.baseManaCost.ToString(), "", "BaseManaCost", spellColonText);

		//prequi
		var goCoolDown = Instantiate(this.spellStatsText.gameObject, this.spellStatsText.transform.parent);
		// This clone is made after the template already holds the mana cost, and without a sibling
		// index, so it lands at the end of the parent. Its text is then reset to the untouched
		// prerequisite template, so the cooldown uses that layout.
		var prequiText = goCoolDown.GetComponentInChildren<TextMeshProUGUI>();

		prequiText.text = effectLevelReqText;
		UpdateSpellTextTemplateDescription(prequiText, spell.coolDown.ToString() + "s", "", "CoolDownSpell", spellColonText);


		//Prequi
		for (int i = 0; i < spell.skillsReq.Length; i++) {
			// The first required skill fills the existing prerequisite text in place. Each further
			// skill clones that object and restarts from effectLevelReqText, because the original
			// no longer holds placeholders. skillsReqLevel needs an entry for every skillsReq
			// index, and with no required skills the text keeps its placeholders.
			if (i == 0) {
				// Replacements follow the same longest-first order as in
				// UpdateSpellTextTemplateDescription.
				prequerisiteText.text = prequerisiteText.text.Replace("UNSET_LEVELREQ", spell.skillsReqLevel[i].ToString());
				prequerisiteText.text = prequerisiteText.text.Replace("UNSET_LEVEL", LocalizationManager.GetTranslation("Level"));
				prequerisiteText.text = prequerisiteText.text.Replace("UNSET", LocalizationManager.GetTranslation("Skills/" + spell.skillsReq[i]));
			} else {
				var goPrequi = Instantiate(this.prequerisiteText.gameObject, this.prequerisiteText.transform.parent);
				var prequiText2 = goPrequi.GetComponentInChildren<TextMeshProUGUI>();

				prequiText2.text = effectLevelReqText;
				prequiText2.text = prequiText2.text.Replace("UNSET_LEVELREQ", spell.skillsReqLevel[i].ToString());
				prequiText2.text = prequiText2.text.Replace("UNSET_LEVEL", LocalizationManager.GetTranslation("Level"));
				prequiText2.text = prequiText2.text.Replace("UNSET", LocalizationManager.GetTranslation("Skills/" + spell.skillsReq[i]));
			}
		}

		// The inscribe requirement uses the spell's own level and the name of its utility category
		// as the skill key.
		spell.ReturnSpellUtilityEnumType(out EffectBonusType spellCategory);
		prequerisiteInscribeText.text = effectLevelReqText;
		prequerisiteInscribeText.text = prequerisiteInscribeText.text.Replace("UNSET_LEVELREQ", spell.level.ToString());
		prequerisiteInscribeText.text = prequerisiteInscribeText.text.Replace("UNSET_LEVEL", LocalizationManager.GetTranslation("Level"));
		prequerisiteInscribeText.text = prequerisiteInscribeText.text.Replace("UNSET", LocalizationManager.GetTranslation("Skills/" + spellCategory.ToString()));

		//Runes 
		var runeTotalEnumList = SpellsManager.Instance.ReturnRuneTypeCategory();
		// After None is removed, entry i of spellCombinaison is paired with rune type i in list
		// order, so the list must be at least as long as the combination. Example: if entry 0
		// prints as 2, the sprite name is the first type's name followed by "2".
		runeTotalEnumList.Remove(RuneType.None);
		for (int i = 0; i < spell.spellCombinaison.Length; i++) {

			// Passing true includes inactive children, so tagged rune images are found even when
			// they start hidden in the prefab.
			var UIImages = Instantiate(runePrefab, runeGroup).GetComponentsInChildren<Image>(true);

			foreach (var UIImage in UIImages) {
				if (UIImage.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.UIRuneImage))) {
					UIImage.sprite = AssetsManager.Instance.ReturnSelectedSprite(runeTotalEnumList[i].ToString() + spell.spellCombinaison[i].ToString(), "SpellRune");
				}
			}
		}
	}

	/// <summary>
	/// Parameters are named after the placeholders they fill. UNSET is a localization key whose
	/// translation gets UNSET_EXT appended. Only "UNSET" followed by a space is matched, so that
	/// space is dropped and the colon suffix sits right after the label.
	/// </summary>
	void UpdateSpellTextTemplateDescription(TextMeshProUGUI textMeshPro, string UNSET_LEVELREQ, string UNSET_LEVEL, string UNSET, string UNSET_EXT = "") {
		// Order matters: "UNSET_LEVEL" is a prefix of "UNSET_LEVELREQ", so replacing the shorter
		// one first would break the longer placeholder.
		textMeshPro.text = textMeshPro.text.Replace("UNSET_LEVELREQ", UNSET_LEVELREQ);
		textMeshPro.text = textMeshPro.text.Replace("UNSET_LEVEL", UNSET_LEVEL);
		textMeshPro.text = textMeshPro.text.Replace("UNSET ", LocalizationManager.GetTranslation(UNSET) + UNSET_EXT);
	}
	#endregion
}
