/*
 * Switches a floor tile between walkable and not: it removes or re-adds its rounded position in
 * TileManager's current map, swaps the floor collider with the hole's trap collider, and hides or
 * shows linked items. When disabled, the linked Hole is asked to check whether the player stands
 * on the tile.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileWalkabilityUpdate : MonoBehaviour
{
    /// <summary>
    /// Only affects enabling; disabling hides itemsToActivate regardless.
    /// </summary>
    [SerializeField][Tooltip("When the floor is activated by the ItemActivation script, do we want extra items to be activated.")] private bool shouldActivateExtraItems = false;
    [Tooltip("Items activated at the same time as the tile is.")][SerializeField] private List<GameObject> itemsToActivate;

    private BoxCollider boxCollider;
    private BoxCollider boxTrapCollider;
    /// <summary>
    /// Optional; without it there is no trap collider and no player-on-tile check when the tile is
    /// disabled.
    /// </summary>
    [Tooltip("When the tile is disabled, we use the Hole script to make the player fall.")] [SerializeField] private Hole holeForDisabledTile;
    public bool IsEnabled { get; private set; } = false;

    private void Awake()
    {
        // Either collider may be missing; a warning is logged and later steps skip it.
        boxCollider = this.GetComponent<BoxCollider>();

        if (boxCollider == null)
        {
            Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.Informative, "No box collider found for " + this.name);
        }

        if (holeForDisabledTile != null)
        {
            boxTrapCollider = holeForDisabledTile.GetComponent<BoxCollider>();
        }
        else
        {
            Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.Informative, "No box collider found for " + this.name + " Hole Trap Collider.");
        }
    }

    public void SetTileWalkability(bool isWalkable)
    {
        if (isWalkable == false)
        {
            // Removal is done before the colliders change, so the tile is out of the map when the
            // hole's player check runs.
            TileManager.instance.RemoveTileFromDictionary(this.transform.position);
            SetCollider(false);
            ActivateItems(false);
        }
        else
        {
            // Re-added as walkable; an entry already present keeps its old value.
            TileManager.instance.AddTilesToDictionary(this.transform.position);
            SetCollider(true);
            if (shouldActivateExtraItems)
            {
                ActivateItems(true);
            }
        }

        IsEnabled = isWalkable;
    }

    private void SetCollider(bool isEnabled)
    {
        // The floor collider and trap collider are always set to opposite states, and each is
        // skipped if missing.
        if (boxCollider)
        {
            boxCollider.enabled = isEnabled;
        }
        if (boxTrapCollider)
        {
            boxTrapCollider.enabled = !isEnabled;
        }
        if (holeForDisabledTile != null)
        {
            holeForDisabledTile.isInvisibleFloorEnabled = isEnabled;
        }
        // Runs after isInvisibleFloorEnabled is set to false, so the hole's check sees the floor
        // already disabled.
        if (isEnabled == false && holeForDisabledTile != null)
        {
            holeForDisabledTile.CheckIfPlayerOnTile();
        }
    }

    private void ActivateItems(bool isActivated)
    {
        // Iterates every entry, so itemsToActivate must be non-null whenever this runs.
        for (int i = 0; i < itemsToActivate.Count; i++)
        {
            itemsToActivate[i].SetActive(isActivated);
        }
    }
}
