using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PixelCrushers;
using System.Collections.Generic;

/// <summary>
/// This class is used to spawn creatures in the scene.
/// </summary>
public class CreatureSpawner : MonoBehaviour
{
    [Tooltip("The list of creatures that can be spawned by the spawner.")]
    public List<GameObject> creaturesList = new List<GameObject>();
    public List<Transform> creaturesPositions = new List<Transform>();
    [Tooltip("The number of creatures to spawn when the spawner is activated. The number of creatures spawned will be a random number between the two values.")]
    public int[] nbOfSpawnedCreature = new int[] { 2, 3 };
    [Tooltip("The delay between each creature spawn.")]
    public float spawnDelay = 0.15f;

    /// <summary>
    /// Check if the creaturesList and creaturesPositions are not empty.
    /// </summary>
    private void OnEnable()
    {
        // These checks only report the problem; spawning is not blocked.
        if (creaturesList.Count == 0)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "The creature list is empty. Please add creatures to the list.", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
        }

        if (creaturesPositions.Count == 0)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "The creature positions list is empty. Please add positions to the list.", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
        }
    }

    #region Spawn Creatures

    /// <summary>
    /// This method is used to spawn creatures by calling the coroutine SpawnCreature.
    /// </summary>
    public void SpawnCreatures()
    {
        StartCoroutine(SpawnCreature());
    }
    
    /// <summary>
    /// This coroutine is used to spawn creatures in the scene.
    /// The number of creatures spawned will be a random number between the two values of the nbOfSpawnedCreature array.
    /// The delay between each creature spawn is determined by the spawnDelay variable.
    /// </summary>
    IEnumerator SpawnCreature()
    {
        // Random.Range with ints excludes the upper bound, so one is added to make the second
        // value reachable. For { 2, 3 } this yields 2 or 3 creatures.
        int nbOfCreaturesToSpawn = UnityEngine.Random.Range(nbOfSpawnedCreature[0], nbOfSpawnedCreature[1] + 1);

        for (int i = 0; i < nbOfCreaturesToSpawn; i++)
        {
            SpawnSingleCreature();

            // The delay comes after each spawn, so the first creature appears immediately.
            yield return new WaitForSeconds(spawnDelay);
        }
    }

    /// <summary>
    /// As the name says, this method spawns a single creature in the scene.
    /// The creature is spawned at a random position from the creaturesPositions list.
    /// </summary>
    private void SpawnSingleCreature()
    {
        Transform spawnPosition = ReturnFreePosition();

        // When every spawn tile is taken this spawn is skipped, so fewer creatures than rolled can
        // appear.
        if (spawnPosition == null) { return; }

        // The int overload excludes the count, so every index stays in range while the list is not
        // empty.
        int randomCreatureIndex = UnityEngine.Random.Range(0, creaturesList.Count);
        Instantiate(creaturesList[randomCreatureIndex], spawnPosition.position, Quaternion.identity);            
    }

    #endregion Spawn Creatures

    #region Position Methods

    /// <summary>
    /// This method is used to return a position from the creaturesPositions list that is supposed to be free.
    /// </summary>
    private Transform ReturnFreePosition()
    {
        // Shuffling the shared list in place randomizes which free tile is picked, and the list
        // order stays changed afterwards.
        creaturesPositions.Shuffle();
        for (int i = 0; i < creaturesPositions.Count; i++)
        {
            if(TileManager.instance.ReturnIfTileIsAvailable(creaturesPositions[i].position))
            {
                return creaturesPositions[i];
            }
        }
        
        // Also reached when the positions list is empty.
        return null;
    }

    #endregion Position Methods
}
