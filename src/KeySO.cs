/*
 * Editor-creatable asset holding one serialized Key value in myItem.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Keys", menuName = "ScriptableObjects/Keys")]
public class KeySO : ScriptableObject
{
    public Key myItem;
}
