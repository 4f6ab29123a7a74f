/*
 * Holds item icon colors behind a static Instance, which the first enabled component claims. Quest
 * items get their own color. Items with a prefix name get an entry of enchantingColorsDefinition,
 * indexed by the prefix enum's integer value. All other cases fall back to defaults, and the text
 * variant takes its fallbacks from UIColorTemplate.Instance.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIColorItemIconTemplate : MonoBehaviour {

	#region Properties 
	public static UIColorItemIconTemplate Instance;

	public Color defaultItemColor = Color.white;
	public Color defaultItemQuestColor = Color.white;
	[SerializeField]
	public List<Color> enchantingColorsDefinition = new List<Color>();

	public Sprite defaultBackgroundItemSprite;
	#endregion

	#region Unity Callback 
	void OnEnable() {
		//Check if we this script exist in the scene inside one instance
		if (Instance == null) {
			Instance = this;
		}
	}
	#endregion

	#region Main 
	/// <summary>
	/// The quest check comes before the prefix check, so a quest item with a prefix still gets
	/// defaultItemQuestColor. Example: a prefix value of 2 with three configured colors returns the
	/// third color; with only two configured, it returns defaultItemColor.
	/// </summary>
	public Color ReturnItemSpriteColor(ResourcesItem item) {

		//QuestItem
		if (item != null && item.IsQuestItem()) {
			return defaultItemQuestColor;
		}

		if (item != null && item.hasPrefixName) {

			var prefixIndex = (int)item.prefixItemName;

			if (prefixIndex < enchantingColorsDefinition.Count)
				return enchantingColorsDefinition[prefixIndex];
			else
				return defaultItemColor;
		} else
			return defaultItemColor;
	}

	/// <summary>
	/// Unlike the sprite color, quest items are not treated specially here. Both fallback paths
	/// need UIColorTemplate.Instance to be set.
	/// </summary>
	public Color ReturnItemTextBonusColor(ResourcesItem item) {
		if (item != null && item.hasPrefixName) {

			var prefixIndex = (int)item.prefixItemName;

			if (prefixIndex < enchantingColorsDefinition.Count)
				return enchantingColorsDefinition[prefixIndex];
			else
				return UIColorTemplate.Instance.colorTextTitleLight;
		} else
			return UIColorTemplate.Instance.colorTextContent;
	}

	#endregion
}
