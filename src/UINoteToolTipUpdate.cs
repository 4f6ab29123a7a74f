/*
 * Places a note tooltip next to its map cell and removes it when the pointer leaves the cell or
 * the wheel scrolls. Start converts the cell's top-right screen corner into canvas space and sets
 * the static tooltip flag. After one frame it either hands on-screen correction to
 * UIToolTipReplacePosition or runs its own ReplaceToolTip. CellPosInScreen and GridSize must be
 * set before Start runs, which UIMapNoteToolTip does right after instantiating.
 */
using System.Collections;
using UnityEngine;

public class UINoteToolTipUpdate : MonoBehaviour
{
    public Vector3 CellPosInScreen { get; set; }

    public Vector2 GridSize { get; set; }

    [Tooltip("Set to true if we want to replace the tooltip position, using the UITooltipReplacePosition script")]
    public bool setReplacePosition = true;

    public float maxSizeX = 250;

    private RectTransform RectT { get; set; }

    private IEnumerator Start()
    {
        RectT = this.GetComponent<RectTransform>();

        // The point is position plus size, so a cell at (100, 200) with size (32, 32) gives (132,
        // 232).
        RectTransformUtility.ScreenPointToLocalPointInRectangle(UICanvasManager.instance.Canvas.transform as RectTransform,
            new Vector3(CellPosInScreen.x + GridSize.x, CellPosInScreen.y + GridSize.y),
            UICanvasManager.instance.Canvas.worldCamera, out var screenPoint);

        transform.position = UICanvasManager.instance.Canvas.transform.TransformPoint(screenPoint);

        UIMapNoteToolTip.IsToolTipNoteEnabled = true;
        // The one-frame wait lets layout size the tooltip before its bounds are checked.
        yield return new WaitForEndOfFrame();
        if (setReplacePosition && GetComponent<UIToolTipReplacePosition>())
        {
            GetComponent<UIToolTipReplacePosition>().ReplaceIfOutOfScreen(RectT);
        }
        else
        {
            StartCoroutine(ReplaceToolTip());
        }
    }

    /// <summary>
    /// First caps the width at maxSizeX by turning off horizontal fitting. If the right edge passes
    /// the reference width, moves left by the tooltip width plus the cell width; for example x
    /// 1800, width 250, cell 32 and reference 1920 give 2050, so x becomes 1518.
    /// </summary>
    private IEnumerator ReplaceToolTip()
    {
        //Keep the width on maxSize
        if (RectTransformUtility.CalculateRelativeRectTransformBounds(this.transform).max.x > maxSizeX)
        {
            var cs = GetComponent<UnityEngine.UI.ContentSizeFitter>();
            cs.horizontalFit = UnityEngine.UI.ContentSizeFitter.FitMode.Unconstrained;
            RectT.sizeDelta = new Vector2(maxSizeX, RectT.sizeDelta.y);
        }

        if (RectT.anchoredPosition.x + RectT.sizeDelta.x > UICanvasManager.instance.CanvasScaler.referenceResolution.x)
        {
            RectT.anchoredPosition = new Vector2(RectT.anchoredPosition.x - RectT.sizeDelta.x - GridSize.x,
                RectT.anchoredPosition.y);
        }

        yield return new WaitForEndOfFrame();

        // Negating y minus height gives how far the bottom edge lies below the anchor. For example
        // y -900 with height 300 gives 1200, which exceeds a reference of 1080, so the tooltip
        // moves up to -600.
        if ((RectT.anchoredPosition.y - RectT.sizeDelta.y) * -1 >
            UICanvasManager.instance.CanvasScaler.referenceResolution.y)
        {
            RectT.anchoredPosition = new Vector2(RectT.anchoredPosition.x,
                RectT.anchoredPosition.y + RectT.sizeDelta.y);
        }

        Debug.Log("y");

        // The tooltip becomes visible only after both corrections have been applied.
        this.GetComponent<CanvasGroup>().alpha = 1;
    }

    private void Update()
    {
        float d = Utils.GetAxisRawScrollUniversal();
        var pos = Input.mousePosition;

        // Any scroll, or a pointer outside the rectangle from x to x plus width and from y to y
        // plus height, closes the tooltip.
        if ((d != 0)
            || (pos.x < CellPosInScreen.x)
            || (pos.x > CellPosInScreen.x + GridSize.x)
            || (pos.y < CellPosInScreen.y)
            || (pos.y > CellPosInScreen.y + GridSize.y))
        {
            DestroyToolTip();
        }
    }

    private void DestroyToolTip()
    {
        // The flag is cleared before destruction so other code sees that no note tooltip is
        // showing.
        UIMapNoteToolTip.IsToolTipNoteEnabled = false;
        Destroy(this.gameObject);
    }
}
