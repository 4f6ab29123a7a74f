/*
 * Holds the player's current navigation type and trigger count. The first enabled instance becomes
 * the shared instance, and later ones never replace it.
 */
using UnityEngine;

public class NavigationManager : MonoBehaviour {

	public static NavigationManager instance;

	public enum NavigationType
	{
		None,
		Hole,
		Stairs,
		Ladders,
		Bridge,
		Elevator,
		Corridor,
		ElevatorCallButton
	}
	public NavigationType CurrentNavigation { get; set; }

	public bool IsinElevatorTransitionArea { get; set; }

	public int OnTriggerEnterCount { get; set; }

	private void OnEnable()
	{
		if (instance == null)
		{
			instance = this;
		}
	}

	public void ResetNavigationOnReload()
	{
		OnTriggerEnterCount = 0;
		CurrentNavigation = NavigationType.None;
	}
}
