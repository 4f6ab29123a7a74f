/*
 * Fades a serialized Light's intensity and range up to configured maxima, or back to the values
 * read in Awake, stepping once per frame inside a coroutine. The two public methods are the entry
 * points, and each stops any running fade first, so at most one fade is active and a new one
 * starts from wherever the light currently is.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Should be put on a collider object that will trigger a sphere to grow in intensity with a Light
/// This is used to trigger an inventory item (torch, candle, etc.)
/// </summary>
public class LightTriggerEvent : MonoBehaviour
{
    [SerializeField]
    private Light myLight;

    [SerializeField]
    private float fadeSpeed = 2f;

    [Tooltip("Max Light Intensity")]
    [Range(0, 10)]
    [SerializeField]
    public float maxLightIntensity = 2.5f;

    [Tooltip("Max Light Range")]
    [Range(1, 20)]
    [SerializeField]
    public float maxLightRange = 10;

    private float currentLightIntensity;
    private float currentLightRange;

    private void Awake()
    {
        // These starting values are the targets a decrease returns to.
        currentLightIntensity = myLight.intensity;
        currentLightRange = myLight.range;
    }

    public void IncreaseLightEffect()
    {
        StopAllCoroutines();
        // Unity cannot start a coroutine on an inactive object, so the fade is skipped in that
        // case.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(IncreaseLightEffect(true));
        }
    }

    public void DecreaseLightEffect()
    {
        StopAllCoroutines();
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(IncreaseLightEffect(false));
        }
    }

    private IEnumerator IncreaseLightEffect(bool isLightIncrease)
    {
        float newIntensity = isLightIncrease ? maxLightIntensity : currentLightIntensity;
        float newRange = isLightIncrease ? maxLightRange : currentLightRange;

        if (isLightIncrease)
        {
            // Both values move by the same step, Time.deltaTime * fadeSpeed (0.02 * 2 = 0.04 per
            // frame, for example), and the loop ends once either one passes its target, so the
            // other may still be short.
            while (myLight.intensity <= newIntensity && myLight.range <= newRange)
            {
                if (myLight.intensity <= newIntensity) 
                    myLight.intensity += Time.deltaTime * fadeSpeed;
                if (myLight.range <= newRange) 
                    myLight.range += Time.deltaTime * fadeSpeed;
                yield return null;
            }
        }
        else
        {
            while (myLight.intensity >= newIntensity && myLight.range >= newRange)
            {
                if (myLight.intensity >= newIntensity) 
                    myLight.intensity -= Time.deltaTime * fadeSpeed;
                if (myLight.range >= newRange) 
                    myLight.range -= Time.deltaTime * fadeSpeed;
                yield return null;
            }
        }

        // Snapping to the targets removes the overshoot or shortfall left by the per-frame steps.
        myLight.intensity = newIntensity;
        myLight.range = newRange;
    }
}
