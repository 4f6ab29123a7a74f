/*
 * Represents one entry in the binding stone list: it shows the stone's level name, localized under
 * "Areas/", and a marker when this is the player's current location. A click raises
 * SetBindingStoneProperties with the entry's stone, and losing selection raises it with null,
 * which UIBindingStoneWindow uses to enable or disable teleporting.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using static BindingStoneManager;

#pragma warning disable CS0649

public class UIBindingStoneAssign : MonoBehaviour, IDeselectHandler
{
	[SerializeField]
	private TextMeshProUGUI bindingStoneLevelName;

	[SerializeField]
	private GameObject bindingStoneLocationText;

	public BindingStoneProperties BindingStoneProperties
	{ get; set; }

	private bool IsCurrentLocation
	{ get; set; }

	public delegate void OnBindingStoneSelected(BindingStoneManager.BindingStoneProperties bindingStoneProperties);
	public static event OnBindingStoneSelected SetBindingStoneProperties;

	private void OnDisable()
	{
		IsCurrentLocation = false;
		// Hiding an entry clears the manager's chosen stone, so no selection outlives the list.
		BindingStoneManager.Instance.SetBindingStoneProperties(null);
	}

	public void SetCharacterToUI(bool isCurrentLocation)
	{
		IsCurrentLocation = isCurrentLocation;
		bindingStoneLevelName.text = LocalizationManager.GetTranslation("Areas/" + BindingStoneProperties.levelLocationName.ToString());

		// The location text appears only on the entry that UIBindingStoneInWorld marks as the
		// player's current stone.
		bindingStoneLocationText.SetActive(IsCurrentLocation);
	}

	public void SetDefaultBindingStoneOnClick()
	{
		SetBindingStoneProperties?.Invoke(BindingStoneProperties);
	}

	public void OnDeselect(BaseEventData eventData)
	{
		// Deselecting broadcasts null, which turns the window's teleport button off after its
		// delay.
		ResetBindingStoneOnDeselect();
	}

	private void ResetBindingStoneOnDeselect()
	{
		SetBindingStoneProperties?.Invoke(null);
	}

}
