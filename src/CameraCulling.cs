/*
 * Drives per-layer camera culling from two UI sliders: every layer gets the first slider's value,
 * except layer 31, which takes the override slider's value. Both values are also shown in text
 * labels. Slider listeners are rebuilt on enable and removed on disable, and the main camera is
 * cached on enable.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CameraCulling : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI valueCullingTxt;
    [SerializeField] private Slider sliderCulling;

    [SerializeField] private TextMeshProUGUI valueCullingFarOverrideTxt;
    [SerializeField] private Slider sliderCullingFarOverride;
    
    /** Private Variables **/
    private float[] farClipPlanedistances = new float[32];
    private Camera MyCamera;
    
    private void OnEnable()
    {
        sliderCulling.onValueChanged.RemoveAllListeners();
        sliderCulling.onValueChanged.AddListener(delegate { ValueChangeFOVCheck(); });
        sliderCullingFarOverride.onValueChanged.RemoveAllListeners();
        sliderCullingFarOverride.onValueChanged.AddListener(delegate { ValueChangeFOVCheck(); });

        MyCamera = Camera.main;
    }

    private void OnDisable()
    {
        sliderCulling.onValueChanged.RemoveAllListeners();
        sliderCullingFarOverride.onValueChanged.RemoveAllListeners();
    }

    private void ValueChangeFOVCheck()
    {
        for (int i = 0; i < farClipPlanedistances.Length; i++)
        {
            farClipPlanedistances[i] = sliderCulling.value;
        }

        // Layer 31 is the last of Unity's 32 layers; writing it after the loop lets the override
        // slider win over the general value for that layer.
        farClipPlanedistances[31] = sliderCullingFarOverride.value;

        // Enable and set the culling distance of certain layers
        MyCamera.layerCullDistances = farClipPlanedistances;

        valueCullingTxt.text = sliderCulling.value.ToString();
        valueCullingFarOverrideTxt.text = sliderCullingFarOverride.value.ToString();
    }
}
