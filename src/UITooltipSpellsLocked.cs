/*
 * Fills the prerequisite lines of a locked spell's tooltip from spellReference. That field is
 * hidden from the Inspector, so other code has to set it before Start; if it is null, nothing
 * changes. The first required skill fills the existing text, and each further skill clones it and
 * starts again from the saved template.
 */
using I2.Loc;
using TMPro;
using UnityEngine;

public class UITooltipSpellsLocked : MonoBehaviour {

	#region Properties 
	[HideInInspector]
	public Spells spellReference;

	[SerializeField]
	private TextMeshProUGUI prequerisiteText;
	#endregion

	#region Main 
	void Start() {
		//Special 
		if (spellReference == null)
			return;

		// Saved before any replacement, so clones can start from the raw placeholders.
		var effectLevelReqText = prequerisiteText.text;

		// skillsReqLevel must have an entry for each skillsReq index. Clones are created with only
		// a parent, so they appear at the end of its children.
		for (int i = 0; i < spellReference.skillsReq.Length; i++) {
			if (i == 0) {
				// The longest placeholder goes first, because "UNSET_LEVEL" and "UNSET" are
				// prefixes of "UNSET_LEVELREQ".
				prequerisiteText.text = prequerisiteText.text.Replace("UNSET_LEVELREQ", spellReference.skillsReqLevel[i].ToString());
				prequerisiteText.text = prequerisiteText.text.Replace("UNSET_LEVEL", LocalizationManager.GetTranslation("Level"));
				prequerisiteText.text = prequerisiteText.text.Replace("UNSET", LocalizationManager.GetTranslation("Skills/" + spellReference.skillsReq[i]));
			} else {
				var goPrequi = Instantiate(this.prequerisiteText.gameObject, this.prequerisiteText.transform.parent);
				var prequiText2 = goPrequi.GetComponentInChildren<TextMeshProUGUI>();

				prequiText2.text = effectLevelReqText;
				prequiText2.text = prequiText2.text.Replace("UNSET_LEVELREQ", spellReference.skillsReqLevel[i].ToString());
				prequiText2.text = prequiText2.text.Replace("UNSET_LEVEL", LocalizationManager.GetTranslation("Level"));
				prequiText2.text = prequiText2.text.Replace("UNSET", LocalizationManager.GetTranslation("Skills/" + spellReference.skillsReq[i]));
			}
		}
	}
	#endregion
}
