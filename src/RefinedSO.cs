/*
 * Holds one Refined value as a project asset, created from the editor's Create menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Refined", menuName = "ScriptableObjects/Refined")]
public class RefinedSO : ScriptableObject
{
    public Refined myItem;
}
