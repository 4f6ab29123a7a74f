/*
 * On each enable, moves a scrollbar to its top end: value 1 for BottomToTop and 0 for TopToBottom.
 * Horizontal directions are left unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRestScrollBar: MonoBehaviour
{
    [Header("Reset the scroll bar for Bottom and Top direction.")]
    private Scrollbar scrollbar;

    private void OnEnable()
    {
        // The Scrollbar is fetched once from this object and then cached.
        if (!scrollbar)
            scrollbar = GetComponent<Scrollbar>();

        switch (scrollbar.direction)
        {
            case Scrollbar.Direction.BottomToTop:
                scrollbar.value = 1;
                break;
            case Scrollbar.Direction.TopToBottom:
                scrollbar.value = 0;
                break;
            default:
                break;
        }
    }
}
