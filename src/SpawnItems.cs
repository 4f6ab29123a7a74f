/*
 * On a gameplay update, places each listed prefab at its transform's position and rotation,
 * skipping entries without a transform and doing nothing while inactive in the hierarchy.
 */
using ProtoBuf;
using System.Collections.Generic;
using UnityEngine;


public class SpawnItems : Gameplay
{
    [System.Serializable]
    public class ItemsProperties
    {
        public GameObject itemToSpawn;
        [Tooltip("Will use the transform's position and rotation to spawn the item.")]
        public Transform itemTransform;
    }

    [Header("List of items we want to spawn"),SerializeField]
    private  List<ItemsProperties> itemsToSpawn = new List<ItemsProperties>();

    public override void UpdateGamePlay()
    {
        if (!this.gameObject.activeInHierarchy) return;

        SpawnAllItems();
    }

    private void SpawnAllItems()
    {
        for (int y = 0; y < itemsToSpawn.Count; y++)
        {
            if (itemsToSpawn[y].itemTransform == null) continue;

            // Parenting to this object's parent makes the spawned items siblings of the spawner.
            Instantiate(itemsToSpawn[y].itemToSpawn, itemsToSpawn[y].itemTransform.position, itemsToSpawn[y].itemTransform.rotation,gameObject.transform.parent);
        }
    }
}
