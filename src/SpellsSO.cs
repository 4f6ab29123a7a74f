/*
 * Holds one Spells value as a project asset, created from the editor's Create menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Spells", menuName = "ScriptableObjects/Spells")]
public class SpellsSO : ScriptableObject
{
    public Spells myItem;
}
