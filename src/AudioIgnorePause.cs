/*
 * Lets the required AudioSource keep playing while the AudioListener is paused, by setting
 * ignoreListenerPause each time the component is enabled.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioIgnorePause : MonoBehaviour
{
    private AudioSource AudioSource { get; set; }

    private void OnEnable()
    {
        if (AudioSource == null)
            AudioSource = GetComponent<AudioSource>();

        AudioSource.ignoreListenerPause = true;
    }
}
