using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Pools the arena's columns, raises them around the player and returns them to the pool once
/// destroyed.
/// </summary>
public class BossFightManager : MonoBehaviour
{
    [Tooltip("The columns will be spawned on the tiles around the player. This is the list of columns used as pool.")]
    [SerializeField]
    private List<GameObject> raisingColumnsPool = new List<GameObject>();

    [Tooltip("Debug Only to check the raised columns")]
    [SerializeField]
    private List<GameObject> spawnedRaisingColumns = new List<GameObject>();

    public static BossFightManager Instance;

    [SerializeField] 
    [Header("Arena Setup")]
    private GameObject bossFight = null;

    [SerializeField]    
    private GameObject arenaGroupTiles = null;

    private List<Vector3> arenaTilesPositions = new List<Vector3>();

    /// <summary>
    /// Acts as a latch: after filling to the maximum, no spawning happens until the count drops to
    /// the minimum.
    /// </summary>
    [Tooltip("When the count reaches the maxNbOfColumnsInArena, the value is set to TRUE")]
    private bool hasRefilledColumns = false;

    #region MonoBehaviour Callbacks

    /// <summary>
    /// Caches every arena tile position, inactive tiles included, each time the manager is enabled.
    /// </summary>
    private void OnEnable()
    {
        Instance = this;

        arenaTilesPositions.Clear();
        for (int i = 0; i < arenaGroupTiles.transform.childCount; i++)
        {
            List<TileVisibility> tiles = arenaGroupTiles.transform.GetChild(i).GetComponentsInChildren<TileVisibility>(true).ToList();
            if (tiles != null)
            {
                tiles.ForEach(x => arenaTilesPositions.Add(x.transform.position));
            }
        }
    }

    #endregion

    /// <summary>
    /// Return the positions of all spawned columns.
    /// </summary>
    public List<Vector3> ReturnAllSpawnedColumns()
    {
        return spawnedRaisingColumns.Select(x => x.transform.position).ToList();
    }

    public void TriggerColumnEvent()
    {
        if (ReturnIfShouldSpawnColumns())
        {
            SpawnColumns();
        }
    }

    /// <summary>
    /// Assumes the current stage is never null; a null stage throws on the first property access.
    /// </summary>
    public bool ReturnIfShouldSpawnColumns()
    {        
        // At fixed interval, should spawn columns, EXCEPT IF the maximum is reached. In this case we only Check the if spawnedColumns.Count <= minNbOfColumnsInArena
        var bossFightCurrentStage = BossFightBehavior.Instance.ReturnCurrentBossFightStage();
        if (!bossFightCurrentStage.canUsePounceAttack)
        {
            return false;
        }
        
        // Uses <=, so spawning still runs when the count equals the maximum, and a burst may
        // exceed it.
        if (spawnedRaisingColumns.Count <= bossFightCurrentStage.maxNbOfColumnsInArena && !hasRefilledColumns)
        {
            return true;
        }
        else if (spawnedRaisingColumns.Count <= bossFightCurrentStage.minNbOfColumnsInArena)
        {
            // Clears the latch so filling toward the maximum resumes on later calls.
            hasRefilledColumns = false;
            return true;
        }
        return false;
    }

