/*
 * Editor asset that configures loot spawning: an item cap, the spacing between items in tiles, a
 * delay before spawning, and the entries to spawn. GetLootGeneratorItems returns the itemsToSpawn
 * list instance itself rather than a copy, so a caller that modifies the result changes the
 * asset's data.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "LootGenerator", menuName = "ScriptableObjects/LootGeneratorSO", order = 0)]
public class LootGeneratorSO : ScriptableObject
{
    public string lootDescription;

    [Header("--- Loot Properties ---")]
    [Space(6)]
    [Tooltip("This is the max number of spawned items in the volumes / level.")]
    public int maxLootSpawn = 10;
    [Tooltip("This is the nb of tiles that will separate the spawned items.")]
    public int minSpaceBetweenLootInTiles = 10;
    [Tooltip("We need a delay before we spawn the items, otherwise they will spawn twice.\nActually, we need to wait for the serializer to be done, otherwise the items are registered before the serializer can respawn the items.")]

    public float spawnDelay = 0.1f; 
    [Tooltip("Will look in the list and spawn the items accordingly")]

    public List<LootGenerator.LootGeneratorProperties> itemsToSpawn = new List<LootGenerator.LootGeneratorProperties>();
    public List<LootGenerator.LootGeneratorProperties> GetLootGeneratorItems()
    {
        return itemsToSpawn;
    }

}
