/*
 * Lets a custom event switch a set of VFX objects on or off together. Calls do nothing while
 * isVFXEnabled is false; otherwise each listed object goes to Utils.SetVFXEffects with the
 * requested state.
 */
using System.Collections.Generic;
using UnityEngine;

public class VFXCustomEvents : MonoBehaviour
{
    [Tooltip("VFXs will only be activated if set to TRUE")]
    [SerializeField] private bool isVFXEnabled;
    [SerializeField][Tooltip("List of VFXs to trigger on custom event")] private GameObject[] vfxs;

    public void TriggerVFXCustomEvent(bool isActivated)
    {
        if (isVFXEnabled)
        {
            foreach (var g in vfxs)
            {
                Utils.SetVFXEffects(g, isActivated, true, true);
            }
        }
    }
}
