/*
 * Silences a creature's audio when SetAudioDeath is called: the AudioRandom on the same object,
 * cached on enable, has its coroutines stopped, then every AudioSource in customAudioSources is
 * stopped.
 */
using UnityEngine;

[RequireComponent(typeof(AudioRandom))]
public class CreatureStopAudioOnDeath : MonoBehaviour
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
        // The check keeps a component cached by an earlier enable instead of looking it up again.
        if (!AudioRandom)
        {
            AudioRandom = GetComponent<AudioRandom>();
        }
    }

    //////////////////////////////////////////////////////////////////////////////////////////////////////

    public void SetAudioDeath()
    {

        if (AudioRandom)
        {
            AudioRandom.StopAllRunningCoroutines();
        }

        foreach (AudioSource audio in customAudioSources)
        {
            audio.Stop();
        }

    }

    //========== VARIABLES ==========

    [SerializeField]
    [Tooltip("If custom audio sources are added to the creature we need to disable them on death")]
    private AudioSource[] customAudioSources;
}
