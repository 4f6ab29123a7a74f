/*
 * Editor-creatable asset holding one serialized Boots value in myItem.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Boots", menuName = "ScriptableObjects/Boots")]
public class BootsSO : ScriptableObject
{
    public Boots myItem;
}
