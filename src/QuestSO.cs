/*
 * Holds one Quest value as a project asset, created from the editor's Create menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Quest", menuName = "ScriptableObjects/Quest")]
public class QuestSO : ScriptableObject
{
    public Quest myItem;
}
