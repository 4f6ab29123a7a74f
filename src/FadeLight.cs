/*
 * Coroutines that animate a Light's intensity or color over a duration in seconds. Each one snaps
 * to its final value at the end, and the intensity fade stops quietly if the light is destroyed
 * partway through.
 */
using System.Collections;
using UnityEngine;

public class FadeLight
{
    public enum Fade
    {
        In,
        Out
    }

    public static IEnumerator FadeLightSource(float timer, float currentIntensity, float newIntensity, Fade fadeType, Light source)
    {
        // For Fade.In the fade runs from currentIntensity to newIntensity; for Fade.Out,
        // newIntensity is the start and currentIntensity the end.
        float start = (fadeType == Fade.In) ? currentIntensity : newIntensity;
        float end = (fadeType == Fade.Out) ? currentIntensity : newIntensity;

        float i = 0.0f;
        // i advances by deltaTime / timer each frame, so a timer of 2 reaches 1 after about two
        // seconds. Mathf.Lerp clamps i to 1 if it overshoots.
        float step = 1.0f / timer;

        // When the game is paused and the level is not ready, the animation is skipped and only
        // the final value is applied.
        bool isEverythingElsePaused = PauseGame.GameIsPaused && !LevelManager.Instance.IsLevelReady;
        bool isRaising = (end >= start);

        if (!isEverythingElsePaused)
        {
            while (i <= 1.0f)
            {
                i += step * Time.deltaTime;

                if (source == null)
                {
                    yield break;
                }

                source.intensity = Mathf.Lerp(start, end, i);

                // Stops early once the intensity passes end in the direction of travel.
                if ((source.intensity > end && isRaising) || (source.intensity < end && !isRaising))
                {
                    break;
                }

                yield return null;
            }
        }

        if (source != null)
        {
            // This is the same value as end, so the light always finishes exactly on the target.
            source.intensity = (fadeType == Fade.In) ? newIntensity : currentIntensity;
        }
    }

    public static IEnumerator LerpLightColor(float timer, Light source, Color currentColor, Color nextColor)
    {
        float i = 0.0f;
        float step = 1.0f / timer;

        bool isEverythingElsePaused = PauseGame.GameIsPaused && !LevelManager.Instance.IsLevelReady;

        // Rebuilt from RGB only, so the target alpha is 1 whatever nextColor.a holds.
        Color newColor = new Color(nextColor.r, nextColor.g, nextColor.b);

        if (!isEverythingElsePaused)
        {
            while (i <= 1.0f)
            {
                i += step * Time.deltaTime;

                if (source == null)
                {
                    yield break;
                }

                source.color = Color.Lerp(currentColor, newColor, i);

                if (source.color == newColor)
                {
                    break;
                }

                yield return null;
            }
        }

        Color finalColor = source.color;

        source.color = newColor;

        yield return null;
    }
}
