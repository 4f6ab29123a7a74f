/*
 * Holds one Potion value as a project asset, created from the editor's Create menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Potions", menuName = "ScriptableObjects/Potions")]
public class PotionSO : ScriptableObject
{
    public Potion myItem;
}
