/*
 * Writes this slider's value into the given label. By default it shows a rounded percentage of
 * maxValue (0.35 of 1 shows 35); with noDecimals it shows the value formatted without decimals.
 * Calls made before Start caches the slider do nothing.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UISliderManager : MonoBehaviour
{
    private Slider sliderComp;
    [Tooltip("If no decimals, we round the result")]
    public bool noDecimals;
    private void Start()
    {
        sliderComp = GetComponent<Slider>();
    }
    public void SliderValueChange(TextMeshProUGUI textComponent)
    {
        if (textComponent == null || sliderComp == null)
            return;
        if (!noDecimals)
        {
            textComponent.text = Mathf.Round(sliderComp.value / sliderComp.maxValue * 100.0f).ToString();
        }
        else
        {
            textComponent.text = sliderComp.value.ToString("N0");
        }
    }
}
