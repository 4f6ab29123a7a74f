/*
 * Editor-creatable asset holding one serialized Book value in myItem.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Books", menuName = "ScriptableObjects/Books")]
public class BookSO : ScriptableObject
{
    public Book myItem;
}
