/*
 * Stores groups of unreachable tile cells by area as a project asset. Each Tiles entry names an
 * area and lists TileGroup records, and each group pairs a parent cell with a list of child cells.
 */
using System;
using System.Collections.Generic;
using static AreaLocation;
using UnityEngine;

[CreateAssetMenu(fileName = "TileUnreachable", menuName = "ScriptableObjects/TileUnreachableSO", order = 2)]
public class TileUnreachableSO : ScriptableObject
{
    /// <summary>
    /// Starts empty rather than null, so a newly created asset can be read at once.
    /// </summary>
    [SerializeField] public List<Tiles> tileGroupsUnreachable = new List<Tiles>();
    [Serializable]
    public class Tiles
    {
        public string myTileLocationName;
        public AreaLocationName myTileLocation;
        public List<TileGroup> myTileGroup = new List<TileGroup>();
    }

    [Serializable]
    public class TileGroup
    {
        /// <summary>
        /// Cells are stored as Vector3Int positions, and a group with no children keeps an empty
        /// list.
        /// </summary>
        public Vector3Int parentTile;
        public List<Vector3Int> children = new List<Vector3Int>();
    }
}
