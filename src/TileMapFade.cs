/*
 * Applies one alpha value, taken from a UI slider, to every Tilemap under this object, inactive
 * ones included. The list of tilemaps is rebuilt on enable and whenever TileMapManager raises
 * MapLevelHasChanged. After a level change the stored slider alpha is applied again, so newly
 * found tilemaps match the slider.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

public class TileMapFade : MonoBehaviour
{
    private List<Tilemap> Tilemaps { get; set; } = new List<Tilemap>();

    /// <summary>
    /// Starts fully opaque; only UpdateCanvasGroupOpacity changes it.
    /// </summary>
    private float CurrentSliderAlphaValue { get; set; } = 1;

    private void OnEnable()
    {
        // Removing the handler before adding it keeps repeated enables from subscribing it twice.
        TileMapManager.MapLevelHasChanged -= MapLevelHasChanged;
        TileMapManager.MapLevelHasChanged += MapLevelHasChanged;

        UpdateTileMaps();
    }

    private void OnDisable()
    {
        TileMapManager.MapLevelHasChanged -= MapLevelHasChanged;
    }

    private void MapLevelHasChanged()
    {
        UpdateTileMaps();
        RefreshAlphaValue();
    }

    private void UpdateTileMaps()
    {
        Tilemaps.Clear();
        Tilemaps.AddRange(this.GetComponentsInChildren<Tilemap>(true).ToList());
    }

    private void RefreshAlphaValue()
    {
        for (int i = 0; i < Tilemaps.Count; i++)
        {
            // Each tilemap keeps its own RGB, and only the alpha is replaced.
            Tilemaps[i].color = new Color(Tilemaps[i].color.r, Tilemaps[i].color.g, Tilemaps[i].color.b,
                CurrentSliderAlphaValue);
        }
    }

    public void UpdateCanvasGroupOpacity(Slider slider)
    {
        CurrentSliderAlphaValue = slider.value;
        RefreshAlphaValue();
    }
}
