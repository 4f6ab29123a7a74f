using UnityEngine;

/// <summary>
/// Added at runtime to a lift trigger; projectiles entering it are parented to the platform so they
/// move with it.
/// </summary>
public class ElevatorProjectileAttachment : MonoBehaviour
{
	//This script will always be instantiated through code.  Also gotta add the script AT RUNTIME.

	[Tooltip("Reference to the current elevator platform")]
	public GameObject myElevatorPlatform;

	void OnTriggerEnter(Collider other)
	{
		// Change parent
		if (TagsList.CompareColliderTagWithOtherTag(other, TagsList.TagsLists.Projectiles))
		{
			// Reparenting keeps the projectile's world position and makes it follow later platform
			// moves.
			other.transform.SetParent(myElevatorPlatform.transform);
		}
	}
}
