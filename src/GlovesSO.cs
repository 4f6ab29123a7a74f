/*
 * Editor-creatable asset holding one serialized Gloves value in myItem.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Gloves", menuName = "ScriptableObjects/Gloves")]
public class GlovesSO : ScriptableObject
{
    public Gloves myItem;
}
