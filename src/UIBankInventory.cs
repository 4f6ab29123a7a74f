/*
 * Keeps a grid of bank slots in step with BankManager's item list. On enable, and whenever the
 * bank changes or a hideout is discovered or levels up, PreDisplayItems waits a frame and tops up
 * the slot children to MaxBankSlots. DisplayItems then removes old icons and spawns one icon per
 * bank item, in the slot that item's slotIndex selects. A reset event instead destroys every child
 * and empties the cached slot lists. Afterwards the canvas alpha, the drag handlers and the icon
 * buttons are set together, depending on whether the player's current level has an activated
 * hideout.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

#pragma warning disable CS0649

public class UIBankInventory : MonoBehaviour
{
	[Tooltip("The parent that wll receive the icon for the inventory. Must have a tag")]
	[SerializeField]
	private string inventoryParentTag = string.Empty;


	[Tooltip("The canvas group that will disable all items selection when not in the correct area.")]
	[SerializeField]
	private CanvasGroup canvasGroup;

	[SerializeField]
	private GameObject defaultTextEmptyList;

	[Tooltip("The icon prefab that is added to the button instance")]
	[SerializeField]
	private GameObject iconSlotInstance;

	/// <summary>
	/// This is the slot instance that we need to duplicate when we increase the bank size
	/// </summary>
	[SerializeField]
	[Tooltip("This is the slot instance that we need to duplicate when we increase the bank size")]
	private GameObject slotInstance;

	public InventoryManager.InventorySection inventorySection;
	/// <summary>
	/// inventorySlots and inventorySections grow in parallel, one entry per tagged slot transform,
	/// in the order the slots were first found; an item's slotIndex indexes into inventorySlots.
	/// </summary>
	private List<Transform> inventorySlots = new List<Transform>();
	private List<InventoryManager.InventorySection> inventorySections = new List<InventoryManager.InventorySection>();

	[Header("Set the inventory slot type dynamically")]
	public bool shouldSetInventorySection = true;

	private List<InventoryManager.Item> BankItems
	{ get; set; }

	private void OnEnable()
	{
		// Removing each handler before adding it keeps a single subscription, even if OnEnable
		// runs twice without OnDisable in between.
		BankManager.InventoryBankChanged -= BankManager_InventoryBankChanged;

		HideoutManager.HideoutIsDiscovered -= HideoutManager_HideoutIsDiscovered;
		HideoutManager.HideoutHasLevelledUp -= HideoutManager_HideoutHasLevelledUp;

		BankManager.InventoryBankChanged += BankManager_InventoryBankChanged;
		HideoutManager.HideoutIsDiscovered += HideoutManager_HideoutIsDiscovered;
		HideoutManager.HideoutHasLevelledUp += HideoutManager_HideoutHasLevelledUp;

		// The grid is rebuilt on every enable, because bank events that arrive while the object is
		// inactive do not start a refresh.
		StartCoroutine(PreDisplayItems());
	}

	private void OnDisable()
	{
		BankManager.InventoryBankChanged -= BankManager_InventoryBankChanged;

		HideoutManager.HideoutIsDiscovered -= HideoutManager_HideoutIsDiscovered;
		HideoutManager.HideoutHasLevelledUp -= HideoutManager_HideoutHasLevelledUp;
	}

	private void HideoutManager_HideoutHasLevelledUp()
	{
		// A levelled-up hideout takes the ordinary refresh path, so slot count, icons and
		// interactivity are all recomputed.
		BankManager_InventoryBankChanged(false);
	}

	private void HideoutManager_HideoutIsDiscovered()
	{
		// A newly discovered hideout can unlock the bank or change which level counts as
		// activated, so it triggers the same full refresh.
		BankManager_InventoryBankChanged(false);
	}

	private void BankManager_InventoryBankChanged(bool isReset)
	{
		if (isReset)
		{
			ClearBankIcons();
			return;
		}

		// StartCoroutine cannot run on an inactive object, so the refresh is skipped here and
		// OnEnable performs it on reactivation.
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine(PreDisplayItems());
		}
	}

	private void ClearBankIcons()
	{
		// Destroy is deferred until the end of the frame, so childCount stays the same during this
		// loop and every child is reached.
		for (int i = 0; i < transform.childCount; i++) 
		{
			Destroy(transform.GetChild(i).gameObject);
		}

		// Emptying the lists makes the next DisplayItems register the recreated slots as new ones.
		inventorySlots.Clear();
		inventorySections.Clear();
	}

	private IEnumerator PreDisplayItems()
	{
		// Without a player there is no position from which to find the current level, so nothing
		// is displayed.
		if (!PlayerMovement.Instance)
		{
			yield break;
		}

		// isInteractable is true only when the hideout of the level at the player's position is
		// already activated; isFirstHideoutFound decides whether the bank is shown at all.
		bool isInteractable = HideoutManager.Instance.ReturnIfHideoutAlreadyActivated(ScenesManager.Instance.ReturnCurrentLevelFromAssetPosition(PlayerMovement.Instance.playerTr.position));
		bool isFirstHideoutFound = HideoutManager.Instance.ReturnIfHideoutHasbeenUnlocked();

		// The empty-list message stays visible until some hideout has been unlocked.
		SetDefaultTextMsg(isFirstHideoutFound);

		// Waiting for the end of the frame lets Destroy calls made earlier in the frame finish, so
		// childCount below does not count slots that are about to vanish.
		yield return new WaitForEndOfFrame();

		if (isFirstHideoutFound)
		{
			if (transform.childCount < BankManager.instance.MaxBankSlots)
			{
				// Only missing slots are created: with MaxBankSlots 20 and 12 children, 8 slots
				// are added, and surplus children are never removed.
				int howMuchToCreate = BankManager.instance.MaxBankSlots - transform.childCount;

				for (int i = 0; i < howMuchToCreate; i++)
				{
					var result = Instantiate(slotInstance, transform);
					// Instantiate appends "(Clone)" to the name, so the prefab's name is restored.
					result.name = slotInstance.name;
				}
			}

			BankItems = BankManager.instance.bankItems;
			DisplayItems();
			// Interactivity is applied after DisplayItems, so the icons it just spawned are
			// included.
			SetIconInteractable(isInteractable);
		}
	}

	private void SetDefaultTextMsg(bool isDisabled)
	{
		defaultTextEmptyList.SetActive(!isDisabled);
	}

	private void SetIconInteractable(bool isInteractable)
	{
		// The debug unlock flag overrides the location check and makes the bank fully usable.
		if (HideoutManager.Instance.UnlockHideoutLocationDebug)
		{
			isInteractable = true;
		}

		if (UIFadedValuesTemplate.Instance)
		{
			// The alpha uses the default value when the bank is usable and the faded value
			// otherwise.
			canvasGroup.alpha = isInteractable ? UIFadedValuesTemplate.Instance.canvasAlphaFadedValueDefault : UIFadedValuesTemplate.Instance.canvasAlphaFadedValue;
		}
		else
		{
			Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "The UIFadedValuesTemplate.Instance script is not available");
		}

		SetIconActivationStates(isInteractable);
	}

	private void SetIconActivationStates(bool isEnabled)
	{
		// Every DragHandler under the panel is toggled, but only Buttons on objects tagged
		// InventoryIconParent.
		List<DragHandler> dH = gameObject.GetComponentsInChildren<DragHandler>().ToList();
		List<UnityEngine.UI.Button> dBH = Utils.FindComponentsInChildrenWithTag<UnityEngine.UI.Button>(gameObject, TagsList.ReturnSelectedTag(TagsList.TagsLists.InventoryIconParent)).ToList();

		for (int i = 0; i < dH.Count; i++) 
		{
			dH[i].enabled = isEnabled;
		}

		for (int i = 0; i < dBH.Count; i++)
		{
			dBH[i].interactable = isEnabled;
		}
	}

	private void DisplayItems()
	{
		GameObject icon;

		//Get every child tag transform
		foreach (Transform child in Utils.FindComponentsInChildrenWithTag<Transform>(gameObject, inventoryParentTag).ToList())
		{
			// The tag search can return the panel itself, which must not be registered as a slot.
			if (child != transform)
			{
				if (!inventorySlots.Contains(child))
				{
					AddNewTransformToInventoryLists(child);
				}
				else
				{
					// Slots seen on an earlier pass lose their old icons so that icons are not
					// duplicated; slots registered for the first time are treated as empty.
					for (int i = 0; i < child.childCount; i++) 
					{
						Destroy(child.GetChild(i).gameObject);
					}
				}

			}
		}

		if (BankItems != null)
		{
			for (int i = 0; i < BankItems.Count; i++)
			{
				Transform parentDefault = null;

				// slotIndex must be below inventorySlots.Count; larger values have no slot to map
				// to.
				parentDefault = inventorySlots[BankItems[i].slotIndex];

				icon = Instantiate(iconSlotInstance, parentDefault);
				icon.name = BankItems[i].resourcesItem.itemName;
				icon.GetComponent<UISetImageIcon>().SetImageIcon(icon.name);
				icon.GetComponent<DragHandler>().Item = BankItems[i];

				UISetSlotIndex setSlotIndex = icon.GetComponentInParent<UISetSlotIndex>();

				if (setSlotIndex)
				{
					string tagToFind = TagsList.ReturnSelectedTag(TagsList.TagsLists.InventorySlotIcon);
					// The slot index is the sibling position of the icon's nearest ancestor tagged
					// InventorySlotIcon.
					setSlotIndex.SlotIndex = Utils.FindParentWithTag(icon, tagToFind).transform.GetSiblingIndex();
				}

				// Only stackable items show a count; the text is blanked otherwise, because the
				// icon prefab is reused for every item.
				if (BankItems[i].resourcesItem.stackable)
				{
					icon.GetComponentInChildren<TextMeshProUGUI>().text = BankItems[i].resourcesItem.currentStackable.ToString();
				}
				else
				{
					icon.GetComponentInChildren<TextMeshProUGUI>().text = string.Empty;
				}

				// With 10 slots, the loop draws item index 9, finds 10 >= 10 and stops, so at most
				// as many items as slots are drawn.
				if (i + 1 >= inventorySlots.Count)
				{
					break;
				}
			}
		}
	}

	private void AddNewTransformToInventoryLists(Transform tr)
	{
		if (shouldSetInventorySection)
		{
			// When enabled, each new slot takes this panel's section and is marked as picked up
			// from the Bank.
			tr.gameObject.GetComponentInChildren<Slot>().inventorySection = inventorySection;
			tr.gameObject.GetComponentInChildren<Slot>().inventorySectionPickedUp = InventoryManager.InventorySection.Bank;
		}

		inventorySlots.Add(tr);
		// The section is read back from the Slot, so when shouldSetInventorySection is false the
		// slot's own section is recorded.
		inventorySections.Add(tr.gameObject.GetComponentInChildren<Slot>().inventorySection);
	}
}
