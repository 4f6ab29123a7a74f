/*
 * Holds one Spirits value as a project asset, created from the editor's Create menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Spirits", menuName = "ScriptableObjects/Spirits")]
public class SpiritsSO : ScriptableObject
{
    public Spirits myItem;
}
