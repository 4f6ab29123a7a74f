/*
 * On enable, sizes this RectTransform to the canvas's sizeDelta plus offset; for example, a
 * 1920x1080 canvas with the default offset gives 1930x1090.
 */
using UnityEngine;

public class UIScaleToScreen : MonoBehaviour
{
    public Vector2 offset = new(10, 10);

    private void OnEnable()
    {
        RectTransform _uiSize = GetComponent<RectTransform>();
        RectTransform _canvasSize = UICanvasManager.instance.GetComponent<RectTransform>();

        _uiSize.sizeDelta = _canvasSize.sizeDelta + offset;
    }
}
