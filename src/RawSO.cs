/*
 * Holds one Raw value as a project asset, created from the editor's Create menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Raws", menuName = "ScriptableObjects/Raws")]
public class RawSO : ScriptableObject
{
    public Raw myItem;
}
