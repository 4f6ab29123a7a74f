/*
 * Sets the global time scale from a slider while enabled and shows it rounded to two decimals, so
 * 0.3333 appears as 0.33.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeSpeed : MonoBehaviour
{
    [SerializeField] private Slider timeSlider = null;
    [SerializeField] private TMPro.TextMeshProUGUI textSlider = null;

    private void OnEnable()
    {
        timeSlider.onValueChanged.AddListener((x) => { ValueChangeTimeCheck(); });
    }

    private void OnDisable()
    {
        // This removes every runtime listener on the slider, including ones added elsewhere.
        timeSlider.onValueChanged.RemoveAllListeners();
    }
    
    private void ValueChangeTimeCheck()
    {
        Time.timeScale = timeSlider.value;
        textSlider.text = System.Math.Round(Time.timeScale, 2).ToString();
    }
}
