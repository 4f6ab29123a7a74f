using System.Collections;
using UnityEngine;

/// <summary>
/// This should be used only by object with a Point Light
/// This script is used by the FlickeringLight Prefab (small torch + light) that can be dropped
/// All other lights uses the default Light class directly
/// </summary>
[RequireComponent(typeof(Light))]
public class PlayerFlickerLight : MonoBehaviour
{
    #region properties controlled by the Torch Script
    [Tooltip("How long before looping back to the beginning of the curve")]
    public float cycleDuration = 2;

    [Tooltip("The number of keys")]
    public int keysCount = 10;

    [Tooltip("The value around which the intensity will be randomized")]
    public float startVal = 1f;

    [Tooltip("The min and max of the curve")]
    public float randMin = -1.0F, randMax = 1f;

    [Tooltip("The curve will be multiplied by that value and added to startVal")]
    public float flickrIntensity = 1f;
    #endregion

    [Tooltip("Randomness for the shadow")]
    public bool animateLight = false;
    public float ShakeIntensity = 0.005f;
    public float delayShadowUpdate = 0.1f;

    #region Private fields
    private float currentTime = 0;
    /// <summary>
    /// Keeps x and z from the light and y from this transform. The light is found with
    /// GetComponent, so both refer to the same transform.
    /// </summary>
    Vector3 DefaultPos => new Vector3(CurrentLight.transform.localPosition.x, transform.localPosition.y, CurrentLight.transform.localPosition.z);
    AnimationCurve curve;
    #endregion
    #region Properties
    private Light CurrentLight
    {
        get;
        set;
    }

    #endregion

    #region Standards
    private void OnEnable()
    {
        StartCoroutine(StartFlickeringLight());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }
    
    private void Awake()
    {
        CurrentLight = GetComponent<Light>();
    }

    private IEnumerator StartFlickeringLight()
    {
        // A fresh random curve is drawn each time the object is enabled.
        ResampleKeys();
        // Checked only once. A light that is disabled when this object is enabled never flickers
        // until the object is enabled again.
        if (CurrentLight.enabled)
        {
            while (Application.isPlaying)
            {
                float t = 0.0f;

                // With cycleDuration 2, cycleInv is 0.5 and t reaches 1 after 2 s. The same curve
                // then loops with no resampling.
                float cycleInv = 1f / cycleDuration;
                while (t < 1.0f)
                {
                    // With startVal 1, randMin -1, randMax 1 and flickrIntensity 1, intensity
                    // stays within 0..2.
                    CurrentLight.intensity = startVal + curve.Evaluate(t) * flickrIntensity;
                    t += Time.deltaTime * cycleInv;
                    yield return null;
                }
            }
        }
        yield return null;
    }

    private void Update()
    {
        //Just make the light shadow vibrating
        if (animateLight)
        {
            // currentTime moves forward by a fixed step rather than from Time.time, so after a
            // pause it catches up one step per frame.
            if (Time.time >= currentTime)
            {
                Vector3 randomPos = DefaultPos + ((UnityEngine.Random.insideUnitSphere) * ShakeIntensity);
                CurrentLight.transform.localPosition = randomPos;
                currentTime += delayShadowUpdate;
            }
        }
    }
    #endregion

    #region from the Torch/Candle Scripts
    /// <summary>
    /// Save new fields values
    /// </summary>
    /// <param name="startVal"></param>
    /// <param name="randMin"></param>
    /// <param name="randMax"></param>
    /// <param name="intensity"></param>
    public void ResampleKeys(float _startVal, float _randMin, float _randMax, float _intensity)
    {
        // Stores the new values before resampling, because ResampleKeys reads these fields.
        startVal = _startVal;
        flickrIntensity = _intensity;
        randMin = _randMin;
        randMax = _randMax;
        ResampleKeys();
    }

    /// <summary>
    /// Update the animation curve
    /// </summary>
    public void ResampleKeys()
    {
        // At least two keys are needed so the step divisor below is never zero.
        keysCount = Mathf.Max(keysCount, 2);
        Keyframe[] keys = new Keyframe[keysCount];
        // With 10 keys, step is 1/9, giving keys at 0, 0.111, ..., 1.
        float step = 1f / (keysCount - 1);
        for (int i = 0; i < keysCount; ++i)
        {
            keys[i] = new Keyframe(i * step, UnityEngine.Random.Range(randMin, randMax));
        }

        float leftHandVal = keys[0].value;
        float rightHandVal = keys[keys.Length - 1].value;
        //we average the value to ensure the intensity will not suddenly 'jump' from the left to right side
        float intensity = (leftHandVal + rightHandVal) * 0.5f;
        // Setting both ends to the same value makes the loop from t = 1 back to 0 seamless.
        keys[0].value = intensity;
        keys[keys.Length - 1].value = intensity;
        // We make a curve out of our keys
        curve = new AnimationCurve(keys);
    }
    #endregion
}
