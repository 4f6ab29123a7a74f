/*
 * Switches a light between a near mode and a far mode based on the player's distance from where
 * the light stood at Awake. Near mode uses soft shadows, per-pixel rendering and flicker; far mode
 * uses no shadows, per-vertex rendering and no flicker. Changes are applied only when the state
 * flips, not on every frame.
 */
using System.Collections;
using UnityEngine;

public class FlickeringLightDistance : MonoBehaviour
{
    private FlickeringLight flickeringLight;
    private Vector3 goPosition;
    private Light lightFlicker;

    /// <summary>
    /// True while in near mode. It starts true, so the first frame switches to far mode if the
    /// player is beyond flickerDistance.
    /// </summary>
    private bool enableOnce = true;

    public float flickerDistance = 12.0f;
    public bool isLightFlickering = true;
    private float currentLightRange = 15.0f, defaultLightRange = 15.0f;
    private float speed = 10.0f; // These are variables to change if you are doing it manually and the lights flicker and all that

    private void Awake()
    {
        if (this.isLightFlickering == true)
        {
            // Left null when the light does not flicker; Update checks the same flag before using
            // it.
            flickeringLight = this.gameObject.GetComponent<FlickeringLight>();
        }

        // Captured once; later movement of the object is not tracked.
        goPosition = this.transform.position;

        lightFlicker = this.gameObject.GetComponent<Light>();
        // Range that FadeInOutLight grows back to.
        this.defaultLightRange = lightFlicker.range;
    }

    private void Update()
    {
        if (!this.enableOnce)
        {
            if (Vector3.Distance(this.goPosition, PlayerPositionManager.Player.transform.position) <= flickerDistance)
            {
                this.enableOnce = !this.enableOnce; // Flips the bool

                if (this.isLightFlickering == true)
                {
                    flickeringLight.enabled = true;
                }

                // Near the player, the light uses soft shadows and pixel mode. Far away, it uses
                // no shadows and vertex mode.
                lightFlicker.shadows = LightShadows.Soft;
                lightFlicker.renderMode = LightRenderMode.ForcePixel;
            }
        }
        else if (Vector3.Distance(this.goPosition, PlayerPositionManager.Player.transform.position) > flickerDistance)
        {
            this.enableOnce = !this.enableOnce; // Flips the bool

            if (this.isLightFlickering == true)
            {
                flickeringLight.enabled = false;
            }

            lightFlicker.shadows = LightShadows.None;
            lightFlicker.renderMode = LightRenderMode.ForceVertex;
        }
    }

    /// <summary>
    /// Grows the range at speed units per second up to defaultLightRange, or shrinks it below 0.1
    /// and then disables the light. From 15 at speed 10, shrinking takes about 1.5 seconds.
    /// </summary>
    private IEnumerator FadeInOutLight(bool enable)
    {
        if (enable)
        {
            lightFlicker.enabled = true;

            while (currentLightRange <= defaultLightRange)
            {
                currentLightRange += Time.deltaTime * speed;
                lightFlicker.range = currentLightRange;
                yield return null;
            }

            // Snaps to the exact end value after the last step overshoots.
            currentLightRange = defaultLightRange;
            lightFlicker.range = currentLightRange;
        }
        else
        {
            while (currentLightRange >= 0.1f)
            {
                currentLightRange -= Time.deltaTime * speed;
                lightFlicker.range = currentLightRange;
                yield return null;
            }

            currentLightRange = 0.0f;
            lightFlicker.range = currentLightRange;
            lightFlicker.enabled = false;
        }
    }
}
