/*
 * Holds one SpellRune value as a project asset, created from the editor's Create menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SpellRunes", menuName = "ScriptableObjects/SpellRunes")]
public class SpellRuneSO : ScriptableObject
{
    public SpellRune myItem;
}
