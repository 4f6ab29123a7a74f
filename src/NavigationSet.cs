using UnityEngine;

/// <summary>
/// Trigger volume that sets the current navigation type while the player is inside it.
/// </summary>
public class NavigationSet : MonoBehaviour
{
	public NavigationManager.NavigationType navigationType;

	private void OnTriggerEnter(Collider other)
	{
		if (TagsList.CompareColliderTagWithPlayer(other) == true)
		{
			NavigationManager.instance.CurrentNavigation = navigationType;
			// Counting the triggers lets overlapping volumes work; the type resets only when the
			// player has left all of them.
			NavigationManager.instance.OnTriggerEnterCount += 1;
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (TagsList.CompareColliderTagWithPlayer(other) == true)
		{
			NavigationManager.instance.OnTriggerEnterCount -= 1;

			if (NavigationManager.instance.OnTriggerEnterCount < 1)
			{
				NavigationManager.instance.CurrentNavigation = NavigationManager.NavigationType.None;
			}
		}
	}
}
