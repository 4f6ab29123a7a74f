/*
 * Trigger volumes that set NavigationManager's current navigation type while the player is inside;
 * on exit, the type falls back to the latest volume still entered.
 */
using System.Collections.Generic;
using UnityEngine;

public class NavigationSet : MonoBehaviour
{
	public NavigationManager.NavigationType navigationType;

	// Volumes the player is currently inside, in the order they were entered.
	private static readonly List<NavigationSet> enteredVolumes = new List<NavigationSet>();

	private void OnTriggerEnter(Collider other)
	{
		if (TagsList.CompareColliderTagWithPlayer(other) == true)
		{
			NavigationManager.instance.CurrentNavigation = navigationType;
			NavigationManager.instance.OnTriggerEnterCount += 1;
			enteredVolumes.Add(this);
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (TagsList.CompareColliderTagWithPlayer(other) == true)
		{
			NavigationManager.instance.OnTriggerEnterCount -= 1;
			enteredVolumes.Remove(this);
			// Remove drops one entry for this volume, and RemoveAll then drops volumes destroyed
			// while the player was inside.
			enteredVolumes.RemoveAll(volume => volume == null);

			if (NavigationManager.instance.OnTriggerEnterCount >= 1 && enteredVolumes.Count > 0)
			{
				NavigationManager.instance.CurrentNavigation = enteredVolumes[enteredVolumes.Count - 1].navigationType;
			}

			// Below 1, the player is taken as outside every volume, so the type resets to None.
			if (NavigationManager.instance.OnTriggerEnterCount < 1)
			{
				NavigationManager.instance.CurrentNavigation = NavigationManager.NavigationType.None;
			}
		}
	}
}
