/*
 * Stores baked lightmap sets, each with the levels it serves, color textures, lightmap mode, light
 * probes, and a per-renderer lightmap index and scale-offset keyed by GUID. GetLightMapData
 * returns the first set that lists a level, or null when none does.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "LightmapData", menuName = "ScriptableObjects/LightmapData")]

//Manage the Lightmapdata for each level
public class LightmapDataSO : ScriptableObject
{
    public List<LightMapData> lightMapData = new List<LightMapData>();

    [System.Serializable]

    public class LightMapData
    {
        public string name;
        public List<LevelManager.AllLevels> levels;
        public Texture2D[] lightmapColor;
        public LightmapsMode lightmapsMode;
        public LightProbes lightProbes;
        public List<RendererLightmapInfo> rendererLightmapInfos;
    }
    [System.Serializable]
    public class RendererLightmapInfo
    {
        /// <summary>
        /// Compared against LightmapGuidRenderer.guid on the scene's renderers when lightmaps are
        /// reassigned.
        /// </summary>
        public string guid;
        public int lightmapIndex;
        public Vector4 lightmapScaleOffset;
    }

    public LightMapData GetLightMapData(LevelManager.AllLevels level)
    {
        return lightMapData.Find(x => x.levels.Contains(level));
    }
}
