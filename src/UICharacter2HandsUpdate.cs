/*
 * One frame after it is enabled, hides its own GameObject unless the selected character's equipped
 * weapon style is TwoHands or Staff.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable CS0649

public class UICharacter2HandsUpdate : MonoBehaviour
{
	private void OnEnable()
	{
		StartCoroutine(Wait());
	}

	private IEnumerator Wait()
	{
		yield return new WaitForEndOfFrame();

		var result = InventoryManager.Instance.ReturnEquippedWeaponStyle(PlayerManager.Instance.ReturnCurrentSelectedCharacter(), out List<InventoryManager.Item> temp);

		switch (result)
		{
			case Player3DCustomization.WeaponStyleEquipped.TwoHands:
				break;
			case Player3DCustomization.WeaponStyleEquipped.Staff:
				break;
			// Every other style, including no weapon, deactivates the object.
			default:
				gameObject.SetActive(false);
				break;
		}

		yield return null;
	}
}
