using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;

/// <summary>
/// The world map's memory of the floor tiles. Every tile of the level data (TileManagerSO) has an
/// entry keyed by its rounded world position, holding whether the party has been there and what
/// the map draws in its cell; SaveGameManager writes and reads the dictionary as it stands.
/// A tile is revealed when the party stands on it. Tiles of a secret area stay off the map, and
/// closed in their neighbours' sprites, until their secret is found.
/// </summary>
public class WorldMapManager : MonoBehaviour
{
    /// <summary>
    /// Serialized with protobuf-net; the member numbers are the wire format, so they must not be
    /// renumbered or reused.
    /// </summary>
    [System.Serializable]
    [ProtoContract]
    public class VisitedTilesAttributes
    {
        [ProtoMember(1)]
        public Vector3Int pos;

        /// <summary>
        /// Cell of the map tilemaps: x along world x, y along world z, in tiles.
        /// </summary>
        [ProtoMember(2)]
        public Vector2Int vecIndexCoordinatesOnGrid;

        [ProtoMember(3)]
        public bool hasBeenVisited;

        /// <summary>
        /// Environment sprite of the cell: "W" followed by the open sides among L, R, U, D (WLRUD
        /// has no wall) until the tile is drawn, then the name of the sprite picked for it.
        /// </summary>
        [ProtoMember(4)]
        public string spriteName;

        /// <summary>
        /// Gameplay icon of the cell (chest, stairs, door ...); None draws nothing.
        /// </summary>
        [ProtoMember(5)]
        public TileVisibility.TileType tileType;

        /// <summary>
        /// Whether the cell has a fence or a wall side; fenceTileType is the sprite drawn for it.
        /// </summary>
        [ProtoMember(6)]
        public TileVisibility.FenceType fenceType;

        [ProtoMember(7)]
        public TileVisibility.TileType fenceTileType;

        /// <summary>
        /// Elevation of the tile (its world y), the map level it is drawn on.
        /// </summary>
        [ProtoMember(8)]
        public int currentMapGroupInt;

        /// <summary>
        /// The tile's secret has been found: a load does not hide it again.
        /// </summary>
        [ProtoMember(9)]
        public bool isSecretFound;
    }

    /// <summary>
    /// The first instance to wake becomes the singleton; later ones do not replace it.
    /// </summary>
    public static WorldMapManager Instance { get; private set; }

    [SerializeField]
    [Tooltip("Floor tiles of every level; each one becomes a cell of the world map.")]
    private TileManagerSO tileManagerSO;

    [SerializeField]
    [Tooltip("World distance between two neighbouring floor tiles (the player's grid size).")]
    private int tileSize = 3;

    public Dictionary<Vector3Int, VisitedTilesAttributes> visitedTilesAttributes = new Dictionary<Vector3Int, VisitedTilesAttributes>();

    /// <summary>
    /// True once the tiles are built from the level data, or merged with the ones of a loaded
    /// save; tile registrations and the map drawing wait for it.
    /// </summary>
    public bool IsWorldMapReloaded { get; private set; }

    /// <summary>
    /// Positions of tiles whose secret has not been found yet.
    /// </summary>
    private HashSet<Vector3Int> SecretTiles { get; } = new HashSet<Vector3Int>();

    private bool IsNextTileSecret { get; set; }

