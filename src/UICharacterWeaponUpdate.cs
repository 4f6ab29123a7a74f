/*
 * Keeps one hand equipment slot of the character window in step with the inventory, with the hand
 * icons on the selected character's portrait, and with the damage or block readout. Static events
 * from the character window and from item damage drive it. ItemChanged moves, swaps or recounts
 * the slot's item. Each change to the slot's children is then handled at the end of that frame by
 * DelayOnChildChange, which resolves the shown item, pushes its sprite to the portrait and
 * rewrites the stats text. UICharacterInGame holds the event's character only while a change is
 * handled; while it is null, the selected character is assumed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UICharacterWeaponUpdate : MonoBehaviour
{
	/// <summary>
	/// Found again on every enable through the tagged team group object, so a value set in the
	/// inspector is overwritten.
	/// </summary>
	[SerializeField] UICharacterInGamePosition UICharacterInGamePosition;
	[SerializeField] Sprite weaponSprite;
	[SerializeField] GameObject disableTwoHandSlot;
	[SerializeField] Image disabledTwoHandSlotSprite;
	[SerializeField] Sprite armorSprite;
	[SerializeField] Image itemImage;
	[SerializeField] TextMeshProUGUI weaponDmgText;
	/// <summary>
	/// Its name is switched between the two tooltip keys below, depending on whether a weapon or a
	/// shield is shown.
	/// </summary>
	[SerializeField] [Tooltip("This is the gameobject that is used for the tooltip")] GameObject iconWeaponParent;
	private bool HasTutorialPlayed { get; set; }
	private UICharacterInGame UICharacterInGame { get; set; }
	private bool IsRightHand { get; set; }
	public InventoryManager.Item Item { get; set; }
	private Slot Slot { get; set; }
	/// <summary>
	/// -1 marks that the index has not been read yet; OnEnable fills it once from UISetSlotIndex.
	/// </summary>
	private int ItemSlotIndex { get; set; } = -1;
	private string weaponDmgTooltipText = "DmgRange";
	private string shieldBlockTooltipText = "ShieldBlock";
	/// <summary>
	/// The handlers are static events, so they are added here and removed in OnDestroy; a destroyed
	/// slot left subscribed would still be called.
	/// </summary>
	private void Awake()
	{
		UICharacterInGameUpdate.CharacterAddItem += ItemChanged;
		UICharacterInGameUpdate.DestroyDragHandler += DestroyDragHandler;
		PlayerFormulas.ItemIsDamaged += ItemIsDamaged;
	}
	private void OnDestroy()
	{
		UICharacterInGameUpdate.CharacterAddItem -= ItemChanged;
		UICharacterInGameUpdate.DestroyDragHandler -= DestroyDragHandler;
		PlayerFormulas.ItemIsDamaged -= ItemIsDamaged;
	}
	/// <summary>
	/// Slot and ItemSlotIndex are cached after the first enable. The two-hand check waits in a
	/// coroutine because PlayerManager.Instance may not exist yet when the window is first enabled.
	/// </summary>
	private void OnEnable()
	{
		UICharacterInGamePosition = ReturnUICharacterInGamePosition();

		if (Slot == null)
			Slot = GetComponentInChildren<Slot>(true);

		if (ItemSlotIndex == -1)
			ItemSlotIndex = GetComponent<UISetSlotIndex>().SlotIndex;

		StartCoroutine(WaitForPlayerManager());
	}
	private IEnumerator WaitForPlayerManager()
	{
		yield return new WaitUntil(() => PlayerManager.Instance != null);
		CheckTwoHandsWeaponOnEnable();
	}
	private UICharacterInGamePosition ReturnUICharacterInGamePosition()
	{
		GameObject charactersTeamGroup = GameObject.FindGameObjectWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.CharactersTeamGroup));
		if (charactersTeamGroup != null)
			return charactersTeamGroup.GetComponent<UICharacterInGamePosition>();
		else Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "UICharacterInGamePosition is not assigned!", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
		return null;
	}
	/// <summary>
	/// Every slot receives every event, so slots whose section differs return early. With an item
	/// and the selected character as owner: an update changes the shown count, a plain move clears
	/// this slot, and a swap removes the old item before adding the new one. For another character,
	/// updates are ignored; a move stores null in that player's slot and destroys the dragged icon.
	/// A null item just removes what the slot holds.
	/// </summary>
	private void ItemChanged(InventoryManager.Item item, InventoryManager.InventorySection section, UICharacterInGame uICharacterInGame, bool isSwap, bool isUpdate, int quantityToUpdate)
	{
		// Set before the section filter, so every slot refreshes its hand side on each event.
		IsRightHand = Slot.inventorySection == InventoryManager.InventorySection.RightHand;
		UICharacterInGame = uICharacterInGame;
		if (section != Slot.inventorySection) return;
		if (item != null)
		{
			if (uICharacterInGame.MyPlayer == PlayerManager.Instance.ReturnCurrentSelectedCharacter())
			{
				if (isUpdate)
				{
					UpdateItem(quantityToUpdate);
				}
				else if (!isSwap)
				{
					DestroyItem();
					Slot.UpdateSlot(null);
				}
				else
				{
					RemoveItem(uICharacterInGame, section);
					Slot.AddItemToInventory(uICharacterInGame.MyPlayer, item);
				}
			}
			else if (!isUpdate)
			{
				if (!isSwap)
				{
					Slot.AddItemToInventory(uICharacterInGame.MyPlayer, null);
					DestroyDragHandler();
				}
				else
				{
					RemoveItem(uICharacterInGame, section);
					Slot.AddItemToInventory(uICharacterInGame.MyPlayer, item);
				}
			}
		}
		else
		{
			RemoveItem(uICharacterInGame, section);
		}
		// Cleared so later calls to IsCurrentCharacterSameWithInGame fall back to the selected
		// character.
		UICharacterInGame = null;
	}
	/// <summary>
	/// Destroys the icon being dragged through Utils.MoveBeforeDestroy and clears the static
	/// reference, so no drag stays pending.
	/// </summary>
	public void DestroyDragHandler()
	{
		Utils.MoveBeforeDestroy(DragHandler.ItemBeingDragged);
		DragHandler.ItemBeingDragged = null;
	}
	/// <summary>
	/// Only the first child is destroyed, which is the slot's item icon. Nothing is destroyed while
	/// the event's character is not the selected one.
	/// </summary>
	private void DestroyItem()
	{
		if (!IsCurrentCharacterSameWithInGame()) { return; }
		if (transform.childCount > 0)
			Destroy(transform.GetChild(0).gameObject);
	}
	/// <summary>
	/// Expects the first TextMeshProUGUI found in the slot to hold an integer count. For example,
	/// "3" with quantityToUpdate -1 becomes "2".
	/// </summary>
	private void UpdateItem(int quantityToUpdate)
	{
		if (!gameObject.activeInHierarchy) { return; }
		if (GetComponentInChildren<TextMeshProUGUI>() == null) { return; }
		string number = GetComponentInChildren<TextMeshProUGUI>().text;
		GetComponentInChildren<TextMeshProUGUI>().text = (int.Parse(number) + quantityToUpdate).ToString();
	}
	/// <summary>
	/// Armor-class items being dragged are left alone here. Otherwise the inventory position bound
	/// to this slot index and section is looked up; a null position means nothing is stored, and
	/// then neither the inventory nor the icon changes.
	/// </summary>
	private void RemoveItem(UICharacterInGame uICharacterInGame, InventoryManager.InventorySection section)
	{
		UICharacterInGame = uICharacterInGame;
		if(!InventoryManager.Instance.ReturnIfItemIsArmorEquipmentClass(DragHandler.ItemBeingDragged.GetComponent<DragHandler>().Item.resourcesItem.resourceClass))
		{
			int? itemPosition = InventoryManager.Instance.ReturnInventoryItemPositionFromInventorySlot(ItemSlotIndex, section, uICharacterInGame.MyPlayer);
			if (itemPosition != null)
			{
				InventoryManager.Instance.RemoveItemFromInventory((int)itemPosition, uICharacterInGame.MyPlayer, false);
				DestroyItem();
			}
		}
		UICharacterInGame = null;
	}

	private bool IsCurrentCharacterSameWithInGame()
	{
		if (UICharacterInGame == null) { return true; }
		if (UICharacterInGame.MyPlayer != PlayerManager.Instance.ReturnCurrentSelectedCharacter()) { return false; }
		return true;
	}
	/// <summary>
	/// Raised when an icon is added or removed. Coroutines cannot start on an inactive object,
	/// hence the check.
	/// </summary>
	private void OnTransformChildrenChanged()
	{
		if (gameObject.activeInHierarchy)
			StartCoroutine(DelayOnChildChange());
	}
	/// <summary>
	/// Waits for the end of the frame, so the icon dropped or destroyed this frame is in its final
	/// place before the item is read.
	/// </summary>
	private IEnumerator DelayOnChildChange()
	{
		yield return new WaitForEndOfFrame();

		// Stops only when an event's character is set and differs from the selected one, so
		// another character's change never redraws the selected portrait.
		if(UICharacterInGame != null)
		if (!IsCurrentCharacterSameWithInGame()) { UICharacterInGame = null; yield break; }


		IsRightHand = Slot.inventorySection == InventoryManager.InventorySection.RightHand;
		Item = null;
		// Stays 0 if the selected character is not found in charactersPlayerOrder, so the first
		// portrait is then updated.
		int correctIndex = 0;

		if (UICharacterInGamePosition == null)
			UICharacterInGamePosition = ReturnUICharacterInGamePosition();

		if (UICharacterInGamePosition.charactersPlayerOrder.Count < 1) { yield break; }
		for (int i = 0; i < UICharacterInGamePosition.charactersPlayerOrder.Count; i++)
		{
			if (UICharacterInGamePosition.charactersPlayerOrder[i].uICharacterInGame.MyPlayer == PlayerManager.Instance.ReturnCurrentSelectedCharacter())
			{
				correctIndex = i;
				break;
			}
		}
		if (transform.childCount > 0)
		{
			var images = GetComponentsInChildren<Image>();
			// An icon dropped here has its Item cleared (Slot.ResetDragHandler): the hand takes the inventory's item then.
			Item = GetComponentInChildren<DragHandler>().Item ?? InventoryManager.Instance.ReturnItemInInventorySection(PlayerManager.Instance.ReturnCurrentSelectedCharacter(), Slot.inventorySection);
			// The projectile tutorial fires at most once for each instance of this component.
			if (!HasTutorialPlayed && Item != null && ResourceManager.Instance.ReturnIsProjectile(Item.resourcesItem))
			{
				TutorialManager.Instance.CurrentTutorialPlayer = PlayerManager.Instance.ReturnCurrentSelectedCharacter();
				TutorialManager.Instance.TriggerTutorialEvent(new List<TutorialManager.TutorialSection>() { TutorialManager.TutorialSection.QuickArrowButton });
				HasTutorialPlayed = true;
			}
			// Only the first image tagged as an item icon is used; the stats text is updated later
			// in WaitForSprite.
			foreach (Image handImageIcon in images)
			{
				if (TagsList.CompareSelectedTags(TagsList.TagsLists.ItemIcon, handImageIcon.tag))
				{
					if (gameObject.activeInHierarchy)
						StartCoroutine(WaitForSprite(correctIndex, handImageIcon.sprite));
					yield break;
				}
			}
		}
		else
		{
			// An empty slot shows the inventory's item for it (the flask of the hand's last potion, which the
			// window's redraw, skipped while closed, does not draw), else it clears the portrait hand icon;
			// the stats text follows.
			Item = InventoryManager.Instance.ReturnItemInInventorySection(PlayerManager.Instance.ReturnCurrentSelectedCharacter(), Slot.inventorySection);
			UpdateSprite(correctIndex, Item != null, Item != null ? ResourceManager.Instance.GetSprite(Item.resourcesItem.itemName) : null);
			UpdateWeaponStatsUI(Item);
		}

		UICharacterInGame = null;
	}
	/// <summary>
	/// Refreshes the stats only when the damaged item is the one this slot currently shows.
	/// </summary>
	private void ItemIsDamaged(InventoryManager.Item item)
	{
		if (Item == null) { return; }
		if (item == Item)
		{
			UpdateWeaponStatsUI(item);
		}
	}
	/// <summary>
	/// With no item, the text shows a white ". - ." placeholder. Weapons show min - max damage; for
	/// example, dmg values 4 and 9 give "4 - 9". Shields show the selected character's block value
	/// with the armor sprite. Any other item keeps the current text and icon and only hides the
	/// two-hand overlay.
	/// </summary>
	private void UpdateWeaponStatsUI(InventoryManager.Item item)
	{
		if (item == null)
		{
			weaponDmgText.text = UIColorTemplate.Instance.ReturnSetColorString(UIColorTemplate.Instance.colorTextWhite.ToHexString(), ". - .");
			itemImage.sprite = weaponSprite;
			iconWeaponParent.name = weaponDmgTooltipText;
			DisableTwoHandSlot();
			return;
		}

		if(ResourceManager.Instance.ReturnIsWeapon(item.resourcesItem, out ResourceManager.CombatAttributes combatAttributes))
		{
			float[] dmg = PlayerFormulas.ReturnWeaponTotalDmg(PlayerManager.Instance.ReturnCurrentSelectedCharacter(), combatAttributes, item, false, out _, out bool doesItemIncreaseDamage);
			weaponDmgText.text = dmg[0].ToString() + " - " + dmg[1].ToString();
			itemImage.sprite = weaponSprite;
			iconWeaponParent.name = weaponDmgTooltipText;

			// The durability colour applies unless the durability stat is neutral. In that case,
			// damage raised by the item shows in the increase colour, and otherwise in white.
			string colorHex = UIColorTemplate.Instance.ReturnHexColorForItemDurability(item, out bool isStatNeutral);
			if (isStatNeutral & doesItemIncreaseDamage)
			{
				colorHex = UIColorTemplate.Instance.colorTextIncreaseStat.ToHexString();
			}
			else if(isStatNeutral)
			{
				colorHex = UIColorTemplate.Instance.colorTextWhite.ToHexString();
			}
			weaponDmgText.text = UIColorTemplate.Instance.ReturnSetColorString(colorHex, weaponDmgText.text);
			// A two-handed weapon shows the overlay with its sprite, marking that the other hand
			// cannot be used.
			if (ResourceManager.Instance.ReturnIfWeaponIsTwohanded(item.resourcesItem))
			{
				disableTwoHandSlot.SetActive(true);
				disabledTwoHandSlotSprite.sprite = ResourceManager.Instance.GetSprite(item.resourcesItem.itemName);
			}
			else
			{
				DisableTwoHandSlot();
			}
		}
		else if(item.resourcesItem.resourceClass == ResourcesEnum.Class.Shield)
		{
			int block = PlayerFormulas.ReturnBlockValue(PlayerManager.Instance.ReturnCurrentSelectedCharacter());
			string colorHex = UIColorTemplate.Instance.ReturnHexColorForItemDurability(item, out bool isStatNeutral);
			if (isStatNeutral)
			{
				colorHex = UIColorTemplate.Instance.colorTextWhite.ToHexString();
			}
			weaponDmgText.text = UIColorTemplate.Instance.ReturnSetColorString(colorHex, Utils.ReturnValueToString(block));
			itemImage.sprite = armorSprite;
			iconWeaponParent.name = shieldBlockTooltipText;
			DisableTwoHandSlot();
		}
		else
		{
			DisableTwoHandSlot();
		}
	}
	private void DisableTwoHandSlot()
	{
		if (disableTwoHandSlot != null)
			disableTwoHandSlot.SetActive(false);
	}
	/// <summary>
	/// A null sprite changes nothing. Otherwise the portrait and the stats update at once, before
	/// the single yield.
	/// </summary>
	private IEnumerator WaitForSprite(int index, Sprite sprite)
	{
		if (sprite == null) { yield break; }
		UpdateSprite(index, true, sprite);
		UpdateWeaponStatsUI(Item);
		yield return null;
	}
	/// <summary>
	/// Writes Item and the sprite into the right or left hand of the portrait at index. An empty
	/// name is passed when no item is shown.
	/// </summary>
	private void UpdateSprite(int index, bool isEnabled, Sprite sprite)
	{
		string unlocNameOfItem;
		if(Item != null)
			unlocNameOfItem = Item.resourcesItem.itemName;
		else unlocNameOfItem = string.Empty;

		if (IsRightHand)
		{
			UICharacterInGamePosition.charactersPlayerOrder[index].uICharacterInGameUpdate.RightHandItem = Item;
			UICharacterInGamePosition.charactersPlayerOrder[index].uICharacterInGameUpdate.UpdateRightHandItem(isEnabled, sprite, unlocNameOfItem);
		}
		else
		{
			UICharacterInGamePosition.charactersPlayerOrder[index].uICharacterInGameUpdate.LeftHandItem = Item;
			UICharacterInGamePosition.charactersPlayerOrder[index].uICharacterInGameUpdate.UpdateLeftHandItem(isEnabled, sprite, unlocNameOfItem);
		}
	}
	/// <summary>
	/// Passes null as the player to ReturnItemFromHandPosition. If this hand holds a two-handed
	/// weapon, the overlay is shown. If this hand is empty and the other hand holds an item, the
	/// overlay is hidden. A one-handed item in this hand leaves the overlay as it is.
	/// </summary>
	private void CheckTwoHandsWeaponOnEnable()
	{
		if (InventoryManager.Instance == null) { return; }
		ResourcesItem itemToCheck = InventoryManager.Instance.ReturnItemFromHandPosition(null, Slot.inventorySection);
		if (itemToCheck != null)
		{
			if (ResourceManager.Instance.ReturnIfWeaponIsTwohanded(itemToCheck))
			{
				disableTwoHandSlot.SetActive(true);
				disabledTwoHandSlotSprite.sprite = ResourceManager.Instance.GetSprite(itemToCheck.itemName);
			}
		}
		else
		{
			if (Slot.inventorySection == InventoryManager.InventorySection.RightHand)
			{
				itemToCheck = InventoryManager.Instance.ReturnItemFromHandPosition(null, InventoryManager.InventorySection.LeftHand);
				if (itemToCheck != null)
				{
					disableTwoHandSlot.SetActive(false);
				}
			}
			else if (Slot.inventorySection == InventoryManager.InventorySection.LeftHand)
			{
				itemToCheck = InventoryManager.Instance.ReturnItemFromHandPosition(null, InventoryManager.InventorySection.RightHand);
				if (itemToCheck != null)
				{
					disableTwoHandSlot.SetActive(false);
				}
			}
		}
	}
}
