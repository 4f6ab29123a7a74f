/*
 * Holds Inspector-tuned numbers for placing thrown, dropped and floating items, and answers offset
 * queries from them. The first enabled instance becomes the static Instance. The offset methods
 * only read fields and never change them.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Manager to centralize the variables for the Throw System.
/// </summary>
public class ThrowManager : MonoBehaviour
{
    public static ThrowManager Instance { get; set; }

    [System.Serializable]
    public class ItemOnGroundVerticalOffset
    {
        public ResourcesEnum.ItemType itemType;
        public ResourcesEnum.WeaponType weaponType;
        public Vector3 offsetPosition;
    }

    [Header("--- Pressure Plate Variables ---")]
    [SerializeField]
    [Tooltip("Offset in Y to add for the item to float on the surface.")]
    float offsetVerticalFloatingItemPosition = 0.25f;

    [Header("--- Projectile Variables ---")]
    [Header("Variables for Raycasting when dropping on the floor")]
    [Tooltip("Max distance raycast check below when the item touches a wall (we check if we have a ground below.")]
    public float maxRaycastDistanceBelow = 15f;
    [Tooltip("Reset the falling items after the specified distance (in tile size) is reached between the item and the player")]
    public float maxFreeFallDistance = 18f;
    [Tooltip("Max distance from ground the item can spawn (in the air). Sometimes if an item is thrown from above, it can touch a throw collider that prevents the player from grabbing his item back.")]
    public float maxDistanceYFromGround = .25f;
    /// <summary>
    /// Always spawn at x1.25
    /// This was done to make sure the player don't lower down the ground if an item is dropped to the right of a wall.
    /// </summary>
    public float distanceZRespawnGround = 1.25f;

    [Header("Variables for Raycasting when touching objects")]
    [Tooltip("Offset for the projectile when spawned on the ground")]
    public float offsetProjectilePosOnZGround = 1f;
    [Tooltip("Offset for Raycast on ground when touching a wall")]
    public float offsetCheck = 1.5f;
    /// <summary>
    /// The Range attribute limits the Inspector slider to 0 to 7.
    /// </summary>
    [Range(0,7)]
    [Tooltip("Offset (Sideways) to add to the item when falling on ground to avoid cluster of items")]
    public int offsetXOnGround = 7;
    [Tooltip("Random spawn the item +/- in X and Z")]
    public float randPosOffsetFromFreeFall = .25f;
    public float randRotOffsetFromFreeFall = 45f;

    [Header("Vertical Offset Properties for Dropping Items on Ground")]
    [Tooltip("List of vertical offsets for items on the ground.")]
    public List<ItemOnGroundVerticalOffset> itemOnGroundVerticalOffsets = new List<ItemOnGroundVerticalOffset>();

    // On Enable, make sure the Instance is correctly set
    void OnEnable()
    {
        if (Instance == null)
            Instance = this;
    }

    public Vector3 ReturnVerticalOffsetForDroppedItemOnGround(ResourcesItem item)
    {
        // Rows are checked in list order and the first match wins. For each row, a set weapon type
        // that equals the item's weapon type matches first; otherwise the row matches on item type
        // alone. A row with weapon type None can therefore match only by item type.
        for (int i = 0; i < itemOnGroundVerticalOffsets.Count; i++)
        {
            if (itemOnGroundVerticalOffsets[i].weaponType != ResourcesEnum.WeaponType.None
                && itemOnGroundVerticalOffsets[i].weaponType == item.weaponTypeEnum)
            {
                return itemOnGroundVerticalOffsets[i].offsetPosition;
            }
            else if (itemOnGroundVerticalOffsets[i].itemType == item.itemTypeEnum)
            {
                return itemOnGroundVerticalOffsets[i].offsetPosition;
            }
        }
        // An item that matches no row gets no vertical offset.
        return Vector3.zero;
    }

    /// <summary>
    /// With the default 0.25 the result is (0, 0.25, 0).
    /// </summary>
    public void ReturnVerticalOffsetForFloatingItemOnPlate(out Vector3 position)
    {
        position = Vector3.up * offsetVerticalFloatingItemPosition;
    }

    /// <summary>
    /// Same value as the overload above, as a plain height.
    /// </summary>
    public void ReturnVerticalOffsetForFloatingItemOnPlate(out float offset)
    {
        offset = offsetVerticalFloatingItemPosition;
    }

    public void ReturnHorizontalOffsetForItemsOnGround(out Vector3 offset)
    {
        // With the default of 1 the result is (0, 0, 1), one unit along the forward axis.
        offset = Vector3.forward * offsetProjectilePosOnZGround;
    }
}
