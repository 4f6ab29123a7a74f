using UnityEngine;

/// <summary>
/// Sets the manager's transition flag while the player is inside this trigger and clears it on
/// exit.
/// </summary>
public class ElevatorTransitionArea : MonoBehaviour
{
	//This might be ovwerkill? but for now we are going to only use the transition zone if non elevator zones???
	void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag(TagsList.ReturnPlayerTag()))
		{
			NavigationManager.instance.IsinElevatorTransitionArea = true;
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other.CompareTag(TagsList.ReturnPlayerTag()))
		{
			NavigationManager.instance.IsinElevatorTransitionArea = false;
		}
	}
}
