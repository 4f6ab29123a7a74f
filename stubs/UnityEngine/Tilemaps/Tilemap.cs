// Stand-in for UnityEngine.Tilemaps: a tilemap keeps the tile of each cell, laid out by the Grid it
// sits under; tiles keep their sprite and colour. Nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Tilemaps
{
    public abstract class TileBase : ScriptableObject { }

    public class Tile : TileBase
    {
        public Sprite sprite { get; set; }
    }

    public class Tilemap : GridLayout
    {
        readonly Dictionary<Vector3Int, TileBase> m_Tiles = new Dictionary<Vector3Int, TileBase>();

        public Color color { get; set; } = Color.white;

        Grid LayoutGrid { get { return GetComponentInParent<Grid>(); } }
        internal override Vector3 CellSize { get { var g = LayoutGrid; return g != null ? g.cellSize : base.CellSize; } }

        // A null tile clears the cell.
        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null) m_Tiles.Remove(position);
            else m_Tiles[position] = tile;
        }

        public Sprite GetSprite(Vector3Int position)
        {
            var tile = m_Tiles.TryGetValue(position, out var t) ? t as Tile : null;
            return tile != null ? tile.sprite : null;
        }
        public void ClearAllTiles() { m_Tiles.Clear(); }

        // The number of different tiles placed.
        public int GetUsedTilesCount() { return m_Tiles.Values.Where(t => t != null).Distinct().Count(); }
    }

    public class TilemapRenderer : Renderer { }
}
