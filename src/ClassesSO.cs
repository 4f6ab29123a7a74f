/*
 * Editor-creatable asset that wraps a single Classes value.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Classes", menuName = "ScriptableObjects/Classes")]
public class ClassesSO : ScriptableObject
{
    public Classes myItem;
}
