/*
 * Marks the tile under this object unwalkable each time it is enabled, after saved data and tile
 * collection are ready, and walkable again on destroy.
 */
using UnityEngine;
using System.Collections;

public class TileSetDynamicUpdate : MonoBehaviour
{
    private void OnEnable()
    {
        StartCoroutine(UpdateTile());
    }

    private IEnumerator UpdateTile()
    {
        while (!SerializationManager.IsSerializationComplete)
        {
            yield return null;
        }

        while (!TileManager.instance.IsTileManagerDictCompleted)
        {
            yield return null;
        }

        TileManager.instance.UpdateTileStateInDictionary(this.transform.position, false);
    }

    private void OnDestroy()
    {
        // Disabling alone does not restore walkability; only destruction does.
        TileManager.instance.UpdateTileStateInDictionary(this.transform.position, true);
    }
}
