/*
 * Tests that WorldMapManager keeps a dictionary of map cells, keyed by tile position and built
 * from a TileManagerSO level. MakeMap fills the manager's field while its object is inactive and
 * then activates it, so the manager builds the dictionary from that data. The tests check that
 * party moves passed on through PlayerPositionManager mark tiles as visited, and that visits
 * survive a protobuf round trip. They also check that sprite names open toward neighbouring tiles,
 * and that TileVisibility objects register their tile type or fence on the nearest cell.
 */
using System.Collections.Generic;
using System.IO;
using ProtoBuf;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// WorldMapManager's memory of visited tiles, built from a TileManagerSO of four tiles on a
    /// 3-unit grid: A (0,0,0), B right of A, C above A, and S, a secret tile left of A.
    /// </summary>
    public class WorldMapTests
    {
        /// <summary>
        /// Tiles sit 3 units apart on the x-z plane, and their grid indices in Tile() follow the
        /// same layout.
        /// </summary>
        static readonly Vector3Int A = new Vector3Int(0, 0, 0);
        static readonly Vector3Int B = new Vector3Int(3, 0, 0);
        static readonly Vector3Int C = new Vector3Int(0, 0, 3);
        static readonly Vector3Int S = new Vector3Int(-3, 0, 0);

        static WorldMapManager MakeMap()
        {
            TestHost.Reset();
            TileManagerSO so = ScriptableObject.CreateInstance<TileManagerSO>();
            TileManagerSO.Tiles level = new TileManagerSO.Tiles();
            level.myTileProperties.Add(Tile(A, 0, 0, TileVisibility.TileType.None, false));
            level.myTileProperties.Add(Tile(B, 1, 0, TileVisibility.TileType.Chest, false));
            level.myTileProperties.Add(Tile(C, 0, 1, TileVisibility.TileType.None, false));
            level.myTileProperties.Add(Tile(S, -1, 0, TileVisibility.TileType.None, true));
            so.listOfTiles.Add(level);

            // Inactive until the scene has filled its field, so Awake builds from the level data.
            GameObject go = new GameObject("WorldMap");
            go.SetActive(false);
            WorldMapManager map = go.AddComponent<WorldMapManager>();
            // Sets the field by name, because the test cannot assign it directly.
            GameHost.Set(map, "tileManagerSO", so);
            go.SetActive(true);
            // Activation is what registers the manager as the static Instance.
            Assert.Same(map, WorldMapManager.Instance);
            return map;
        }

        static TileManagerSO.TileProperties Tile(Vector3Int pos, int x, int y, TileVisibility.TileType type, bool secret)
        {
            return new TileManagerSO.TileProperties { tilePositionInWorld = pos, vecIndexCoordinatesOnGrid = new Vector2Int(x, y), tileType = type, isTileSecret = secret };
        }

        /// <summary>
        /// The dictionary indexer throws for positions that have no cell, so use it only for tiles
        /// on the level.
        /// </summary>
        static bool Visited(WorldMapManager map, Vector3Int pos) => map.visitedTilesAttributes[pos].hasBeenVisited;

        /// <summary>The party's move reaches the map as PlayerPositionManager hands it on.</summary>
        static void MovePartyTo(Vector3 position)
        {
            // The position must be stored before UpdatePlayerPosition passes it on to the map.
            PlayerPositionManager.Instance.SetPlayerTransform(position, Quaternion.identity);
            PlayerPositionManager.Instance.UpdatePlayerPosition();
        }

        [Fact]
        public void PartyMoveMarksItsTileVisited_SecretAndOtherTilesStayUnvisited_AndVisitsSurviveSaveAndReload()
        {
            WorldMapManager map = MakeMap();
            GameObject player = new GameObject("Player");
            player.SetActive(false);
            player.AddComponent<PlayerMovement>();
            TestHost.Make<PlayerPositionManager>();
            TestHost.Make<SaveGameManager>();

            // This position snaps to (3, 0, 0), which is tile B.
            MovePartyTo(new Vector3(2.6f, 0.3f, -0.4f));
            // S is secret and undiscovered, so this move leaves it unvisited.
            MovePartyTo(new Vector3(-3f, 0f, 0f));
            // No tile sits at x = 30, so no cell is created there.
            MovePartyTo(new Vector3(30f, 0f, 0f));

            Assert.True(map.IsWorldMapReloaded);
            Assert.True(Visited(map, B));
            Assert.False(Visited(map, A));
            Assert.False(Visited(map, S));
            Assert.False(map.visitedTilesAttributes.ContainsKey(new Vector3Int(30, 0, 0)));

            // SaveGameManager's record of the map, then a load: ClearGame resets the map, the record
            // is read back and the level data fills in what the save lacks.
            MemoryStream file = new MemoryStream();
            // The Fixed32 prefix style must be the same on write and read.
            Serializer.SerializeWithLengthPrefix(file, map.visitedTilesAttributes, PrefixStyle.Fixed32);
            // Reset clears every visit, as ClearGame does during a load.
            map.Reset();
            Assert.False(Visited(map, B));

            // The stream is rewound so the read starts at the length prefix.
            file.Position = 0;
            map.visitedTilesAttributes = Serializer.DeserializeWithLengthPrefix<Dictionary<Vector3Int, WorldMapManager.VisitedTilesAttributes>>(file, PrefixStyle.Fixed32);
            // Removing C mimics a save that lacks a tile. UpdateTilesFromSO(true) refills it from
            // the level data as unvisited, with sprite "WD".
            map.visitedTilesAttributes.Remove(C);
            map.UpdateTilesFromSO(true);

            // B's visited flag comes back from the save, and its position, grid index and type
            // match the level.
            WorldMapManager.VisitedTilesAttributes b = map.visitedTilesAttributes[B];
            Assert.True(b.hasBeenVisited);
            Assert.Equal(B, b.pos);
            Assert.Equal(new Vector2Int(1, 0), b.vecIndexCoordinatesOnGrid);
            Assert.Equal(TileVisibility.TileType.Chest, b.tileType);
            Assert.Equal("WL", b.spriteName);
            Assert.False(Visited(map, A));
            Assert.False(Visited(map, C));
            Assert.Equal("WD", map.visitedTilesAttributes[C].spriteName);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void SpriteNamesOpenOnNeighbours_AndAFoundSecretOpensAndCanBeVisited()
        {
            WorldMapManager map = MakeMap();

            // Names are W followed by a letter for each open side. A has B to its right and C
            // above it, giving "WRU". The undiscovered S on its left is left closed.
            Assert.Equal("WRU", map.visitedTilesAttributes[A].spriteName);
            Assert.Equal("WL", map.visitedTilesAttributes[B].spriteName);
            Assert.Equal("WD", map.visitedTilesAttributes[C].spriteName);
            // An undiscovered secret tile cannot be marked visited.
            map.UpdateSpriteTileVisibility(S);
            Assert.False(Visited(map, S));

            // DoorSecret hands on the ground positions of the area it opens.
            map.UpdateSpriteTileNameSecret(S);

            // Once the secret is found, A also opens to the left, giving "WLRU", and S opens right
            // toward A, giving "WR".
            Assert.Equal("WLRU", map.visitedTilesAttributes[A].spriteName);
            Assert.Equal("WR", map.visitedTilesAttributes[S].spriteName);
            map.UpdateSpriteTileVisibility(S);
            Assert.True(Visited(map, S));
        }

        [Fact]
        public void TileObjectsRegister_IconOrFence_SecretTileClosesItsNeighbours_NonTilesIgnored()
        {
            WorldMapManager map = MakeMap();

            TileVisibility door = TestHost.Make<TileVisibility>();
            // (0.2, 0, 2.9) rounds to C's position (0, 0, 3), so the door type is stored on C.
            door.transform.position = new Vector3(0.2f, 0f, 2.9f);
            door.parentTransform = door.transform;
            door.tileType = TileVisibility.TileType.DoorUpDown;
            door.AddSpriteTileName();

            // Left at the origin, this wall lands on A. Its type goes into fenceTileType, and A's
            // tileType stays None.
            TileVisibility wall = TestHost.Make<TileVisibility>();
            wall.parentTransform = wall.transform;
            wall.tileType = TileVisibility.TileType.WallLeftRight;
            wall.fenceType = TileVisibility.FenceType.Wall;
            wall.AddSpriteTileName();

            WorldMapManager.VisitedTilesAttributes a = map.visitedTilesAttributes[A];
            Assert.Equal(TileVisibility.TileType.DoorUpDown, map.visitedTilesAttributes[C].tileType);
            Assert.Equal(TileVisibility.TileType.None, a.tileType);
            Assert.Equal(TileVisibility.FenceType.Wall, a.fenceType);
            Assert.Equal(TileVisibility.TileType.WallLeftRight, a.fenceTileType);

            // A secret room's tile: hidden from the map and closed in its neighbour's sprite.
            TileVisibilitySecret secret = TestHost.Make<TileVisibilitySecret>();
            // Placed on B, the secret tile removes R from A's name, leaving "WU", and B can no
            // longer be visited.
            secret.transform.position = new Vector3(3f, 0f, 0f);
            secret.parentTransform = secret.transform;
            secret.AddSpriteTileName();
            Assert.Equal("WU", a.spriteName);
            map.UpdateSpriteTileVisibility(B);
            Assert.False(Visited(map, B));

            // A tile object off the level's floor has no map cell.
            door.transform.position = new Vector3(9f, 0f, 9f);
            door.AddSpriteTileName();
            Assert.Equal(4, map.visitedTilesAttributes.Count);
        }
    }
}
