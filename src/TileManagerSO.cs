/*
 * Stores tile data grouped by level as a project asset. Each Tiles entry names a level and lists
 * TileProperties records, and each record holds a grid index, a world cell position, a tile type
 * and a secret flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/TileManagerSO", order = 1)]
public class TileManagerSO : ScriptableObject
{
    /// <summary>
    /// Starts empty rather than null, so a newly created asset can be read at once.
    /// </summary>
    public List<Tiles> listOfTiles = new List<Tiles>();
    [Serializable]
    public class Tiles
    {
        /// <summary>
        /// The name string and the level value are separate fields, and nothing here keeps them in
        /// agreement.
        /// </summary>
        public string myTileLevelName;
        public LevelManager.AllLevels myTileLevel;
        public List<TileProperties> myTileProperties = new List<TileProperties>();
    }

    [Serializable]
    public class TileProperties
    {
        /// <summary>
        /// The grid index is kept both as a string and as a Vector2Int, and each one is set on its
        /// own.
        /// </summary>
        public string stringIndexCoordinatesOnGrid;
        public Vector2Int vecIndexCoordinatesOnGrid;
        public Vector3Int tilePositionInWorld;
        public TileVisibility.TileType tileType;
        public bool isTileSecret;
    }

}
