/*
 * Holds an Aura tint color and strength for underwater fog, and SetFog writes them into
 * AuraBaseSettings. Its trigger callbacks do nothing.
 */
using Aura2API;
using UnityEngine;

// The well, the name says it all
public class WaterFogEffect : MonoBehaviour
{
    #region CACHE
    AuraBaseSettings AuraBaseSettings
    {
        get; set;
    }

    [SerializeField] Color32 underwaterFogColor = new Color32(61, 110, 144, 255);
    [SerializeField] float underwaterFogDensity = .25f;


    #endregion

    #region FUNCTIONS
    private void OnTriggerEnter(Collider other)
    {
    }

    private void OnTriggerExit(Collider other)
    {
    }

    private void SetFog(bool isEnabled)
    {
        AuraBaseSettings.useTint = isEnabled;
        // Turning the tint off returns early, so the last color and strength stay stored.
        if (!isEnabled) return;
        AuraBaseSettings.tint = underwaterFogColor;
        AuraBaseSettings.tintStrength = underwaterFogDensity;
    }
    #endregion
}
