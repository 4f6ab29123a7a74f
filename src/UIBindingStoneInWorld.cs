/*
 * Rebuilds the binding stone list each time it is enabled. It destroys the previous entries and
 * spawns one UIBindingStoneAssign for every discovered stone in the manager's dictionary. The
 * button of a stone in the player's level is disabled when the player stands within the manager's
 * teleport distance of it.
 */
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable CS0649

public class UIBindingStoneInWorld : MonoBehaviour
{
	[SerializeField]
	private GameObject bindingStonePrefab;

	private void OnEnable()
	{
		UpdateBindingStoneList();
	}
	private void UpdateBindingStoneList()
	{
		if (BindingStoneManager.Instance == null)
		{
			return;
		}

		// Destroy is deferred, so the old entries are removed at the end of the frame while the
		// new ones are added after them.
		for (int i = 0; i < transform.childCount; i++)
		{
			Destroy(transform.GetChild(i).gameObject);
		}

		foreach (KeyValuePair<string, BindingStoneManager.BindingStoneProperties> entry in BindingStoneManager.Instance.DictOfBindingStonesDiscovered)
		{
			if (entry.Value.isDiscovered)
			{
				UIBindingStoneAssign uIBindingStone = Instantiate(bindingStonePrefab, transform).GetComponent<UIBindingStoneAssign>();


				if (uIBindingStone)
				{
					uIBindingStone.BindingStoneProperties = BindingStoneManager.Instance.DictOfBindingStonesDiscovered[entry.Key];

					var buttonRef = uIBindingStone.GetComponent<UnityEngine.UI.Button>();

					// In the player's current level, the button is disabled within
					// minDistanceToEnableBindingStoneTeleport of the stone; stones in other levels
					// are always selectable.
					if (uIBindingStone.BindingStoneProperties.levelLocationName == ScenesManager.Instance.ReturnPlayerCurrentLevel())
					{
						bool isCloseToBindingStone = Utils.IsPlayerCloseToDistance(uIBindingStone.BindingStoneProperties.position, BindingStoneManager.Instance.minDistanceToEnableBindingStoneTeleport);

						buttonRef.interactable = !isCloseToBindingStone;
					}
					else
					{
						buttonRef.interactable = true;
					}

					// The entry whose button is disabled is the one labelled as the current
					// location.
					uIBindingStone.SetCharacterToUI(!buttonRef.interactable);
				}
			}
		}
	}
}
