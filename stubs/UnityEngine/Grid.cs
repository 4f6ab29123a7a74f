// Stand-in for Unity's GridLayout and Grid: the cell layout of a rectangular grid, mapping cells to
// positions through the object's transform.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Only rectangular cells with no gap are mapped here; Unity's GridLayout also applies cellGap,
    /// cellSwizzle and hexagonal or isometric layouts.
    /// </summary>
    public class GridLayout : Behaviour
    {
        internal virtual Vector3 CellSize { get { return new Vector3(1f, 1f, 0f); } }

        Vector3 CellToLocal(Vector3Int cell) { var s = CellSize; return new Vector3(cell.x * s.x, cell.y * s.y, cell.z * s.z); }

        Vector3Int LocalToCell(Vector3 local) { var s = CellSize; return new Vector3Int(Cell(local.x, s.x), Cell(local.y, s.y), Cell(local.z, s.z)); }

        static int Cell(float v, float step) { return step == 0f ? 0 : (int)Math.Floor(v / step); }

        public Vector3 CellToWorld(Vector3Int cell) { return transform.TransformPoint(CellToLocal(cell)); }
        public Vector3Int WorldToCell(Vector3 world) { return LocalToCell(transform.InverseTransformPoint(world)); }
        public Vector3 GetCellCenterLocal(Vector3Int cell) { var s = CellSize; return CellToLocal(cell) + new Vector3(s.x / 2f, s.y / 2f, 0f); }
        public Vector3 GetCellCenterWorld(Vector3Int cell) { return transform.TransformPoint(GetCellCenterLocal(cell)); }
    }

    public class Grid : GridLayout
    {
        public Vector3 cellSize { get; set; } = new Vector3(1f, 1f, 0f);
        internal override Vector3 CellSize { get { return cellSize; } }
    }
}
