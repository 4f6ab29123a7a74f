/*
 * Turns a campfire's visual effects and its audio fade on or off together.
 */
using UnityEngine;

public class FireCampEffects : MonoBehaviour
{
    [SerializeField] private GameObject fireEffects;
    [SerializeField] private AudioFade audioFade;
    public void UpdateEffects(bool isEnabled)
    {
        if (isEnabled) {
            // Enabling does nothing when the effects are already active, so repeated calls don't
            // restart the audio fade; disabling always runs.
            if (fireEffects.activeSelf is false) {
                StartVFX();
                audioFade.FadeAudio(false);
            }
        } else {
            StopVFX();
            audioFade.FadeAudio(true);
        }
    }

    private void StartVFX()
    {
        fireEffects.SetActive(true);
    }
    private void StopVFX()
    {
        fireEffects.SetActive(false);
    }
}
