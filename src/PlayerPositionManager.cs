/*
 * Tracks where the player last stood and faced, in a protobuf-serializable PlayerPosition record,
 * and moves the player object in the scene. OnEnable creates a fresh record, caches the player and
 * its mouse-look component, and subscribes PlayerHasMoved to PlayerMovement.PlayerMoved. From then
 * on, each move copies the transform into the record, tells the mouse look, and updates world map
 * tile visibility. SetPlayerPosition either places the player on a spawn point or restores a saved
 * non-zero position. The SetPlayerTransform overloads move the player and update the record
 * together.
 */
using ProtoBuf;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerPositionManager : MonoBehaviour
{
    /// <summary>
    /// Only the first enabled instance is stored here; later instances never replace it.
    /// </summary>
    public static PlayerPositionManager Instance;

    private static GameObject player;
    /// <summary>
    /// Unity's overloaded == treats a destroyed object as null, so the cache is searched again,
    /// including inactive objects, whenever the player was never found or has been destroyed.
    /// </summary>
    public static GameObject Player => player = player == null ? FindAnyObjectByType<PlayerMovement>(FindObjectsInactive.Include)?.gameObject : player;
    public PlayerPosition MyPlayer { get; set; }
    public bool IsPlayerInsideDoorArea { get; set; }

    public bool useStartingPointAsSpawn;
    public bool overrideStartingPointAsSpawnDebug;
    public bool isPlayerPositionSet;

    private SimpleSmoothMouseLook SimpleSmoothMouseLook { get; set; }

    /// <summary>
    /// Both the backing fields and their wrapping properties carry protobuf tags, so each value has
    /// two member numbers; changing any number changes the saved format.
    /// </summary>
    [System.Serializable]
    [ProtoContract]
    public class PlayerPosition
    {
        [ProtoMember(1)]
        private Vector3 playerPos;

        [ProtoMember(2)]
        private Quaternion playerRot;

        [ProtoMember(5)]
        private Vector3 playerNewPos;

        [ProtoMember(3)]
        public Vector3 PlayerLastKnownPosition
        {
            // Vector3.zero means "not set", so the getter falls back to the live player transform,
            // or to zero when PlayerMovement or its transform is missing; a player standing
            // exactly at the origin reads back as the live position.
            get => playerPos == Vector3.zero
                ? PlayerMovement.Instance != null
                    ? PlayerMovement.Instance.playerTr != null
                        ? PlayerMovement.Instance.playerTr.position
                        : Vector3.zero
                    : Vector3.zero
                : playerPos;
            set => playerPos = value;
        }

        [ProtoMember(4)]
        public Quaternion PlayerLastKnownRotation
        {
            get => playerRot;
            set => playerRot = value;
        }

        [ProtoMember(6)]
        public Vector3 PlayerMoveToPosition
        {
            get => playerNewPos;
            set => playerNewPos = value;
        }
    }


    /// <summary>
    /// Adds the inclined-plane offset from PlayerMovement, zero when it is absent, before rounding
    /// to an integer tile coordinate.
    /// </summary>
    public Vector3Int ReturnOffsetPlayerPosition()
    {
        Vector3 tilePositionOffset = PlayerMovement.Instance != null ? PlayerMovement.Instance.ReturnPlayerOffsetPositionOnInclinedPlan() : Vector3.zero;
        return (MyPlayer.PlayerLastKnownPosition + tilePositionOffset).RoundPositionInt();
    }

    private void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        // Each enable starts from an empty record, so the position reads as the live transform
        // until something sets it.
        MyPlayer = new PlayerPosition();
        player = FindAnyObjectByType<PlayerMovement>(FindObjectsInactive.Include)?.gameObject;
        if (Player != null)
        {
            SimpleSmoothMouseLook = Player.GetComponentInChildren<SimpleSmoothMouseLook>(true);
        }
        // Removing the handler before adding it keeps repeated enables from registering it twice.
        PlayerMovement.PlayerMoved -= PlayerHasMoved;
        PlayerMovement.PlayerMoved += PlayerHasMoved;
    }

    private void OnDisable()
    {
        PlayerMovement.PlayerMoved -= PlayerHasMoved;
    }

    public void SetPlayerTransform(Transform destinationPoint)
    {
        Player.transform.position = destinationPoint.position;
        Player.transform.eulerAngles = destinationPoint.eulerAngles;

        MyPlayer.PlayerLastKnownPosition = destinationPoint.position;
        // The rotation is read back from the transform after setting Euler angles, so the record
        // holds the quaternion Unity actually applied.
        MyPlayer.PlayerLastKnownRotation = Player.transform.rotation;
    }

    public void SetPlayerTransform(Vector3 position, Quaternion rotation)
    {
        Player.transform.position = position;
        Player.transform.eulerAngles = rotation.eulerAngles;

        MyPlayer.PlayerLastKnownPosition = position;
        MyPlayer.PlayerLastKnownRotation = Player.transform.rotation;
    }

    /// <summary>
    /// Only the record changes here; the player object is moved later, for example when
    /// SetPlayerPosition finds a non-zero saved position and restores it.
    /// </summary>
    public void SetPlayerPositionOnNGPlus()
    {
        LevelManager.LevelSpawnPointProperties ng2SpawnPoint = LevelManager.Instance.ReturnSpawnPointProperty(LevelManager.AllLevels.PrisonCells);
        MyPlayer.PlayerLastKnownPosition = ng2SpawnPoint.position;
        MyPlayer.PlayerLastKnownRotation = Quaternion.Euler(ng2SpawnPoint.rotation);
    }

    public GameObject ReturnStartingPointFromScene(Scene scene)
    {
        // The debug tag is used when overrideStartingPointAsSpawnDebug is set; matches from other
        // loaded scenes are dropped, and null is returned when none remain.
        List<GameObject> points = GameObject.FindGameObjectsWithTag(overrideStartingPointAsSpawnDebug ? TagsList.ReturnSelectedTag(TagsList.TagsLists.StartingPointDebug) : TagsList.ReturnSelectedTag(TagsList.TagsLists.StartingPoint)).Where(x => x.scene == scene).ToList();
        return points.Count > 0 ? points[0] : null;
    }

    public void SetPlayerPosition(LevelManager.LevelSpawnPointProperties spawnPointProperty)
    {
        if (Player != null)
        {
            // With this flag set, the spawn point is required, and a null one throws instead of
            // leaving the player where it is.
            if (useStartingPointAsSpawn)
            {
                if (spawnPointProperty != null)
                {
                    Player.transform.position = spawnPointProperty.position;
                    Player.transform.eulerAngles = spawnPointProperty.rotation;
                }
                else
                {
                    throw new MissingReferenceException("No starting point found!");
                }
            }
            else
            {
                // A zero position means nothing was saved, so the player keeps its current
                // transform and that transform is written into the record.
                if (MyPlayer.PlayerLastKnownPosition == Vector3.zero)
                {
                    PlayerHasMoved();
                    Utils.DebugCustomDisplay<GameObject, Utils.DebugCode, Utils.DebugCode>(true, null, Utils.DebugCode.LowWarning, "Player Position is at 0,0,0 we are using the spawn point instead!");
                }
                else
                {
                    PlayerPositionOnReload();
                }
            }

            // Syncs the record and the world map with wherever the player ended up, whichever
            // branch ran.
            PlayerHasMoved();
            isPlayerPositionSet = true;
        }
        else if (spawnPointProperty.myLevel != LevelManager.AllLevels.MainMenu || spawnPointProperty.myLevel != default)
        {
            Utils.DebugCustomDisplay<GameObject, Utils.DebugCode, Utils.DebugCode>(true, null, Utils.DebugCode.Error, "Player not found! Loaded Level: " + spawnPointProperty.levelName);
        }
    }

    /// <summary>
    /// Requires WorldMapManager.Instance to exist, since the tile visibility update is not guarded.
    /// </summary>
    private void PlayerHasMoved()
    {
        MyPlayer.PlayerLastKnownPosition = Player.transform.position;
        MyPlayer.PlayerLastKnownRotation = Player.transform.rotation;

        if (SimpleSmoothMouseLook != null)
        {
            SimpleSmoothMouseLook.PlayerHasMoved();
        }

        WorldMapManager.Instance.UpdateSpriteTileVisibility(ReturnOffsetPlayerPosition());
    }

    private void PlayerPositionOnReload()
    {
        Player.transform.position = MyPlayer.PlayerLastKnownPosition;
        Player.transform.rotation = MyPlayer.PlayerLastKnownRotation;
    }

    public void UpdatePlayerPosition()
    {
        PlayerHasMoved();
    }

    /// <summary>
    /// Plain string equality, so the comparison is case-sensitive.
    /// </summary>
    public static bool ComparePlayerTag(string otherTag)
    {
        return otherTag == TagsList.ReturnPlayerTag();
    }
}
