/*
 * Editor-creatable asset holding one serialized Chest value in myItem.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Chests", menuName = "ScriptableObjects/Chests")]
public class ChestSO : ScriptableObject
{
    public Chest myItem;
}
