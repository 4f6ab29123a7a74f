/*
 * Acts as a button hook: it asks BindingStoneManager to teleport the player to the selected stone.
 */
using UnityEngine;

#pragma warning disable CS0649

public class UIBindingStoneValidation : MonoBehaviour
{
	public void StartBindingStoneTravel()
	{
		BindingStoneManager.Instance.BindingStoneTeleportPlayer();
	}
}
