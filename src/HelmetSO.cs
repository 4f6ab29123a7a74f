/*
 * Editor-creatable asset holding one serialized Helmet value in myItem.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Helmets", menuName = "ScriptableObjects/Helmets")]
public class HelmetSO : ScriptableObject
{
    public Helmet myItem;
}
