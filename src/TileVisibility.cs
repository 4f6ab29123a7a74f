/*
 * Registers a tile's type and fence type with WorldMapManager at its parent's integer-rounded
 * position, once the map manager exists and saved data, tile collection and world-map reload are
 * done. Subclasses override AddSpriteTileName to pick or adjust tileType first, or to pass a
 * different flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public class TileVisibility : MonoBehaviour
{
    public enum TileType
    {
        None, PressurePlate, Hole, StairsUp, StairsDown, Chest, DoorUpDown, DoorLeftRight, Trap, Movable, MovableReceptacle, LadderUp, LadderDown, LadderLeft, LadderRight, BusyTile, Elevator, Secret, DoorDownUp
        , DoorRightLeft, DugHole, FenceUpDown, FenceDownUp, FenceLeftRight, FenceRightLeft, BindingStone, Bank, Crystals, Flowers, Leaves, Mushrooms, Ores, Wood, Alchemist, Blacksmith, Enchantment,
        Jeweller, Tailoring, Woodworking, WallUpDown, WallDownUp, WallLeftRight, WallRightLeft, Death
    }

    public enum FenceType
    {
        None, Fence, Wall
    }

    public TileType tileType;
    public FenceType fenceType;
    /// <summary>
    /// Must be assigned, since its rounded position is the key that gets registered.
    /// </summary>
    [Tooltip("Use the parent as the official position for the tile")] public Transform parentTransform;
    [Tooltip("Only used for secret door")]
    public bool IsTileInSecretRoom;

    /// <summary>
    /// Each wait polls once per frame; WorldMapManager.Instance is awaited first because
    /// IsWorldMapReloaded is read through it.
    /// </summary>
    private IEnumerator Start()
    {
        while (WorldMapManager.Instance == null)
        {
            yield return null;
        }

        while (!SerializationManager.IsSerializationComplete)
        {
            yield return null;
        }

        while (!TileManager.instance.IsTileManagerDictCompleted)
        {
            yield return null;
        }

        while (!WorldMapManager.Instance.IsWorldMapReloaded)
        {
            yield return null;
        }

        AddSpriteTileName();
    }

    public virtual void AddSpriteTileName()
    {
        // Passes false to the secret setter before registering; TileVisibilitySecret passes true
        // instead.
        WorldMapManager.Instance.AddSpriteTileNameSecret(false);
        WorldMapManager.Instance.AddSpriteTileName(Utils.RoundPositionInt(parentTransform.position), tileType, fenceType);
    }
}
