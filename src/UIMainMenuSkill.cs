/*
 * Forwards this object's enable and disable to the assigned canvas callback.
 */
using UnityEngine;

public class UIMainMenuSkill : MonoBehaviour
{
    [SerializeField]
    private UICanvasCallBack canvasCallBack;

    private void OnEnable()
    {
        canvasCallBack.OnCanvasEnabled();
    }

    private void OnDisable()
    {
        canvasCallBack.OnCanvasDisabled();
    }
}
