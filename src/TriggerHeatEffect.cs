/*
 * Keeps a shared count of player entries across heat triggers on CameraEffects, turning the
 * heat-wave effect on at every entry and off only when the count drops below one, so overlapping
 * zones don't end it early.
 */
using UnityEngine;

public class TriggerHeatEffect : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(TagsList.ReturnPlayerTag()))
        {
            CameraEffects.Instance.OnTriggerEnterWaveEffectCount += 1;
            CameraEffects.Instance.TriggerHeatWaveEffect(true, false);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag(TagsList.ReturnPlayerTag()))
        {
            CameraEffects.Instance.OnTriggerEnterWaveEffectCount -= 1;
            if (CameraEffects.Instance.OnTriggerEnterWaveEffectCount < 1)
            {
                CameraEffects.Instance.TriggerHeatWaveEffect(false, false);
            }
        }
    }

    private void OnDisable()
    {
        // Turns the effect off regardless of the count and leaves the count unchanged.
        CameraEffects.Instance.TriggerHeatWaveEffect(false, false);
    }
}
