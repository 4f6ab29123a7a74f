/*
 * Applies the nightmare-mode player settings and shortens the main camera's per-layer cull
 * distances while the player is inside the trigger. Enabling gives the spawn point to
 * NightmareManager, marks nightmare mode on and closes the world map. Disabling, leaving the
 * trigger or disabling the component all run RestoreDefault, which clears both values and restores
 * the cull distances.
 */
using Aura2API;
using I2.Loc;
using UnityEngine;

/// <summary>
/// Gameobject with the settings for the nightmare player setup. Spawnpoint and  camera & std setup.
/// </summary>
public class NightmareSettings : MonoBehaviour
{
    public Transform nightmareSpawnpoint;

    [SerializeField] private float clippingPlaneDistance = 30;
    [SerializeField] private float clippingEffectPlaneDistance = 60;
        

    /// <summary>
    /// There are 32 entries, one for each Unity layer. defaultPlanedistances is never written, so
    /// it stays all zero, and Unity treats a zero cull distance as the camera's far clip plane.
    /// </summary>
    float[] farClipPlanedistances = new float[32];
    float[] defaultPlanedistances = new float[32];

    private Camera MyCamera { get; set; }

    public void SetNightmareSettings(bool shouldEnable)
    {
        if (shouldEnable == true)
        {
            NightmareManager.Instance.NightmareSpawnpoint = nightmareSpawnpoint;
            NightmareManager.Instance.IsPlayerInNightmareMode = true;

            WorldMapDisplay.instance.CloseMapOnEscape();
        }
        else
        {
            RestoreDefault();
        }
    }

    #region CLIPPING PLANE FOR NIGHTMARE MODE
    /// <summary>
    /// Applies per-layer clipping planes to the main camera.
    /// </summary>
    public void TriggerEntered(Collider other)
    {
        if(Camera.main != null)
        {
            MyCamera = Camera.main.GetComponent<Camera>();

            // The distances are applied only when they are shorter than the camera's far clip
            // plane; otherwise the camera is left as it is.
            if (clippingPlaneDistance < MyCamera.farClipPlane)
            {
                for (int i = 0; i < farClipPlanedistances.Length; i++)
                {
                    farClipPlanedistances[i] = clippingPlaneDistance;
                }

                // Layer 31 gets the longer effect distance, for example 60 instead of the 30 used
                // for every other layer.
                farClipPlanedistances[31] = clippingEffectPlaneDistance;

                MyCamera.layerCullDistances = farClipPlanedistances;
            }
        }
    }

    public void TriggerExited(Collider other)
    {
        RestoreDefault();
    }

    private void OnDisable()
    {
        RestoreDefault();
    }

    /// <summary>
    /// Clean up outside of the nightmare level
    /// </summary>
    private void RestoreDefault()
    {
        NightmareManager.Instance.IsPlayerInNightmareMode = false;
        NightmareManager.Instance.NightmareSpawnpoint = null;

        // MyCamera is set only in TriggerEntered, so the cull distances are restored only after
        // the trigger has been entered once.
        if (MyCamera != null)
            MyCamera.layerCullDistances = defaultPlanedistances;
    }
    #endregion
}
