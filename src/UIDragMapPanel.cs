/*
 * Moves a panel by the pointer's drag delta and, optionally, undoes the movement on any axis where
 * the panel would stop covering the whole screen.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIDragMapPanel : MonoBehaviour, IDragHandler
{
    [TooltipAttribute("This is the rect that is moved around")] [SerializeField]
    private RectTransform RectTransform;

    public bool shouldClampPoisition = true;

    /// <summary>
    /// Position before the current drag step, used by ClampPosition to undo that step on one axis.
    /// </summary>
    private Vector3 PanelPosition { get; set; }
    private Vector3[] CornersPanel { get; set; } = new Vector3[4];

    public void OnDrag(PointerEventData eventData)
    {
        // Left-button drags are ignored; only other buttons move the panel.
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            return;
        }
        
        PanelPosition = RectTransform.position;
        
        RectTransform.position += new Vector3(eventData.delta.x, eventData.delta.y);
        if (shouldClampPoisition)
        {
            ClampPosition(eventData);
        }
    }

    private void ClampPosition(PointerEventData eventData)
    {
        RectTransform.GetWorldCorners(CornersPanel);

        // Corner 0 is bottom-left and corner 1 top-left; for example, on a 1080-pixel-high screen
        // a panel spanning y from -200 to 1300 dragged up by 300 has its bottom at 100, so the
        // vertical move is undone.
        if (CornersPanel[0].y > 0 || CornersPanel[1].y < Screen.height)
        {
            RectTransform.position = new Vector3(RectTransform.position.x, PanelPosition.y,
                RectTransform.position.z);
        }

        // Corner 1 gives the left edge and corner 2 the right edge; if either edge moves inside
        // the screen, the horizontal move is undone.
        if (CornersPanel[1].x > 0 || CornersPanel[2].x < Screen.width)
        {
            RectTransform.position = new Vector3(PanelPosition.x, RectTransform.position.y,
                RectTransform.position.z);
        }
    }
}
