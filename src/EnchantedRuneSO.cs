/*
 * Editor-creatable asset holding one serialized EnchantedRune value in myItem.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "EnchantedRunes", menuName = "ScriptableObjects/EnchantedRunes")]
public class EnchantedRuneSO : ScriptableObject
{
    public EnchantedRune myItem;
}
