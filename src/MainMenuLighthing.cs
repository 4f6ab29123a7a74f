/*
 * Applies the main menu's lighting from a LightData on enable. It clears the main-menu lightmaps
 * and sets the directional light intensity and the camera clear flags and color. For trilight
 * ambience it also starts three coroutines that lerp the sky, equator and ground colors.
 */
using UnityEngine;

public class MainMenuLighthing : MonoBehaviour
{
    private void OnEnable()
    {
        if (lightData == null)
        {
            // Also searches inactive children, and a value already assigned in the Inspector is
            // kept.
            lightData = GetComponentInChildren<LightData>(true);
        }

        if (lightData != null)
        {
            ChangeColorLighting();
        }
        else
        {
            Debug.LogError("No LightData found in the children of " + gameObject.name);
        }
    }

    private void OnDisable()
    {
        // Stops the color lerps, so re-enabling starts fresh ones instead of running two sets at
        // once.
        StopAllCoroutines();
    }

    private void OnApplicationQuit()
    {
        StopAllCoroutines();
    }

    //We don't need source, we should change them all only on main menu
    private void ChangeColorLighting()
    {
        LightmapManager.Instance.ClearLightMaps(LevelManager.AllLevels.MainMenu);

        LightManager.Instance.SetDirectionalLightIntensity(lightData.lightClass);
        Camera.main.clearFlags = lightData.lightClass.cameraClearFlagsEnum;
        Camera.main.backgroundColor = lightData.lightClass.cameraColor;

        // Other ambient modes leave the ambient colors as they are.
        if (lightData.lightClass.ambientMode == UnityEngine.Rendering.AmbientMode.Trilight)
        {
            StartCoroutine(SetAmbiantColor.LerpSkyColor(lightData.lightClass.defaultAmbientSettings.skyColor));
            StartCoroutine(SetAmbiantColor.LerpEquatorColor(lightData.lightClass.defaultAmbientSettings.equatorColor));
            StartCoroutine(SetAmbiantColor.LerpGroundColor(lightData.lightClass.defaultAmbientSettings.groundColor));
        }
    }
    
    #region Editor Variables
    [Header("-= Default Setup =-")]
    [Tooltip("Default settings for the light in the main menu")]
    public LightData lightData;
    
    [SerializeField] private SetAmbiantColor.AmbientSettings defaultAmbientSettings = new SetAmbiantColor.AmbientSettings();
    #endregion
}
