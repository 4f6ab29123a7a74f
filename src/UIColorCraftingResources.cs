/*
 * Maps each raw crafting resource type to a display color set up in the Inspector. A lookup scans
 * the list in order and returns the color of the first entry whose type matches.
 */
using I2.Loc;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using static UIColorCraftingResources;

public class UIColorCraftingResources : MonoBehaviour {

	#region Properties 
	[SerializeField]
	public List<ResourcesDefinition> rawResourcesColorsDefinition = new List<ResourcesDefinition>();

	[System.Serializable]
	public class ResourcesDefinition {
		public ResourcesEnum.RawType rawItem = default;
		public Color rawColor = default;
	}
	#endregion

	#region Main 
	/// <summary>
	/// If the same raw type appears more than once, only the first entry in list order counts. If
	/// no entry matches, a high warning naming the type is logged and black is returned.
	/// </summary>
	public Color ReturnSelectedColor(ResourcesEnum.RawType rawItem) {
		for (int i = 0; i < rawResourcesColorsDefinition.Count; i++) {
			if (rawResourcesColorsDefinition[i].rawItem == rawItem) {
				return rawResourcesColorsDefinition[i].rawColor;
			}
		}

		Utils.DebugCustomDisplay(true, null, Utils.DebugCode.HighWarning, "We didn't find any matching RAW Item for the color! " + rawItem.ToString());

		return Color.black;
	}
	#endregion
}
