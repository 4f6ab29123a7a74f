/*
 * When a creature dies, SpawnLootOnDeath decides which of its configured items drop. It raycasts
 * once for ground below the creature's root, and then handles each entry on its own. Entries are
 * skipped when they are unique and already spawned, or tied to levels that don't include the
 * current one, and the rest each roll against their drop chance. A winning entry spawns its item,
 * plus its quest object if one is set, at a position derived from the single hit point. Nothing
 * here sets isUniqueItemSpawned.
 */
using System.Collections.Generic;
using UnityEngine;
using static ResourcesEnum;

public class CreatureLoot : MonoBehaviour
{
    /// <summary>
    /// Entries are evaluated in list order and independently, so a single death can drop several
    /// items.
    /// </summary>
    [SerializeField] public List<CreatureSpawnItem> creatureSpawnItems = new List<CreatureSpawnItem>();

    [System.Serializable]
    public class CreatureSpawnItem
    {
        /// <summary>
        /// When true, the entry drops only in levels listed in levelsToSpawnIn; when false, that
        /// list is ignored.
        /// </summary>
        public bool isEnviroSpecific;
        [Tooltip("We force a specific item to spawn (quest item with custom script). If not null, will automatically spawn.")]
        public GameObject questItem;
        public LootableItems itemToSpawn;
        [Tooltip("Is the item linked to the game's progression. When the creature dies, the \"isUniqueItemSpawned\" bool on the creature is set to TRUE.\n The item won't respawn anymore after.")]
        public bool isUniqueItem;
        /// <summary>
        /// Compared against a float roll from 0 to 1 inclusive: with 0.3, a roll of 0.25 drops the
        /// item and 0.31 does not, and 1 always drops.
        /// </summary>
        [Range(0, 1)] public float percentDropSuccess = 0.3f;
        public List<LevelManager.AllLevels> levelsToSpawnIn = new List<LevelManager.AllLevels>();
    }

    public void SpawnLootOnDeath(Creatures myCreature, Transform creatureRootTransform)
    {

        if (creatureSpawnItems.Count > 0)
        {
            // One ground hit is shared by every entry; if the raycast finds no ground, nothing
            // drops.
            if (!LootManager.Instance.RaycastLootPosition(creatureRootTransform, out RaycastHit hit))
            {
                if (DebugPrintManager.Instance.enableLootDebug) Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Loot, "Loot won't spawn! Didn't find a ground to spawn the item on. (Raycast didn't touch anything)", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
                return;
            }

            if (DebugPrintManager.Instance.enableLootDebug) Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Loot, "Nb of items the creature should spawn - creatureSpawnItems.Count: " + creatureSpawnItems.Count.ToString() + " creature guid: " + this.gameObject.GetComponent<GUIDGenerator>()._id + " creature name: " + this.name, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");

            for (int i = 0; i < creatureSpawnItems.Count; i++)
            {
                // Unique entries are skipped once the creature's flag says they have already
                // spawned.
                if (creatureSpawnItems[i].isUniqueItem && myCreature.isUniqueItemSpawned)
                {
                    if (DebugPrintManager.Instance.enableLootDebug) Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Loot, "creatureSpawnItems[x].isUniqueItem && myCreature.isUniqueItemSpawned: " + creatureSpawnItems[i].isUniqueItem.ToString() +" "+ myCreature.isUniqueItemSpawned.ToString() + " creature guid: " + this.gameObject.GetComponent<GUIDGenerator>()._id + " creature name: "+ this.name, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
                    continue; // Don't respawn that item on respawn
                }

                // The creature's level is found from its own position, so an environment-specific
                // entry only drops in levels on its list.
                if (creatureSpawnItems[i].isEnviroSpecific && !creatureSpawnItems[i].levelsToSpawnIn.Contains(ScenesManager.Instance.ReturnCurrentLevelFromAssetPosition(transform.position)))
                {
                    if (DebugPrintManager.Instance.enableLootDebug) Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Loot, "Item to loot doesn't match the current level to spawn in: " + creatureSpawnItems[i].levelsToSpawnIn + " creature is in level: " + ScenesManager.Instance.ReturnCurrentLevelFromAssetPosition(transform.position) + " creature guid: " + this.gameObject.GetComponent<GUIDGenerator>()._id + " creature name: " + this.name, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
                    continue; // Doesn't match the current level to spawn in
                }

                float rand = Random.Range(0.0f, 1.0f);
                if (DebugPrintManager.Instance.enableLootDebug) Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Loot, "Percent result for loot drop => rand > creatureSpawnItems[x].percentDropSuccess: " + rand + " > " + creatureSpawnItems[i].percentDropSuccess + " creature guid: " + this.gameObject.GetComponent<GUIDGenerator>()._id + " creature name: " + this.name, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");

                // A roll equal to the chance still counts as a drop.
                if (rand <= creatureSpawnItems[i].percentDropSuccess)
                {
                    LootSpawn.SpawnItem(creatureSpawnItems[i].itemToSpawn, LootManager.Instance.ReturnLootPosition(hit.point), out List<string> p);

                    if(creatureSpawnItems[i].questItem != null)
                        LootSpawn.SpawnItem(creatureSpawnItems[i].questItem, LootManager.Instance.ReturnLootPosition(hit.point));
                }
            }
        }
    }
}
