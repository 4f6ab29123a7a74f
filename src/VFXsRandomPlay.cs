using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VFXsRandomPlay : MonoBehaviour
{
    // References to the particle systems 
    [SerializeField] private ParticleSystem[] particleSystems;
    [SerializeField] private float minDelay = 3f; // Minimum delay between plays
    [SerializeField] private float maxDelay = 7f; // Maximum delay between plays
    [SerializeField] private float minDuration = 3f; // Minimum duration that ps is active
    [SerializeField] private float maxDuration = 7f; // Maximum duration the ps is active

    private void OnEnable()
    {
        foreach (var c in particleSystems)
        {
            // Each particle system runs its own loop, so the systems play out of step.
            StartCoroutine(PlayRandomVFXs(c));
        }
    }

    private void OnDisable()
    {
        // The loops stop first so that none of them restarts a system after it is halted.
        StopAllCoroutines();
        foreach (var c in particleSystems)
        {
            c.Stop();
        } 
    }

    private IEnumerator PlayRandomVFXs(ParticleSystem ps)
    {
        while (true)
        {
            // Each cycle waits a random delay and then a random duration, e.g. 3–7 s plus 3–7 s,
            // so one cycle spans 6–14 s.
            yield return new WaitForSeconds(Random.Range(minDelay, maxDelay));

            float randomDuration = Random.Range(minDuration, maxDuration);
            PlayRandomVFX(ps, randomDuration);
            yield return new WaitForSeconds(randomDuration);
        }
    }

    private void PlayRandomVFX(ParticleSystem ps, float randomDuration)
    {
        if (ps == null)
        {
            return;
        }

        // Check if the particle system is already playing
        if (!ps.isPlaying)
        {
            ParticleSystem.MainModule mainModule = ps.main;
            // Duration is only changed while the system is stopped, since Unity rejects changing
            // it during playback.
            mainModule.duration = randomDuration;
            ps.Play();
        }
    }
}
