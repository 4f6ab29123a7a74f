/*
 * Once saved data and tile collection are ready, applies isWalkable to the tile at this object's
 * position; positions not already in a map are left unchanged.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;


public class TileSetCustomTile : MonoBehaviour
{
    [Tooltip("Set the tile to be walkable or not")] public bool isWalkable;


    private IEnumerator Start()
    {
        while (!SerializationManager.IsSerializationComplete)
        {
            yield return null;
        }

        while (!TileManager.instance.IsTileManagerDictCompleted)
        {
            yield return null;
        }

        TileManager.instance.UpdateTileStateInDictionary(this.transform.position, isWalkable);
    }
}
