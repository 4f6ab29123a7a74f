/*
 * Central palette for UI text and icon colors, published through a static Instance that the first
 * enabled component claims. Besides fixed colors for hazards, damage numbers and stat text, it
 * turns ratios into colors. Item durability is matched against
 * PlayerFormulas.ItemDurability.warningPercent and indexed into colorRangeDurabilityWarning, while
 * vitals use the two cut-offs in vitalWarningsPercent. Results come back as a Color, or as text
 * wrapped in a rich-text color tag by ReturnSetColorString.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using static InventoryManager;

public class UIColorTemplate : MonoBehaviour {
	#region Properties 
	public static UIColorTemplate Instance;

	[HeaderAttribute("Color used to warn the player for weight")]
	public Color[] colorRangeWarning;
	[HeaderAttribute("Color used to warn the player for weight")]
	public Color[] colorRangeDurabilityWarning;

	//This is used to warn the player or imply caution
	public Color colorCaution;

	public Color colorTextContent;
	public Color colorTextTitleLight;
	public Color colorTextTitleDark;
	public Color colorTextGrey;
	public Color colorTextWhite;
	public Color colorTextIncreaseStat;
	public Color colorTextDecreaseStat;
	public Color colorTempIncreaseSkill;
	public Color colorNotEnoughSkillPoints;
	public Color colorEnoughSkillPoints;

	public Color colorTextTutorialBoldContent;

	[HeaderAttribute("Color for the hazard's damages")]
	public Color underwaterIconLevelColor;
	public Color poisonIconLevelColor;
	public Color frostIconLevelColor = Color.white;
	public Color lavaIconLevelColor;

	[HeaderAttribute("Color for the creature's damages")]
	public Color32 colorText = new Color32(248, 240, 211, 255);
	public Color32 xpColorText = new Color32(248, 240, 211, 255);
	public Color32 poisonColorText = new Color32(0, 86, 4, 255);
	public Color32 bleedColorText = new Color32(86, 4, 4, 255);
	public Color32 burnColorText = new Color32(150, 4, 4, 255);
	public Color32 brokenWeaponColorText = new Color32(125, 125, 125, 255);

	public Color colorTextVitalGood;
	public Color colorTextVitalWarning;
	public Color colorTextVitalDanger;

	[Tooltip("Warning for when reaching below threeshold for warning and danger value")]
	public float[] vitalWarningsPercent = { .5f, .2f };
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
	/// Any hazard value the switch does not handle falls back to the underwater color.
	/// </summary>
	public Color ReturnHazardColor(WaterManager.HazardEnumType hazard) {
		switch (hazard) {
			case WaterManager.HazardEnumType.Poison:
				return poisonIconLevelColor;
			case WaterManager.HazardEnumType.Snow:
				return frostIconLevelColor;
			case WaterManager.HazardEnumType.Lava:
				return lavaIconLevelColor;
			case WaterManager.HazardEnumType.Water:
				return underwaterIconLevelColor;
		}

		return underwaterIconLevelColor;
	}

	/// <summary>
	/// The warning percent from PlayerFormulas is passed on as the ratio, so the color steps follow
	/// the thresholds used in ReturnCurrentDurabilityColor.
	/// </summary>
	public string ReturnHexColorForItemDurability(Item Item, out bool isDefaultColor) {
		float currentWarningPercent = PlayerFormulas.ItemDurability.ReturnCurrentWarningPercent(Item);
		Color colorValue = ReturnCurrentDurabilityColor(currentWarningPercent, out isDefaultColor);

		return colorValue.ToHexString();
	}

	/// <summary>
	/// The first threshold that the ratio is at or below picks the color at the same index; if none
	/// matches, the last color is used. Example with thresholds {0.2, 0.5} and three colors: 0.3
	/// fails 0.2 and passes 0.5, giving color 1 with isDefaultColor false, while 0.6 passes neither
	/// and gives color 2. isDefaultColor becomes true only when a match lands at or past the last
	/// color index.
	/// </summary>
	public Color ReturnCurrentDurabilityColor(float itemUsedRatio, out bool isDefaultColor) {
		// Starting from the last color means an empty threshold array still returns a value.
		// colorRangeDurabilityWarning must not be empty, and it needs an entry for every threshold
		// index that can match.
		Color colorUsed = colorRangeDurabilityWarning[colorRangeDurabilityWarning.Length - 1];
		isDefaultColor = false;
		for (int warningIndex = 0; warningIndex < PlayerFormulas.ItemDurability.warningPercent.Length; warningIndex++) {
			if (itemUsedRatio <= PlayerFormulas.ItemDurability.warningPercent[warningIndex]) {
				if (warningIndex >= colorRangeDurabilityWarning.Length - 1)
					isDefaultColor = true;

				colorUsed = colorRangeDurabilityWarning[warningIndex];
				break;
			} else
				colorUsed = colorRangeDurabilityWarning[colorRangeDurabilityWarning.Length - 1];
		}
		return colorUsed;
	}

	/// <summary>
	/// Ratios must be strictly greater than a cut-off. With the defaults, 60 of 100 is good, 50 of
	/// 100 (0.5) is already warning, and 20 of 100 is danger. A maxVital of zero gives an infinite
	/// ratio (good) for a positive vital, while 0/0 gives NaN, which fails both tests and yields
	/// danger.
	/// </summary>
	public Color ReturnColorForVitals(float currentVital, float maxVital, out string colorizedString) {
		var warningRatio = currentVital / maxVital;
		// The plain number is the text that the chosen color tag wraps below.
		colorizedString = currentVital.ToString();

		if (warningRatio > vitalWarningsPercent[0]) {
			colorizedString = ReturnSetColorString(colorTextVitalGood.ToHexString(), colorizedString);
			return colorTextVitalGood;
		} else if (warningRatio > vitalWarningsPercent[1]) {
			colorizedString = ReturnSetColorString(colorTextVitalWarning.ToHexString(), colorizedString);
			return colorTextVitalWarning;
		} else {
			colorizedString = ReturnSetColorString(colorTextVitalDanger.ToHexString(), colorizedString);
			return colorTextVitalDanger;
		}
	}

	/// <summary>
	/// Builds a rich-text color tag around the text; the '#' is added here, so hexColor is passed
	/// without it.
	/// </summary>
	public string ReturnSetColorString(string hexColor, string text) {
		return "<color=#" + hexColor + ">" + text + "</color>";
	}
	#endregion
}
