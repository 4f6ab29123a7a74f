using UnityEngine;

/// <summary>
/// For different levels, we can manually assign the clipping plane distances to a target value.
/// </summary>
public class CameraFOVOverride : MonoBehaviour
{
	#region Fields

	/// <summary>
	/// Override the "far render nightmare" layer, when getting into the area.
	/// </summary>
	[Space(6), Header("Override Clip Plane Properties")] 
	[Tooltip("If TRUE, we override the far clip plane with this value.")]
	[SerializeField]
	private bool overrideFarClipPlaneForBackgroundEffect = false;

	[SerializeField, Tooltip("The new value for the FAR CLIP PLANE."), ConditionalHide("overrideFarClipPlaneForBackgroundEffect", true)]
	private float overridenFarClipPlane = 300f;

	/// <summary>
	/// Override the clipping plane distance and the clipping layer distance for specific levels.
	/// </summary>
	[Tooltip("The used clipping plane distance for the level. Overrides the default values, " +
	         "BUT will be set to a lower value of the settings are lower.")]
	[Space(6), Header("Override Properties for \"Far Render Nightmare Effect\" layer (31) clip plane distance")] 
	[SerializeField]
	private float clippingPlaneDistance = 30f;

	/// <summary>
	/// Keep the default distance value for the layer when running the game.
	/// </summary>
	private float defaultClippingPlaneDistance = -1f;

	[SerializeField, Tooltip("The distance for the layer \"Far Render Nightmare Effect\" that ignores the default clipping plane distance.")]
	private float clippingEffectPlaneDistance = 60f;

/// <summary>
/// Unity expects one cull distance per layer, 32 entries; index 31 is the effect layer.
/// </summary>
private float[] farClipPlanedistances = new float[32];
	/// <summary>
	/// Never written, so every entry stays 0, which Unity treats as culling at the camera's far
	/// clip plane.
	/// </summary>
	private float[] defaultPlanedistances = new float[32];

	/// <summary>
	/// The camera of this script.
	/// </summary>
	private Camera MyCamera { get; set; }

	/// <summary>
	/// Get the camera is in the trigger, count the number of camera in the trigger.
	/// </summary>
	private static bool isCameraInTrigger = false;
	/// <summary>
	/// Shared by all instances, so overlapping areas keep the override until the last one is
	/// exited.
	/// </summary>
	private static int cameraTriggerCnt = 0;
	/// <summary>
	/// TRUE while the camera is inside this instance's area.
	/// </summary>
	private bool isCameraInThisTrigger = false;
	/// <summary>
	/// The camera far clip plane before any area overrode it; -1 when not overridden.
	/// </summary>
	private static float defaultFarClipPlane = -1f;
	public static bool IsCameraInTrigger
	{
		get => isCameraInTrigger;
		set
		{
			cameraTriggerCnt += value ? 1 : -1;
			isCameraInTrigger = cameraTriggerCnt > 0;
		}
	}
	#endregion

	/// <summary>
	/// -1 means not yet captured; the inspector value must be saved before SetClippingPlanes
	/// overwrites it.
	/// </summary>
	private void OnEnable()
	{
		// Get the default.
		if (defaultClippingPlaneDistance == -1)
		{
			defaultClippingPlaneDistance = clippingPlaneDistance;
		}

		// Removing first keeps a single subscription when the component is enabled more than once.
		SettingsManager.SettingsApplied -= SettingsManager_SettingsApplied;
		SettingsManager.SettingsApplied += SettingsManager_SettingsApplied;
	}

	/// <summary>
	/// When we refresh our settings, we need to refresh the far clipping plane settings.
	/// </summary>
	private void SettingsManager_SettingsApplied()
	{
		// Refresh the far clip plane distances.
		if (isCameraInThisTrigger)
		{
			SetClippingPlanes(true);
		}
	}

	private void OnDisable()
	{
		SettingsManager.SettingsApplied -= SettingsManager_SettingsApplied;
		// Only an area the camera is inside gives back its own part of the shared counter.
		if (isCameraInThisTrigger)
			RestoreDefault();
	}

