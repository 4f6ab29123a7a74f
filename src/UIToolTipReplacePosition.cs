/*
 * Pulls a tooltip back on screen when any of its corners falls outside the screen, for tooltips
 * ordered by IndexPos. ReplaceIfOutOfScreen rebuilds the layout, checks each world corner against
 * the screen rectangle and records IsOverBottom and IsOverRight. For IndexPos 1 and 2 it reads the
 * earlier entries in UIToolTip.ToolTipInstances to decide how far to shift left. Index 0 stores
 * the button height in ButtonOffsetDefault for later entries to read, so entries must be processed
 * in index order.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIToolTipReplacePosition : MonoBehaviour
{
    public bool IsToolTipOutsideOfRect { get; set; } = false;
    public UIToolTip UIToolTip { get; set; }
    public int IndexPos { get; set; }
    public bool IsOverRight { get; set; } = false;
    public bool IsOverBottom { get; set; } = false;
    public float ButtonOffsetDefault { get; set; } = 0;
    private float ButtonOffsetCurrentX { get; set; }

    private int OffsetModifier { get; set; } = 1;

    public void ReplaceIfOutOfScreen(RectTransform buttonRectT)
    {
        // Unity returns corners as bottom-left, top-left, top-right, bottom-right. If there is no
        // button, all four corners stay at zero.
        var buttonRect = new Vector3[4];
        if (buttonRectT)
        {
            buttonRectT.GetWorldCorners(buttonRect);
        }

        var screenRect = new Rect(0, 0, Screen.width, Screen.height);
        var myCurrentCorners = new Vector3[4];
        var myRectTransform = GetComponent<RectTransform>();
        if (myRectTransform)
        {
            // The rebuild makes the corners reflect the current content size before they are
            // measured.
            LayoutRebuilder.ForceRebuildLayoutImmediate(myRectTransform);
        }

        if (myRectTransform)
        {
            myRectTransform.GetWorldCorners(myCurrentCorners);
        }

        // Corner 0 outside the screen marks the bottom, and corner 2 marks the right. These flags
        // are only ever set to true here and never reset to false.
        for (int i = 0; i < myCurrentCorners.Length; i++)
        {
            if (!screenRect.Contains(myCurrentCorners[i]))
            {
                IsToolTipOutsideOfRect = true;
                // 0 , 1, 2, 3

                if (i == 0)
                {
                    IsOverBottom = true;
                }

                if (i == 2)
                {
                    IsOverRight = true;
                }
            }
        }

        // For IndexPos 1, the offset depends on whether entry 0 is over the right edge. For
        // IndexPos 2, OffsetModifier is 1 only when entry 1 is both outside and over the right,
        // and otherwise it is 2 with the extra button offset. Each inner block runs once, at i
        // equal to IndexPos, so the list must hold more than IndexPos entries.
        if (IsToolTipOutsideOfRect && IndexPos > 0)
        {
            var buttonOffsetDefault = this.UIToolTip.ToolTipInstances[0].GetComponent<UIToolTipReplacePosition>().ButtonOffsetDefault;
            if (IndexPos == 1)
            {
                for (int i = 0; i < this.UIToolTip.ToolTipInstances.Count; i++)
                {
                    //If it's the sub tooltip
                    if (i == 1 && IndexPos == 1)
                    {
                        //check to see if the main tool button is over
                        if (this.UIToolTip.ToolTipInstances[i - 1].GetComponent<UIToolTipReplacePosition>().IsOverRight)
                        {
                            OffsetModifier = 1;
                        }
                        else
                        {
                            ButtonOffsetCurrentX = buttonOffsetDefault;
                        }
                    }
                }
            }
            else if (IndexPos == 2)
            {
                for (int i = 0; i < this.UIToolTip.ToolTipInstances.Count; i++)
                {
                    if (i == 2 && IndexPos == 2)
                    {
                        var subToolTip = this.UIToolTip.ToolTipInstances[i - 1].GetComponent<UIToolTipReplacePosition>();
                        if (subToolTip.IsToolTipOutsideOfRect)
                        {
                            //check to see if the main tool button is over
                            if (subToolTip.IsOverRight)
                            {
                                OffsetModifier = 1;
                            }
                            else
                            {
                                OffsetModifier = 2;
                                ButtonOffsetCurrentX = buttonOffsetDefault;
                            }
                        }
                        else
                        {
                            OffsetModifier = 2;
                            ButtonOffsetCurrentX = buttonOffsetDefault;
                        }
                    }
                }
            }
        }

        // These are the offsets between the top-left corners of the tooltip and the button.
        var xFromLeftToRight = myCurrentCorners[1].x - buttonRect[1].x;
        var yFromLeftToRight = myCurrentCorners[1].y - buttonRect[1].y;

        var widthOfToolTip = myCurrentCorners[2].x - myCurrentCorners[1].x;
        // Despite their names, both of these values are heights: the top-left y minus the
        // bottom-left y.
        var heightBottomLeftToBottomRightTP = myCurrentCorners[1].y - myCurrentCorners[0].y;
        var heightBottomLeftToBottomRightBtn = buttonRect[1].y - buttonRect[0].y;

        if (IndexPos == 0)
        {
            ButtonOffsetDefault = heightBottomLeftToBottomRightBtn;
            ButtonOffsetCurrentX = 0;
        }

        if (IsToolTipOutsideOfRect)
        {
            // When the bottom edge is off screen, the tooltip is lifted by its own height, minus
            // the top-corner offset and the button height.
            var yPos = IsOverBottom
                ? transform.position.y + heightBottomLeftToBottomRightTP - yFromLeftToRight - heightBottomLeftToBottomRightBtn
                : transform.position.y;

            // For example, x with width 200, modifier 2, offset 10 and button offset 40 becomes x
            // minus 450.
            var xPos = IsOverRight
                ? transform.position.x - widthOfToolTip * OffsetModifier - xFromLeftToRight - ButtonOffsetCurrentX
                : transform.position.x;

            transform.position = new Vector3(xPos, yPos, transform.position.z);
        }

        // The tooltip is revealed whether or not it was moved.
        gameObject.GetComponent<CanvasGroup>().alpha = 1;
    }
}
