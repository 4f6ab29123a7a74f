/*
 * Shows the found sprite or the not-found sprite for the hideout whose GUID is stored in
 * hideoutGUID. The sprite is refreshed on enable and on every HideoutIsDiscovered event.
 */
using TMPro;
using UnityEngine;

#pragma warning disable CS0649

public class UIHideoutLocationReferences : MonoBehaviour
{
	[SerializeField]
	private GameObject spriteFoundGO;
	[SerializeField]
	private GameObject spriteNotFoundGO;

	[HideInInspector]
	public string hideoutGUID;

	private void OnEnable()
	{
		HideoutManager.HideoutIsDiscovered -= HideoutManager_HideoutIsDiscovered;
		HideoutManager.HideoutIsDiscovered += HideoutManager_HideoutIsDiscovered;

		// Refreshing at once covers discoveries made while the object was disabled.
		HideoutManager_HideoutIsDiscovered();
	}

	private void OnDisable()
	{
		HideoutManager.HideoutIsDiscovered -= HideoutManager_HideoutIsDiscovered;
	}

	private void HideoutManager_HideoutIsDiscovered()
	{
		SetHideoutSprite(HideoutManager.Instance.ReturnIfHideoutAlreadyActivated(hideoutGUID));
	}

	public void SetHideoutSprite(bool isFound)
	{
		// Exactly one of the two sprites is visible at a time.
		spriteFoundGO.SetActive(isFound);
		spriteNotFoundGO.SetActive(!isFound);
	}
}
