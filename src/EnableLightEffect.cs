/*
 * Shows or hides every Light and ParticleSystem under this object, including inactive ones, by
 * toggling the GameObjects that hold them, then logs how many of each were found. The
 * animation-event entry point turns both on, skipping lights tagged as dynamic light effects.
 */
using UnityEngine;
using static TagsList;

// We use an animation event to enable the light because we want to turn it on at a certain point during the animation

public class EnableLightEffect : MonoBehaviour
{
    public void EnableLightFromEvent()
    {
        SetGroupVisible(true, true, true);
    }

    public void SetGroupVisible(bool isLightEnabled, bool isRealtimeOnly, bool isVFXEnabled)
    {
        Light[] lights = GetComponentsInChildren<Light>(true);
        foreach (Light light in lights)
        {
            // With isRealtimeOnly true, lights carrying the DynamicLightEffect tag keep their
            // current state; with it false, every found light is toggled.
            if (isRealtimeOnly)
            {
                if (!light.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.DynamicLightEffect)))
                {
                    light.gameObject.SetActive(isLightEnabled);
                }
            }
            else
            {
                light.gameObject.SetActive(isLightEnabled);
            }
        }

        ParticleSystem[] vfxs = GetComponentsInChildren<ParticleSystem>(true);
        foreach (ParticleSystem vfx in vfxs)
        {
            // Effects follow isVFXEnabled regardless of the light flags, so one call can set
            // lights and effects to different states.
            vfx.gameObject.SetActive(isVFXEnabled);
        }

        // Logging runs after the toggles and only reports counts; an empty result changes nothing
        // but the message.
        if (vfxs.Length < 1)
        {
            Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.LowWarning, "No VFXs found on: " + gameObject.name, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
        }
        else
        {
            Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.LowWarning, "Vfxs (" + vfxs.Length + ") have been changed on " + gameObject.name, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
        }

        if (lights.Length < 1)
        {
            Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.LowWarning, "No Lights found on: " + gameObject.name, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
        }
        else
        {
            Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.LowWarning, "lights (" + lights.Length + ") have been changed on " + gameObject.name, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
        }
    }
}
