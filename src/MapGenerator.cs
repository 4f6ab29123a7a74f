using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MapGenerator : MonoBehaviour
{
    #region InitProperties
    public Sprite[] SpritesResources { get; set; }
    public string CurrentPlayerTileIndex { get; set; }
    public WorldMapDisplay WorldMapDisplay { get; set; }
    public static MapGenerator instance;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        LoadSpriteResources();
        WorldMapDisplay = GetComponent<WorldMapDisplay>();
    }
    #endregion

    #region MapGroupProperties
    public int CurrentMapGroupInt { get; set; }
    #endregion

    #region TileHeights

    /// <summary>
    /// When no elevation equals the player's offset y, CurrentMapGroupInt keeps its default of 0;
    /// if several equal it, the last one wins.
    /// </summary>
    void Start()
    {
        // Load the generated map.
        for (int i = 0; i < TileHeightManager.instance.elevationVariationList.Count; i++)
        {
            // Set the current map on the player's y height level.
            if (TileHeightManager.instance.elevationVariationList[i] == PlayerPositionManager.Instance.ReturnOffsetPlayerPosition().y)
            {
                CurrentMapGroupInt = TileHeightManager.instance.elevationVariationList[i];
            }
        }

        // Setup the correct tilemap according to the map group.
        TileMapManager.Instance.SetCurrentTileMapLevel(CurrentMapGroupInt);
    }
    #endregion

    #region MapSetups
    public void EnableMapSetup()
    {
        // This method's called when we display the map (Scene, world map). Set the current map group.
        SetCurrentMapGroup();

        // This method is used to enable the feinces and plot objects if the player npc is too close. It resets also entirely the grid.
        WorldMapManager.Instance.UpdateSpriteTileVisibility(PlayerPositionManager.Instance.ReturnOffsetPlayerPosition());

        // This method is used to center the map with the player arrow position.
        ReturnPlayerPositionWithArrowName(out var vecIndexCoordinatesOnGrid);
        TileMapManager.Instance.CenterWorldMap(vecIndexCoordinatesOnGrid);
    }

    private void SetCurrentMapGroup()
    {
        // Set the current map group
        int? currentIndex = ReturnCurrentMapGroupIndex();

        if (currentIndex.HasValue)
        {
            TileMapManager.Instance.SetCurrentTileMapLevel(TileHeightManager.instance.elevationVariationList[currentIndex.Value]);
        }
    }

    /// <summary>
    /// Outside a reload the level follows the player's current height; during a reload it takes the
    /// saved group of the tile being revealed, without refreshing the tilemap.
    /// </summary>
    public void UpdateMapVisibility(bool isReloading, int currentMapGroupInt)
    {
        // Making sure to only display the current map group elevation level when the player is not in an isReloading state.
        if (!isReloading)
        {
            if (CurrentMapGroupInt != PlayerPositionManager.Instance.ReturnOffsetPlayerPosition().y)
            {
                // Updating the map title with the current map group y level and display the correct tile sprites.
                CurrentMapGroupInt = PlayerPositionManager.Instance.ReturnOffsetPlayerPosition().y;
                TileMapManager.Instance.SetCurrentTileMapLevel(CurrentMapGroupInt);
            }
        }
        else
        {
            // If the player's state is reloading, we set the current map group.
            if (CurrentMapGroupInt != currentMapGroupInt)
            {
                CurrentMapGroupInt = currentMapGroupInt;
            }
        }
    }
    #endregion

    #region Increase/DecreaseMap
    public bool IncreaseCurrentMapGroup()
    {
        // Set the current map group
        var currentIndex = ReturnCurrentMapGroupIndex();

        if (currentIndex.HasValue)
        {
            // Check that an out of range index wasn't entered.
            if (TileHeightManager.instance.elevationVariationList.Count <= currentIndex.Value)
            {
                Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error,
                    "Index is out of bound : " + "index value: " + currentIndex.Value + " max index cnt: " + TileHeightManager.instance.elevationVariationList.Count);

                return false;
            }

            // Increase current map y level.
            int currentMapGroup = TileHeightManager.instance.elevationVariationList[currentIndex.Value];

            // The list is scanned from the start and the first higher, displayable level is taken,
            // so this assumes the elevation list is in ascending order to reach the nearest level
            // above.
            for (int i = 0; i < TileHeightManager.instance.elevationVariationList.Count; i++)
            {
                // if the next map exist group exist and it's the next map available...
                if (TileHeightManager.instance.elevationVariationList[i] > currentMapGroup && TileMapManager.Instance.IsNextTileMapAvailableForDisplay(TileHeightManager.instance.elevationVariationList[i]))
                {
                    // Update current map group.
                    CurrentMapGroupInt = TileHeightManager.instance.elevationVariationList[i];

                    TileMapManager.Instance.SetCurrentTileMapLevel(CurrentMapGroupInt);
                    // The level is already switched before this check, so a false result still
                    // leaves the new level shown.
                    return TileMapManager.Instance.CanChangeTileMapLevel(CurrentMapGroupInt, true);
                }
            }
        }

        return false;
    }

    public bool DecreaseCurrentMapGroup()
    {
        // Set the current map group
        var currentIndex = ReturnCurrentMapGroupIndex();

        if (currentIndex.HasValue)
        {
            // Check that an out of range index wasn't entered.
            if (TileHeightManager.instance.elevationVariationList.Count <= currentIndex.Value)
            {
                Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error,
                  "Index is out of bound : " + "index value: " + currentIndex.Value + " max index cnt: " + TileHeightManager.instance.elevationVariationList.Count);

                return false;
            }

            // Decrease current map y level.
            int currentMapGroup = TileHeightManager.instance.elevationVariationList[currentIndex.Value];

            // Scanning from the end picks the nearest displayable lower level under the same
            // ascending-order assumption.
            for (int i = TileHeightManager.instance.elevationVariationList.Count - 1; i >= 0; i--)
            {
                // if the next map exist group exist and it's the next map available...
                if (TileHeightManager.instance.elevationVariationList[i] < currentMapGroup && TileMapManager.Instance.IsNextTileMapAvailableForDisplay(TileHeightManager.instance.elevationVariationList[i]))
                {
                    // Update current map group.
                    CurrentMapGroupInt = TileHeightManager.instance.elevationVariationList[i];

                    TileMapManager.Instance.SetCurrentTileMapLevel(CurrentMapGroupInt);
                    return TileMapManager.Instance.CanChangeTileMapLevel(CurrentMapGroupInt, false);
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Null when CurrentMapGroupInt is not in the elevation list; the callers then do nothing and
    /// return false.
    /// </summary>
    private int? ReturnCurrentMapGroupIndex()
    {
        for (int i = 0; i < TileHeightManager.instance.elevationVariationList.Count; i++)
        {
            if (TileHeightManager.instance.elevationVariationList[i] == CurrentMapGroupInt)
            {
                return i;
            }
        }

        return null;
    }
    #endregion

    #region MapSpriteReveal
    public void UpdateSpriteIconForRevealedTile(string index, string spriteName, bool isPlayerPosition, WorldMapManager.VisitedTilesAttributes dictValue, bool isReloading, bool isDebugOverride)
    {
        // Updating maptile (Unvisited to visited).
        UpdateMapVisibility(isReloading, dictValue.currentMapGroupInt);

        #region RevealingMapTile
        // Tiles not already in visitedTilesAttributes are skipped, but the arrow is still updated
        // below.
        if (WorldMapManager.Instance.visitedTilesAttributes.ContainsKey(dictValue.pos))
        {
            // Getting map tile position
            Vector3Int mapTilePosition = WorldMapManager.Instance.ReturnPositionForMapTileSprite(dictValue.vecIndexCoordinatesOnGrid);

            // Making sure the tile is not already visited.
            if (!TileMapManager.Instance.ReturnIfTileIsAlreadySet(mapTilePosition, dictValue.currentMapGroupInt))
            {
                // Picking the right sprite.
                Sprite visitedTileSpriteInfo = ReturnRandomSpriteFromName(spriteName);

                // Setup visited map tile.
                if (visitedTileSpriteInfo != null)
                {
                    TileMapManager.Instance.UpdateTile(mapTilePosition, visitedTileSpriteInfo.name, dictValue.currentMapGroupInt);
                }
                else
                {
                    Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "A map tile hasn't been found for : " + spriteName);
                }

                SetGameplayTileSprite(dictValue, mapTilePosition);

                // Setting the default tilemap visited state to true.
                if (WorldMapManager.Instance.visitedTilesAttributes.ContainsKey(dictValue.pos))
                {
                    WorldMapManager.Instance.visitedTilesAttributes[dictValue.pos].hasBeenVisited = true;

                    if (visitedTileSpriteInfo != null)
                    {
                        // reset sprite name to teh default set value to OpenSea or else, instead of the scale house name
                        WorldMapManager.Instance.visitedTilesAttributes[dictValue.pos].spriteName = visitedTileSpriteInfo.name;
                    }
                }

                // Travel achievements are not advanced while in nightmare mode.
                if (!NightmareManager.Instance.IsPlayerInNightmareMode)
                {
                    PlayerManager.Instance.UpdateCustomAchievement(SteamworksAchievements.AchievementEnums.CompleteTravel1000);
                    PlayerManager.Instance.UpdateCustomAchievement(SteamworksAchievements.AchievementEnums.CompleteTravel10000);
                }
            }
        }
        #endregion

        // Updating the player position if he is part of that new sprite tile to display.
        UpdatePlayerArrowPosition(isPlayerPosition, index);
    }

    public void SetGameplayTileSprite(WorldMapManager.VisitedTilesAttributes dictValue, Vector3Int mapTilePosition)
    {
        // Setup Gameplay and Fences tile map sprites
        if (dictValue.tileType != TileVisibility.TileType.None || dictValue.fenceType != TileVisibility.FenceType.None)
        {
            Sprite tileInfo = null;

            if (dictValue.tileType != TileVisibility.TileType.None)
            {
                // Picking the right gameplay sprite.
                tileInfo = ReturnRandomSpriteFromName(dictValue.tileType.ToString());
                // tileInfo is used without a null check here, so a tile type with no matching
                // sprite throws before the later null log.
                TileMapManager.Instance.UpdateTile(mapTilePosition, tileInfo.name, dictValue.currentMapGroupInt, true);
            }

            if (dictValue.fenceType != TileVisibility.FenceType.None)
            {
                // The condition tests fenceType while the sprite is looked up from fenceTileType.
                tileInfo = ReturnRandomSpriteFromName(dictValue.fenceTileType.ToString());
                TileMapManager.Instance.UpdateTile(mapTilePosition, tileInfo.name, dictValue.currentMapGroupInt, true, true);
            }

            // tileInfo holds only the last lookup, so the fence result decides this message when
            // both types are set.
            if (tileInfo == null)
            {
                Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "A gameplay tile hasn't been found for : " + dictValue.tileType.ToString());
            }
        }
    }
    #endregion
    #region Player - World Map Position
    public void UpdatePlayerArrowPosition(bool isPlayerPosition, string index)
    {
        // The index is stored even when the map is closed so that EnableMapSetup can center on it
        // later.
        if (isPlayerPosition)
        {
            CurrentPlayerTileIndex = index;
        }

        if (isPlayerPosition && WorldMapDisplay.IsMapOpened)
        {
            string playerPositionWithArrowName = ReturnPlayerPositionWithArrowName(out Vector3Int vectorIndex);

            TileMapManager.Instance.UpdatePlayerOrientation(vectorIndex, playerPositionWithArrowName);
        }
    }
    #endregion
    #region Tile List and Overwrite
    [ConditionalHide("shouldOverwrite", true)]
    [SerializeField][Tooltip("Name of the TILE for the tile that has no wall.")]
    private string overwriteTileName = "WLRUD";
    [SerializeField][Tooltip("If TRUE, we force a specific tile to appear on the map instead of picking a random one.")]
    private bool shouldOverwrite;

    /// <summary>
    /// When a tile doesn't have a name like wall (WLUD, WLRU, etc ...) and it is not a default one like OpenSea, Jungle or Volcano.
    /// We work with a random selection in case we encounter multiples wall tile's possibility. In case we have multiples wall's tiles and the
    /// the shoulOverwrite is true, we reset the list and take only the overwriteTileName tile.
    /// </summary>
    private Sprite ReturnRandomSpriteFromName(string spriteName)
    {
        List<Sprite> mapSprites = new List<Sprite>();

        int count = 0;

        // count is not increased for null entries, so the index in the warning counts only
        // non-null sprites before it.
        foreach (var sprite in SpritesResources)
        {
            if (sprite == null)
            {
                Utils.DebugCustomDisplay(true, null, Utils.DebugCode.HighWarning, "The sprite is null from SpritesResources -> spriteName: " + spriteName + " current looking sprite at index: " + count);
                continue;
            }

            if (ReturnTrueForAlternativeTile(spriteName, sprite.name))
            {
                // On a match with overwriteTileName the list is reduced to that sprite and the
                // scan stops, so it is always chosen; without a match every candidate stays in the
                // random pool.
                if (shouldOverwrite)
                {
                    if (sprite.name == overwriteTileName)
                    {
                        mapSprites.Clear();
                        mapSprites.Add(sprite);
                        break;
                    }
                    else
                    {
                        mapSprites.Add(sprite);
                    }
                }
                else
                {
                    mapSprites.Add(sprite);
                }
            }

            count++;
        }

        if (mapSprites.Count > 0)
        {
            // The int overload of Random.Range excludes the maximum, so every candidate index can
            // be chosen.
            return mapSprites[UnityEngine.Random.Range(0, mapSprites.Count)];
        }

        // Null when no sprite name matches; callers that use the result directly need a match to
        // exist.
        return null;
    }

    /// <summary>
    /// It returns true if the two parameters equals. Else it returns false. Like Jungle equals Jungle.
    /// </summary>
    private bool ReturnTrueForAlternativeTile(string source, string compare)
    {
        if (string.IsNullOrEmpty(compare))
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.HighWarning, "The sprite compare name is null or empty -> source: " + source);
            return false;
        }

        // Only the text before the first underscore is compared, so "Jungle_2" matches "Jungle".
        // An underscore at position 0 leaves the name whole.
        int index = compare.IndexOf("_");

        if (index > 0)
        {
            compare = compare.Substring(0, index);
        }

        if (source == compare)
        {
            return true;
        }

        return false;
    }
    #endregion
    #region Player Arrow Sprites
    public string ReturnPlayerPositionWithArrowName(out Vector3Int playerPos)
    {
        if(CurrentPlayerTileIndex == null)
        {
            playerPos = Vector3Int.zero;
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "CurrentPlayerTileIndex is null");
            return "";
        }

        // The index is expected as "x_y", for example "12_7" gives (12, 7, 0); fewer than two
        // parts or non-numeric text makes this throw.
        string[] parts = CurrentPlayerTileIndex.Split('_');
        playerPos = new Vector3Int(int.Parse(parts[0]), int.Parse(parts[1]), 0);

        // Adjust the threshold based on your testing
        float threshold = .1f;

        // Yaw is divided into quarter turns and the threshold lifts values just below a whole
        // number, so 269.99 degrees gives 2.99 + 0.1 = 3 (left) instead of 2. Yaw near 360 gives 4
        // and wraps back to 0 (up).
        switch ((int)(Mathf.Abs(PlayerPositionManager.Player.transform.eulerAngles.y / 90f) + threshold) % 4)
        {
            case 0:
                return "PlayerArrowUp";
            case 1:
                return "PlayerArrowRight";
            case 2:
                return "PlayerArrowDown";
            case 3:
                return "PlayerArrowLeft";
            default:
                return "";
        }
    }
    #endregion
    #region Spritesheet
    private void LoadSpriteResources()
    {
        // Loaded only once; later Awake calls keep the first array.
        if (SpritesResources == null)
        {
            SpritesResources = AssetsManager.Instance.myMapSpritesAssets.ToArray();
        }
    }

    public void UpdateSecretSpriteFromName(WorldMapManager.VisitedTilesAttributes dictValue)
    {
        Vector3Int mapTilePosition = WorldMapManager.Instance.ReturnPositionForMapTileSprite(dictValue.vecIndexCoordinatesOnGrid);
        Sprite templateSprite = ReturnRandomSpriteFromName(dictValue.spriteName);
        // Throws when no sprite matches dictValue.spriteName, since the result is used without a
        // check.
        TileMapManager.Instance.UpdateTile(mapTilePosition, templateSprite.name, dictValue.currentMapGroupInt);
    }
    #endregion
}
