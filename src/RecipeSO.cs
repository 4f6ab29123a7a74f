/*
 * Holds one Recipe value as a project asset, created from the editor's Create menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Recipes", menuName = "ScriptableObjects/Recipes")]
public class RecipeSO : ScriptableObject
{
    public Recipe myItem;
}
