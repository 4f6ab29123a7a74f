/*
 * Closes a screen when the pointer is pressed anywhere outside a chosen panel, by destroying it or
 * by deactivating it.
 */
using Steamworks;
using UnityEngine;
using UnityEngine.EventSystems;

public class UICloseScreenOnClick : MonoBehaviour, IPointerDownHandler
{
    [TooltipAttribute("If Destroy is set to false, we only deactivate the GameObject - SetActive(false)")]
    [SerializeField]
    private bool shouldDestroy = true;

    [SerializeField] private GameObject screenToDestroy;
    [SerializeField] private GameObject screenToClickCheck;

    private RectTransform PanelRectTr { get; set; }

    private void OnEnable()
    {
        PanelRectTr = screenToClickCheck.GetComponent<RectTransform>();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // A null camera treats the point as being in overlay screen space; presses inside the
        // panel rectangle are ignored.
        if (RectTransformUtility.RectangleContainsScreenPoint(PanelRectTr, eventData.position, null))
        {
            return;
        }

        if (shouldDestroy)
        {
            Destroy(screenToDestroy);
            return;
        }
        
        // When destroying is off, the object is only deactivated, and only if it is still active.
        if (screenToDestroy.activeSelf)
        {
            screenToDestroy.SetActive(false);
        }
    }
}
