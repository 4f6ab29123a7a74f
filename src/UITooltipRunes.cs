/*
 * Fills a rune tooltip from the item whose name matches this GameObject's name. The description
 * and title are translated under the "Resources/" key prefix, and the rune sprite is looked up by
 * item name in the "SpellRune" set.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static ResourcesEnum;

public class UITooltipRunes : MonoBehaviour {

	#region Properties 
	[SerializeField]
	private TextMeshProUGUI contentText;
	[SerializeField]
	private TextMeshProUGUI titleText;
	[SerializeField]
	private Image imageRune;
	#endregion

	void Start() {
		ResourcesItem itemRuneTemplate = ResourceManager.Instance.ReturnItemInstance(this.gameObject.name);
		contentText.text = LocalizationManager.GetTranslation("Resources/" + itemRuneTemplate.description);
		titleText.text = LocalizationManager.GetTranslation("Resources/" + itemRuneTemplate.itemName);

		//Assets
		imageRune.sprite = AssetsManager.Instance.ReturnSelectedSprite(itemRuneTemplate.itemName, "SpellRune");
	}
}
