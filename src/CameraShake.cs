using UnityEngine;
using System.Collections;

/// <summary>
/// Class to perform a camera shake, when the player crashed onto an obstacle with high speed.
/// </summary>
public class CameraShake : MonoBehaviour
{
	#region Fields

	private float shakeDecay;
	private float shakeIntensity;
	private Vector3 originalPos;
	private Quaternion originalRot;

	/// <summary>
	/// The players head transform.
	/// </summary>
	private Transform playerT;
	#endregion

	private IEnumerator Start()
	{
		while (PlayerPositionManager.Player == null)
		{
			yield return null;
		}

		// PostShake reads playerT, so the player must be found before a shake ends.
		playerT = PlayerPositionManager.Player.transform;
	}

	#region Methods

	/// <summary>
	/// Set the values we need for the camera shake and set the  player to moving.
	/// Also, launch the shake coroutine.
	/// </summary>
	public void PreShake()
	{
		// The world pose is captured at call time and again once movement ends; every shake frame offsets from it.
		this.originalPos = this.transform.position;
		this.originalRot = this.transform.rotation;
		// Frame-based: 0.05 minus 0.0075 per frame runs 7 frames (0.05 down to 0.005), then ends
		// at -0.0025.
		shakeIntensity = 0.05f;
		shakeDecay = 0.0075f;

		StartCoroutine(Shake());
	}

	/// <summary>
	/// The camera shake coroutine, where we use the values set in "PreShake" and lean the 
	/// camera in a random direction while decreasing the intensity over time.
	/// </summary>
	private IEnumerator Shake()
	{
		// Check if we are currently moving or not.
		bool isMoving = PlayerMovement.Instance.IsMoving;

		// If yes, wait until moving stopped.
		while (isMoving)
		{
			// IsMoving works as a lock: the shake waits for any running movement to release it.
			yield return null;
			isMoving = PlayerMovement.Instance.IsMoving;
		}

		// Set to moving.
		PlayerMovement.Instance.IsMoving = true;
		this.originalPos = this.transform.position;
		this.originalRot = this.transform.rotation;

		while (shakeIntensity > 0)
		{
			transform.position = originalPos + Random.insideUnitSphere * shakeIntensity;
			// Each component shifts by at most 0.2 × intensity, 0.01 on the first frame.
			transform.rotation = new Quaternion(
				originalRot.x + Random.Range(-shakeIntensity,shakeIntensity) * .2f,
				originalRot.y + Random.Range(-shakeIntensity, shakeIntensity) * .2f,
				originalRot.z + Random.Range(-shakeIntensity, shakeIntensity) * .2f,
				originalRot.w + Random.Range(-shakeIntensity, shakeIntensity) * .2f);
			shakeIntensity -= shakeDecay;
			yield return null;
		}

		// Perform post shake actions.
		PostShake();
		yield return null;
	}

	/// <summary>
	/// Enable the movement again, 
	/// leave the player a little pushed back so that they are less likely
	/// to be pushed into geometry.
	/// </summary>
	private void PostShake()
	{
		// Push the camera back a bit so we don't run into the wall afterwards.
		transform.position = playerT.position - playerT.TransformDirection(Vector3.forward * 1.25f);
		// The player is not moving.
		PlayerMovement.Instance.IsMoving = false;
	}
	#endregion
}
