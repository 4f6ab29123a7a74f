/*
 * Moves a low-pass filter between the default 5000 Hz cutoff and a lower underwater cutoff,
 * stepping the frequency once per frame in a coroutine. Only one ramp runs at a time, because
 * SetUnderwaterEffect stops the previous one before starting the next.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioLowPassFilter))]
public class AudioListenerController : MonoBehaviour
{
    public static AudioListenerController Instance { get; set; }

    private const float defaultCutOffFrequency = 5000;

    [SerializeField] private float cutOffFrequencyRequired = 250;

    [SerializeField] private float cutOffSetSpeed = 250;
    [SerializeField] private float cutOffResetSpeed = 350;

    private AudioLowPassFilter AudioLowPassFilter { get; set; }

    private Coroutine cutOffRoutine;

    private void Awake()
    {
        // The first instance becomes Instance; later instances still run their own filter.
        if (Instance == null)
            Instance = this;

        AudioLowPassFilter = GetComponent<AudioLowPassFilter>();
    }

    public void SetUnderwaterEffect(bool isEnabled)
    {
        // Requests are ignored while the object is inactive, since no coroutine could start.
        if (gameObject.activeSelf)
        {
            if (cutOffRoutine != null)
                StopCoroutine(cutOffRoutine);
            cutOffRoutine = StartCoroutine(SetCutOff(isEnabled));
        }
    }

    private IEnumerator SetCutOff(bool isEnabled)
    {
        if (isEnabled)
        {
            AudioLowPassFilter.enabled = isEnabled;
            // Steps are a fixed number of hertz per frame, not scaled by time. From 5000 with a
            // step of 250 it takes about 20 frames to fall below 250, and then the value is
            // clamped to 250.
            while (AudioLowPassFilter.cutoffFrequency >= cutOffFrequencyRequired)
            {
                AudioLowPassFilter.cutoffFrequency -= cutOffSetSpeed;
                yield return null;
            }
            AudioLowPassFilter.cutoffFrequency = cutOffFrequencyRequired;
        }
        else
        {
            while (AudioLowPassFilter.cutoffFrequency <= defaultCutOffFrequency)
            {
                AudioLowPassFilter.cutoffFrequency += cutOffResetSpeed;
                yield return null;
            }
            AudioLowPassFilter.cutoffFrequency = defaultCutOffFrequency;
            // The filter is disabled only after the cutoff is back at the default, so the change
            // back is gradual.
            AudioLowPassFilter.enabled = isEnabled;
        }
        yield return null;
    }
}
