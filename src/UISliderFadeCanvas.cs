/*
 * Sets the CanvasGroup alpha to the slider's value whenever UpdateCanvasGroupOpacity is called; a
 * slider range of 0–1 maps directly to alpha.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class UISliderFadeCanvas : MonoBehaviour
{
    [SerializeField]
    private Slider slider;

    private CanvasGroup CanvasGroup { get; set; }

    private void Awake()
    {
        CanvasGroup = GetComponent<CanvasGroup>();
    }

    public void UpdateCanvasGroupOpacity()
    {
        CanvasGroup.alpha = slider.value;
    }
}
