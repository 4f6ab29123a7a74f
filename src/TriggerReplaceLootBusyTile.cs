using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Will potentially reposition the item on a particular tile OR will move it to the newLootPosition if said tile is busy!
/// </summary>
public class TriggerReplaceLootBusyTile : MonoBehaviour
{
    /// <summary>
    /// Only the target's position and its right or forward axis are read; the target is not moved
    /// itself.
    /// </summary>
    [Tooltip("Will offset the loot in the direction of the newLootPosition Transform using the minDistanceOffset value.")]
    [SerializeField] private Transform newLootPosition;

    [Tooltip("Push the item in the selected orientation")]
    [SerializeField] private OffsetOrientation offsetOrientation;

    /// <summary>
    /// Loot that landed here while the tile was free, kept so it can be moved later if the tile
    /// becomes blocked.
    /// </summary>
    private List<LootProperties> lootProperties = new List<LootProperties>();
    public enum OffsetOrientation
    {
        LocalZ,
        LocalX,
    }
    
    public class LootProperties
    {
        public Transform itemTransform;
        public string _Id;
    }

    private void OnEnable()
    {
        TileManager.TileWalkStateHasChanged += TileManager_TileWalkStateHasChanged;
    }

    private void OnDisable()
    {
        TileManager.TileWalkStateHasChanged -= TileManager_TileWalkStateHasChanged;
    }

    /// <summary>
    /// Runs for every tile change, so the 0.25 distance check filters out changes to other tiles.
    /// </summary>
    private void TileManager_TileWalkStateHasChanged(Vector3 position)
    {
        // We didn't update the right tile state, no need to activate or deactivate anything
        if (Vector3.Distance(position, transform.position) > 0.25)
            return;

        // Iterates backwards because MoveLoot removes entries from this list while the loop is
        // running.
        for (int i = lootProperties.Count - 1; i >= 0; i--)
        {
            // MoveLoot may remove more than one matching entry, so the index can already be past
            // the end of the list.
            if (i >= lootProperties.Count)
                continue;

            MoveLoot(lootProperties[i].itemTransform);
        }
    }

    /// <summary>
    /// Event related to the trigger collider passed through brush and other projectiles.
    /// </summary>
    /// <param name="other"></param>
    public void OnLootEntered(Collider other) // Event
    {
        // Only projectiles such as thrown loot are handled; other colliders entering the trigger
        // are ignored.
        if(TagsList.CompareColliderTagWithOtherTag(other, TagsList.TagsLists.Projectiles))
        {
            // If the tile is busy
            if(!TileManager.instance.ReturnIfTileIsAvailable(transform.position))
            {
                // The tile is blocked now, so the item is moved right away and never added to the
                // list.
                MoveLoot(other.transform);
            }
            else
            {
                LootRandomInstantiate loot = other.GetComponentInParent<LootRandomInstantiate>();

                if (loot == null)
                    return;

                // We will add a list of all the items we moved to keep a connection between the item and its associated Id
                // Otherwise, the ID might change when the item will be re-activated later down the levels!
                lootProperties.Add(new LootProperties { itemTransform = other.transform, _Id = loot.projectileThrow._Id });
            }
        }
    }

    /// <summary>
    /// The shift only happens along the chosen axis. With the target at x 5 and the loot at x 3,
    /// the offset is 2 and the loot moves 2 units along the target's right axis.
    /// </summary>
    private void MoveLoot(Transform lootTransform)
    {
        LootRandomInstantiate loot = lootTransform.GetComponentInParent<LootRandomInstantiate>();

        if (loot == null)
            return;

        // Let's offset the loot position based on the orientation selected
        float distanceOffset;
        if(offsetOrientation == OffsetOrientation.LocalX)
        {
            // The difference is measured on world X but applied along the target's local right
            // axis, so they only match when the two are aligned.
            distanceOffset = newLootPosition.position.x - loot.transform.position.x;
            loot.transform.position += newLootPosition.right * distanceOffset;
        }
        else
        {
            distanceOffset = newLootPosition.position.z - loot.transform.position.z;
            loot.transform.position += newLootPosition.forward * distanceOffset;
        }

        // Items now have new positions and need to be saved
        SerializationManager.Instance.UpdateDroppedItemPositions(loot.projectileThrow._Id, loot.gameObject.transform);

        // Let's cleanup everything at the end
        LootProperties item = lootProperties.Where(x => x._Id == loot.projectileThrow._Id).FirstOrDefault();
        // Entries are matched by Id rather than transform, so the entry is also found for loot
        // passed in straight from the trigger.
        if (item != null)
            lootProperties.Remove(item);
    }
}
