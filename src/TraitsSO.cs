/*
 * Holds one Traits value as a project asset, created from the editor's Create menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Traits", menuName = "ScriptableObjects/Traits")]
public class TraitsSO : ScriptableObject
{
    public Traits myTraits;
}
