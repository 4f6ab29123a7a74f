/*
 * Holds two inspector settings, a maximum building level and a busy-tile group object, with no
 * behaviour of its own.
 */
using UnityEngine;

public class TileVisibilityHelper : MonoBehaviour
{
	[SerializeField][Tooltip("Max level we can reach - NOTE: You need to match the corresponding FootPrintBasementTier (art) with the MAX Level Capacity Tier")] private BuildingClass.BuildingLevel buildingLevelMaxCapacity = default;
	[Tooltip("GameObject containing all the different busy tile map behaviours")]
	[SerializeField] private GameObject MapBusyTileGroup = default;
}
