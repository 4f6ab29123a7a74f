/*
 * Fills one recipe entry of the crafting tooltip from UIToolTipCrafting.itemName. The entry is
 * either an item icon, a location sprite for names that are not items, or the manual crafting
 * icon. It then shows a lock when PlayerManager reports the recipe unavailable. Repair entries,
 * set up through SetRepairItemChildOfRecipe, keep their icon hidden and never show the lock.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UICraftingAssignInfo : MonoBehaviour
{
	[SerializeField] [Tooltip("Prefab used to display the lock status for the recipe when not in the correct area")] private GameObject lockedRecipe;
	[SerializeField] [Tooltip("The tooltip script instance that is displayed when the lock is enabled")] private UIToolTip lockedRecipeTooltip;
	[Header("Update the icon and the text on the object containing the script")]
	[SerializeField] private TextMeshProUGUI description;
	[SerializeField] private Image icon;
	[SerializeField] [Tooltip("This is the parent used to spawn the repair item")] private Transform iconGroupTransform;
	private bool IsRepairItem { get; set; }
	[SerializeField] private I2.Loc.Localize localize;
	[SerializeField] [Tooltip("If true, we force a different icon to display for the manual crafting section")] bool isManualCraftingButtonSection;
	
	public void OnEnable()
	{
		if (localize == null)
			localize = GetComponentInChildren<I2.Loc.Localize>(true);

		if (UIToolTipCrafting.itemName != string.Empty)
		{
			ResourcesItem resourcesItem = ResourceManager.Instance.ReturnItemInstance(UIToolTipCrafting.itemName);

			if(isManualCraftingButtonSection)
			{
				if(UIManualCrafting.instance.manualCrafting != null)
				{
					icon.sprite = UIManualCrafting.instance.manualCrafting;
				}
			}
			else if (resourcesItem == null)
			{
				UICraftingSlotUpdate slotUpdate = FindObjectOfType<UICraftingSlotUpdate>();
				if (slotUpdate != null)
				{
					icon.sprite = slotUpdate.ReturnLocationSprite();
				}
				else
				{
					Debug.LogWarning("No UICraftingSlotUpdate component found!");
				}
				SetLocalization(icon.sprite.name, true);
			}
			else
			{
				SetPrefabInstance(UIToolTipCrafting.itemName, resourcesItem.itemName);
			}
		}

		// Hidden icons are re-shown a frame later, after the sprite is assigned. Repair entries hide theirs.
		if (!icon.gameObject.activeSelf || IsRepairItem)
		{
			StartCoroutine(WaitAFrame(true));
		}

		// Availability is looked up by icon.name, which SetPrefabInstance sets to the item name.
		bool isRecipeAvailable = PlayerManager.Instance.ReturnIfRecipeIsAvailableForCrafting(icon.name, out _, out bool requiredTrait, out bool requiredLevel, out bool requiredResearch, out _);

		if (IsRepairItem)
		{
			lockedRecipe.SetActive(false);
			return;
		}
		lockedRecipe.SetActive(!isRecipeAvailable);
		lockedRecipeTooltip.IsRecipeLockImage = true;
		lockedRecipeTooltip.tooltipNameOverride = icon.name;

	}

	/// <summary>
	/// Renames the icon to the image name so the availability check in OnEnable can find the
	/// recipe.
	/// </summary>
	public void SetPrefabInstance(string imageName, string desc)
	{
		ResourceManager.Instance.SetSprite(icon, imageName);
		icon.name = imageName;
		SetLocalization(desc, true);
	}

	private void SetLocalization(string desc, bool isActive)
	{
		description.text = desc;
		if (localize)
			localize.enabled = true;
		StartCoroutine(WaitAFrame(isActive));
	}

	/// <summary>
	/// Runs at the end of the frame. A repair entry keeps the icon hidden whatever isActive is.
	/// </summary>
	private IEnumerator WaitAFrame(bool isActive)
	{
		yield return new WaitForEndOfFrame();
		icon.gameObject.SetActive(isActive && !IsRepairItem);
	}

	/// <summary>
	/// Reparents with worldPositionStays false, so the repair object keeps its local layout under
	/// the icon group. The icon itself stays hidden, since SetLocalization is called with false.
	/// </summary>
	public void SetRepairItemChildOfRecipe(GameObject go)
	{
		IsRepairItem = true;
		go.transform.SetParent(iconGroupTransform, false);
		go.SetActive(true);
		SetLocalization(go.name, false);
		lockedRecipe.SetActive(false);
	}
}
