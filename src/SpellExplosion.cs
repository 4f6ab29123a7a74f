/*
 * When DestroyEffect runs (SpellDestroy calls it on impact), fades this object's lights, stops
 * particle emission and audio, and spawns the explosion prefab here with no rotation. It can also
 * copy the spell and its owner onto the explosion's ProjectileOwner. The components are gathered
 * in Start, which must run before DestroyEffect.
 */
using UnityEngine;

public class SpellExplosion : MonoBehaviour
{
    [SerializeField] GameObject spellExplosion;
    [SerializeField] bool transferSpellAttributesToExplosion = false;
    ParticleSystem[] ParticleSystems { get; set; }
    AudioSource[] MyAudioSources { get; set; }
    Light[] MyLights { get; set; }

    private void Start()
    {
        ParticleSystems = GetComponentsInChildren<ParticleSystem>();
        MyAudioSources = GetComponentsInChildren<AudioSource>();
        MyLights = GetComponentsInChildren<Light>();
    }

    public void DestroyEffect()
    {
        // Without an explosion prefab, nothing is faded or stopped either.
        if(spellExplosion == null)
        { return; }

        // Audio and lights
        foreach (var targetedLight in MyLights)
        {
            StartCoroutine(FadeLight.FadeLightSource(1.00f, targetedLight.intensity, 0.0f, FadeLight.Fade.In, targetedLight));
        }

        if (ParticleSystems != null)
        {
            foreach (var ps in ParticleSystems)
            {
                ParticleSystem.MainModule main = ps.main;
                main.loop = false;
                // StopEmitting lets live particles finish instead of clearing them.
                ps.Stop(true, ParticleSystemStopBehavior.StopEmitting);
            }

            foreach (var audio in MyAudioSources)
            {
                audio.Stop();
            }
        }

        GameObject explosion = Instantiate(spellExplosion, transform.position, Quaternion.identity);
        if (transferSpellAttributesToExplosion)
        {
            ProjectileOwner myPrjOwner = gameObject.GetComponentInChildren<ProjectileOwner>();
            ProjectileOwner explosionPrjOwner = explosion.GetComponentInChildren<ProjectileOwner>();
            // MySpell and IsMagicalProjectile are always copied; Player and Creature only when
            // set.
            explosionPrjOwner.MySpell = myPrjOwner.MySpell;
            explosionPrjOwner.IsMagicalProjectile = myPrjOwner.IsMagicalProjectile;
            if (myPrjOwner.Player != null)
            {
                explosionPrjOwner.Player = myPrjOwner.Player;
            }
            if (myPrjOwner.Creature != null)
            {
                explosionPrjOwner.Creature = myPrjOwner.Creature;
            }
        }
    }
}
