/*
 * Pauses the game while this panel is enabled. Enabling calls PauseTheGame(true, true), marks the
 * camera shaker paused and fades out the in-game master SFX, and disabling undoes all three. Each
 * step is skipped when its singleton is missing.
 */
using EZCameraShake;
using UnityEngine;

/// <summary>
/// Controls the UIPauseGame Menu UI Panel.
/// </summary>
public class UIPauseGame : MonoBehaviour
{
    private void OnEnable()
    {
        if (PauseGame.Instance != null)
        {
            PauseGame.Instance.PauseTheGame(true, true);
        }
        if (CameraShaker.Instance != null)
        {
            CameraShaker.Instance.IsGamePaused = true;
        }
        if(AudioManager.instance != null)
        {
            AudioManager.instance.FadeOutSFX("MasterVolumeInGameAudio");
        }
    }

    private void OnDisable()
    {
        if (PauseGame.Instance != null)
        {
            PauseGame.Instance.PauseTheGame(false, false);
        }
        if (CameraShaker.Instance != null)
        {
            CameraShaker.Instance.IsGamePaused = false;
        }

        if (AudioManager.instance != null)
        {
            AudioManager.instance.FadeInSFX("MasterVolumeInGameAudio");
        }
    }
}
