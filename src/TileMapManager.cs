/*
 * Keeps one set of stacked tilemaps per elevation level for the world map and draws explored
 * tiles, notes and the player arrow onto them. After Start waits for TileHeightManager to finish
 * generating, it caches the scene components and the tile assets and builds AllTileMapsDict. Level
 * 0 wraps the serialized tilemaps, and every other elevation gets cloned copies. Other systems
 * push tiles in through UpdateTile, UpdatePlayerOrientation and UpdateTileMapOnReload, and the
 * SetCurrentTileMapLevel methods choose which levels are shown. Update reads the mouse over the
 * open map to show note tooltips and to open the create or remove note UI on the notes layer of
 * the current level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public class TileMapManager : MonoBehaviour
{
    /// <summary>
    /// Handler signature for MapLevelHasChanged; it is raised at the end of both
    /// SetCurrentTileMapLevel methods, after the layers have been switched.
    /// </summary>
    public delegate void OnMapLevelChanged();

    public static event OnMapLevelChanged MapLevelHasChanged;

    [Header("Visible TileMap Settings")]
    public int nbOftileMapLevels = 3;
    public List<Color> tileMapLevelColors = new()
    {
        Color.blue,
        Color.white,
        Color.red
    };
    /// <summary>
    /// Read by index in SetCurrentTileMapLevel: 0 for levels below the current one, 1 for the
    /// current level, 2 for levels above. It must hold at least three entries before a level is
    /// shown.
    /// </summary>
    public List<Material> tileMapMaterials = new();

    [SerializeField]
    [Space(10f)]
    [Tooltip("The Grid group that is used to pan the map")]
    private Transform GridTransform;

    [SerializeField]
    private GameObject environmentTileMap;

    [SerializeField]
    private GameObject gameplayTileMap;

    [SerializeField]
    private GameObject extraWallsTileMap;

    [SerializeField]
    private GameObject notesTileMap; //The tilemap associated with the notes (no colliders)

    [SerializeField]
    private Tilemap playerArrowTileMap;

    [SerializeField]
    private Camera CameraOrtho;

    public bool enableDebugInformation;

    /// <summary>
    /// Keyed by elevation level. Key 0 holds the serialized tilemaps, and every other key holds
    /// clones made in AddMissingTileMapDictOnLevelLoad.
    /// </summary>
    private Dictionary<int, TileMapReferences> AllTileMapsDict { get; set; } = new Dictionary<int, TileMapReferences>();

    /// <summary>
    /// Set by the first instance to be enabled; later instances don't replace it.
    /// </summary>
    public static TileMapManager Instance { get; set; }

    private Tilemap Tilemap { get; set; }

    private Grid Grid { get; set; }

    private UIMapNoteToolTip UIMapNoteToolTip { get; set; }

    /// <summary>
    /// The notes tilemap that hover, click, ReturnIfNoteExists and UpdateTileMapNote act on.
    /// PopulateTileMapDict resets it to level 0 and SetCurrentTileMapLevel moves it to the chosen
    /// level.
    /// </summary>
    private Tilemap CurrentNotesLevel { get; set; }

    private int CurrentPlayerLevel { get; set; } = 0; //Corresponds to the tilemap level the player is currently standing on

    /// <summary>
    /// Filled at the end of Start; ReturnTileFromName walks it, so tile lookups need Start to have
    /// finished.
    /// </summary>
    private Tile[] MapTiles { get; set; }

    /// <summary>
    /// Nullable so that the first arrow placement has no previous cell to erase.
    /// </summary>
    private Vector3Int? CurrentPlayerPosition { get; set; }

    private TileMapScale TileMapScale { get; set; }

    public class TileMapReferences //The references to all tilemaps needed 
    {
        public Tilemap environmentTileMap;
        public Tilemap gameplayTileMap;
        public Tilemap extraWallsTileMap;
        public Tilemap noteTileMap; //The reference to the tilemap with the notes (no colliders)

        public List<TilemapRenderer> tileMapsRenderer;
    }

    private void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// Coroutine: it polls once per frame until TileHeightManager exists and reports generation
    /// complete, because building the dictionary reads its elevationVariationList.
    /// </summary>
    private System.Collections.IEnumerator Start()
    {
        while (TileHeightManager.instance == null)
        {
            yield return null;
        }
        while (!TileHeightManager.instance.IsTileMapGenerationCompleted)
        {
            yield return null;
        }

        Tilemap = GetComponentInChildren<Tilemap>();
        Grid = GetComponentInChildren<Grid>();
        TileMapScale = GetComponentInChildren<TileMapScale>(true);
        UIMapNoteToolTip = GetComponentInChildren<UIMapNoteToolTip>();

        MapTiles = AssetsManager.Instance.myTilesAssets.ToArray();

        if (CameraOrtho == null)
        {
            Debug.LogError("No Orthographic Camera Found");
        }

        PopulateTileMapDict();
        yield return null;
    }

    private void Update()
    {
        if (WorldMapDisplay.instance == null)
        {
            return;
        }
        if (PlayerMovement.Instance == null)
        {
            return;
        }
        if(!WorldMapDisplay.instance.IsMapOpened)
        {
            return;
        }
        if (PlayerMovement.Instance.IsInNoteCreation)
        {
            return;
        }
        // The ray is taken before the bounds checks below; the checks drop mouse positions outside
        // the game window.
        Vector3 mPosition = CameraOrtho.ScreenToWorldPoint(Input.mousePosition);


        // Displays if there's a note written on it when hovering the mouse
        if (Input.mousePosition.x > Screen.width || Input.mousePosition.x < 0)
        {
            return;
        }
        if (Input.mousePosition.y > Screen.height || Input.mousePosition.y < 0)
        {
            return;
        }

        Vector3Int gridPosition = Grid.WorldToCell(mPosition);

        if(enableDebugInformation)
        {
            if (AllTileMapsDict.ContainsKey(CurrentPlayerLevel))
            {
                var spriteenvi = AllTileMapsDict[CurrentPlayerLevel].environmentTileMap.GetSprite(gridPosition);
                var spritegp = AllTileMapsDict[CurrentPlayerLevel].gameplayTileMap.GetSprite(gridPosition);
                var spriteExtraWalls = AllTileMapsDict[CurrentPlayerLevel].extraWallsTileMap.GetSprite(gridPosition);
                Debug.Log("Clicked Tiles: gp: " + spritegp + " envi: " + spriteenvi + " extra walls: " + spriteExtraWalls);
            }
            else
            {
                Debug.Log("key : " + CurrentPlayerLevel.ToString() + " is not contained in the dict");
            }
        }

        // Hover tooltip: it is shown only when the cell under the mouse holds a note sprite and no
        // tooltip is open already, so it isn't reopened every frame.
        if (CurrentNotesLevel != null)
        {
            var sprite = CurrentNotesLevel.GetSprite(gridPosition);
            if (sprite != null && !UIMapNoteToolTip.IsToolTipNoteEnabled)
            {
                // Screen point of the cell's origin corner, from CellToWorld, not of its centre.
                var dispCenterWorld = CameraOrtho.WorldToScreenPoint(Grid.CellToWorld(gridPosition));
                var lowLeftScreen = CameraOrtho.WorldToScreenPoint(Grid.GetCellCenterWorld(gridPosition));
                var topRightScreen = CameraOrtho.WorldToScreenPoint(Grid.GetCellCenterWorld(new Vector3Int(gridPosition.x + 1, gridPosition.y + 1, 0)));
                // Screen distance between the centres of this cell and its diagonal neighbour
                // (x+1, y+1), which gives the on-screen width and height of one cell.
                var cellViewSize = new Vector2(topRightScreen.x - lowLeftScreen.x, topRightScreen.y - lowLeftScreen.y);
                UIMapNoteToolTip.DisplayToolTip(CurrentPlayerLevel, gridPosition, dispCenterWorld, cellViewSize);
                if (enableDebugInformation)
                {
                    Debug.Log("Current Sprite Note is : " + sprite);
                }
            }
        }

        // On left click, a cell with no note opens the create popup and a cell with a note opens
        // the remove UI. Clicks over the map title, or before any notes layer is set, do nothing.
        if (Input.GetMouseButtonDown(0))
        {
            if (WorldMapTitle.IsMouseOverWorldMapTitle)
            {
                return;
            }
            if (CurrentNotesLevel == null)
            {
                return;
            }

            if (enableDebugInformation)
            {
                Vector3 calcPoint = Tilemap.GetCellCenterLocal(Tilemap.WorldToCell(gridPosition));
                Debug.Log(gridPosition.ToString() + " " + calcPoint.ToString());
                Debug.Log(CurrentNotesLevel.GetSprite(gridPosition));
            }

            if (!ReturnIfNoteExists(gridPosition))
            {
                DisplayCreateNoteUI(gridPosition);
            }
            else
            {
                DisplayRemoveNoteUI(gridPosition);
                if (enableDebugInformation)
                {
                    Debug.Log("Note Exists");
                }
            }
            // The click sound plays only when a note UI was opened, because both early returns
            // above skip it.
            if (UIAudioManager.Instance != null)
            {
                UIAudioManager.Instance.PlayButtonInteract();
            }
        }
    }

    private void DisplayRemoveNoteUI(Vector3Int notePos)
    {
        UIMapNotesManager.Instance.DisplayRemoveNoteUI(notePos);
    }

    private void DisplayCreateNoteUI(Vector3Int notePos)
    {
        UIMapNotesManager.Instance.PopupCreateNote(notePos);
    }

    /// <summary>
    /// An unknown spriteName gives a null tile from ReturnTileFromName, and SetTile with null
    /// empties the cell, which removes the note.
    /// </summary>
    public void UpdateTileMapNote(Vector3Int notePos, string spriteName)
    {
        CurrentNotesLevel.SetTile(notePos, ReturnTileFromName(spriteName));
    }

    /// <summary>
    /// Rebuilds every level from saved data. It first makes sure every elevation has a tilemap set,
    /// then wipes all four layers of each level. Next it redraws each visited tile into the level
    /// whose key equals its currentMapGroupInt, and last it puts back every stored note on its
    /// section's notes layer.
    /// </summary>
    public void UpdateTileMapOnReload()
    {
        AddMissingTileMapDictOnLevelLoad();
        foreach (KeyValuePair<int, TileMapReferences> tileMapEntry in AllTileMapsDict)
        {
            // Clearing first keeps tiles from a previous session from surviving on cells that
            // aren't visited in the loaded data.
            tileMapEntry.Value.environmentTileMap.ClearAllTiles();
            tileMapEntry.Value.gameplayTileMap.ClearAllTiles();
            tileMapEntry.Value.extraWallsTileMap.ClearAllTiles();
            tileMapEntry.Value.noteTileMap.ClearAllTiles();
        }

        foreach (KeyValuePair<Vector3Int, WorldMapManager.VisitedTilesAttributes> csvCord in WorldMapManager.Instance.visitedTilesAttributes)
        {
            if (csvCord.Value.hasBeenVisited)
            {
                foreach (KeyValuePair<int, TileMapReferences> tileMapEntry in AllTileMapsDict)
                {
                    if (tileMapEntry.Key == csvCord.Value.currentMapGroupInt)
                    {
                        Vector3Int positionInTileMap = WorldMapManager.Instance.ReturnPositionForMapTileSprite(csvCord.Value.vecIndexCoordinatesOnGrid);
                        tileMapEntry.Value.environmentTileMap.SetTile(positionInTileMap, ReturnTileFromName(csvCord.Value.spriteName));
                        // A tile that is not None goes to the gameplay layer, and a fence or wall
                        // to the extra walls layer, using the name of its fenceTileType: a tile
                        // may hold both, as the live map draws them (SetGameplayTileSprite).
                        if (csvCord.Value.tileType != TileVisibility.TileType.None)
                        {
                            tileMapEntry.Value.gameplayTileMap.SetTile(positionInTileMap, ReturnTileFromName(csvCord.Value.tileType.ToString()));
                        }
                        if (csvCord.Value.fenceType != TileVisibility.FenceType.None)
                        {
                            tileMapEntry.Value.extraWallsTileMap.SetTile(positionInTileMap, ReturnTileFromName(csvCord.Value.fenceTileType.ToString()));
                        }
                    }
                }
            }
        }

        // Notes are keyed by map section, and that key is matched against the elevation keys of
        // AllTileMapsDict. Sections with no matching level are skipped.
        foreach (KeyValuePair<int, List<UIMapNotesManager.Notes>> mapNote in UIMapNotesManager.Instance.notesDictPerMapSection)
        {
            foreach (KeyValuePair<int, TileMapReferences> tileMapEntry in AllTileMapsDict)
            {
                if (tileMapEntry.Key == mapNote.Key)
                {
                    foreach (UIMapNotesManager.Notes note in mapNote.Value)
                    {
                        tileMapEntry.Value.noteTileMap.SetTile(note.notePos, ReturnTileFromName(note.spriteName));
                    }
                }
            }
        }
    }

    /// <summary>
    /// True when any level strictly above (isChangingUp) or strictly below currentLvl has at least
    /// one environment tile; only the environment layer is counted. Example: with levels 0, 1 and 3
    /// and only level 3 drawn, going up from 1 gives true, and going down from 1 gives false.
    /// </summary>
    public bool CanChangeTileMapLevel(int currentLvl, bool isChangingUp)
    {
        foreach(KeyValuePair<int, TileMapReferences> tileMapEntry in AllTileMapsDict)
        {
            if(isChangingUp)
            {
                if(tileMapEntry.Key > currentLvl)
                {
                    if (tileMapEntry.Value.environmentTileMap.GetUsedTilesCount() > 0)
                    {
                        return true;
                    }
                }
            }
            else
            {
                if(tileMapEntry.Key < currentLvl)
                {
                    if (tileMapEntry.Value.environmentTileMap.GetUsedTilesCount() > 0)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Unlike CanChangeTileMapLevel, this checks only the exact key nextLvl, and it is false for a
    /// missing key as well as for an empty level.
    /// </summary>
    public bool IsNextTileMapAvailableForDisplay(int nextLvl)
    {
        if(AllTileMapsDict.ContainsKey(nextLvl))
        {
            if (AllTileMapsDict[nextLvl].environmentTileMap.GetUsedTilesCount() > 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Shows a window of levels around lvl and tints them by their position relative to it. lvl
    /// must be a key in the dictionary: if it isn't, IndexOf returns -1 and GetRange is given a
    /// negative count and throws.
    /// </summary>
    public void SetCurrentTileMapLevel(int lvl)
    {
        PopulateTileMapDict();

        List<int> tileMapKeys = new(AllTileMapsDict.Keys);
        tileMapKeys.Sort();

        // Example with nbOftileMapLevels 3 and sorted keys [-1, 0, 1, 2]: lvl 1 gives index 2,
        // halfRange 1, start 1 and end 3. That makes lower [0] and higher [2].
        int currentLevelIndex = tileMapKeys.IndexOf(lvl);
        int halfRange = nbOftileMapLevels / 2;
        int startIndex = Math.Max(0, currentLevelIndex - halfRange);
        int endIndex = Math.Min(tileMapKeys.Count - 1, currentLevelIndex + halfRange);

        // Both ranges are clamped by startIndex and endIndex, so at the lowest or highest level
        // one side is simply shorter or empty.
        List<int> lowerLevelKeys = tileMapKeys.GetRange(startIndex, currentLevelIndex - startIndex);
        List<int> higherLevelKeys = tileMapKeys.GetRange(currentLevelIndex + 1, endIndex - currentLevelIndex);

        foreach (KeyValuePair<int, TileMapReferences> tileMapEntry in AllTileMapsDict)
        {

            // Key 0 is always excluded here and goes to the hide branch. In the example above,
            // level 0 is hidden even though it is inside the window, so only levels 1 and 2 are
            // shown.
            if (tileMapKeys.IndexOf(tileMapEntry.Key) >= startIndex && tileMapKeys.IndexOf(tileMapEntry.Key) <= endIndex && tileMapEntry.Key != 0)
            {
                if (tileMapEntry.Key == tileMapKeys[currentLevelIndex])
                {
                    CurrentNotesLevel = tileMapEntry.Value.noteTileMap;
                }

                // The environment layer's active state stands for all four layers, which are
                // always switched together.
                if (!tileMapEntry.Value.environmentTileMap.gameObject.activeSelf)
                {
                    tileMapEntry.Value.environmentTileMap.gameObject.SetActive(true);
                    tileMapEntry.Value.gameplayTileMap.gameObject.SetActive(true);
                    tileMapEntry.Value.extraWallsTileMap.gameObject.SetActive(true);
                    tileMapEntry.Value.noteTileMap.gameObject.SetActive(true);
                }

                if (lowerLevelKeys.Contains(tileMapEntry.Key))
                {
                    // Only the three renderers in tileMapsRenderer are recoloured; the notes layer
                    // keeps its own material.
                    foreach(TilemapRenderer tileMap in tileMapEntry.Value.tileMapsRenderer)
                    {
                        tileMap.material = tileMapMaterials[0];
                    }
                }
                else if (higherLevelKeys.Contains(tileMapEntry.Key))
                {
                    foreach (TilemapRenderer tileMap in tileMapEntry.Value.tileMapsRenderer)
                    {
                        tileMap.material = tileMapMaterials[2];
                    }
                }
                else
                {
                    foreach (TilemapRenderer tileMap in tileMapEntry.Value.tileMapsRenderer)
                    {
                        tileMap.material = tileMapMaterials[1];
                    }
                }
            }
            else
            {
                if (tileMapEntry.Value.environmentTileMap.gameObject.activeSelf)
                {
                    tileMapEntry.Value.environmentTileMap.gameObject.SetActive(false);
                    tileMapEntry.Value.gameplayTileMap.gameObject.SetActive(false); 
                    tileMapEntry.Value.extraWallsTileMap.gameObject.SetActive(false);
                    tileMapEntry.Value.noteTileMap.gameObject.SetActive(false);
                }
            }
        }

        MapLevelHasChanged?.Invoke();
    }

    /// <summary>
    /// Shows only the exact level lvl and hides all others, with no material tint. Unlike
    /// SetCurrentTileMapLevel, it can show level 0.
    /// </summary>
    public void SetCurrentTileMapLevel2(int lvl)
    {
        PopulateTileMapDict();

        foreach (KeyValuePair<int, TileMapReferences> tileMapEntry in AllTileMapsDict)
        {
            if (tileMapEntry.Key == lvl)
            {
                CurrentNotesLevel = tileMapEntry.Value.noteTileMap;
                if(!tileMapEntry.Value.environmentTileMap.gameObject.activeSelf)
                {
                    tileMapEntry.Value.environmentTileMap.gameObject.SetActive(true);
                    tileMapEntry.Value.gameplayTileMap.gameObject.SetActive(true);
                    tileMapEntry.Value.extraWallsTileMap.gameObject.SetActive(true);
                    tileMapEntry.Value.noteTileMap.gameObject.SetActive(true);
                }
            }
            else
            {
                if(tileMapEntry.Value.environmentTileMap.gameObject.activeSelf)
                {
                    tileMapEntry.Value.environmentTileMap.gameObject.SetActive(false);
                    tileMapEntry.Value.gameplayTileMap.gameObject.SetActive(false);
                    tileMapEntry.Value.extraWallsTileMap.gameObject.SetActive(false);
                    tileMapEntry.Value.noteTileMap.gameObject.SetActive(false);
                }
                
            }
        }

        MapLevelHasChanged?.Invoke();
    }

    /// <summary>
    /// Idempotent: level 0 is wrapped only once. Each call still resets CurrentNotesLevel to level
    /// 0 and adds any elevations that are still missing.
    /// </summary>
    private void PopulateTileMapDict()
    {
        if (!AllTileMapsDict.ContainsKey(0))
        {
            AllTileMapsDict.Add(0, new TileMapReferences
            {
                environmentTileMap = environmentTileMap.GetComponent<Tilemap>(),
                gameplayTileMap = gameplayTileMap.GetComponent<Tilemap>(),
                noteTileMap = notesTileMap.GetComponent<Tilemap>(),
                extraWallsTileMap = extraWallsTileMap.GetComponent<Tilemap>(),
            });
            // The notes renderer is left out so that level tinting never changes the notes.
            AllTileMapsDict[0].tileMapsRenderer = new List<TilemapRenderer>
            {   
                environmentTileMap.transform.GetComponent<TilemapRenderer>(),
                gameplayTileMap.transform.GetComponent<TilemapRenderer>(),
                extraWallsTileMap.transform.GetComponent<TilemapRenderer>()
            };
        }

        CurrentNotesLevel = AllTileMapsDict[0].noteTileMap;
        AddMissingTileMapDictOnLevelLoad();
    }

    /// <summary>
    /// For each elevation in TileHeightManager's list without an entry, clones all four level 0
    /// tilemap objects under the same parent. Elevations that already have a key, including 0, are
    /// skipped.
    /// </summary>
    private void AddMissingTileMapDictOnLevelLoad()
    {
        Transform tilemapParent = environmentTileMap.transform.parent;

        for (int i = 0; i < TileHeightManager.instance.elevationVariationList.Count; i++)
        {
            if (!AllTileMapsDict.ContainsKey(TileHeightManager.instance.elevationVariationList[i]))
            {
                string currentStringLvl = "Lvl" + TileHeightManager.instance.elevationVariationList[i].ToString();

                // A clone copies the tiles the level 0 tilemap holds right now, so each clone is
                // cleared after it is made.
                GameObject newEnviTileMap = Instantiate(environmentTileMap, tilemapParent);
                string envLevelName = newEnviTileMap.name;
                // Keeps the name up to and including its last underscore and appends Lvl plus the
                // elevation. For example, A_B(Clone) becomes A_Lvl2. A name with no underscore
                // becomes just Lvl2.
                string environ_mapenvLevelName = envLevelName.Substring(0, envLevelName.LastIndexOf("_") + 1);
                newEnviTileMap.name = environ_mapenvLevelName + currentStringLvl;
                newEnviTileMap.GetComponent<Tilemap>().ClearAllTiles();

                GameObject newGameplayTileMap = Instantiate(gameplayTileMap, tilemapParent);
                string gameplayLevelName = newGameplayTileMap.name;
                string gameplay_mapgameplayLevelName = gameplayLevelName.Substring(0, gameplayLevelName.LastIndexOf("_") + 1);
                newGameplayTileMap.name = gameplay_mapgameplayLevelName + currentStringLvl;
                newGameplayTileMap.GetComponent<Tilemap>().ClearAllTiles();

                GameObject newExtraWallsTileMap = Instantiate(extraWallsTileMap, tilemapParent);
                string extraWallsTilemapLevelName = newExtraWallsTileMap.name;
                string extraWalls_mapextraWallsLevelName = extraWallsTilemapLevelName.Substring(0, extraWallsTilemapLevelName.LastIndexOf("_") + 1);
                newExtraWallsTileMap.name = extraWalls_mapextraWallsLevelName + currentStringLvl;
                newExtraWallsTileMap.GetComponent<Tilemap>().ClearAllTiles();

                GameObject newNotesTileMap = Instantiate(notesTileMap, tilemapParent);
                string notesLevelName = newNotesTileMap.name;
                string notes_mapNotesLevelName = notesLevelName.Substring(0, notesLevelName.LastIndexOf("_") + 1);
                newNotesTileMap.name = notes_mapNotesLevelName + currentStringLvl;
                newNotesTileMap.GetComponent<Tilemap>().ClearAllTiles();

                AllTileMapsDict.Add(TileHeightManager.instance.elevationVariationList[i], new TileMapReferences
                {
                    environmentTileMap = newEnviTileMap.GetComponent<Tilemap>(),
                    gameplayTileMap = newGameplayTileMap.GetComponent<Tilemap>(),
                    noteTileMap = newNotesTileMap.GetComponent<Tilemap>(),
                    extraWallsTileMap = newExtraWallsTileMap.GetComponent<Tilemap>()
                });
                AllTileMapsDict[TileHeightManager.instance.elevationVariationList[i]].tileMapsRenderer = new List<TilemapRenderer> 
                { 
                    newEnviTileMap.transform.GetComponent<TilemapRenderer>(),
                    newGameplayTileMap.transform.GetComponent<TilemapRenderer>(),
                    newExtraWallsTileMap.transform.GetComponent<TilemapRenderer>()
                };
            }
        }
    }

    /// <summary>
    /// Looks only at the notes layer of the current level, so the same cell on another level isn't
    /// checked.
    /// </summary>
    public bool ReturnIfNoteExists(Vector3Int notePos)
    {
        return CurrentNotesLevel.GetSprite(notePos) != null;
    }

    // Updates the tile map given a new sprite. If the tilemap is for gameplay
    // it updates the gameplay or extra walls tilemap instead.
    public void UpdateTile(Vector3Int position, string spriteName, int elevationLevel, bool isGameplay = false, bool isFenceType = false)
    {
        // If the map type has changed, change it
        if(CurrentPlayerLevel != elevationLevel)
        {
            CurrentPlayerLevel = elevationLevel;
        }

        // Calls for an elevation with no tilemap set are ignored silently, but CurrentPlayerLevel
        // has already been switched to that elevation.
        if (AllTileMapsDict.ContainsKey(elevationLevel))
        {
            if (isGameplay == false)
            {
                AllTileMapsDict[elevationLevel].environmentTileMap.SetTile(position, ReturnTileFromName(spriteName));
            }
            else
            {
                if(!isFenceType)
                {
                    AllTileMapsDict[elevationLevel].gameplayTileMap.SetTile(position, ReturnTileFromName(spriteName));
                }
                else
                {
                    AllTileMapsDict[elevationLevel].extraWallsTileMap.SetTile(position, ReturnTileFromName(spriteName));
                }
            }
        }
    }

    /// <summary>
    /// Only the environment layer counts as set. An unknown elevation is logged through Utils and
    /// returns false.
    /// </summary>
    public bool ReturnIfTileIsAlreadySet(Vector3Int tilePos, int elevationLevel)
    {
        if (AllTileMapsDict.ContainsKey(elevationLevel))
        {
            return AllTileMapsDict[elevationLevel].environmentTileMap.GetSprite(tilePos) != null;
        }
        else
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.NoConsoleDisplay, "Couldn't find the elevation level (IGNORING)! Key (int): " + elevationLevel.ToString() + " tilePos: " + tilePos.ToString(), Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
        }
        return false;
    }

    /// <summary>
    /// Keeps a single arrow on the map: it erases the previous cell before drawing the new one, and
    /// an unknown spriteName leaves the new cell empty.
    /// </summary>
    public void UpdatePlayerOrientation(Vector3Int playerPos, string spriteName)
    {
        if(CurrentPlayerPosition != null)
        {
            playerArrowTileMap.SetTile(CurrentPlayerPosition.Value, null);      
        }
        CurrentPlayerPosition = playerPos;
        playerArrowTileMap.SetTile(CurrentPlayerPosition.Value, ReturnTileFromName(spriteName));
    }

    /// <summary>
    /// Moves the grid opposite to the player cell, scaled by the current map zoom, to bring that
    /// cell to the parent's origin. Example: cell (3, -2, 1) at scale 2 gives (-6, 4, 1); z is
    /// passed through unscaled.
    /// </summary>
    public void CenterWorldMap(Vector3Int playerPos)
    {
        GridTransform.position = new Vector3(-playerPos.x * TileMapScale.CurrentScale, -playerPos.y * TileMapScale.CurrentScale, playerPos.z);
    }

    /// <summary>
    /// Linear search by asset name that returns the first match, or null if no asset has that name.
    /// Callers pass the null on to SetTile, which then empties the cell.
    /// </summary>
    private Tile ReturnTileFromName(string spriteName)
    {
        foreach (Tile tileInList in MapTiles)
        {
            if (tileInList.name == spriteName)
            {
                return tileInList;
            }
        }
        return null;
    }
}
