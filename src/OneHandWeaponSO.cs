/*
 * Holds one OneHandWeapon value as a project asset, created from the editor's Create menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "OneHandWeapons", menuName = "ScriptableObjects/OneHandWeapons")]
public class OneHandWeaponSO : ScriptableObject
{
    public OneHandWeapon myItem;
}
