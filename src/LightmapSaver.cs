/*
 * Collects lightmap data for the current level's renderers so it can be stored per object GUID.
 * Renderers come from the root object tagged InitializeLevel in the active scene, or in every
 * loaded scene when multiple lightmaps are requested.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LightmapSaver : MonoBehaviour
{
    public LightmapDataSO lightmapDataSO;
    public LightmapDataManagerSO lightmapDataManagerSO;

    public void SaveLightmaps(bool isMultiLightmaps = false)
    {
    }

    public List<LightmapDataSO.RendererLightmapInfo> SaveLightmapInfoForScene(bool isMultiLightmaps = false)
    {
        LevelManager.AllLevels sceneName;
        // Returns null when the active scene's name is not a LevelManager.AllLevels value.
        if (!System.Enum.TryParse(SceneManager.GetActiveScene().name, out sceneName))
        {
            return null;
        }

        List<LightmapDataSO.RendererLightmapInfo> log = new List<LightmapDataSO.RendererLightmapInfo>();
        List<Renderer> renderers = new List<Renderer>();

        if (isMultiLightmaps)
        {
            for (int i = 0; i < SceneManager.sceneCount; ++i)
            {
                // Includes inactive children of the first tagged root in each loaded scene.
                renderers.AddRange(SceneManager.GetSceneAt(i).GetRootGameObjects().Where(x => x.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.InitializeLevel))).FirstOrDefault().GetComponentsInChildren<Renderer>(true));
            }
        }
        else
        {
            renderers.AddRange(SceneManager.GetActiveScene().GetRootGameObjects().Where(x => x.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.InitializeLevel))).FirstOrDefault().GetComponentsInChildren<Renderer>(true));
        }

        foreach (Renderer renderer in renderers)
        {
            // An index of -1 means the renderer uses no baked lightmap, so it is left out.
            if (renderer.lightmapIndex != -1)
            {
                // Stores the atlas index and the scale-offset that place the renderer's UVs in it,
                // keyed by the GUID from lightmapDataManagerSO.
                LightmapDataSO.RendererLightmapInfo info = new LightmapDataSO.RendererLightmapInfo()
                {
                    guid = lightmapDataManagerSO.GetObjectGUID(renderer.gameObject),
                    lightmapIndex = renderer.lightmapIndex,
                    lightmapScaleOffset = renderer.lightmapScaleOffset,
                };

                log.Add(info);
            }
        }

        return log;
    }
}
