using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using Solvetec;
using UnityEngine;
using UnityEngine.SceneManagement;

#region Fire Camp Behaviour

/// <summary>
/// Keeps a record of every campfire, decides whether a new one may be placed in front of the
/// player, restores recorded campfires when their level loads, and tells whether a point lies close
/// to a campfire whose location has an assigned NPC.
/// </summary>
[RequireComponent(typeof(AStar))]
public class FireCampManager : MonoBehaviour
{
    /// <summary>
    /// Saved record of one campfire. Its key in DictOfSpawnedFireCamps is the campfire ID, which
    /// becomes the root GUIDGenerator ID when the campfire is rebuilt.
    /// </summary>
    [System.Serializable]
    [ProtoContract]
    public class SpawnedFireCamp
    {
        [ProtoMember(1)]
        public AreaLocation.AreaLocationName campLocationName;
        /// <summary>
        /// Child object name mapped to that child's GUIDGenerator ID, so a rebuilt campfire gets
        /// back the same child IDs.
        /// </summary>
        [ProtoMember(2)]
        [SerializeField]
        public Dictionary<string, string> _IDsDict = new();
        [ProtoMember(3)]
        public Vector3 fireCampPosition;
        /// <summary>
        /// True means the campfire already exists in the level, so OnSceneLoadedReady never
        /// instantiates a copy for it.
        /// </summary>
        [ProtoMember(4)]
        public bool isPlacedInLevel;
    }

    /// <summary>
    /// The first enabled instance claims this. A later instance keeps it unchanged but still resets
    /// its own record dictionary.
    /// </summary>
    public static FireCampManager Instance { get; set; }

    [Tooltip("LayerMask to ignore when placing the fire camp")]
    [SerializeField]
    private LayerMask forbiddenLayerPlacement;

    /// <summary>
    /// A campfire counts as busy when a path from the checked position to a tile next to it has
    /// fewer nodes than this.
    /// </summary>
    [Tooltip("Minimum distance between the fire camp and the creatures to respawn")]
    [Header("Fire Camp Busy Tiles for Creatures")]
    [SerializeField]
    [Space(8)]
    private int minDistanceFireCampBusyTiles = 8;

#region Fire Camp Rest Mode

    /// <summary>
    /// The free space check around the campfire only runs when this is false.
    /// </summary>
    [SerializeField]
    [Header("Fire Camp Rules")]
    [Space(8)]
    [Tooltip("If TRUE, we ignore the fire camp placement rules, it means we don't check all the tiles around the campfire.")]
    private bool ignoreFireCampPlacement = true;

    [SerializeField]
    [Tooltip("Forbidden Levels that prevent the player from spawning a camp fire")]
    private List<AreaLocation.AreaLocationName> forbiddenLevelsLocations = new List<AreaLocation.AreaLocationName>()
    {
        AreaLocation.AreaLocationName.Nightmare_Easy,
        AreaLocation.AreaLocationName.Nightmare_Hard,
        AreaLocation.AreaLocationName.Nightmare_Insane,
        AreaLocation.AreaLocationName.Nightmare_Nightmare,
        AreaLocation.AreaLocationName.Nightmare_Normal,
        AreaLocation.AreaLocationName.Nightmare_VeryHard,
        AreaLocation.AreaLocationName.DungeonRiftBossFight
    };

    /// <summary>
    /// Tile radius passed to TileManager when looking for another campfire near the new spot.
    /// </summary>
    [Tooltip("Max distance to check if a fire camp is nearby")]
    [SerializeField]
    private int maxCheckFireCampSpawnDistance = 4;

    /// <summary>
    /// When a level already holds this many recorded campfires, SpawnFireCamp refuses another one
    /// there.
    /// </summary>
    [Tooltip("Max nb of fire camp per level")]
    [SerializeField]
    private int maxNbFireCampInLevel = 2;

#region Player 

    [Header("Transition delays (fade in/out)")]
    [Tooltip("Delay between fade in to camp and fade out to camp when not in nightmare mode")]
    public float delayBetweenFadeInOut = 0.5f;

