/*
 * Ramps the density injection strength of an Aura volume between defaultStrength and
 * auraVolumeStrengthOverride. SetNightmareEffectTransition registers this component as the static
 * Instance, so it must run before anything calls StartLerp through Instance; passing false also
 * resets the strength. StartLerp runs LerpDensity, which adds a growing step every frame until the
 * target is passed and then snaps to it.
 */
using Aura2API;
using System.Collections;

using UnityEngine;


public class NightmareEffectTransition : MonoBehaviour
{
    public static NightmareEffectTransition Instance { get; set; }

    [SerializeField] private AuraVolume auraVolume;

    [SerializeField] private float auraVolumeStrengthOverride = 20;

    [SerializeField] private float fadeInDuration = 5f;

    [SerializeField] private float fadeOutDuration = 1f;

    [SerializeField] private float defaultStrength = 3f;
    /// <summary>
    /// Only called when we're in the nightmare level
    /// </summary>
    /// <param name="shouldEnable"></param>
    public void SetNightmareEffectTransition(bool shouldEnable)
    {
        Instance = this;

        if (shouldEnable == false)
        {
            DisableNightmareEffectTransition();
        }
    }

    /// <summary>
    /// Turn off everything
    /// </summary>
    private void DisableNightmareEffectTransition()
    {
        auraVolume.densityInjection.strength = defaultStrength;
    }

    public void StartLerp(bool isFadeIn)
    {
        StartCoroutine(LerpDensity(isFadeIn));
    }

    private IEnumerator LerpDensity(bool isFadeIn)
    {
        float currentLerpTime = 0;
        // The duration fields are used as rate multipliers, so a larger value makes the ramp
        // faster.
        float speed = isFadeIn ? fadeInDuration : fadeOutDuration;

        bool isLerping = true;

        while (isLerping == true)
        {
            currentLerpTime += Time.deltaTime;
            // t grows with the total elapsed time, so each frame's step gets bigger. With a speed
            // of 5 at 60 fps, the first step is about 0.08, and after one second each step is
            // about 5.
            float t = currentLerpTime * speed;
            t *= isFadeIn ? 1 : -1;

            auraVolume.densityInjection.strength += t;

            if ((isFadeIn == true && (auraVolume.densityInjection.strength >= auraVolumeStrengthOverride)) ||
                (isFadeIn == false && (auraVolume.densityInjection.strength <= defaultStrength)))
            {
                isLerping = false;
            }

            yield return null;
        }

        // Setting the target exactly removes the overshoot left by the last step.
        auraVolume.densityInjection.strength = isFadeIn ? auraVolumeStrengthOverride : defaultStrength;

        yield return null;
    }
}
