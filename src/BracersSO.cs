/*
 * Editor-creatable asset holding one serialized Bracers value in myItem.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Bracers", menuName = "ScriptableObjects/Bracers")]
public class BracersSO : ScriptableObject
{
    public Bracers myItem;
}
