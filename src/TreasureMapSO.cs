/*
 * Holds one TreasureMap value as a project asset, created from the editor's Create menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "TreasureMap", menuName = "ScriptableObjects/TreasureMap")]
public class TreasureMapSO : ScriptableObject
{
    public TreasureMap myItem;
}
