/*
 * Only holds a reference to a transform grouping unreachable children; it has no behaviour.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class TileUnreachable : MonoBehaviour
{
    public Transform unreachableChildrenGroup;
}