	/// <summary>
	/// When the player gets into the trigger.
	/// </summary>
	/// <param name="other">The collider which gets into the trigger.</param>
	public void TriggerEntered(Collider other)
	{
		SetClippingPlanes(false);
	}

	/// <summary>
	/// The distance becomes the smaller of the settings value and the default. With a default of
	/// 30, a setting of 20 gives 20 and a setting of 50 gives 30. With the far clip override on,
	/// the setting is copied in first, so 50 gives 50. Layer 31 ignores the settings.
	/// </summary>
	private void SetClippingPlanes(bool isOnSettingsRefresh)
	{
		// Without a main camera nothing is applied and the entry is not counted.
		if (Camera.main != null)
		{
			// Get the default.
			if (defaultClippingPlaneDistance == -1)
			{
				defaultClippingPlaneDistance = clippingPlaneDistance;
			}

			// A settings refresh re-applies distances but must not count as another entry.
			if (!isOnSettingsRefresh)
			{
				// We need to refresh the "IsCameraInTrigger" state.
				IsCameraInTrigger = true;
				isCameraInThisTrigger = true;
			}

			MyCamera = Camera.main.GetComponent<Camera>();

			// Override the far clip plane for the background effect, 
			// because a certain amount of the effect will appear on the sky/skybox.
			if (overrideFarClipPlaneForBackgroundEffect)
			{
				// Override the far clip plane to have the transparency effect of the background.
				if (defaultFarClipPlane == -1)
				{
					defaultFarClipPlane = MyCamera.farClipPlane;
				}
				MyCamera.farClipPlane = overridenFarClipPlane;

				// Reset to the saved value.
				clippingPlaneDistance = SettingsManager.CurrentPlayerGlobalSettings.renderingDetailsInMeter;
			}

			// Set the clipping plane depending on the settings.
			if (SettingsManager.CurrentPlayerGlobalSettings.renderingDetailsInMeter <= clippingPlaneDistance)
			{
				// Set our clippingPlaneDistance to the value of the settings.
				clippingPlaneDistance = SettingsManager.CurrentPlayerGlobalSettings.renderingDetailsInMeter;
			}
			else if (SettingsManager.CurrentPlayerGlobalSettings.renderingDetailsInMeter <= defaultClippingPlaneDistance)
			{
				// Set our clippingPlaneDistance to the value of the settings.
				clippingPlaneDistance = SettingsManager.CurrentPlayerGlobalSettings.renderingDetailsInMeter;
			}
			else
			{
				// Set to the default value.
				clippingPlaneDistance = defaultClippingPlaneDistance;
			}

			// For all layers.
			for (int i = 0; i < farClipPlanedistances.Length; i++)
			{
				// Set the clipping plane.
				farClipPlanedistances[i] = clippingPlaneDistance;
			}

			// Set the layer 31, FarRenderNightmare.
			farClipPlanedistances[31] = clippingEffectPlaneDistance;

			// Set the clipping plane.
			MyCamera.layerCullDistances = farClipPlanedistances;
		}
	}

	/// <summary>
	/// When the player gets out of the trigger.
	/// </summary>
	/// <param name="other">The collider which gets out of the trigger.</param>
	public void TriggerExited(Collider other)
	{
		RestoreDefault();
	}

	private void RestoreDefault()
	{
		// Deactivate we are confirmed that the camera is out of the trigger (not in any other).
		IsCameraInTrigger = false;
		isCameraInThisTrigger = false;

		// We are still in another trigger, don't do anything.
		if (IsCameraInTrigger)
		{
			return;
		}

		// Restore the far clip plane.
		if (defaultFarClipPlane != -1 && Camera.main != null)
		{
			Camera.main.farClipPlane = defaultFarClipPlane;
			defaultFarClipPlane = -1f;
		}

		// Restore default.
		if (MyCamera != null)
		{
			// Null when this instance never applied distances; then nothing is restored.
			MyCamera.layerCullDistances = defaultPlanedistances;
		}
	}
}
