/*
 * Lowers a CanvasGroup's alpha each frame by scaled time times the given speed and snaps it to
 * zero once it drops below minAlphaToEndFade.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// ----------------------------------------------------->
/// 
/// This script manages the fading of UI Canvas
/// 
/// <summary/>
/// ----------------------------------------------------->
/// </summary/>
public class UIFadeCanvas : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup canvasGroup;
    [SerializeField]
    private float minAlphaToEndFade = .1f;

    public void SetCanvasAlpha(float alphaValue)
    {
        canvasGroup.alpha = alphaValue;
    }


    public IEnumerator StartFadeRenderTexture(float fadeSpeed)
    {
        while (true)
        {
            canvasGroup.alpha -= Time.deltaTime * fadeSpeed;
            // With the default 0.1, the last visible step jumps straight from under 0.1 to 0.
            if (canvasGroup.alpha < minAlphaToEndFade)
            {
                SetCanvasAlpha(0);
                break;
            }
            yield return null;
        }
        yield return null;
    }
}
