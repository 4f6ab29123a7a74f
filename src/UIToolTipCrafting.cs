using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Shows the crafting tooltip after a delay on hover; the static itemName tells the tooltip content
/// which item is hovered.
/// </summary>
public class UIToolTipCrafting : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    //*****[ MONODEVELOP ]*****
    private Canvas canvas;
    private GameObject instanceGO;

    [HideInInspector]
    public Sprite itemSprite;

    /// <summary>
    /// Shared static field: the last hovered slot overwrites it, and it is cleared on exit or
    /// disable.
    /// </summary>
    public static string itemName = string.Empty;

    [Tooltip("Set a delay before the tooltip appears")]
    [SerializeField]
    private float tooltipDelay;

    [Tooltip("Offset the position in Y and Z for the tooltip")]
    [SerializeField]
    private Vector3 offsetPosition = new Vector3(0.0f, 0.0f, 0.0f);

    private bool IsCancelled { get; set; }

    //*****[ UNITY METHODS ]*****
    private void Start()
    {
        canvas = UICanvasManager.instance.Canvas;
    }

    private void OnDisable()
    {
        itemName = string.Empty;

        if (TooltipManager.Instance)
        {
            TooltipManager.Instance.SetCraftingTooltipVisibility(false);
        }
    }

    //*****[ METHODS ]*****
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Cleared on each enter; an exit during the delay sets it, so the pending coroutine will
        // not open the tooltip.
        IsCancelled = false;
        StartCoroutine(DisplayTooltip());
    }

    private IEnumerator DisplayTooltip()
    {
        if (TooltipManager.Instance.shouldOverrideTooltipDisplay)
        {
            // The override permanently replaces the serialized delay for this instance.
            tooltipDelay = TooltipManager.Instance.overrideDelayValue;
        }

        yield return new WaitForSeconds(tooltipDelay);

        if (canvas && !IsCancelled)
        {
            //Open the tool tip object
            itemName = gameObject.name;
            instanceGO = TooltipManager.Instance.SetCraftingTooltipVisibility(true);

            //-> Check on which panel the player is hovering on with his mouse to acquire the correct slot RectTransform.
            RectTransform getUICraftingSlot = GetComponent<RectTransform>();

            Vector3[] v = new Vector3[4];

            getUICraftingSlot.GetWorldCorners(v);

            // GetWorldCorners fills the array in the order bottom-left, top-left, top-right,
            // bottom-right, so index 2 is top-right.
            Vector3 positionToDisplay = v[2]; //-> Top right corner    

            //-> Use an offset to avoid race condition with mouse cursor.
            Vector2 offsetCalculation = UIUtils.ReturnAdjustedUIOffsetPosition(offsetPosition);
            instanceGO.transform.position = positionToDisplay + new Vector3(offsetCalculation.x, offsetCalculation.y, offsetPosition.z);
            // Last sibling renders on top of the other UI children.
            instanceGO.transform.SetAsLastSibling(); //-> Set always at the last place to be the first sibling to be displayed
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        //Set the tool tip object back to false
        IsCancelled = true;
        itemName = string.Empty;
        TooltipManager.Instance.SetCraftingTooltipVisibility(false);
    }
}
