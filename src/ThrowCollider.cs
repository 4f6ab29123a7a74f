/*
 * Component with an inspector-set, read-only flag, IsThrowColliderForCampFire, which defaults to
 * false.
 */
using UnityEngine;

public class ThrowCollider : MonoBehaviour
{
#pragma warning disable IDE1006 // Styles d'affectation de noms
    [SerializeField]
    private bool isThrowColliderForCampFire = false;

    public bool IsThrowColliderForCampFire => isThrowColliderForCampFire;
#pragma warning restore IDE1006 // Styles d'affectation de noms
}
