/*
 * Tags a UI object with one of six directions; the field defaults to None.
 */
using UnityEngine;

public class UIButtonDirection : MonoBehaviour
{
    public enum ButtonDirection
    {
        None,
        Up,
        Down,
        Left,
        Right,
        Forward,
        Back
    }

    public ButtonDirection currentButtonDirection;
}
