/*
 * Holds one Ring value as a project asset, created from the editor's Create menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Rings", menuName = "ScriptableObjects/Rings")]
public class RingSO : ScriptableObject
{
    public Ring myItem;
}
