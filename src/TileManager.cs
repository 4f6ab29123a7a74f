/*
 * Holds floor-tile walkability maps keyed by rounded world position: one for the world map and one
 * per nightmare level, built in Awake from ScriptableObject tile lists. The availableFloorTiles
 * property picks the live map from NightmareManager's mode, and most adds, removes and queries go
 * through it after rounding the position with Utils.RoundPosition. IsTileManagerDictCompleted
 * becomes true only after both collections finish, and tile scripts wait on it before writing. A
 * separate flying-tile map is checked first on state updates, and helper methods list or pick
 * neighbour positions around a point for creature movement.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Profiling;
using Solvetec;

public class TileManager : MonoBehaviour
{

    /// <summary>
    /// Source of the world-map levels; each listOfTiles entry becomes one level with its tile
    /// positions.
    /// </summary>
    [SerializeField] private TileManagerSO myTileManagerSO;
    [SerializeField] private TileManagerSO myTileManagerNightmareSO;
    /// <summary>
    /// Every asset here adds its levels to the nightmare maps in CollectFloorTilesNightmare.
    /// </summary>
    [SerializeField] private List<TileManagerSO> myListOfTileManagerNightmareSO;
    /// <summary>
    /// Set by the first instance to wake; any later instance still builds its own maps but is not
    /// reachable through this field.
    /// </summary>
    public static TileManager instance;

    [SerializeField][Tooltip("List of levels that should not be included in the tile manager at runtime.")]
    private List<LevelManager.AllLevels> myListOfExcludedLevels = new List<LevelManager.AllLevels>();
    /// <summary>
    /// Per-level maps built alongside the world map but as separate dictionaries, so walkability
    /// changes made through availableFloorTiles in this class are not written into them.
    /// </summary>
    private Dictionary<LevelManager.AllLevels, Dictionary<Vector3, bool>> myDictOfAllLevelTiles = new Dictionary<LevelManager.AllLevels, Dictionary<Vector3, bool>>();

    public delegate void OnTileWalkStateChange(Vector3 position);
    /// <summary>
    /// Static, and raised only by InvokeTileWalkStateHasChanged; none of the update methods below
    /// raise it.
    /// </summary>
    public static event OnTileWalkStateChange TileWalkStateHasChanged;

    public void InvokeTileWalkStateHasChanged(Vector3 tilePosition)
    {
        // Rounded first so subscribers receive positions in the same key format the tile
        // dictionaries use.
        Vector3 tilePositionToUpdate = Utils.RoundPosition(tilePosition);

        TileWalkStateHasChanged?.Invoke(tilePositionToUpdate);
    }

    //-------------------------------normal rooms---------------------------------//
    private Dictionary<Vector3, bool> availableFloorTilesWorldMap = new Dictionary<Vector3, bool>();

    //---------------------------------for nightmare-------------------------------//
    [System.Serializable]
    public class NightmareFloorTilesProperties
    {
        public LevelManager.AllLevels nightmareLevel = LevelManager.AllLevels.Nightmare_Easy;
        /// <summary>
        /// Filled only at runtime by CollectFloorTilesNightmare; each entry gets its own
        /// dictionary.
        /// </summary>
        [SerializeField] public Dictionary<Vector3, bool> availableFloorTilesNightmare = new Dictionary<Vector3, bool>();
    }

    /// <summary>
    /// Cleared and rebuilt in Awake, one entry per level listing across all nightmare assets.
    /// </summary>
    [SerializeField] public List<NightmareFloorTilesProperties> nightmareFloorTilesProperties = new List<NightmareFloorTilesProperties>();
    //---------------------------------for nightmare-------------------------------//
    public Dictionary<Vector3, bool> availableFloorTiles
    {
        //This determines which tile are all tiles are available. At the very start, all tiles are set to walkable. If one of th tile
        //becomes unwalkable, it will be saved in this dictionary.
        get
        {
            // In nightmare mode the map for the level being loaded is used; this is null if no
            // nightmare entry has that level, a case ReturnIfTileExists checks for.
            if (NightmareManager.Instance != null && NightmareManager.Instance.IsPlayerInNightmareMode)
            {
                return ReturnFloorTilesForNightmareLevel(NightmareManager.Instance.myLevelToLoad);
            }
            else
            {
                return availableFloorTilesWorldMap;
            }
        }
    }

    //this dict saves all tiles per level and is used to save the tiles for each level
    public Dictionary<Vector3, bool> ReturnLevelTileMap(LevelManager.AllLevels myLevel)
    {
        // Null for excluded levels and for levels absent from myTileManagerSO.
        if (myDictOfAllLevelTiles.TryGetValue(myLevel, out Dictionary<Vector3, bool> outDict))
        {
            return outDict;
        }
        return null;
    }

    private Dictionary<Vector3, bool> ReturnFloorTilesForNightmareLevel(LevelManager.AllLevels currentNightmareLevel)
    {
        // Linear search, so if a level is listed twice the first entry wins.
        for (int i = 0; i < nightmareFloorTilesProperties.Count; i++)
        {
            if (nightmareFloorTilesProperties[i].nightmareLevel == currentNightmareLevel)
            {
                return nightmareFloorTilesProperties[i].availableFloorTilesNightmare;
            }
        }
        return null;
    }
    //-------------------------------nightmare----------------------------------//

    public Dictionary<Vector3, bool> restrictedFloorTiles = new Dictionary<Vector3, bool>();
    /// <summary>
    /// Checked before the floor map in UpdateTileStateInDictionary; in this class it is changed
    /// only through AddRemoveFlyingFloorTile.
    /// </summary>
    public Dictionary<Vector3, bool> flyingFloorTiles = new Dictionary<Vector3, bool>();

    public Dictionary<string, HashSet<Vector3>> ForbiddenPositionsForCampFire { get; set; } = new Dictionary<string, HashSet<Vector3>>();

    /// <summary>
    /// Set at the end of CollectFloorTilesNightmare; tile scripts poll it before touching the maps.
    /// </summary>
    public bool IsTileManagerDictCompleted { get; set; }

    private void Awake()
    {
        // Only the first instance claims the singleton.
        if (instance == null)
            instance = this;
        // World map first, nightmare second, because the nightmare pass is the one that sets
        // IsTileManagerDictCompleted.
        CollectFloorTiles();
        CollectFloorTilesNightmare();
    }

    private void CollectFloorTiles()
    {
        // Only the per-level map is cleared here; availableFloorTilesWorldMap is not.
        myDictOfAllLevelTiles.Clear();

        for (int i = 0; i < myTileManagerSO.listOfTiles.Count; i++)
        {
            // Excluded levels get neither a per-level map nor world-map entries.
            if (!myListOfExcludedLevels.Contains(myTileManagerSO.listOfTiles[i].myTileLevel))
            {
                // Each level may appear only once in listOfTiles, since Dictionary.Add throws on a
                // repeated key.
                myDictOfAllLevelTiles.Add(myTileManagerSO.listOfTiles[i].myTileLevel, new Dictionary<Vector3, bool>());

                for (int j = 0; j < myTileManagerSO.listOfTiles[i].myTileProperties.Count; j++)
                {
                    // The world map is shared by all levels, so a position already claimed by an
                    // earlier level is logged as a duplicate and left out of this level's map too;
                    // every tile starts walkable.
                    if (!availableFloorTilesWorldMap.ContainsKey(myTileManagerSO.listOfTiles[i].myTileProperties[j].tilePositionInWorld))
                    {
                        availableFloorTilesWorldMap.Add(myTileManagerSO.listOfTiles[i].myTileProperties[j].tilePositionInWorld, true);
                        myDictOfAllLevelTiles[myTileManagerSO.listOfTiles[i].myTileLevel].Add(myTileManagerSO.listOfTiles[i].myTileProperties[j].tilePositionInWorld, true);
                    }
                    else
                    {
                        Utils.DebugCustomDisplay(true, null, Utils.DebugCode.TileManagerFloorFound, "Found duplicates for ground tile! " + myTileManagerSO.listOfTiles[i].myTileLevel + " " + myTileManagerSO.listOfTiles[i].myTileProperties[j].tilePositionInWorld);
                    }
                }
            }
        }
    }

    //-------------------------------nightmare----------------------------------//
    private void CollectFloorTilesNightmare()
    {
        // Cleared so the list holds only this run's entries.
        nightmareFloorTilesProperties.Clear();
        // Tracks the entry just appended, equal to nightmareFloorTilesProperties.Count - 1 inside
        // the inner loop.
        int index = 0;
        for (int i = 0; i < myListOfTileManagerNightmareSO.Count; i++)
        {
            for (int j = 0; j < myListOfTileManagerNightmareSO[i].listOfTiles.Count; j++)
            {
                nightmareFloorTilesProperties.Add(new NightmareFloorTilesProperties()
                {
                    nightmareLevel = myListOfTileManagerNightmareSO[i].listOfTiles[j].myTileLevel
                });

                for (int k = 0; k < myListOfTileManagerNightmareSO[i].listOfTiles[j].myTileProperties.Count; k++)
                {
                    // Duplicates are detected within one nightmare level only; unlike the world
                    // map, different nightmare levels may share positions.
                    if (nightmareFloorTilesProperties[index].availableFloorTilesNightmare.TryAdd(myListOfTileManagerNightmareSO[i].listOfTiles[j].myTileProperties[k].tilePositionInWorld, true) == false)
                    {
                        Utils.DebugCustomDisplay(true, null, Utils.DebugCode.TileManagerFloorFound, "Found duplicates for ground tile in Nightmare! " + myListOfTileManagerNightmareSO[i].listOfTiles[j].myTileLevel +
                            " " + myListOfTileManagerNightmareSO[i].listOfTiles[j].myTileProperties[k].tilePositionInWorld);
                    }
                }
                index++;
            }
        }

        IsTileManagerDictCompleted = true;
    }

    //-------------------------------nightmare----------------------------------//

    public void UpdateTileStateInDictionary(Vector3 tilePos, bool isWalkable)
    {
        // Only existing keys are changed; an unknown position is ignored rather than added.
        Vector3 tilePosToUpdate = Utils.RoundPosition(tilePos);

        // A position present in the flying map is updated there alone, even if it is also a floor
        // tile.
        if (flyingFloorTiles.TryGetValue(tilePosToUpdate, out bool result))
        {
            flyingFloorTiles[tilePosToUpdate] = isWalkable;
        }
        else if (availableFloorTiles.TryGetValue(tilePosToUpdate, out bool result1))
        {
            availableFloorTiles[tilePosToUpdate] = isWalkable;
        }
    }

    public void AddRemoveTileToDictionary(Vector3 newTile, bool isWalkable)
    {
        newTile = Utils.RoundPosition(newTile);
        // Toggles presence: adds with isWalkable when absent, removes when present whatever
        // isWalkable is, so two calls with the same position leave the map as it was.
        if (availableFloorTiles.ContainsKey(newTile) == false)
        {
            availableFloorTiles.Add(newTile, isWalkable);
        }
        else
        {
            availableFloorTiles.Remove(newTile);
        }
    }

    public void AddTilesToDictionary(Vector3 newTile)
    {
        newTile = Utils.RoundPosition(newTile);

        // An existing entry keeps its value, so a tile already marked unwalkable stays unwalkable.
        if (availableFloorTiles.ContainsKey(newTile) == false)
        {
            availableFloorTiles.Add(newTile, true);
        }
    }

    public void RemoveTileFromDictionary(Vector3 tile)
    {
        tile = Utils.RoundPosition(tile);

        // An absent position is left alone.
        if (availableFloorTiles.TryGetValue(tile, out bool result))
        {
            availableFloorTiles.Remove(tile);
        }
    }

    public bool ReturnIfTileIsAvailable(Vector3 tilePos)
    {

        tilePos = Utils.RoundPosition(tilePos);

        // Missing and unwalkable positions both give false.
        if (availableFloorTiles.TryGetValue(tilePos, out bool result))
        {
            return result;
        }

        return false;
    }

    /// <summary>
    /// Rejects the player's move target (tolerance 0.25), restricted tiles when aStar is given,
    /// tiles that are missing or unwalkable, and tiles within minDistanceForCancelAction of the
    /// player's current position.
    /// </summary>
    public bool IsCreatureTileFree(AStar aStar, Vector3 positionToCheck, float minDistanceForCancelAction)
    {
        //if the creature tries to go towards the player, check if the creature isn't on the tile before doing so

        if (Utils.ArePositionsAlmostEqual(positionToCheck, PlayerPositionManager.Instance.MyPlayer.PlayerMoveToPosition, 0.25f))
        {
            return false;
        }

        // A null aStar skips the restricted-tile check.
        if (aStar != null && aStar.ReturnIfRestrictedFloorTile(positionToCheck))
        {
            return false;
        }

        if (!ReturnIfTileIsAvailable(positionToCheck) || Utils.ArePositionsAlmostEqual(positionToCheck, PlayerPositionManager.Player.transform.position, minDistanceForCancelAction))
        {
            return false;
        }

        return true;
    }

    public Vector3 ReturnClosestTileAroundPoint(AStar aStar, Vector3 point, float minDistanceForCancelAction)
    {
        // Tries the four orthogonal neighbours first, then returns one free candidate at random,
        // or Vector3.zero when none qualify.
        List<Vector3> availableTiles = new List<Vector3>();

        if (IsCreatureTileFree(aStar, Utils.ReturnNewPosition(point, Vector3.forward, Vector3.zero, out Vector3 outVectorForward), minDistanceForCancelAction))
        {
            availableTiles.Add(outVectorForward);
        }

        if (IsCreatureTileFree(aStar, Utils.ReturnNewPosition(point, Vector3.back, Vector3.zero, out Vector3 outVectorBack), minDistanceForCancelAction))
        {
            availableTiles.Add(outVectorBack);
        }

        if (IsCreatureTileFree(aStar, Utils.ReturnNewPosition(point, Vector3.left, Vector3.zero, out Vector3 outVectorLeft), minDistanceForCancelAction))
        {
            availableTiles.Add(outVectorLeft);
        }

        if (IsCreatureTileFree(aStar, Utils.ReturnNewPosition(point, Vector3.right, Vector3.zero, out Vector3 outVectorRight), minDistanceForCancelAction))
        {
            availableTiles.Add(outVectorRight);
        }

        // Diagonals are only a fallback, so any free orthogonal neighbour is chosen over every
        // diagonal.
        if (availableTiles.Count < 1)
        {
            if (IsCreatureTileFree(aStar, Utils.ReturnNewPosition(point, Vector3.forward, Vector3.right, out Vector3 outVectorForwardRight), minDistanceForCancelAction))
            {
                availableTiles.Add(outVectorForwardRight);
            }

            if (IsCreatureTileFree(aStar, Utils.ReturnNewPosition(point, Vector3.forward, Vector3.left, out Vector3 outVectorForwardLeft), minDistanceForCancelAction))
            {
                availableTiles.Add(outVectorForwardLeft);
            }

            if (IsCreatureTileFree(aStar, Utils.ReturnNewPosition(point, Vector3.back, Vector3.right, out Vector3 outVectorBackRight), minDistanceForCancelAction))
            {
                availableTiles.Add(outVectorBackRight);
            }

            if (IsCreatureTileFree(aStar, Utils.ReturnNewPosition(point, Vector3.back, Vector3.left, out Vector3 outVectorBackLeft), minDistanceForCancelAction))
            {
                availableTiles.Add(outVectorBackLeft);
            }
        }

        if (availableTiles.Count < 1)
        {
            return Vector3.zero;
        }

        // Random.Range with int arguments excludes the maximum, so each index from 0 to Count - 1
        // can be picked.
        return availableTiles[Random.Range(0, availableTiles.Count)];
    }

    public List<Vector3> ReturnAllTileAroundPoint(Vector3 point, int distanceMaxInTile, bool addCornerTiles = true)
    {
        // Builds candidate positions only; nothing here checks existence or walkability.
        List<Vector3> availableTiles = new List<Vector3>();

        // 0 is treated as 1; a negative value skips the loop and returns an empty list.
        if (distanceMaxInTile == 0)
        {
            distanceMaxInTile = 1;
        }

        // Pass i uses primary magnitude i + 1, and corners pair it with each secondary magnitude 1
        // to d, giving 4d orthogonal and 4d² corner calls; for d = 2 that is 8 + 16 = 24 positions
        // before Distinct.
        for (int i = 0; i < distanceMaxInTile; i++)
        {
            availableTiles.Add(Utils.ReturnNewPosition(point, Vector3.forward + Vector3.forward * i, Vector3.zero, out Vector3 outVectorForward));

            availableTiles.Add(Utils.ReturnNewPosition(point, Vector3.back + Vector3.back * i, Vector3.zero, out Vector3 outVectorBack));

            availableTiles.Add(Utils.ReturnNewPosition(point, Vector3.left + Vector3.left * i, Vector3.zero, out Vector3 outVectorLeft));

            availableTiles.Add(Utils.ReturnNewPosition(point, Vector3.right + Vector3.right * i, Vector3.zero, out Vector3 outVectorRight));

            if (addCornerTiles)
            {
                for (int j = 0; j < distanceMaxInTile; j++)
                {
                    availableTiles.Add(Utils.ReturnNewPosition(point, Vector3.forward + Vector3.forward * i, Vector3.right + Vector3.right * j, out Vector3 outVectorForwardRight));

                    availableTiles.Add(Utils.ReturnNewPosition(point, Vector3.forward + Vector3.forward * i, Vector3.left + Vector3.left * j, out Vector3 outVectorForwardLeft));

                    availableTiles.Add(Utils.ReturnNewPosition(point, Vector3.back + Vector3.back * i, Vector3.right + Vector3.right * j, out Vector3 outVectorBackRight));

                    availableTiles.Add(Utils.ReturnNewPosition(point, Vector3.back + Vector3.back * i, Vector3.left + Vector3.left * j, out Vector3 outVectorBackLeft));
                }
            }
        }

        // Distinct drops exact repeats by Vector3 equality and keeps first-seen order.
        return availableTiles.Distinct().ToList();
    }

    //for example, if the distance is 1 and we call this function, we will get only back forward, right and left. if we want the corner as well, set AddCornerTiles to true
    public List<Vector3> ReturnTilesAroundFixedDistance(Vector3 point, int distanceInTile, bool addCornerTiles = true)
    {
        List<Vector3> availableTiles = new List<Vector3>();

        // Offsets use distanceInTile directly, so distance 1 gives the adjacent ring; 0 is forced to
        // 1 and gives the same ring.
        if (distanceInTile == 0)
        {
            distanceInTile = 1;
        }

        // A negative distance passes the same direction pairs as its absolute value, mirrored, so
        // the same set comes back in a different order.
        availableTiles.Add(Utils.ReturnNewPosition(point, Vector3.forward * distanceInTile, Vector3.zero, out Vector3 outVectorForward));
        availableTiles.Add(Utils.ReturnNewPosition(point, Vector3.back * distanceInTile, Vector3.zero, out Vector3 outVectorBack));
        availableTiles.Add(Utils.ReturnNewPosition(point, Vector3.left * distanceInTile, Vector3.zero, out Vector3 outVectorLeft));
        availableTiles.Add(Utils.ReturnNewPosition(point, Vector3.right * distanceInTile, Vector3.zero, out Vector3 outVectorRight));

        // Corners use the full distance on both axes, so for distance 2 only the (2, 2) diagonals
        // are added, not mixed offsets such as forward 2, right 1.
        if (addCornerTiles)
        {
            availableTiles.Add(Utils.ReturnNewPosition(point, Vector3.forward * distanceInTile, Vector3.right * distanceInTile, out Vector3 outVectorForwardRight));
            availableTiles.Add(Utils.ReturnNewPosition(point, Vector3.forward * distanceInTile, Vector3.left * distanceInTile, out Vector3 outVectorForwardLeft));
            availableTiles.Add(Utils.ReturnNewPosition(point, Vector3.back * distanceInTile, Vector3.right * distanceInTile, out Vector3 outVectorBackRight));
            availableTiles.Add(Utils.ReturnNewPosition(point, Vector3.back * distanceInTile, Vector3.left * distanceInTile, out Vector3 outVectorBackLeft));
        }

        return availableTiles.Distinct().ToList();
    }

    public bool ReturnIfTileExists(Vector3 tilePos)
    {
        // Both a null map (nightmare mode with no matching level) and an empty map give false.
        if (availableFloorTiles == null || availableFloorTiles.Count < 1)
        {
            return false;
        }

        tilePos = Utils.RoundPosition(tilePos);

        // Existence only; an unwalkable tile still returns true.
        if (availableFloorTiles.ContainsKey(tilePos))
        {
            return true;
        }

        return false;
    }

    public bool ReturnIfFlyingFloorTile(Vector3 tilePos)
    {
        tilePos = Utils.RoundPosition(tilePos);

        if (flyingFloorTiles.ContainsKey(tilePos))
        {
            return true;
        }

        return false;
    }

    public void AddRemoveFlyingFloorTile(Vector3 newTile, bool isWalkable, bool isAdd)
    {
        newTile = Utils.RoundPosition(newTile);
        // isWalkable is used only when adding; adding an existing position keeps its old value,
        // and removing an absent one does nothing.
        if (isAdd)
        {
            if (flyingFloorTiles.ContainsKey(newTile) == false)
            {
                flyingFloorTiles.Add(newTile, isWalkable);
            }
        }
        else
        {
            if (flyingFloorTiles.ContainsKey(newTile))
            {
                flyingFloorTiles.Remove(newTile);
            }
        }
    }
}
