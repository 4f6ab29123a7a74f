/*
 * Holds one Trousers value as a project asset, created from the editor's Create menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Trousers", menuName = "ScriptableObjects/Trousers")]
public class TrousersSO : ScriptableObject
{
    public Trousers myItem;
}
