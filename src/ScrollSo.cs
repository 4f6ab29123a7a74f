/*
 * Holds one Scroll value as a project asset, created from the editor's Create menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Scrolls", menuName = "ScriptableObjects/Scrolls")]
public class ScrollSO : ScriptableObject
{
    public Scroll myItem;
}
