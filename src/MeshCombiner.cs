/*
 * Component with no members; adding it also adds a MeshFilter and MeshRenderer.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class MeshCombiner : MonoBehaviour
{
}
