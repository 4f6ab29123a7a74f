/*
 * Editor-creatable asset that holds one ItemDatabaseClass reference, which stays null until one is
 * assigned.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ItemDatabase", menuName = "ScriptableObjects/ItemDatabaseSO", order = 0)]
public class ItemDatabaseSO : ScriptableObject
{
    public ItemDatabaseClass myItemsDatabase = null;
}
