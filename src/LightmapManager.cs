/*
 * Applies or clears baked lightmap data per level through a LightmapDataManagerSO asset, which
 * does the storage and probe work.
 */
using UnityEngine;

public class LightmapManager : MonoBehaviour
{
    public static LightmapManager Instance { get; private set; }
    public LightmapDataManagerSO lightmapDataManagerSO;

    private void Awake()
    {
        if(Instance == null)
        {
            Instance = this;
        }
    }

    public void SetLightmapDataForLoadedLevel(LevelManager.AllLevels loadedLevel)
    {
        LightmapDataSO.LightMapData mapData = lightmapDataManagerSO.GetLightMapData(loadedLevel);

        if (mapData != null)
        {
            LoadLightmaps(mapData, loadedLevel);
        }
        else
        {
            // With no data for the level, the global lightmap array is emptied and light probes
            // are removed.
            ClearLightMapsOnly();
        }
    }

    public void LoadLightmaps(LightmapDataSO.LightMapData data, LevelManager.AllLevels level)
    {
        lightmapDataManagerSO.SetLightMapData(level, data);
    }

    public LightmapDataSO.LightMapData GetLightmapsData(LevelManager.AllLevels level)
    {
        return lightmapDataManagerSO.GetLightMapData(level);
    }

    public void ClearLightMaps(LevelManager.AllLevels level)
    {
        foreach (MeshRenderer MR in FindObjectsByType<MeshRenderer>(FindObjectsInactive.Include, FindObjectsSortMode.None))
        {
            // AllLevels.None matches renderers in every loaded scene; otherwise only renderers
            // whose scene name equals the enum name.
            if(MR.gameObject.scene.name == level.ToString() || level == LevelManager.AllLevels.None)
            {
                // An index of -1 tells Unity the renderer uses no lightmap.
                MR.lightmapIndex = -1;
                MR.lightmapScaleOffset = Vector4.zero;
            }
        }

        ClearLightMapsOnly();
        // Frees lightmap textures that are no longer referenced after the clear.
        Resources.UnloadUnusedAssets();
    }

    public void ClearLightMapsOnly()
    {
        LightmapData[] lightMapData = new LightmapData[0];
        LightmapSettings.lightmaps = lightMapData;
        LightmapSettings.lightProbes = null;
    }

    public void ForceRefreshProbes()
    {
        if (lightmapDataManagerSO != null)
        {
            lightmapDataManagerSO.SetProbes();
        }
    }
}
