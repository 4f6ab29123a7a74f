using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Microsoft.Acoustics;

/// <summary>
/// Save the default camera rotation and position on load.
/// </summary>
[RequireComponent(typeof(Camera))]
public class CameraSetup : MonoBehaviour
{
	#region Fields

	/// <summary>
	/// Set by the first enabled instance only and never cleared.
	/// </summary>
	public static CameraSetup Instance;

	/// <summary>
	/// The camera of the players head wich shows the "player eyes".
	/// </summary>
	public Camera PlayerCamera { get; set; }

	/// <summary>
	/// Save the default transforms to reset the camera to.
	/// </summary>
	private Quaternion DefaultCameraRotation { get; set; }

	/// <summary>
	/// Save the default transforms to reset the camera to.
	/// </summary>
	private Vector3 DefaultCameraLocalPosition { get; set; }

	[Tooltip("Do we want to have the aura camera enabled by default?")]
	public bool isAuraCameraEnabledInGame = false;

	#endregion

	private void OnEnable()
	{
		if (Instance == null)
		{
			Instance = this;
		}

		// Reset the event mask, in the case of accidentally chosen nothing.
		// The layer "Player" is never shown.
		Camera.main.eventMask = ~(1 << LayerMask.NameToLayer("Player"));


		if (PlayerCamera == null)
		{
			PlayerCamera = GetComponent<Camera>();
		}

		// Save the default position and rotation to reset it later.
		DefaultCameraRotation = PlayerCamera.transform.localRotation;
		// Recaptured on every enable, so a pose changed before re-enabling becomes the new
		// default.
		DefaultCameraLocalPosition = PlayerCamera.transform.localPosition;

		StartCoroutine(AssignCameraToAcousticManager());
	}

	private IEnumerator AssignCameraToAcousticManager()
	{
		// Polls once per frame with no time limit until the manager exists.
		while (AcousticsManager.Instance == null)
		{
			yield return null;
		}

		// Update the camera on the acoustics.
		AcousticsManager.Instance.UpdateMainCamera(PlayerCamera);
	}

	/// <summary>
	/// Reset the camera to the default.
	/// </summary>
	public void ResetCameraOnLoad()
	{
		if (PlayerCamera == null)
		{
			// Covers ResetCameraOnLoad running before OnEnable; also searches inactive children.
			PlayerCamera = GetComponentInChildren<Camera>(true);
		}

		// The camera may have been disabled; the reset turns it back on.
		PlayerCamera.enabled = true;
		PlayerCamera.transform.localRotation = DefaultCameraRotation;
		PlayerCamera.transform.localPosition = DefaultCameraLocalPosition;
	}
}
