using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// AStarManager is responsible for managing the tiles that have a weighted path cost for the A* pathfinding algorithm.
/// Weighted paths can be overridden on demand, such as after a cinematic sequence or when the terrain changes dynamically.
/// </summary>
public class AStarManager : MonoBehaviour
{
    /// <summary>
    /// The key is the tile pair and the value is its extra cost; each pair is stored once, so a
    /// second add does not change the first weight.
    /// </summary>
    public Dictionary<CreatureTilesWeight.TileWeight, int> weightTilesOverride = new Dictionary<CreatureTilesWeight.TileWeight, int>();
    public static AStarManager Instance { get; set; }

    private void OnEnable()
    {
        // Only the first instance registers; later instances stay alive but are never reached
        // through Instance.
        if (!Instance)
            Instance = this;
    }

    // Add tiles to dictionary to weight them and return them on creature override pathfinding
    public void AddTilesToDictionary(CreatureTilesWeight.TileWeight tileWeight, int weight)
    {
        // The ContainsKey guard keeps Add from throwing on a duplicate key; a new weight for an
        // existing pair is dropped.
        if (!weightTilesOverride.ContainsKey(tileWeight))
            weightTilesOverride.Add(tileWeight, weight);
    }

    // Remove tiles from dictionary
    public void RemoveTilesToDictionary(CreatureTilesWeight.TileWeight tileWeight)
    {
        if (weightTilesOverride.ContainsKey(tileWeight))
            weightTilesOverride.Remove(tileWeight);
    }

    /// <summary>
    /// True when the position equals either end of any weighted pair; uses Vector3's approximate
    /// equality and a linear scan over all entries.
    /// </summary>
    public bool ReturnIfPositionIsOnWeightedTile(Vector3 position)
    {
        foreach (KeyValuePair<CreatureTilesWeight.TileWeight, int> entry in weightTilesOverride)
        {
            if (entry.Key.tileFromPos == position || entry.Key.tileToPos == position)
            {
                return true;
            }
        }
        return false;
    }
}
