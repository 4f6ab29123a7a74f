/*
 * Applies baked lightmap data to a loaded level at runtime. GetLightMapData searches the
 * registered LightmapDataSO assets for an entry that names the level. SetLightMapData then
 * replaces the global LightmapSettings (textures, mode and probes), starts probe
 * tetrahedralization and remaps renderers in the scene named after the level. Renderers are
 * matched by a GUID kept in a LightmapGuidRenderer component, so the saved rendererLightmapInfos
 * only take effect for renderers whose component holds the same GUID that was stored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[CreateAssetMenu(fileName = "LightmapDataManager", menuName = "ScriptableObjects/LightmapDataManager")]
public class LightmapDataManagerSO : ScriptableObject
{
    public List<LightmapDataSO> lightMapDatasSO = new List<LightmapDataSO>();
    /// <summary>
    /// Returns the first entry with any LightMapData that lists the level, so order in
    /// lightMapDatasSO decides ties. Returns null when no asset matches.
    /// </summary>
    public LightmapDataSO.LightMapData GetLightMapData(LevelManager.AllLevels level)
    {
        foreach (var item in lightMapDatasSO)
        {
            // Every element is tested; an asset with an empty lightMapData list is skipped.
            foreach (var entry in item.lightMapData)
            {
                if (entry != null && entry.levels.Contains(level))
                {
                    return entry;
                }
            }
        }
        return null;
    }
    public void SetLightMapData(LevelManager.AllLevels level, LightmapDataSO.LightMapData data)
    {
        if (data != null)
        {
            // One LightmapData is built per color texture, in the same order, so a stored
            // lightmapIndex i refers to lightmapColor[i]; for example, three textures give valid
            // indices 0 to 2.
            var lightmaps = new LightmapData[data.lightmapColor.Length];
            for (int i = 0; i < data.lightmapColor.Length; i++)
            {
                lightmaps[i] = new LightmapData();
                lightmaps[i].lightmapColor = data.lightmapColor[i];
            }

            // LightmapSettings is global, so this assignment replaces the lightmaps for every
            // loaded scene, not just the target level.
            LightmapSettings.lightmaps = lightmaps;
            LightmapSettings.lightmapsMode = data.lightmapsMode;
            LightmapSettings.lightProbes = data.lightProbes;
            // Reassign rendererer according to each ID (using component lighmapguid)
            SetProbes();
            // Renderer remapping runs after the new lightmap array is installed, so the indices it
            // writes point into that array.
            ReassignedRenderer(level, data);

        }
        else
        {
            // Null data, for example when GetLightMapData found no match, only produces a high
            // warning and leaves the current lighting untouched.
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.HighWarning, "No LightmapData found for level " + level.ToString(),
                Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
        }
    }
    void ReassignedRenderer(LevelManager.AllLevels level, LightmapDataSO.LightMapData data)
    {
        // Create a dictionary to store renderers with their GUIDs
        Dictionary<string, Renderer> renderers = new Dictionary<string, Renderer>();
        // Every loaded scene is checked, but only one whose name equals the enum's ToString() is
        // used; a scene named differently from its AllLevels member contributes no renderers.
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            var Scene = SceneManager.GetSceneAt(i);
            if (Scene.name == level.ToString())
            {
                foreach (GameObject go in Scene.GetRootGameObjects())
                {
                    // Passing true includes inactive children, so disabled renderers are mapped
                    // too. If two renderers share a GUID, the one seen last keeps the dictionary
                    // slot.
                    foreach (Renderer renderer in go.GetComponentsInChildren<Renderer>(true))
                    {
                        string guid = GetObjectGUID(renderer.gameObject);
                        renderers[guid] = renderer;
                    }
                }
            }
        }
        //Assign lightmapData to renderer provided in the data based on their GUID
        bool isRenderersDone = false;
        // Each saved info is looked up by GUID; a miss is logged on its own and does not stop the
        // remaining entries.
        foreach (var rendererInfo in data.rendererLightmapInfos)
        {
            if (renderers.TryGetValue(rendererInfo.guid, out Renderer renderer))
            {
                renderer.lightmapIndex = rendererInfo.lightmapIndex;
                renderer.lightmapScaleOffset = rendererInfo.lightmapScaleOffset;
                isRenderersDone = true;
            }
            else
            {
                Utils.DebugCustomDisplay(true, null, Utils.DebugCode.MedWarning, "Renderer not found: " + rendererInfo.guid + "Current level checked: " + level.ToString(),
                Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            }
        }
        // The flag is set only when at least one renderer was updated, so this warning fires when
        // rendererLightmapInfos is empty or when every GUID missed.
        if (!isRenderersDone)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.HighWarning, "No renderer found for the level " + level.ToString() + "Lightmaps shouldn't be assigned correctly!",
                Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
        }
    }
    public void SetProbes()
    {
        // Rebuilds the probe tetrahedralization asynchronously after lightProbes has been
        // replaced; nothing here waits for it to finish.
        LightProbes.TetrahedralizeAsync();
    }
    public string GetObjectGUID(GameObject obj)
    {
        // If the object has no LightmapGuidRenderer, one is added and SetGuid is called before
        // guid is read, so this lookup can change the object it inspects.
        LightmapGuidRenderer guidComponent = obj.GetComponent<LightmapGuidRenderer>();
        if (guidComponent == null)
        {
            guidComponent = obj.AddComponent<LightmapGuidRenderer>();
            guidComponent.SetGuid();
        }
        return guidComponent.guid;
    }
}
