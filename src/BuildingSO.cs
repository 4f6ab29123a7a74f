/*
 * Editor-creatable asset holding one serialized Building value in myItem.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Buildings", menuName = "ScriptableObjects/Buildings")]
public class BuildingSO : ScriptableObject
{
    public Building myItem;
}
