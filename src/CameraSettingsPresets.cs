using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Script to store predifined values for the players FOV and camera height/distance from head.
/// </summary>
public class CameraSettingsPresets : MonoBehaviour
{
	#region Fields

	/// <summary>
	/// Pushback and FOV settings for different indices.
	/// </summary>
	public List<CameraSettings> cameraSettings = new List<CameraSettings>();

	/// <summary>
	/// The players camera;
	/// </summary>
	private Camera Camera { get; set; }
	#endregion

	#region Methods

	/// <summary>
	/// Get the camera.
	/// </summary>
	private void OnEnable()
	{
		// Read once on enable. A later main camera change is not picked up, and null makes
		// SetCameraSetting do nothing.
		Camera = Camera.main;
	}

	/// <summary>
	/// Set the chosen camera settings from a list.
	/// </summary>
	/// <param name="index">The index of the chosen camera settings.</param>
	public void SetCameraSetting(int index)
	{
		// Check if the list fits.
		if (cameraSettings.Count > index)
		{
			// Unity's bool check also treats a destroyed camera as absent.
			if (Camera)
			{
				// Set the chosen camera settings.
				Camera.fieldOfView = cameraSettings[index].fov;
				// X is kept; only height and distance change, relative to the camera's parent.
				Camera.transform.localPosition =
					new Vector3(
						Camera.transform.localPosition.x,
						cameraSettings[index].positionY, 
						cameraSettings[index].positionZ);
			}
		}
	}
	#endregion

	#region Nested Classes, Structs and Enums

	/// <summary>
	/// Camera settings per index.
	/// </summary>
	[System.Serializable]
	public class CameraSettings
	{
		public float positionY = 1.35f;
		public float positionZ = -0.35f;
		public float fov = 90f;
	}
	#endregion
}
