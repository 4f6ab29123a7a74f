/*
 * Holds one RangeWeapon value as a project asset, created from the editor's Create menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "RangeWeapons", menuName = "ScriptableObjects/RangeWeapons")]
public class RangeWeaponSO : ScriptableObject
{
    public RangeWeapon myItem;
}
