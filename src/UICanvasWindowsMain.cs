/*
 * Switches a game window's visibility and input on or off without deactivating its GameObject. On
 * first enable it caches the first Canvas, CanvasGroup and GraphicRaycaster found on this object
 * or its children, inactive ones included. DisableCanvas and EnableCanvas flip all three together
 * and also switch the 3D character camera render, so the window stops drawing and stops receiving
 * clicks as a unit.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// We always disable the canvas of a game window any time we lose focus. We check here the info.
/// </summary>
[RequireComponent(typeof(Canvas))]
public class UICanvasWindowsMain : MonoBehaviour
{
    [Tooltip("To enable / disable the camera render when in the inventory")]
    public UICharacter3DActivation uICharacter3DActivation;

    Canvas MyCanvas { get; set; }
    CanvasGroup MyCanvasGroup { get; set; }
    GraphicRaycaster MyGraphicRaycaster { get; set; }

    private void OnEnable()
    {
        // The null checks keep the first lookup, so re-enabling does not search the hierarchy
        // again.
        if (MyCanvas == null)
            MyCanvas = GetComponentInChildren<Canvas>(true);

        if (MyCanvasGroup == null)
            MyCanvasGroup = GetComponentInChildren<CanvasGroup>(true);

        if (MyGraphicRaycaster == null)
            MyGraphicRaycaster = GetComponentInChildren<GraphicRaycaster>(true);
    }


    public void DisableCanvas()
    {
        if (MyCanvas)
        {
            MyCanvas.enabled = false;
        }

        if (MyCanvasGroup)
        {
            MyCanvasGroup.blocksRaycasts = false;
        }
        
        if (MyGraphicRaycaster)
        {
            MyGraphicRaycaster.enabled = false;
        }

        // Unlike the cached components, this reference is not null-checked and must be assigned.
        uICharacter3DActivation.UpdateCameraRenderVisibility(false);
    }

    public void EnableCanvas()
    {
        // The camera render is switched on before the canvas appears, the reverse of the order in
        // DisableCanvas.
        uICharacter3DActivation.UpdateCameraRenderVisibility(true);
        if (MyCanvas)
        {
            MyCanvas.enabled = true;
        }

        if (MyCanvasGroup)
        {
            MyCanvasGroup.blocksRaycasts = true;
        }
        
        if (MyGraphicRaycaster)
        {
            MyGraphicRaycaster.enabled = true;
        }
    }
}
