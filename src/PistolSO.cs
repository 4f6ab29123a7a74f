/*
 * Holds one Pistol value as a project asset, created from the editor's Create menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Pistols", menuName = "ScriptableObjects/Pistols")]
public class PistolSO : ScriptableObject
{
    public Pistol myItem;
}
