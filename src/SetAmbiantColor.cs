using System.Collections;
using UnityEngine;

/// <summary>
/// Plain static helper class; its coroutines have to be started from a MonoBehaviour.
/// </summary>
public class SetAmbiantColor
{
    #region COLOR SETTINGS
    [System.Serializable]
    public class AmbientSettings
    {
        // The color settings to change
        [ColorUsageAttribute(true, true)]
        public Color32 skyColor;

        [ColorUsageAttribute(true, true)]
        public Color32 equatorColor;

        [ColorUsageAttribute(true, true)]
        public Color32 groundColor;
    }
    #endregion

    #region COLOR OVERRIDE
    public static IEnumerator LerpSkyColor(AmbientSettings ambientSettings)
    {
        float t = 0f;

        // Lerps from the colour as it is now each frame, so the colour eases toward the target and
        // does not move at a linear rate. These versions use scaled time and set no exact final
        // value.
        while (t <= 1f)
        {
            t += Time.deltaTime;
            RenderSettings.ambientSkyColor = Color.Lerp(RenderSettings.ambientSkyColor, ambientSettings.skyColor, t);
            yield return null;
        }

        yield return null;
    }

    public static IEnumerator LerpEquatorColor(AmbientSettings ambientSettings)
    {
        float t = 0f;

        while (t <= 1f)
        {
            t += Time.deltaTime;
            RenderSettings.ambientEquatorColor = Color.Lerp(RenderSettings.ambientEquatorColor, ambientSettings.equatorColor, t);
            yield return null;
        }

        yield return null;
    }

    public static IEnumerator LerpGroundColor(AmbientSettings ambientSettings)
    {
        float t = 0f;

        while (t <= 1f)
        {
            t += Time.deltaTime;
            RenderSettings.ambientGroundColor = Color.Lerp(RenderSettings.ambientGroundColor, ambientSettings.groundColor, t);
            yield return null;
        }

        yield return null;
    }
    #endregion

    #region LERP MANUALLY
    /// <summary>
    /// Lerp the sky color, from current color to the color in parameter. Used to Lerp the color manually.
    /// </summary>
    public static IEnumerator LerpSkyColor(Color32 color32)
    {
        float t = 0f;

        // Uses unscaled time, so it still runs while the game is paused. The loop ends once t
        // passes 1, roughly one second.
        while (t <= 1f)
        {
            t += Time.unscaledDeltaTime;
            RenderSettings.ambientSkyColor = Color.Lerp(RenderSettings.ambientSkyColor, color32, t);
            yield return null;
        }
        // The final assignment snaps to the exact target, because the eased lerp only gets close.
        RenderSettings.ambientSkyColor = color32;
        yield return null;
    }

    /// <summary>
    /// Lerp the equator color, from current color to the color in parameter. Used to Lerp the color manually.
    /// </summary>
    public static IEnumerator LerpEquatorColor(Color32 color32)
    {
        float t = 0f;

        while (t <= 1f)
        {
            t += Time.unscaledDeltaTime;
            RenderSettings.ambientEquatorColor = Color.Lerp(RenderSettings.ambientEquatorColor, color32, t);
            yield return null;
        }
        RenderSettings.ambientEquatorColor = color32;
        yield return null;
    }

    /// <summary>
    /// Lerp the ground color, from current color to the color in parameter. Used to Lerp the color manually.
    /// </summary>
    public static IEnumerator LerpGroundColor(Color32 color32)
    {
        float t = 0f;

        while (t <= 1f)
        {
            t += Time.unscaledDeltaTime;
            RenderSettings.ambientGroundColor = Color.Lerp(RenderSettings.ambientGroundColor, color32, t);
            yield return null;
        }
        RenderSettings.ambientGroundColor = color32;
        yield return null;

    }
    #endregion
}
