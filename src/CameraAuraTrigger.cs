/*
 * Swaps the Aura camera settings when a trigger is entered and puts them back on exit, disable or
 * destroy. On entry it finds the AuraCamera under the main camera, enables it and applies the
 * alternate base settings. When the light option is set, it also enables the AuraLight and saves
 * the directional light's intensity, color and shadows. Restoring either disables the camera or
 * reapplies the default settings, then writes back the saved light values. The camera part of
 * restoring does nothing unless entry ran first.
 */
using Aura2API;
using UnityEngine;

public class CameraAuraTrigger : MonoBehaviour
{
    /// <summary>
    /// Cached by TriggerEntered. It stays null until then, so restoring skips the camera step.
    /// </summary>
    private AuraCamera AuraCamera { get; set; }

    float DirectionalLightIntensity { get;set;}
    [SerializeField]
    private bool toggleAuraOnDirectionalLight = true;

    Color DirectionalLightColor { get; set; }
    LightShadows DirectionalLightShadows { get; set; }
    /// <summary>
    /// Set only by saving and never cleared here. Later exits therefore restore the values from the
    /// most recent entry.
    /// </summary>
    bool IsDirectionalLightSaved { get; set; }

    [Tooltip("The default aura settings before entering the nightmare more")]
    [SerializeField]
    private AuraBaseSettings currentAuraBaseSettings = null;

    [Tooltip("The nightmare more aura settings")]
    [SerializeField]
    private AuraBaseSettings AuraBaseSettings = null;

    [SerializeField]
    private bool disableAuraCameraOnEndLevel = false;

    public void TriggerEntered()
    {
        // 1st, grab the aura camera script in the main camera
        if (Camera.main != null)
        {
            AuraCamera = Camera.main.GetComponentInChildren<AuraCamera>(true);
            if (AuraCamera != null)
            {
                // Make sure to reenable it.
                AuraCamera.enabled = true;
                // Without alternate settings, the camera keeps whatever base settings it already
                // had.
                if (AuraBaseSettings != null)
                {
                    AuraCamera.frustumSettings.baseSettings = AuraBaseSettings;
                }
            }
        }

        if (toggleAuraOnDirectionalLight && LightManager.Instance != null)
        {
            LightManager.Instance.gameObject.GetComponentInChildren<AuraLight>(true).enabled = true;    
            SaveDirectionalLightInfo(false);
        }
    }

    /// <summary>
    /// True to restore the directional light, else it's just saved.
    /// </summary>
    private void SaveDirectionalLightInfo(bool isRestoreLight)
    {
        if (LightManager.Instance == null)
        {
            return;
        }

        if (!isRestoreLight)
        {
            // Takes the first active Light under the LightManager. Restoring uses the same lookup,
            // so it hits the same light while the hierarchy is unchanged.
            Light light = LightManager.Instance.gameObject.GetComponentInChildren<Light>();
            DirectionalLightIntensity = light.intensity;
            DirectionalLightColor = light.color;
            DirectionalLightShadows = light.shadows;
            IsDirectionalLightSaved = true;
        }
        else
        {
            Light light = LightManager.Instance.gameObject.GetComponentInChildren<Light>();
            light.intensity = DirectionalLightIntensity;
            light.color= DirectionalLightColor;
            light.shadows = DirectionalLightShadows;
        }
    }

    public void TriggerExited()
    { 
        UpdateAuraCameraSettings();
    }

    private void OnDisable()
    {
        // Restoring runs on disable and on destroy alike, so both can fire and the second pass
        // reapplies the same values.
        UpdateAuraCameraSettings();
    }

    private void OnDestroy()
    {
        UpdateAuraCameraSettings();
    }

    /// <summary>
    /// Restoring only happens if entry saved values first; otherwise the light is left as it is.
    /// </summary>
    private void UpdateAuraCameraSettings()
    {
        if (AuraCamera != null)
        {
            // This setting chooses between switching the camera off and returning it to the
            // default settings.
            if (disableAuraCameraOnEndLevel)
            {
                AuraCamera.enabled = false;
            }
            else
            {
                AuraCamera.frustumSettings.baseSettings = currentAuraBaseSettings;
            }
        }

        if (toggleAuraOnDirectionalLight && IsDirectionalLightSaved && LightManager.Instance != null)
        {
            // Switches the AuraLight that entry enabled off again.
            LightManager.Instance.gameObject.GetComponentInChildren<AuraLight>(true).enabled = false;
            SaveDirectionalLightInfo(true);
        }
    }
}
