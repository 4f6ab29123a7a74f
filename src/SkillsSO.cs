/*
 * Holds one Skills value as a project asset, created from the editor's Create menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Skills", menuName = "ScriptableObjects/Skills")]
public class SkillsSO : ScriptableObject
{
    public Skills myItem;
}
