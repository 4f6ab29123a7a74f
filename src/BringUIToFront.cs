/*
 * On each enable, moves this UI element last among its siblings so it draws on top.
 */
using UnityEngine;

public class BringUIToFront : MonoBehaviour
{
    private RectTransform theRectTransform;

    private void OnEnable()
    {
        theRectTransform = transform as RectTransform;
        theRectTransform.SetAsLastSibling();
    }
}