    // ! DEBUG ONLY
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.M))
        {
            DebugSpawnColumn();
        }        
    }

    /// <summary>
    /// Takes the first pooled column without a count check, so it throws when the pool is empty.
    /// </summary>
    public void DebugSpawnColumn()
    {
        GameObject column = raisingColumnsPool[0];
        spawnedRaisingColumns.Add(column);
        raisingColumnsPool.Remove(column);
        column.transform.position = PlayerPositionManager.Instance.MyPlayer.PlayerLastKnownPosition + PlayerPositionManager.Player.transform.forward * 3;
        column.GetComponent<RaiseColumn>().PlayColumnAnimation();
    }

    /// <summary>
    /// Builds the candidate tiles first and then places up to maxNbOfColumnsSpawnedAtOnce columns,
    /// each one consuming its neighbours from the shared list.
    /// </summary>
    private void SpawnColumns()
    {
        var bossFightCurrentStage = BossFightBehavior.Instance.ReturnCurrentBossFightStage();
        // Grab all positions around the player, then remove the tiles right around the player
        List<Vector3> allPositions = TileManager.instance.ReturnAllTileAroundPoint(PlayerPositionManager.Instance.MyPlayer.PlayerLastKnownPosition ,bossFightCurrentStage.maxTilesDistanceAroundPlayer, true);
        // Removes the ring one tile around the player; the player's own tile still receives the
        // first column through SpawnColumnAroundPlayer.
        allPositions = allPositions.Except(TileManager.instance.ReturnAllTileAroundPoint(PlayerPositionManager.Instance.MyPlayer.PlayerLastKnownPosition, 1, true)).ToList();

        // Remove ALL tiles around the INSTANTIATED columns. If not, the probability to spawn 2 columns side by side is high
        foreach (GameObject column in spawnedRaisingColumns)
        {
            // Excluding each column's 1-tile neighbourhood keeps new columns from being placed
            // next to existing ones.
            allPositions = allPositions.Except(TileManager.instance.ReturnAllTileAroundPoint(column.transform.position, 1, true)).ToList();

            // Remove also the spawned position not rounded, else a column can be spawned on the player position.
            allPositions.Remove(Utils.RoundPosition(column.transform.position));
        }

        if (bossFight == null)
        {
            SetBossFightGameObject();
        }

        if (bossFight != null)
        {
            // Remove all tiles around the boss fight and the position of the boss. This is a bug, the if the column spawns just behind/on => Stuff happens.
            // So we decided to remove the whole tiles around the boss fight creature.
            allPositions = allPositions.Except(TileManager.instance.ReturnAllTileAroundPoint(bossFight.transform.position, 1, true)).ToList();
            allPositions.Remove(Utils.RoundPosition(bossFight.transform.position));
        }

        // The first column (i == 0) always goes onto the player's tile.
        for (int i = 0; i < bossFightCurrentStage.maxNbOfColumnsSpawnedAtOnce; i++)
        {
            // When the pool runs out, the remaining iterations do nothing.
            if(raisingColumnsPool.Count > 0)
            {
                GameObject column = raisingColumnsPool[0];
                spawnedRaisingColumns.Add(column);
                raisingColumnsPool.Remove(column);
                SpawnColumnAroundPlayer(column, i == 0, allPositions);
            }
        }

        // Sets the latch checked by ReturnIfShouldSpawnColumns.
        hasRefilledColumns = spawnedRaisingColumns.Count >= bossFightCurrentStage.maxNbOfColumnsInArena;
    }

    // Sometimes the boss fight script does not exist in the manager yet.
    private void SetBossFightGameObject()
    {
        // Finds the boss by Enemy tag plus a name containing "BossFight"; this returns null if no
        // object matches.
        bossFight = GameObject.FindGameObjectsWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Enemy)).Where(x => x.name.Contains("BossFight")).FirstOrDefault();
    }

    public CreatureAbility ReturnCreatureAbility()
    {
        if (bossFight == null)
        {
            SetBossFightGameObject();
        }
        // Throws when no boss object was found.
        return bossFight.GetComponent<CreatureAbility>();
    }   

    #region Obstacle spawn and destruction

    /// <summary>
    /// Removes the column from the active list right away, but it goes back to the pool only after
    /// the fracture reset delay.
    /// </summary>
    public void RemoveColumnOnDestroyed(GameObject column)
    {
        spawnedRaisingColumns.Remove(column);
        StartCoroutine(DelayBeforeResetFracturedMesh(column));
    }

    /// <summary>
    /// Order matters: the mesh is reset before the column is reset and re-pooled, so a reused
    /// column never shows fractured pieces.
    /// </summary>
    IEnumerator DelayBeforeResetFracturedMesh(GameObject column)
    {
        FractureMesh fractureMesh = column.GetComponentInChildren<FractureMesh>(true);
        if(fractureMesh != null)
        {
            yield return new WaitForSeconds(fractureMesh.ReturnDelayBeforeResetFracturedMesh());
            fractureMesh.ResetFracturedMesh();
        }

        // Reset the scale
        column.GetComponent<RaiseColumn>().ResetColumn();
        raisingColumnsPool.Add(column);
    }
    
    /// <summary>
    /// Removes the chosen tile and its neighbours from allPositions so that later columns in the
    /// same burst keep their distance.
    /// </summary>
    private void SpawnColumnAroundPlayer(GameObject column, bool isSpawnedOnPlayerPosition, List<Vector3> allPositions)
    {
        // Defaults to the player position, so the player's tile is used when there are no
        // candidates or all candidates are occupied.
        Vector3 newPosition = PlayerPositionManager.Instance.MyPlayer.PlayerLastKnownPosition;
        if (isSpawnedOnPlayerPosition)
        {
            column.transform.position = PlayerPositionManager.Instance.MyPlayer.PlayerLastKnownPosition;
        }
        else
        {
            // First try, filter tiles that's actually occupied
            List<Vector3> availablePositions = new List<Vector3>(allPositions);
            // The chosen entry is removed only from this copy; the caller's list is pruned at the
            // end.
            if (availablePositions.Count > 0)
            {
                newPosition = availablePositions[Random.Range(0, availablePositions.Count)];
                availablePositions.Remove(newPosition);
            }

            // In case NO Tiles are available, set the pos to the first. BUG! If this happens, the probability of overlapping on player other columns is high.

            while (!TileManager.instance.ReturnIfTileIsAvailable(newPosition) && availablePositions.Count > 0)
            {
                // Try again until there's no more available position.
                newPosition = availablePositions[Random.Range(0, availablePositions.Count)];
                availablePositions.Remove(newPosition);
            }

            // If everything improbable fails randomly, spawn on player.
            column.transform.position = newPosition;
        }

        // Also marks the new tile as not walkable through PlayColumnAnimation.
        column.GetComponent<RaiseColumn>().PlayColumnAnimation();
        List<Vector3> tilesAroundNewPosition = TileManager.instance.ReturnAllTileAroundPoint(newPosition, 1, true);
        allPositions.RemoveAll(x => tilesAroundNewPosition.Contains(x));
        allPositions.Remove(newPosition);
    }

    #endregion

}
