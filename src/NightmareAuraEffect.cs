/*
 * Forwards the trigger's enter and exit to the shared NightmareEffectTransition, fading the effect
 * in on enter and out on exit.
 */
using UnityEngine;


public class NightmareAuraEffect : MonoBehaviour
{
    #region NIGHTMARE AURA EFFECT TRANSITION 
    public void TriggerEnter(Collider other)
    {
        NightmareEffectTransition.Instance.StartLerp(true);   
    }

    public void TriggerExit(Collider other)
    {
        NightmareEffectTransition.Instance.StartLerp(false);
    }
    #endregion
}
