/*
 * Turns underwater effects on and off as tagged colliders enter and leave this trigger. Each
 * tagged entry raises WaterManager's shared hazard counter and sets the type to Water. The first
 * entry also starts water audio, raises the static PlayerWater event, shows the caustic projector
 * and fades render fog toward the configured color and density. A tagged exit lowers the counter,
 * and effects are torn down only once no entry remains. WaterManager.Instance must exist before
 * any trigger fires.
 */
using Aura2API;
using System.Collections;
using UnityEngine;

// Detect if the player is in the water, an apply proper visual
public class WaterDetection : MonoBehaviour
{
    #region EVENTS
    /// <summary>
    /// Handlers get true with Water on the first tagged entry, and false with Water from every
    /// teardown.
    /// </summary>
    public delegate void OnPlayerWater(bool isInside, WaterManager.HazardEnumType hazardType);
    /// <summary>
    /// Because the event is static, subscribers hear every WaterDetection in the scene.
    /// </summary>
    public static event OnPlayerWater PlayerWater;
    #endregion

    #region CACHE
    /// <summary>
    /// Only read in SetCameraEffect, after the fog checks, so the Aura camera is toggled only while
    /// fog is enabled.
    /// </summary>
    [SerializeField] private bool enableAura = false;
    [SerializeField] private GameObject projector;
    [SerializeField] private WaterAudio waterAudio;
    [SerializeField] private bool enableCaustic = true;

    [Space(6)]
    [Tooltip("Do we want the fog when underwater")]
    [SerializeField] private bool isFogEnabled = true;
    [ConditionalHide("isFogEnabled", true)]
    [SerializeField] private Color fogColor;
    [ConditionalHide("isFogEnabled", true)]
    [SerializeField] private float fogDensitySpeed = 0.25f;
    [ConditionalHide("isFogEnabled", true)]
    [SerializeField] private FogMode fogMode = FogMode.Exponential;

    [ConditionalHide("isFogEnabled", true)]
    [SerializeField] private bool isFogDeep;
    [SerializeField, ConditionalHide("isFogDeep", true)]
    [Tooltip("Change the Color for deep underground area")] private Color fogDeepColor;

    [ConditionalHide("isFogDeep", true)]
    [SerializeField]
    [Tooltip("Mode is exponential - Change the Density for deep underground area")] private float fogDeepDensity;
    [SerializeField]
    [Tooltip("Mode is exponential")]
    [ConditionalHide("isFogEnabled", true)]
    private float fogDensity;
    bool IsApplicationQuitting
    {
        get;
        set;
    }
    #endregion

    #region UNITY API
    private void Awake()
    {
        if (projector == null) { Debug.LogError("No projector detected!", gameObject); return; }

        // Keeps caustics hidden until the first tagged entry.
        projector.SetActive(false);
    }
    #endregion

