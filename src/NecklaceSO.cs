/*
 * Editor-creatable asset holding one serialized Necklace value in myItem.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Necklaces", menuName = "ScriptableObjects/Necklaces")]
public class NecklaceSO : ScriptableObject
{
    public Necklace myItem;
}
