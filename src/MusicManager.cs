/*
 * Plays background and combat music on two AudioSources and fades their volume in coroutines. Each
 * public fade call first stops every coroutine on this component, so starting one fade cancels any
 * other in progress, including one on the other source. SetAudioListener switches between the
 * scene listener and the player's listener. Losing application focus mutes only the background
 * music.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    [SerializeField]
    private AudioSource myMusicAudioSource;

    [Header("Intro Music")]
    [SerializeField]
    private float startingTime = 9f;

    [Header("Combat Music")]
    [SerializeField]
    private AudioSource myCombatMusicAudioSource;

    [SerializeField]
    [Tooltip("Used to play the music when the scene loads and the player is disabled.")]
    private AudioListener myAudioListener;
    [SerializeField]
    private AudioListener myPlayerAudioListener;


    public static MusicManager Instance { get; set; }
    public AudioProperties musicAudioProperties = new AudioProperties();

    public AudioProperties combatMusicAudioProperties = new AudioProperties();
    public void FadeInMusic(bool isStartingGame = true)
    {
        // StopAllCoroutines cancels a running fade of either source, leaving its volume wherever
        // it had reached.
        StopAllCoroutines();
        StartCoroutine(FadeMusic(true, isStartingGame));
    }
    /// <summary>
    /// Returns an enumerator, so it does nothing unless run as a coroutine; yielding it waits until
    /// the fade-out has finished.
    /// </summary>
    public IEnumerator FadeOutMusic()
    {
        StopAllCoroutines();
        yield return StartCoroutine(FadeMusic(false));
    }

    public void FadeInCombatMusic()
    {
        StopAllCoroutines();
        StartCoroutine(FadeCombatMusic(true));
    }
    public void FadeOutCombatMusic()
    {
        StopAllCoroutines();
        StartCoroutine(FadeCombatMusic(false));
    }

    private void Awake()
    {
        // Assigned unconditionally, so the most recently awakened instance becomes the shared one.
        Instance = this;

        if (myAudioListener == null)
        {
            myAudioListener = GetComponent<AudioListener>();
        }

        // Both sources must be assigned before Awake runs; ignoreListenerPause keeps them audible
        // while AudioListener.pause is set.
        myMusicAudioSource.ignoreListenerPause = true;
        myCombatMusicAudioSource.ignoreListenerPause = true;
    }

    public void SetAudioListener(bool isEnabled)
    {
        // Exactly one of the two listeners ends up enabled; both fields must be assigned.
        myAudioListener.enabled = isEnabled;
        myPlayerAudioListener.enabled = !isEnabled;
    }

    [System.Serializable]
    public class AudioProperties
    {
        [Range(0f, 2f)]
        public float increaseAudioVolumeSpeed = 0.35f;
        [Range(0f, 1f)]
        public float decreaseAudioVolumeSpeed = 0.5f;
        [Range(0f, 1f)]
        public float maxVolume = 0.4f;


    }

    private IEnumerator FadeCombatMusic(bool isFadeIn)
    {
        if (!isFadeIn)
        {
            // Each frame subtracts fixedUnscaledDeltaTime times the speed: with a 0.02 s fixed
            // step and speed 0.5, 0.01 per frame. Once below 0.1 the volume snaps to 0 and
            // playback stops.
            while (myCombatMusicAudioSource.volume >= 0.1f)
            {
                myCombatMusicAudioSource.volume -= (Time.fixedUnscaledDeltaTime * combatMusicAudioProperties.decreaseAudioVolumeSpeed);
                yield return null;

            }
            myCombatMusicAudioSource.volume = 0f;
            myCombatMusicAudioSource.Stop();

        }
        else
        {
            myCombatMusicAudioSource.Play();
            // The loop runs until the volume passes maxVolume and then clamps it: at 0.02 s and
            // speed 0.35, about 58 frames from 0 to 0.4.
            while (myCombatMusicAudioSource.volume <= combatMusicAudioProperties.maxVolume)
            {

                myCombatMusicAudioSource.volume += (Time.fixedUnscaledDeltaTime * combatMusicAudioProperties.increaseAudioVolumeSpeed);
                yield return null;
            }
            myCombatMusicAudioSource.volume = combatMusicAudioProperties.maxVolume;
        }
    }

    private IEnumerator FadeMusic(bool isFadeIn, bool isStartingGame = true)
    {
        if (!isFadeIn)
        {

            while (myMusicAudioSource.volume >= 0.1f)
            {
                myMusicAudioSource.volume -= (Time.fixedUnscaledDeltaTime * musicAudioProperties.decreaseAudioVolumeSpeed);
                yield return null;

            }
            myMusicAudioSource.volume = 0f;
            myMusicAudioSource.Stop();

        }
        else
        {


            // Restarts only a stopped source: a new game starts at startingTime, other calls start
            // at 0, and a source already playing keeps its position.
            if (!myMusicAudioSource.isPlaying)
            {
                if (isStartingGame)
                {
                    myMusicAudioSource.time = startingTime;
                }
                else
                {
                    myMusicAudioSource.time = 0;
                }

                myMusicAudioSource.Play();
            }

            while (myMusicAudioSource.volume <= musicAudioProperties.maxVolume)
            {

                myMusicAudioSource.volume += (Time.fixedUnscaledDeltaTime * musicAudioProperties.increaseAudioVolumeSpeed);
                yield return null;
            }
            myMusicAudioSource.volume = musicAudioProperties.maxVolume;
        }
        yield return null;
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        // Only the background source is muted on focus loss; combat music keeps playing.
        if (hasFocus)
        {
            myMusicAudioSource.mute = false;
        }
        else
        {
            myMusicAudioSource.mute = true;
        }
    }
}