    [Tooltip("Delay to fade back in from the nightmare level")]
    public float delayFadeBackInFromNightmare = 2.5f;

    [Tooltip("Offset of the raycast above the ground")]
    [SerializeField] private float playerOffsetRaycastUp = 1.5f;

    [SerializeField]
    [Tooltip("Distance of the raycast in front of the player")]
    private float playerDistanceRaycastFront = 2.5f;

#endregion

#region Campfire

    [SerializeField]
    [Tooltip("Offset of the raycast above the ground for the campfire placement")]
    private float camFireOffsetRaycastUp = 1f;

    [Tooltip("Offset for the raycast above the ground for the campfire placement")]
    [SerializeField]
    private float campFireDistanceRaycastDown = 3f;

    /// <summary>
    /// Negative means unset. It is filled from PlayerMovement.gridSize on the first qualifying
    /// scene load, and every offset in this class is scaled by it.
    /// </summary>
    [Tooltip("Size of the Ground Tile")]
    [SerializeField]
    private float tileSize = -1f;

#endregion



#endregion

    // This is a dictionary that stores all the Fire Camps that have been spawned in the game.
    // The key is a string that represents the ID of the Fire Camp, and the value is a class that contains information about the Fire Camp.
    [SerializeField] public Dictionary<string, SpawnedFireCamp>
        DictOfSpawnedFireCamps = new Dictionary<string, SpawnedFireCamp>();

    [Space(8)]
    [SerializeField] private GameObject fireCamp;

    List<FireCamp> fireCamps = new List<FireCamp>();
    private AStar aStar;

    public delegate void IsTeamEnteringFireCamp(bool isEnteringFireCamp);
    public static event IsTeamEnteringFireCamp TeamIsEnteringFireCamp;

    /// <summary>
    /// Adds a Fire Camp to the FireCampManager with specified parameters.
    /// </summary>
    /// <param name="fireCampId">The ID of the Fire Camp.</param>
    /// <param name="stringDict">A dictionary containing additional information about the Fire Camp.</param>
    /// <param name="areaLocationName">The area location name of the Fire Camp.</param>
    /// <param name="pos">The position of the Fire Camp.</param>
    /// <param name="fireCampGO">The GameObject of the Fire Camp.</param>
    /// <param name="isPlacedInLevelByDefault">Indicates if the Fire Camp is placed in the level by default.</param>
    public void AddFireCampToManager(string fireCampId, Dictionary<string, string> stringDict, AreaLocation.AreaLocationName areaLocationName, Vector3 pos, GameObject fireCampGO, bool isPlacedInLevelByDefault = false)
    {
        // A duplicate ID is ignored, so the first record and its scene stay as they were.
        if (!DictOfSpawnedFireCamps.ContainsKey(fireCampId))
        {
            DictOfSpawnedFireCamps.Add(fireCampId, new SpawnedFireCamp { campLocationName = areaLocationName, _IDsDict = stringDict, fireCampPosition = pos, isPlacedInLevel = isPlacedInLevelByDefault });

            // The object is moved to the scene found from its position, which ties it to the level
            // it stands in rather than the scene it was created in.
            MoveFireCampToCorrectLevel(pos, fireCampGO);
        }
    }

    void MoveFireCampToCorrectLevel(Vector3 pos, GameObject fireCampGO)
    {
        // The level is found from where the campfire stands, not from where the player is.
        var currentLevel = ScenesManager.Instance.ReturnCurrentLevelFromAssetPosition(pos);

        SerializationManager.Instance.MoveGameObjectToScene(fireCampGO, currentLevel);
    }

    /// <summary>
    /// Removes a fire camp from the manager's dictionary of spawned fire camps.
    /// </summary>
    /// <param name="fireCampId">The ID of the fire camp to be removed.</param>
    public void RemoveFireCampToManager(string fireCampId)
    {
        if (DictOfSpawnedFireCamps.ContainsKey(fireCampId))
        {
            DictOfSpawnedFireCamps.Remove(fireCampId);
        }
    }

