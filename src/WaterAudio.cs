/*
 * Plays the player's water sounds: a random splash when entering, then underwater ambiance from
 * this object's AudioSource, random breathing cues while the player stands still, and exit splash
 * and breath cues with an ambiance fade when leaving. UpdatePlayerInWater is the entry point.
 * OnEnter and OnExit each stop every coroutine on this component before starting new ones, so
 * entering cancels a running fade and exiting cancels the breathing loop. Awake caches the
 * source's starting volume, which ResetVolume restores after stopping the source. The listener
 * low-pass effect and the camera heat-wave effect are switched on and off alongside the sounds.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

public class WaterAudio : MonoBehaviour
{
    [SerializeField] private AudioClip[] playerSplouch = default;
    [SerializeField] private AudioClip[] playerExitWater = default;
    [SerializeField] private AudioClip underwaterAmbiance = default;
    [SerializeField] private AudioClip[] playerBreathing = default;
    [SerializeField] private AudioClip[] playerBreathExitWater = default;
    [Tooltip("if TRUE, we don't set the cut off effect on the listener.")]
    [SerializeField] private bool shouldDisableFilterEffect = default;


    private AudioSource AudioSource { get; set; }

    /// <summary>
    /// Read once in Awake and restored by ResetVolume, so a fade that drove the volume to zero
    /// never carries over into the next entry.
    /// </summary>
    private float DefaultAudiSourceVolume { get; set; }

    private WaterVfx PlayerWaterVfx { get; set; }

    private void Awake()
    {
        AudioSource = GetComponent<AudioSource>();
        DefaultAudiSourceVolume = AudioSource.volume;
    }

    private void Start()
    {
        if (PlayerMovement.Instance != null)
        {
            // The player's own WaterVfx is searched for among the children of the player
            // transform.
            PlayerWaterVfx = PlayerMovement.Instance.playerTr.GetComponentInChildren<WaterVfx>();
        }
        //If we have a player, the above code occurs, but if we are in play mode it fails cause the player does not have a WaterVFX script attached to it.
        //Find a WaterVfx and use that. 
        if (!PlayerWaterVfx)
        {
            // FindObjectsInactive.Include lets a disabled WaterVfx be found as well.
            PlayerWaterVfx = FindAnyObjectByType<WaterVfx>(FindObjectsInactive.Include);
        }
    }

    /// <summary>
    /// Turns off the listener effect (unless the flag is set) and the heat-wave effect, then stops
    /// the ambiance. Unlike OnExit it plays no exit cues, and it checks each singleton before using
    /// it.
    /// </summary>
    public void DisabledWater()
    {
        if (AudioListenerController.Instance && !shouldDisableFilterEffect)
        {
            AudioListenerController.Instance.SetUnderwaterEffect(false);
        }

        if (CameraEffects.Instance)
        {
            CameraEffects.Instance.TriggerHeatWaveEffect(false, true);
        }
        ResetVolume();
    }

    public void UpdatePlayerInWater(bool isInside)
    {
        if (isInside)
        {
            OnEnter();
        }
        else
        {
            OnExit();
        }
    }

    private void OnEnter()
    {
        // Stopping first cancels a fade or breathing loop still running from the last stay, and
        // ResetVolume restores any volume a fade had lowered.
        StopAllCoroutines();
        ResetVolume();
        StartCoroutine(PlayAudio());
    }

    private void OnExit()
    {
        if (!shouldDisableFilterEffect)
        {
            AudioListenerController.Instance.SetUnderwaterEffect(false);
        }

        StopAllCoroutines();
        // All three start in the same frame. The two cue coroutines play their clip at once, while
        // the fade runs over several frames.
        StartCoroutine(PlayerExitWater());
        StartCoroutine(PlayerBreathExitWater());
        StartCoroutine(FadeAmbiance());
    }

    System.Collections.IEnumerator PlayAudio()
    {
        // The ambiance waits until PlayerEnterWater has finished, including its delay, before it
        // starts.
        yield return StartCoroutine(PlayerEnterWater());
        PlayAmbiance();
        yield return null;
    }

    System.Collections.IEnumerator PlayerExitWater()
    {
        CameraEffects.Instance.TriggerHeatWaveEffect(false, true);
        //Play cue when player is no longer underwater
        PoolManager.Instance.PlayClipAtPointSpawn(playerExitWater[UnityEngine.Random.Range(0, playerExitWater.Length)], PlayerMovement.Instance.playerTr.position);
        yield return null;
    }

    System.Collections.IEnumerator PlayerBreathExitWater()
    {
        //Play Breath Cue when the player is no longer underwater
        PoolManager.Instance.PlayClipAtPointSpawn(playerBreathExitWater[UnityEngine.Random.Range(0, playerBreathExitWater.Length)], PlayerMovement.Instance.playerTr.position, 0.75f);
        yield return null;
    }

    System.Collections.IEnumerator PlayerEnterWater()
    {
        //Play cue when player is underwater
        PoolManager.Instance.PlayClipAtPointSpawn(playerSplouch[UnityEngine.Random.Range(0, playerSplouch.Length)], PlayerMovement.Instance.playerTr.position);
        CameraEffects.Instance.TriggerHeatWaveEffect(true, true);
        // The listener effect and breathing loop begin only after this wait. An exit during the
        // wait stops all coroutines, so neither of them starts.
        yield return new WaitForSeconds(WaterManager.Instance.audioEffectDelay);
        if (!shouldDisableFilterEffect)
        {
            AudioListenerController.Instance.SetUnderwaterEffect(true);
        }
        // Started as its own coroutine, so it keeps running after this one ends and stops only
        // through StopAllCoroutines.
        StartCoroutine(PlayerBreathing());
        yield return null;
    }
    
    private void PlayAmbiance()
    {
        AudioSource.clip = underwaterAmbiance;
        AudioSource.Play();
    }

    System.Collections.IEnumerator FadeAmbiance()
    {
        while (AudioSource.volume > 0.0f)
        {
            // The volume drops by speed per second. With a speed of 0.5 and a volume of 1, it
            // reaches 0 after about 2 seconds. ResetVolume then stops the source and restores the
            // default volume.
            AudioSource.volume -= Time.deltaTime * WaterManager.Instance.fadeUnderwaterAmbianceSpeed;
            yield return null;
        }
        ResetVolume();
        yield return null;
    }

    private void ResetVolume()
    {
        AudioSource.Stop();
        AudioSource.volume = DefaultAudiSourceVolume;
    }

    System.Collections.IEnumerator PlayerBreathing()
    {
        // A new random wait between the WaterManager minimum and maximum is drawn on each cycle.
        yield return new WaitForSeconds(UnityEngine.Random.Range(WaterManager.Instance.audioMinDelayPlayerBreathing, WaterManager.Instance.audioMaxDelayPlayerBreathing));

        // The cue and bubbles play only while the player is not moving and not on ladders.
        // Otherwise this cycle is skipped, but the loop still schedules the next one.
        if (!PlayerMovement.Instance.IsMoving && NavigationManager.instance.CurrentNavigation != NavigationManager.NavigationType.Ladders)
        {
            PoolManager.Instance.PlayClipAtPointSpawn(playerBreathing[UnityEngine.Random.Range(0, playerBreathing.Length)], PlayerMovement.Instance.playerTr.position);
            PlayerWaterVfx.PlayUnderwaterBubbleEffect();
        }
        // Starts itself again, so breathing repeats until StopAllCoroutines runs.
        StartCoroutine(PlayerBreathing());
    }
}
