/*
 * Animation-event hooks for a creature's special particle effects and a screen flash. Awake
 * records each listed particle system's constant start size; StartVFXScale runs a coroutine that
 * grows every start size each frame until StopVFXScale restores the recorded sizes, or
 * CreatureIsDead with int parameter 1 stops the growth and turns looping off on all child particle
 * systems. StartFlashColored hands the inspector fade settings to FadeManager.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class CreatureTriggerSpecialVFX : MonoBehaviour
{
    [SerializeField]
    [Header("Particle Systems that are used for different behavior")]
    private List<ParticleSystem> particleSystems;

    private bool StopScale
    {
        get;
        set;
    }

    private List<float> defaultVFXSizes = new List<float>();

    private Coroutine scaleCoroutine;


    //////////////////////////////////////////////////////////////////////////////////////////////////////

    private void Awake()
    {
        for (int i=0; i < particleSystems.Count; i++)
        {
            // Reads startSize.constant, so each size is handled as one constant; the index matches
            // particleSystems for restoring later.
            defaultVFXSizes.Add(particleSystems[i].main.startSize.constant);
        }
    }

    //////////////////////////////////////////////////////////////////////////////////////////////////////

    [SerializeField]
    private float fadeToColorSpeed = 10f;
    [SerializeField]
    private float delayBetweenFade = 0.5f; 

    [SerializeField]
    private float fadeToGameSpeed = 1.5f;

    [SerializeField]
    private Color fadeColor = Color.white;

    [SerializeField]
    [Header("If the creature is causing a fade, we set the values here")]
    private float delayBeforeFade;

    public void StartFlashColored()
    {
        StartCoroutine(FadeManager.Instance.StartCustomFadeOutIn(fadeColor, false, fadeToColorSpeed, fadeToGameSpeed, delayBetweenFade, delayBeforeFade));
    }

    //////////////////////////////////////////////////////////////////////////////////////////////////////
    //Start and stop the Scalling of the Vfx
    //////////////////////////////////////////////////////////////////////////////////////////////////////

    public void StartVFXScale(AnimationEvent animationEvent)
    {
        // The growth rate is the event's float parameter, in size units per second.
        scaleCoroutine = StartCoroutine(ScaleVFX(animationEvent.floatParameter, animationEvent.animatorClipInfo.clip.length));
    }

    //////////////////////////////////////////////////////////////////////////////////////////////////////

    public void StopVFXScale()
    {
        // The flag ends the coroutine's loop at its next frame.
        StopScale = true;
        for (int i = 0; i < particleSystems.Count; i++)
        {
            ParticleSystem.MainModule main = particleSystems[i].main;
            // Writing through the MainModule copy still changes the particle system, since the
            // module is a handle to it.
            main.startSize = defaultVFXSizes[i];
        }
    }

    //////////////////////////////////////////////////////////////////////////////////////////////////////
    //If the creature is dead, we stop the animations currently running
    //////////////////////////////////////////////////////////////////////////////////////////////////////

    public void CreatureIsDead(AnimationEvent animationEvent)
    {
        if (animationEvent.intParameter == 1)
        {
            if (scaleCoroutine != null)
            {
                StopCoroutine(scaleCoroutine);
                scaleCoroutine = null;
            }
            StopScale = true;
            // This local list shadows the field and covers every child particle system, not only
            // the listed ones.
            var particleSystems = GetComponentsInChildren<ParticleSystem>().ToList();
            for (int i=0; i < particleSystems.Count; i++)
            {
                ParticleSystem.MainModule main = particleSystems[i].main;
                // Looping off lets running particles finish instead of cutting them.
                main.loop = false;
            }
        }
    }

    //////////////////////////////////////////////////////////////////////////////////////////////////////
    // Increase the size of all Vfx (that are in the list) over time, based on the event speed
    //////////////////////////////////////////////////////////////////////////////////////////////////////

    private IEnumerator ScaleVFX(float speed, float animDuration)
    {
        StopScale = false;
        while(!StopScale)
        {
            for (int i = 0; i < particleSystems.Count; i++)
            {
                ParticleSystem.MainModule main = particleSystems[i].main;
                // Adds speed × deltaTime each frame: speed 2 at 60 fps grows each start size by
                // about 0.033 per frame, 2 per second.
                main.startSize = main.startSize.constant + (Time.deltaTime * speed);
            }

            yield return null;
        }
        yield return null;
    }
}
