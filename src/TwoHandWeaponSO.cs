/*
 * Holds one TwoHandWeapon value as a project asset, created from the editor's Create menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "TwoHandWeapons", menuName = "ScriptableObjects/TwoHandWeapons")]
public class TwoHandWeaponSO : ScriptableObject
{
    public TwoHandWeapon myItem;
}
