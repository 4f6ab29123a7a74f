#region

using UnityEngine;

#endregion

public static class RenderExtensions
{
    /// <summary>
    ///     Returns the total number of corners that are visible on the window
    /// </summary>
    /// <param name="rectTransform"></param>
    /// <param name="camera"></param>
    /// <returns></returns>
    private static int CountCornersVisibleFrom(this RectTransform rectTransform, Camera camera)
    {
        // Screen pixels, matching what WorldToScreenPoint returns. Only x and y are tested, so
        // depth is ignored.
        var screenBounds = new Rect(0f, 0f, Screen.width, Screen.height);

        var objectCorners = new Vector3[4];
        // GetWorldCorners fills exactly four corners.
        rectTransform.GetWorldCorners(objectCorners);

        var visibleCorners = 0;
        for (var i = 0; i < objectCorners.Length; i++)
        {
            var tempScreenSpaceCorner = camera.WorldToScreenPoint(objectCorners[i]);
            if (screenBounds.Contains(tempScreenSpaceCorner))
            {
                visibleCorners++;
            }
        }

        return visibleCorners;
    }
    /// <summary>
    /// All four verteces of the rect are inside the screen bounds
    /// </summary>
    /// <param name="rectTransform"></param>
    /// <param name="camera"></param>
    /// <returns></returns>
    public static bool IsFullyVisibleFrom(this RectTransform rectTransform, Camera camera)
    {
        // Needs all four corners on screen.
        return CountCornersVisibleFrom(rectTransform, camera) == 4; //true if all 4 corners are visible
    }
    /// <summary>
    /// At least one of the four verteces are inside the screen bounds
    /// </summary>
    /// <param name="rectTransform"></param>
    /// <param name="camera"></param>
    /// <returns></returns>
    public static bool IsVisibleFrom(this RectTransform rectTransform, Camera camera)
    {
        // A single corner on screen is enough. A rect larger than the screen, with every corner
        // outside it, counts as not visible.
        return CountCornersVisibleFrom(rectTransform, camera) > 0;//true if any corners are visible
    }
}
