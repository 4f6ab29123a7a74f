/*
 * Component holding two public collider flags, with the box flag on by default.
 */
using UnityEngine;

public class ColliderUpdateMesh : MonoBehaviour
{

#pragma warning disable IDE1006 // Styles d'affectation de noms
    public bool isMeshCollider;
    public bool isBoxCollider = true;
#pragma warning restore IDE1006 // Styles d'affectation de noms
}
