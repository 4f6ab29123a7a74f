/*
 * Static helpers for screen-space UI: scaling offsets to the current resolution, placing world
 * points on a canvas, detecting the pointer over UI, testing rectangle containment, and spawning
 * or updating loot icons at the mouse.
 */
using Dravivan.Player;
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

public class UIUtils
{
    static float screenResolutionBaseX = 3000;
    static float screenResolutionBaseY = 1694;
    public static Vector2 ReturnDefaulUIConfiguration { get { return new Vector2(screenResolutionBaseX, screenResolutionBaseY); } private set { } }
    /// <summary>
    /// Return the offset adjust to the user current resolution
    /// </summary>
    /// <param name="offsetPosition"></param>
    /// <returns></returns>
    public static Vector2 ReturnAdjustedUIOffsetPosition(Vector2 offsetPosition)
    {       
        Vector2 newResolution = new Vector2(Screen.width, Screen.height);
        Vector2 originalResolution = new Vector2(3840, 2160);

        // Scales each axis against 3840x2160: at 1920x1080 the proportion is (0.5, 0.5), so an
        // offset of (100, 40) becomes (50, 20).
        Vector2 proportion = newResolution / originalResolution;

        var screenAspectRatio = Screen.width / (float)Screen.height;

        // Above 2:1 the horizontal scale reuses the vertical one: at 3440x1440 x becomes 0.667
        // instead of about 0.896.
        if (screenAspectRatio > 2f)
            proportion.x = proportion.y; //Maintain the aspect ratio of the screen

        return new Vector2(offsetPosition.x * proportion.x, offsetPosition.y * proportion.y);
    }

    public static Vector3 WorldToUISpace(Canvas parentCanvas, Vector3 worldPos)
    {
        var screenPos = Camera.main.WorldToScreenPoint(worldPos);

        Vector2 movePos;

        // The screen point becomes a local point in the canvas rect through the canvas camera,
        // then is mapped back to world space on the canvas plane.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parentCanvas.transform as RectTransform, screenPos, parentCanvas.worldCamera, out movePos);

        return parentCanvas.transform.TransformPoint(movePos);
    }

    public static bool IsCursorOverUserInterface()
    {
        if (EventSystem.current == null)
            return false;

        // UI mouse
        if (EventSystem.current.IsPointerOverGameObject())
            return true;

        // A non-zero hotControl means an IMGUI control holds the mouse, which the EventSystem
        // check does not report.
        if (GUIUtility.hotControl != 0)
            return true;

        return false;
    }

    public static bool Contains(Rect rect1, Rect rect2)
    {
        // Edges are inclusive, so a rect2 equal to rect1 counts as contained.
        if (rect1.position.x <= rect2.position.x && rect1.position.x + rect1.size.x >= rect2.position.x + rect2.size.x && rect1.position.y <= rect2.position.y && rect1.position.y + rect1.size.y >= rect2.position.y + rect2.size.y)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Create an image over the loot entering the resources menu on trigger
    /// </summary>
    /// <param name="resourceItem"></param>
    /// <param name="stackableCount"></param>
    public static void CreateIconFromLoot(ResourcesItem resourceItem, int stackableCount)
    {
        // Parented to the UI canvas without keeping its world position, then placed at the mouse.
        GameObject lootIcon = Object.Instantiate(Resources.Load("InventorySlotIconFromGround", typeof(GameObject)), UICanvasManager.instance.transform, false) as GameObject;
        lootIcon.name = resourceItem.itemName;
        lootIcon.transform.position = Input.mousePosition;

        lootIcon.GetComponent<UIGrabLoot>().SetLootIcon(resourceItem, stackableCount);
        // Passing true finds the Throw component even on an inactive child.
        lootIcon.GetComponentInChildren<Throw>(true).enabled = true;
        lootIcon.GetComponent<RectTransform>().sizeDelta = UIIconSizeTemplate.Instance.iconMouseSize;
    }

    public static void UpdateDragHandlerItem(ResourcesItem resourcesItem, int currentAmount)
    {
        // Needs a current DragHandler.ItemBeingDragged; the count goes to both its first
        // TextMeshPro label and the item's stack.
        DragHandler.ItemBeingDragged.GetComponentInChildren<TextMeshProUGUI>().text = currentAmount.ToString();
        resourcesItem.currentStackable = currentAmount;
    }

}