    #region TRIGGER STUFF
    /// <summary>
    /// Every entry checks the tag; only the first starts audio, event and caustics, later entries just
    /// reapply the camera effect, and every tagged call counts one more hazard entry.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        // The branch depends on whether the counter was already above zero, so overlapping water
        // volumes start audio, the event and caustics only once.
        if (!WaterManager.Instance.IsPlayerInHazard)
        {
            if (!other.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.PlayerWaterTrigger))) return;

            waterAudio.UpdatePlayerInWater(true);

            PlayerWater?.Invoke(true, WaterManager.HazardEnumType.Water);
            projector.SetActive(enableCaustic);
            SetCameraEffect(true);
        }
        else
        {
            if (!other.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.PlayerWaterTrigger))) return;

            SetCameraEffect(true);
        }

        // Incremented only for tagged colliders, matching exit, which decrements only for tagged
        // ones, so the count balances.
        WaterManager.Instance.IsPlayerInHazard = true;
        WaterManager.Instance.HazardType = WaterManager.HazardEnumType.Water;
    }

    private void OnTriggerExit(Collider other)
    {
        // Untagged colliders leave the shared counter untouched.
        if (!other.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.PlayerWaterTrigger))) return;

        // This decrements the counter; for example, inside two volumes, leaving one takes the
        // count from 2 to 1 and the next check returns with effects kept on.
        WaterManager.Instance.IsPlayerInHazard = false;

        if (WaterManager.Instance.IsPlayerInHazard) return;

        WaterManager.Instance.HazardType = WaterManager.HazardEnumType.None;
        // Passing false tells the audio that the player left, without resetting the manager.
        DisableCameraEffect(false);
    }

    private void OnDisable()
    {
        StopAllCoroutines();
        // The true path also zeroes the manager's counter and type, and calls DisabledWater
        // instead of UpdatePlayerInWater.
        DisableCameraEffect(true);
    }

    private void DisableCameraEffect(bool isOnDisabled)
    {
        SetCameraEffect(false);
        PlayerWater?.Invoke(false, WaterManager.HazardEnumType.Water);
        if (!isOnDisabled)
        {
            waterAudio.UpdatePlayerInWater(false);
        }
        else
        {
            WaterManager.Instance.ResetTeamInHazard();
            waterAudio.DisabledWater();
        }

        projector.SetActive(false);
    }


    private void SetCameraEffect(bool isEnabled)
    {
        if (CameraSetup.Instance == null) return;
        if (CameraSetup.Instance.PlayerCamera == null) { return; }
        // This early return also skips the Aura toggle below.
        if (!isFogEnabled) return;
        if (!IsApplicationQuitting)
        {
            // Enabling fades through coroutines, while disabling snaps color and density to the
            // configured target values rather than restoring earlier ones.
            RenderSettings.fog = isEnabled;

            if (isEnabled)
            {
                StartCoroutine(LerpFogColor());
            }
            else
            {
                RenderSettings.fogColor = ReturnCurrentFogColor();
            }

            if (isEnabled)
            {
                StartCoroutine(SetFogDensity());
            }
            else
            {
                RenderSettings.fogDensity = ReturnCurrentFogDensity();
            }

            RenderSettings.fogMode = fogMode;
        }

        if (enableAura) { CameraSetup.Instance.PlayerCamera.gameObject.GetComponent<AuraCamera>().enabled = isEnabled; }
    }

    Color ReturnCurrentFogColor()
    {
        if (!isFogDeep) return fogColor;
        else return fogDeepColor;
    }

    float ReturnCurrentFogDensity()
    {
        if (!isFogDeep) return fogDensity;
        else return fogDeepDensity;
    }

    private IEnumerator LerpFogColor()
    {
        float t = 0;
        // t grows by frame time and each frame lerps from the current color, so the fade eases in
        // and ends after about one second; at 60 fps the first frame closes about 1.7% of the gap.
        while (t <= 1)
        {
            t += Time.deltaTime;
            RenderSettings.fogColor = Color.Lerp(RenderSettings.fogColor, ReturnCurrentFogColor(), t);
            yield return null;
        }

        RenderSettings.fogColor = ReturnCurrentFogColor();
        yield return null;
    }

    private IEnumerator SetFogDensity()
    {
        // The direction is fixed at the start; if density already equals the target, isIncreasing
        // is false and the loop exits at once.
        bool isIncreasing = RenderSettings.fogDensity < ReturnCurrentFogDensity();
        int modifier = isIncreasing == true? 1 : -1;

        while (isIncreasing ? RenderSettings.fogDensity < ReturnCurrentFogDensity() : RenderSettings.fogDensity > ReturnCurrentFogDensity())
        {
            RenderSettings.fogDensity += Time.deltaTime * fogDensitySpeed * modifier;
            yield return null;
        }

        // Clamps the overshoot from the last step onto the exact target.
        RenderSettings.fogDensity = ReturnCurrentFogDensity();
        yield return null;
    }
    #endregion
}