    private bool IsNextTileDugHole { get; set; }

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            UpdateTilesFromSO(false);
        }
    }

    #region Tiles

    /// <summary>
    /// Builds the map tiles from the level data. Without isReloading the map starts over, every
    /// tile unvisited; with it the tiles just read from a save are kept as they are and only the
    /// tiles the save lacks are added. The secret tiles of the level data not found yet are hidden.
    /// </summary>
    public void UpdateTilesFromSO(bool isReloading)
    {
        if (!isReloading)
        {
            visitedTilesAttributes.Clear();
        }

        SecretTiles.Clear();

        if (tileManagerSO != null)
        {
            foreach (TileManagerSO.Tiles level in tileManagerSO.listOfTiles)
            {
                foreach (TileManagerSO.TileProperties tile in level.myTileProperties)
                {
                    if (tile.isTileSecret && !(visitedTilesAttributes.TryGetValue(tile.tilePositionInWorld, out VisitedTilesAttributes saved) && saved.isSecretFound))
                    {
                        SecretTiles.Add(tile.tilePositionInWorld);
                    }

                    if (!visitedTilesAttributes.ContainsKey(tile.tilePositionInWorld))
                    {
                        visitedTilesAttributes.Add(tile.tilePositionInWorld, new VisitedTilesAttributes
                        {
                            pos = tile.tilePositionInWorld,
                            vecIndexCoordinatesOnGrid = tile.vecIndexCoordinatesOnGrid,
                            tileType = tile.tileType,
                            currentMapGroupInt = tile.tilePositionInWorld.y
                        });
                    }
                }
            }
        }

        // Names are set once every tile exists, since each depends on its neighbours.
        foreach (VisitedTilesAttributes attributes in visitedTilesAttributes.Values)
        {
            if (!attributes.hasBeenVisited)
            {
                attributes.spriteName = ReturnSpriteTileName(attributes.pos);
            }
        }

        IsWorldMapReloaded = true;
    }

    /// <summary>
    /// Forgets every visit: the map starts over from the level data.
    /// </summary>
    public void Reset()
    {
        UpdateTilesFromSO(false);
    }

    /// <summary>
    /// Reveals the tile the party stands on, or is about to cross: it is marked visited and handed
    /// to the map, which draws it once and moves the player arrow when it is the party's tile.
    /// Positions that are not map tiles, and secret tiles not found yet, are ignored.
    /// </summary>
    public void UpdateSpriteTileVisibility(Vector3Int tilePosition)
    {
        if (SecretTiles.Contains(tilePosition) || !visitedTilesAttributes.TryGetValue(tilePosition, out VisitedTilesAttributes attributes))
        {
            return;
        }

        bool isPlayerPosition = PlayerPositionManager.Instance != null && PlayerPositionManager.Instance.ReturnOffsetPlayerPosition() == tilePosition;
        RevealTile(attributes, isPlayerPosition, false);
    }

    /// <summary>
    /// Debug reveal of a tile, secret or not, leaving the player arrow where it is.
    /// </summary>
    public void DebugMapDisplay(Vector3Int tilePosition)
    {
        if (visitedTilesAttributes.TryGetValue(tilePosition, out VisitedTilesAttributes attributes))
        {
            RevealTile(attributes, false, true);
        }
    }

    private void RevealTile(VisitedTilesAttributes attributes, bool isPlayerPosition, bool isDebugOverride)
    {
        attributes.hasBeenVisited = true;

        if (MapGenerator.instance != null)
        {
            MapGenerator.instance.UpdateSpriteIconForRevealedTile(ReturnTileIndex(attributes.vecIndexCoordinatesOnGrid), attributes.spriteName, isPlayerPosition, attributes, false, isDebugOverride);
        }
    }

    /// <summary>
    /// Cell of the map tilemaps for a grid index.
    /// </summary>
    public Vector3Int ReturnPositionForMapTileSprite(Vector2Int vecIndexCoordinatesOnGrid)
    {
        return new Vector3Int(vecIndexCoordinatesOnGrid.x, vecIndexCoordinatesOnGrid.y, 0);
    }

    /// <summary>
    /// Grid index as the map keeps it for the player arrow: "x_y".
    /// </summary>
    private string ReturnTileIndex(Vector2Int vecIndexCoordinatesOnGrid)
    {
        return vecIndexCoordinatesOnGrid.x + "_" + vecIndexCoordinatesOnGrid.y;
    }

    #endregion

    #region Tile registration

    /// <summary>
    /// Marks the next tile registered by AddSpriteTileName as secret (or not).
    /// </summary>
    public void AddSpriteTileNameSecret(bool isSecret)
    {
        IsNextTileSecret = isSecret;
    }

    /// <summary>
    /// Marks the next tile registered by AddSpriteTileName as a hole dug during play.
    /// </summary>
    public void AddSpriteTileNameDigHole(bool isDugHole)
    {
        IsNextTileDugHole = isDugHole;
    }

    /// <summary>
    /// Records what a TileVisibility object puts on its tile: a fence or wall side (fenceType not
    /// None, drawn with the tileType's sprite) or the gameplay icon, None removing it. A secret
    /// tile is hidden until found; a dug hole on a tile already drawn is drawn at once. Positions
    /// that are not floor tiles of the level data have no map cell and are ignored.
    /// </summary>
    public void AddSpriteTileName(Vector3Int tilePosition, TileVisibility.TileType tileType, TileVisibility.FenceType fenceType)
    {
        bool isSecret = IsNextTileSecret;
        bool isDugHole = IsNextTileDugHole;
        IsNextTileSecret = false;
        IsNextTileDugHole = false;

        if (!visitedTilesAttributes.TryGetValue(tilePosition, out VisitedTilesAttributes attributes))
        {
            return;
        }

        if (fenceType != TileVisibility.FenceType.None)
        {
            attributes.fenceType = fenceType;
            attributes.fenceTileType = tileType;
        }
        else
        {
            attributes.tileType = tileType;
        }

        if (isSecret && !attributes.isSecretFound && SecretTiles.Add(tilePosition))
        {
            UpdateSpriteNamesAround(tilePosition, false);
        }

        if (isDugHole && attributes.hasBeenVisited && MapGenerator.instance != null)
        {
            MapGenerator.instance.SetGameplayTileSprite(attributes, ReturnPositionForMapTileSprite(attributes.vecIndexCoordinatesOnGrid));
        }
    }

    /// <summary>
    /// The secret of the tile is found: it can be revealed, after a load too, and it and its
    /// neighbours get their sprite names again with the new opening; those already on the map are
    /// redrawn.
    /// </summary>
    public void UpdateSpriteTileNameSecret(Vector3Int tilePosition)
    {
        SecretTiles.Remove(tilePosition);
        if (visitedTilesAttributes.TryGetValue(tilePosition, out VisitedTilesAttributes attributes))
        {
            attributes.isSecretFound = true;
        }
        UpdateSpriteNamesAround(tilePosition, true);
    }

    private void UpdateSpriteNamesAround(Vector3Int tilePosition, bool shouldRedrawVisited)
    {
        Vector3Int[] positions =
        {
            tilePosition,
            tilePosition + Vector3Int.left * tileSize,
            tilePosition + Vector3Int.right * tileSize,
            tilePosition + new Vector3Int(0, 0, tileSize),
            tilePosition + new Vector3Int(0, 0, -tileSize)
        };

        foreach (Vector3Int position in positions)
        {
            if (!visitedTilesAttributes.TryGetValue(position, out VisitedTilesAttributes attributes) || (attributes.hasBeenVisited && !shouldRedrawVisited))
            {
                continue;
            }

            attributes.spriteName = ReturnSpriteTileName(position);

            if (attributes.hasBeenVisited && MapGenerator.instance != null)
            {
                MapGenerator.instance.UpdateSecretSpriteFromName(attributes);
            }
        }
    }

    /// <summary>
    /// "W" then the sides opening on another tile of the same height, in the order L, R, U, D
    /// (left and right along world x, up and down along world z); a secret tile not found yet
    /// counts as a wall. A lone tile gives "W", a crossing "WLRUD".
    /// </summary>
    private string ReturnSpriteTileName(Vector3Int tilePosition)
    {
        string spriteName = "W";

        if (IsOpenTile(tilePosition + Vector3Int.left * tileSize)) spriteName += "L";
        if (IsOpenTile(tilePosition + Vector3Int.right * tileSize)) spriteName += "R";
        if (IsOpenTile(tilePosition + new Vector3Int(0, 0, tileSize))) spriteName += "U";
        if (IsOpenTile(tilePosition + new Vector3Int(0, 0, -tileSize))) spriteName += "D";

        return spriteName;
    }

    private bool IsOpenTile(Vector3Int tilePosition)
    {
        return visitedTilesAttributes.ContainsKey(tilePosition) && !SecretTiles.Contains(tilePosition);
    }

    #endregion
}
