/*
 * Waits until the child ProjectileOwner has a spell. After that spell's duration it disables the
 * collider, stops the particles and fades the lights and audio. The object is destroyed once the
 * counted effects finish. minCountToExit is the shared counter: each playing particle system and
 * each audio source adds one, and its coroutine subtracts one when done. Lights fade but are not
 * counted, so they never delay destruction.
 */
using System.Collections;
using UnityEngine;

public class SpellController : MonoBehaviour
{
    [SerializeField] float lightSpeedFade = 2f;
    [SerializeField] float audioSpeedFade = 2f;
    [SerializeField] float minValToExitAudioFade = 0.05f;
    ProjectileOwner ProjectileOwner { get; set; }
    Light[] Lights { get; set; }
    ParticleSystem[] ParticleSystems { get; set; }
    Collider MyCollider { get; set; }
    AudioSource[] AudioSources { get; set; }
    int minCountToExit { get; set; }

    private void OnEnable()
    {
        ProjectileOwner = GetComponentInChildren<ProjectileOwner>();
    }

    IEnumerator Start()
    {
        if (ProjectileOwner == null)
        {
            yield break;
        }
        // Other code assigns MySpell after spawn, so components are gathered only once it is set.
        while (ProjectileOwner.MySpell == null)
        {
            yield return null;
        }

        SetAllComponents();
        StartCoroutine(SpellDuration());
    }

    void SetAllComponents()
    {
        ParticleSystems = GetComponentsInChildren<ParticleSystem>();
        Lights = GetComponentsInChildren<Light>();
        MyCollider = GetComponentInChildren<Collider>();
        AudioSources = GetComponentsInChildren<AudioSource>();
    }

    IEnumerator SpellDuration()
    {
        yield return new WaitForSeconds(ProjectileOwner.MySpell.spellDuration);
        if (MyCollider != null)
        {
            MyCollider.enabled = false;
        }

        if (ParticleSystems != null)
        {
            foreach (ParticleSystem ps in ParticleSystems)
            {
                if (ps.isPlaying)
                {
                    // The count goes up before the coroutine starts, so its later decrement
                    // matches. Stop lets existing particles die out, and IsAlive becomes false
                    // once they are gone.
                    minCountToExit++;
                    StartCoroutine(WaitForEffects(ps));
                    ParticleSystem.MainModule main = ps.main;
                    main.loop = false;
                    ps.Stop();
                }
            }
        }

        if (Lights != null)
        {
            foreach (Light l in Lights)
            {
                StartCoroutine(FadeLight(l));
            }
        }

        if (AudioSources != null)
        {
            minCountToExit += AudioSources.Length;
            foreach (AudioSource sound in AudioSources)
            {
                StartCoroutine(FadeAudio(sound));
            }
        }

        // With no counted effects the loop is skipped and the spell is destroyed in the same frame
        // as the timeout.
        while (minCountToExit > 0)
        {
            yield return null;
        }

        DestroySpell();
        yield return null;
    }

    IEnumerator WaitForEffects(ParticleSystem p)
    {
        while (p.IsAlive())
        {
            yield return null;
        }
        minCountToExit--;
    }

    IEnumerator FadeAudio(AudioSource audio)
    {
        float volume = audio.volume;
        while (volume > minValToExitAudioFade)
        {
            // Subtracts a share of the current volume each frame: with audioSpeedFade 2 at 60 fps,
            // 1.0 drops to about 0.967, and this repeats until minValToExitAudioFade is reached.
            volume -= audio.volume * Time.deltaTime * audioSpeedFade;
            audio.volume = volume;
            yield return null;
        }
        minCountToExit--;
        yield return null;
    }

    IEnumerator FadeLight(Light l)
    {
        float lightIntensity = l.intensity;
        while (lightIntensity > 0.1f)
        {
            lightIntensity -= l.intensity * Time.deltaTime * lightSpeedFade;
            l.intensity = lightIntensity;
            yield return null;
        }
        yield return null;
    }

    void DestroySpell()
    {
        Destroy(gameObject);
    }
}
