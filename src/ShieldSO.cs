/*
 * Holds one Shield value as a project asset, created from the editor's Create menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Shields", menuName = "ScriptableObjects/Shields")]
public class ShieldSO : ScriptableObject
{
    public Shield myItem;
}