    /// <summary>
    /// Checks if a fire camp is already placed at the specified position.
    /// </summary>
    /// <param name="position">The position to check.</param>
    /// <returns>True if a fire camp is already placed at the position, otherwise false.</returns>
    private bool IsFireCampAlreadyPlaced(Vector3 position)
    {
        foreach (var fireCamp in DictOfSpawnedFireCamps)
        {
            // Two campfires count as the same spot when they are less than one unit apart.
            if (Vector3.Distance(fireCamp.Value.fireCampPosition, position) < 1f)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Checks if a fire camp is already placed in the specified area location.
    /// </summary>
    /// <param name="areaLocationName">The name of the area location.</param>
    /// <returns>True if a fire camp is already placed in the area location and the maximum number of fire camps for that location is reached, otherwise false.</returns>
    private bool IsFireCampAlreadyPlacedInLevel(AreaLocation.AreaLocationName areaLocationName)
    {
        int nbFireCampInLevel = 0;

        foreach (var fireCamp in DictOfSpawnedFireCamps)
        {
            if (fireCamp.Value.campLocationName == areaLocationName)
            {
                nbFireCampInLevel++;
            }
        }

        // Example: with a limit of 2, a level holding two records returns true. A limit of 0
        // blocks every level.
        if (nbFireCampInLevel >= maxNbFireCampInLevel)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Checks if a fire camp is forbidden in the current level based on the player's area location.
    /// </summary>
    /// <returns>True if a fire camp is forbidden in the current level, otherwise false.</returns>
    private bool IsFireCampForbiddenInLevel()
    {
        if (forbiddenLevelsLocations.Contains(PlayerManager.AreaLocationName))
        {
            return true;
        }

        return false;
    }

    private void OnEnable()
    {
        // The new Dictionary below would drop any records made before enabling. This is another
        // reason the instance has to be enabled before campfires are added.
        if (Instance == null)
        {
            Instance = this;
        }
        aStar = GetComponent<AStar>();
        DictOfSpawnedFireCamps = new Dictionary<string, SpawnedFireCamp>();

        // Removing first makes sure the handler is subscribed only once, even if OnEnable runs
        // again.
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    public void TriggerTeamIsEnteringFireCamp(bool isEnteringFireCamp)
    {
        TeamIsEnteringFireCamp?.Invoke(isEnteringFireCamp);
    }

    public void ResetFireCampTileWalkability()
    {
        foreach (var fireCamp in DictOfSpawnedFireCamps)
        {
            // Marks each campfire tile walkable again before the records are dropped, so no tile
            // stays blocked without a campfire on it.
            TileManager.instance.UpdateTileStateInDictionary(fireCamp.Value.fireCampPosition, true);
        }

        DictOfSpawnedFireCamps.Clear();
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // The base scene and the main menu hold no campfires.
        if (scene.name == LevelManager.AllLevels.BaseLevel.ToString() || scene.name == LevelManager.AllLevels.MainMenu.ToString())
        {
            return;
        }

        if (PlayerMovement.Instance && tileSize < 0)
        {
            tileSize = PlayerMovement.Instance.gridSize;
        }

        StartCoroutine(SceneIsLoaded(scene));
    }

    IEnumerator SceneIsLoaded(Scene scene)
    {
        // Waits until ScenesManager has filled its level container, because the level lookup below
        // depends on it.
        yield return StartCoroutine(ScenesManager.Instance.ReturnWhenContainerIsNotEmpty());

        var currentScene = ScenesManager.Instance.ReturnCurrentLevelFromAssetPosition(PlayerMovement.Instance.playerTr.position);
        // Several scenes can load one after another. Only the scene the player is actually
        // standing in gets its campfires restored.
        if (currentScene.ToString() != scene.name)
        {
            yield break;
        }

        StartCoroutine(OnSceneLoadedReady(scene, currentScene));
    }

    /// <summary>
    /// Coroutine that is called when a new scene is loaded. It places campfires in the newly loaded scene.
    /// </summary>
    /// <param name="scene">The loaded scene.</param>
    IEnumerator OnSceneLoadedReady(Scene scene, LevelManager.AllLevels currentScene)
    {
        // The cached list is rebuilt for each level so it only holds campfires from that level.
        fireCamps.Clear();

        while (PlayerManager.Instance == null)
        {
            yield return null;
        }

        if (DictOfSpawnedFireCamps == null)
        {
            yield break;
        }

        AreaLocation.AreaLocationName areaLocation;
        // When the level has no matching area name, this waits for PlayerManager to report a real
        // area. It waits forever if the area stays None.
        if (!System.Enum.TryParse(currentScene.ToString(), out areaLocation))
        {
            while (PlayerManager.AreaLocationName == AreaLocation.AreaLocationName.None)
            {
                yield return null;
            }
            areaLocation = PlayerManager.AreaLocationName;
        }

        // Instantiate Fire Camp

        foreach (var fireCamp in DictOfSpawnedFireCamps)
        {
            // Only campfires that are not part of the level need to be created here.
            if (!fireCamp.Value.isPlacedInLevel)
            {
                // Check the level of the fire camp
                if (fireCamp.Value.campLocationName != areaLocation)
                {
                    continue;
                }

                // Check the level name
                if (scene.name != fireCamp.Value.campLocationName.ToString())
                {
                    continue;
                }

                GameObject placedCampFire = Instantiate(this.fireCamp, fireCamp.Value.fireCampPosition,
                    Quaternion.identity);

                // Places the new object under the correct root scene, so it stays with that level.
                SerializationManager.Instance.SetAssetToCorrectRootScene(placedCampFire);

                GUIDGenerator gUIDGeneratorGO = placedCampFire.GetComponent<GUIDGenerator>();
                FireCamp fireCampGO = placedCampFire.GetComponent<FireCamp>();
                GUIDGenerator[] gUIDGenerator = placedCampFire.GetComponentsInChildren<GUIDGenerator>();

                // Restoring the saved IDs keeps a rebuilt campfire the same object in saves and in
                // lookups by ID.
                gUIDGeneratorGO._id = fireCamp.Key;
                fireCampGO.FireCampId = fireCamp.Key;

                // Convert the IDs back into a dictionary.
                for (int i = 0; i < gUIDGenerator.Length; i++)
                {
                    // Children are matched by object name. A child whose name is not in the
                    // dictionary keeps the ID it was created with.
                    if (fireCamp.Value._IDsDict.ContainsKey(gUIDGenerator[i].name))
                    {
                        gUIDGenerator[i]._id = fireCamp.Value._IDsDict[gUIDGenerator[i].name];
                    }
                }
            }
        }

        // Collects every active FireCamp, including ones that were part of the level, for the busy
        // check.
        fireCamps.AddRange(FindObjectsByType<FireCamp>(FindObjectsInactive.Exclude, FindObjectsSortMode.None));

        Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Informative,
            "FireCampManager is ready! " + Time.realtimeSinceStartup, Utils.DebugCode.Informative, "",
            Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
    }


    /// <summary>
    /// Returns true, with isBusy also true, when a path to a tile next to a campfire in this scene
    /// is shorter than minDistanceFireCampBusyTiles.
    /// </summary>
    public bool ReturnIfCampFireIsCloseFromPositionAndBusy(string sceneName, Vector3 positionToCheckAgainst, out bool isBusy)
    {
        // Pathfinding moves in steps of 3 along the axes during this check. This changes AStar's
        // neighbour set for later callers as well.
        aStar.NeighborNodeToCheck = new Vector2[]
        {
            new Vector2(0, 3),
            new Vector2(0, -3),
            new Vector2(3, 0),
            new Vector2(-3, 0)
        };

        isBusy = false;

        AreaLocation.AreaLocationName currentScene;
        if (!System.Enum.TryParse(sceneName, out currentScene))
        {
            return false;
        }

        foreach (var fireCamp in DictOfSpawnedFireCamps)
        {
            if (fireCamp.Value.campLocationName != currentScene)
            {
                continue;
            }

            // A campfire whose location has no assigned NPC ends the whole search with false, even
            // if other campfires have not been checked yet.
            if (fireCamps.Count > 0)
            {
                var fireCampGO =
                    fireCamps.Where(x => x.GetComponent<GUIDGenerator>()._id == fireCamp.Key).FirstOrDefault();
                if (fireCampGO != null && !fireCampGO.ReturnIfLocationHasAssignedNPC())
                {
                    return false;
                }
            }

            List<Vector3> tiles = TileManager.instance.ReturnAllTileAroundPoint(fireCamp.Value.fireCampPosition, 1, false);
            if (tiles.Count < 1)
            {
                // A campfire with no tiles around it also ends the search early.
                return false;
            }

            for (int i = 0; i < tiles.Count; i++)
            {
                aStar.CurrentTargetPos = tiles[i];

                List<AStar.AStarNode> path = aStar.BuildPath(positionToCheckAgainst, fireCamp.Value.fireCampPosition.y);
                // A null path means no route was found, so that tile does not count.
                if (path != null && path.Count < minDistanceFireCampBusyTiles)
                {
                    isBusy = true;
                    return true;
                }
            }
        }

        return false;
    }
#region Upon fire camp spawning

    /// <summary>
    /// Spawn a fire camp if conditions are met
    /// </summary>
    public bool SpawnFireCamp(out UIMessageManager.FireCampMsg fireCampMsg)
    {
        // Unused here. The same lookup is repeated in ReturnIfSpaceForFireCamp.
        var currentScene = ScenesManager.Instance.ReturnPlayerCurrentLevel().ToString();

        if (IsFireCampAlreadyPlacedInLevel(PlayerManager.AreaLocationName))
        {
            fireCampMsg = UIMessageManager.FireCampMsg.FireCampInLevel;
            return false;
        }

        if (IsFireCampForbiddenInLevel())
        {
            fireCampMsg = UIMessageManager.FireCampMsg.FireCampPlayerIsInAction;
            return false;
        }

        if (PlayerMovement.Instance.IsTeamDoingSomething() || WaterManager.Instance.IsPlayerInWater ||
            PlayerMovement.Instance.IsTeamNightMare || WaterManager.Instance.IsPlayerInPoison)
        {
            fireCampMsg = UIMessageManager.FireCampMsg.FireCampPlayerIsInAction;
            return false;
        }

        return ReturnIfSpaceForFireCamp(out fireCampMsg);
    }

    /// <summary>
    /// Checks if there is enough space for a fire camp and determines the message to display if not.
    /// </summary>
    /// <param name="fireCampMsg">The message to display if there is not enough space for a fire camp.</param>
    /// <returns>True if there is enough space for a fire camp, otherwise false.</returns>
    private bool ReturnIfSpaceForFireCamp(out UIMessageManager.FireCampMsg fireCampMsg)
    {
        Transform playerTr = PlayerMovement.Instance.playerTr;
        Vector3 fireCampPosition = FireCampPosition(playerTr);

        // Default message for any refusal that does not set its own message below.
        fireCampMsg = UIMessageManager.FireCampMsg.FireCampNoSpace;

        #region Player raycast

        // Create a raycast that comes from the world position of the player character and goes forward of the player.
        // If there is something in front of the player, stop the raycast and return false.
        if (Physics.Raycast(playerTr.position + Vector3.up * playerOffsetRaycastUp, playerTr.TransformDirection(Vector3.forward),
            out var hit, playerDistanceRaycastFront, forbiddenLayerPlacement))
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Informative, "FireCamp can't be placed here! There is something in front of us." + hit.collider.name, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            return false;
        }

        #endregion

        #region CampFires

        if (!TileManager.instance.ReturnIfTileIsAvailable(fireCampPosition))
        {
            return false;
        }

        // The tile check runs first, so skipping the rules only avoids the eight-neighbour check.
        if (!ReturnIfFreeSpaceAroundPoint(fireCampPosition) && !ignoreFireCampPlacement)
        {
            fireCampMsg = UIMessageManager.FireCampMsg.FireCampNotEnoughSpaceAround;
            return false;
        }

        // Check if a fire camp is nearby and return false if so.
        if (IsFireCampAlreadyPlacedNearby(fireCampPosition, playerTr))
        {
            fireCampMsg = UIMessageManager.FireCampMsg.FireCampNearby;
            return false;
        }

        // Check if there are any forbidden layers on the ground, and return false if so.
        var raycast = Physics.RaycastAll(fireCampPosition + Vector3.up * camFireOffsetRaycastUp, -Vector3.up, campFireDistanceRaycastDown, forbiddenLayerPlacement);
        foreach (var hit2 in raycast)
        {
            if (TagsList.ReturnForbiddenPlacement(hit2.collider))
            {
                Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Informative, "FireCamp can't be placed here! There is a gameplay condition." + hit2.collider.name, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
                if(hit2.collider.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Trap)))
                {
                    fireCampMsg = UIMessageManager.FireCampMsg.FireCampNoSpace;
                }
                else
                {
                    fireCampMsg = UIMessageManager.FireCampMsg.FireCampGamePlayNearby;
                }
                return false;
            }
        }

        if (TileManager.instance.ForbiddenPositionsForCampFire.Count > 0)
        {
            string currentScene = ScenesManager.Instance.ReturnPlayerCurrentLevel().ToString();
            if (TileManager.instance.ForbiddenPositionsForCampFire.ContainsKey(currentScene))
            {
                // Compared as rounded integer positions, which must match how TileManager stores
                // them.
                if (TileManager.instance.ForbiddenPositionsForCampFire[currentScene].Contains(
                        Utils.RoundPositionInt(fireCampPosition)))
                {
                    fireCampMsg = UIMessageManager.FireCampMsg.FireCampGamePlayNearby;
                    return false;
                }
            }
        }

        // Only success gets this far. The message passed in is left at its default value.
        InstanciateFireCamp(playerTr, fireCampMsg);

        return true;

        #endregion
    }

    /// <summary>
    /// Instantiates the fire camp prefab in front of the player.
    /// </summary>
    /// <param name="playerTr">The transform of the player.</param>
    private void InstanciateFireCamp(Transform playerTr, UIMessageManager.FireCampMsg fireCampMsg)
    {
        // Instanciate the fire camp prefab 3 units away from the player in the direction the player is facing.
        Instantiate(fireCamp, playerTr.position + playerTr.TransformDirection(Vector3.forward) * 3f, Quaternion.identity);

        UIAudioManager.Instance.PlayClipAtPoint(UIAudioManager.Instance.spawnFireCamp, Vector3.zero, 1f, true);
    }

    /// <summary>
    /// Calculates the position where the fire camp will be placed.
    /// </summary>
    /// <param name="playerTr">The player's transform.</param>
    /// <returns>The position where the fire camp will be placed.</returns>
    private Vector3 FireCampPosition(Transform playerTr)
    {
        return playerTr.position + playerTr.TransformDirection(Vector3.forward) * tileSize;
    }

    /// <summary>
    /// Checks if the fire camp position is in a corner.
    /// </summary>
    /// <param name="fireCampPosition">The position of the fire camp.</param>
    /// <param name="playerTr">The player's transform.</param>
    /// <returns>True if the fire camp position is in a corner, otherwise false.</returns>
    private bool ReturnIfPositionIsInCorner(Vector3 fireCampPosition, Transform playerTr)
    {
        // TransformDirection has no position added to it, so this is an offset from the world
        // origin rather than from the player.
        Vector3 forwardPos = playerTr.TransformDirection(Vector3.forward * tileSize * 2);
        if (!TileManager.instance.ReturnIfTileIsAvailable(forwardPos))
        {
            if (!TileManager.instance.ReturnIfTileIsAvailable(forwardPos +
                                                              playerTr.TransformDirection(Vector3.right) * tileSize))
            {
                return true;
            }

            if (!TileManager.instance.ReturnIfTileIsAvailable(forwardPos +
                                                              playerTr.TransformDirection(Vector3.left) * tileSize))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Checks if there is enough free space around a point.
    /// </summary>
    /// <returns>True if there is enough free space, otherwise false.</returns>
    private bool ReturnIfFreeSpaceAroundPoint(Vector3 point)
    {
        List<Vector3> list = new List<Vector3>();

        if (TileManager.instance.ReturnIfTileIsAvailable(ReturnNewPosition(point, Vector3.forward, Vector3.zero, out var newPosition)))
        {
            list.Add(newPosition);
        }

        if (TileManager.instance.ReturnIfTileIsAvailable(ReturnNewPosition(point, Vector3.back, Vector3.zero, out var newPosition1)))
        {
            list.Add(newPosition1);
        }

        if (TileManager.instance.ReturnIfTileIsAvailable(ReturnNewPosition(point, Vector3.left, Vector3.zero, out var newPosition2)))
        {
            list.Add(newPosition2);
        }

        if (TileManager.instance.ReturnIfTileIsAvailable(ReturnNewPosition(point, Vector3.right, Vector3.zero, out var newPosition3)))
        {
            list.Add(newPosition3);
        }

        if (TileManager.instance.ReturnIfTileIsAvailable(ReturnNewPosition(point, Vector3.forward, Vector3.right, out var newPosition4)))
        {
            list.Add(newPosition4);
        }

        if (TileManager.instance.ReturnIfTileIsAvailable(ReturnNewPosition(point, Vector3.forward, Vector3.left, out var newPosition5)))
        {
            list.Add(newPosition5);
        }

        if (TileManager.instance.ReturnIfTileIsAvailable(ReturnNewPosition(point, Vector3.back, Vector3.right, out var newPosition6)))
        {
            list.Add(newPosition6);
        }

        if (TileManager.instance.ReturnIfTileIsAvailable(ReturnNewPosition(point, Vector3.back, Vector3.left, out var newPosition7)))
        {
            list.Add(newPosition7);
        }

        // At most one of the eight neighbour tiles may be unavailable.
        return list.Count >= 7;
    }

    /// <summary>
    /// Calculates the new position based on a point and the direction vectors provided.
    /// </summary>
    /// <param name="point">The starting point.</param>
    /// <param name="pos1">The first direction vector.</param>
    /// <param name="pos2">The second direction vector.</param>
    /// <param name="pos">The new position before rounding.</param>
    /// <returns>The new rounded position as a Vector3.</returns>
    private Vector3 ReturnNewPosition(Vector3 point, Vector3 pos1, Vector3 pos2, out Vector3 pos)
    {
        // Example: point (0,0,0), forward plus right, tileSize 3 gives (3,0,3) before rounding.
        pos = point + pos1 * tileSize + pos2 * tileSize;

        return Utils.RoundPositionInt(pos);
    }

    /// <summary>
    /// Checks if a fire camp is already placed nearby the specified position.
    /// </summary>
    /// <param name="newFireCampPosition">The position to check.</param>
    /// <param name="playerTr">The transform of the player.</param>
    /// <returns>True if a fire camp is already placed nearby, otherwise false.</returns>
    private bool IsFireCampAlreadyPlacedNearby(Vector3 newFireCampPosition, Transform playerTr)
    {
        var points = TileManager.instance.ReturnAllTileAroundPoint(newFireCampPosition,
            maxCheckFireCampSpawnDistance, true);

        foreach (var point in points)
        {
            if (IsFireCampAlreadyPlaced(point))
            {
                return true;
            }
        }

        return false;
    }


#endregion
}

#endregion
