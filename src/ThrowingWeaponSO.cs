/*
 * Holds one ThrowingWeapon value as a project asset, created from the editor's Create menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ThrowingWeapons", menuName = "ScriptableObjects/ThrowingWeapons")]
public class ThrowingWeaponSO : ScriptableObject
{
    public ThrowingWeapon myItem;
}
