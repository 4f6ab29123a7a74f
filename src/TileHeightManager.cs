/*
 * Waits for TileManager to finish its tile dictionary, then builds a sorted list of the distinct
 * whole-number heights of the available floor tiles. IsTileMapGenerationCompleted signals when
 * that list is ready.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;


public class TileHeightManager : MonoBehaviour
{
    #region Singleton
    public static TileHeightManager instance;

    #endregion
    public bool IsTileMapGenerationCompleted { get; set; }

    // Start is called before the first frame update
    IEnumerator Start()
    {
        if (instance == null) instance = this;
        else Destroy(gameObject);

        while (TileManager.instance == null) yield return null;
        while (!TileManager.instance.IsTileManagerDictCompleted) yield return null;

        CollectFloorHeight();
    }

    public List<int> elevationVariationList = new List<int>();

    void CollectFloorHeight()
    {
        int val;
        foreach (KeyValuePair<Vector3, bool> kp in TileManager.instance.availableFloorTiles)
        {
            // The cast truncates toward zero, so a tile at y 2.7 counts as level 2 and one at -0.5
            // as level 0.
            val = (int)kp.Key.y;

            if (elevationVariationList.Count < 1)
            {
                elevationVariationList.Add(val);
            }
            else
            {
                if (!elevationVariationList.Contains(val)) elevationVariationList.Add(val);
            }


        }

        // Sorted ascending, so the first entry is the lowest floor level.
        elevationVariationList.Sort();
        IsTileMapGenerationCompleted = true;

    }
}
