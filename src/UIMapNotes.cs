/*
 * Parses its map group number from the GameObject name.
 */
using UnityEngine;

public class UIMapNotes : MonoBehaviour
{
    public int MyCurrentMapGroup { get; set; }

    private void OnEnable()
    {
        MyCurrentMapGroup = System.Int32.Parse(this.gameObject.name);
    }
}
