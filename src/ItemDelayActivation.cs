/*
 * Switches a list of GameObjects on after an optional delay, optionally playing an audio clip, and
 * switches them off again on reset or shutdown. Start runs the effect automatically unless
 * disableOnStartForNightmareLevels is set, in which case StartEffect has to be called from
 * elsewhere.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class ItemDelayActivation : MonoBehaviour
{
    [SerializeField]
    bool shouldPlayAudioOnActivation = false;
    public bool delayBeforeActivation;

    [ConditionalHide("delayBeforeActivation", true)]
    public float delay;
    

    [SerializeField, ConditionalHide("delayBeforeActivation", true)]
    private GameObject[] itemsToDelay;

    [SerializeField, ConditionalHide("shouldPlayAudioOnActivation", true)]
    AudioSource myAudioSource;

    [SerializeField, ConditionalHide("shouldPlayAudioOnActivation", true)]
    AudioClip myAudioClip;

    [SerializeField]
    private bool disableOnStartForNightmareLevels = false;

    IEnumerator Start()
    {
        if (disableOnStartForNightmareLevels)
        {
            yield break;
        }
        else
        {
            StartEffect();
        }

        yield return null;
    }

    public void StartEffect()
    {
        StartCoroutine(StartDelay());
    }

    public void ResetEffect()
    {
        // Stopping coroutines cancels a pending delayed activation, so the items are not switched
        // back on after the reset; ShutDown does the same.
        StopAllCoroutines();
        SetVFXActivation(false);
    }

    IEnumerator StartDelay()
    {
        if (delayBeforeActivation)
        {
            yield return new WaitForSeconds(delay);
        }

        SetVFXActivation(true);

        if (shouldPlayAudioOnActivation)
        {
            PlayAudio();
        }

        yield return null;
    }

    public void ShutDown()
    {
        StopAllCoroutines();
        SetVFXActivation(false);
    }

    private void SetVFXActivation(bool isActive)
    {
        foreach (GameObject go in itemsToDelay)
        {
            go.SetActive(isActive);
        }
    }

    private void PlayAudio()
    {
        // Plays only when both source and clip are assigned, and the clip replaces whatever the
        // source held.
        if (myAudioSource && myAudioClip)
        {
            myAudioSource.clip = myAudioClip;
            myAudioSource.Play();
        }
    }

}
