/*
 * Plays a random clip from myAudioClips when called directly or when the particle trigger reports
 * particles for the chosen collision mode. A cooldown of delayBetweenAudioClips seconds after the
 * last successful play ignores calls in between. The source is the first idle one in
 * myAudioSources, or else myAudioSource. If that fallback is missing or busy, nothing plays.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioPlayOnEvent : MonoBehaviour
{
    [SerializeField] private AudioClip[] myAudioClips;
    [SerializeField] private AudioSource myAudioSource;

    [Tooltip("If we don't want to play too many sounds")][SerializeField] private float delayBetweenAudioClips = 2f;

    [Tooltip("If we want to have multiple sounds playing")][SerializeField] private List<AudioSource> myAudioSources;

    /// <summary>
    /// Time of the last successful play. It starts at 0, so the first call passes once Time.time
    /// reaches the delay; with a delay of 2 and a last play at 10, calls before 12 return early.
    /// </summary>
    private float CurrentTime { get; set; }

    // When OnParticleTrigger () is called, fetch all particles that entered or exited or were inside or were outside the collider
    [SerializeField] ParticleCollisionMode particleCollisionMode = ParticleCollisionMode.Exit;
    [SerializeField] ParticleSystem ps;
    public enum ParticleCollisionMode
    {
        Inside,
        Outside,
        Enter,
        Exit
    }

    // Return value of GetTriggerParticles
    List<ParticleSystem.Particle> particles = new List<ParticleSystem.Particle>();

    public void PlayAudioClip ()
    {
        if (CurrentTime + delayBetweenAudioClips > Time.time)
            return;

        AudioSource selectedAudioSource = ReturnAvailableAudioSource();

        if (selectedAudioSource == null)
            selectedAudioSource = myAudioSource;

        if (selectedAudioSource == null)
            return;

        // A busy fallback source is left alone rather than cut off.
        if (selectedAudioSource.isPlaying)
            return;

        // CurrentTime updates only when a clip actually starts, so a call with no clips does not
        // start the cooldown.
        if (myAudioClips.Length > 0)
        {
            selectedAudioSource.clip = myAudioClips[Random.Range(0, myAudioClips.Length)];
            selectedAudioSource.Play();
            CurrentTime = Time.time;
        }
    }

    private AudioSource ReturnAvailableAudioSource()
    {
        // List order sets priority: the earliest idle source is used.
        for (int i = 0; i < myAudioSources.Count; i++)
        {
            if (!myAudioSources[i].isPlaying)
                return myAudioSources[i];
        }
        return null;
    }

    /// <summary>
    /// Called by the ParticleSystem trigger event.
    /// </summary>
    public void OnParticleTrigger()
    {
        // Only the counter for the selected mode is filled and the rest stay 0, so one positive
        // count is enough to play.
        int numEnter = 0;
        int numExit = 0;
        int numInside = 0;
        int numOutside = 0;

        // Particle check matches
        switch (particleCollisionMode)
        {
            case ParticleCollisionMode.Enter:
                numEnter = ps.GetTriggerParticles(ParticleSystemTriggerEventType.Enter, particles);
                break;
            case ParticleCollisionMode.Exit:
                numExit = ps.GetTriggerParticles(ParticleSystemTriggerEventType.Exit, particles);
                break;
            case ParticleCollisionMode.Inside:
                numInside = ps.GetTriggerParticles(ParticleSystemTriggerEventType.Inside, particles);
                break;
            case ParticleCollisionMode.Outside:
                numOutside = ps.GetTriggerParticles(ParticleSystemTriggerEventType.Outside, particles);
                break;
        }

        if (numEnter > 0 || numExit > 0 || numInside > 0 || numOutside > 0)
            PlayAudioClip();
    }
}
