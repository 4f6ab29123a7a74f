/*
 * Pauses and resumes a creature's random audio in response to the static CreatureSecondaryEffect
 * event: true (frozen) stops the audio coroutines, false restarts the audio. Awake finds the
 * AudioRandom under the parentCreature of the sibling CreatureSecondaryEffects, and the handler is
 * subscribed only while this component is enabled.
 */
using UnityEngine;

[RequireComponent(typeof(CreatureSecondaryEffects))]
public class CreatureStopAudioOnSecondaryEffects : MonoBehaviour
{
    //========== FUNCTIONS ==========

    //////////////////////////////////////////////////////////////////////////////////////////////////////

    private AudioRandom AudioRandom
    {
        get;
        set;
    }


    //////////////////////////////////////////////////////////////////////////////////////////////////////

    private void OnEnable()
    {
        CreatureSecondaryEffects.CreatureSecondaryEffect -= CreatureSecondaryEffects_CreatureSecondaryEffect;
        // Removing before adding keeps a single subscription if OnEnable runs again without an
        // OnDisable in between.
        CreatureSecondaryEffects.CreatureSecondaryEffect += CreatureSecondaryEffects_CreatureSecondaryEffect;
    }

    //////////////////////////////////////////////////////////////////////////////////////////////////////

    private void OnDisable()
    {
        // The event is static, so without this a disabled or destroyed component would still be
        // called.
        CreatureSecondaryEffects.CreatureSecondaryEffect -= CreatureSecondaryEffects_CreatureSecondaryEffect;
    }

    //////////////////////////////////////////////////////////////////////////////////////////////////////

    private void Awake()
    {
        if (creatureSecondaryEffects == null)
        {
            creatureSecondaryEffects = GetComponent<CreatureSecondaryEffects>();
        }

        // The true argument includes inactive children in the search.
        AudioRandom = creatureSecondaryEffects.parentCreature.GetComponentInChildren<AudioRandom>(true);
    }

    //////////////////////////////////////////////////////////////////////////////////////////////////////

    private void CreatureSecondaryEffects_CreatureSecondaryEffect(bool isFrozen)
    {
        if (isFrozen)
        {
            AudioRandom.StopAllRunningCoroutines();
            return;
        }

        AudioRandom.StartAudio();
    }

    //////////////////////////////////////////////////////////////////////////////////////////////////////

    [SerializeField]
    private CreatureSecondaryEffects creatureSecondaryEffects;
}
