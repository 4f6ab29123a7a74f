using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Can be used as a Custom Inspector event emitter - build custom event from the inspector
/// </summary>
[System.Serializable]
public class MyGenericTrapEvent : UnityEvent
{

}

/// <summary>
/// Generic trap
/// Can be used for lots of trap setups
/// </summary>
public class TrapGeneric : Gameplay
{
    [SerializeField]
    [Tooltip("Should the audio clip loop")]
    [Header("Generic Trap Variables")]
    private AudioClip loopingTrapClip;

    [Tooltip("Should we auto start the gameplay")]
    [SerializeField]
    bool autoStart;

    AudioSource AudioSource { get; set; }

    [Header("Custom Events for Hooking different gameplay effect")]
    public MyGenericTrapEvent StartRotating;
    public MyGenericTrapEvent StopRotating;

    void Start()
    {
        AudioSource = GetComponentInChildren<AudioSource>(true);

        if (autoStart)
            UpdateGamePlay();
    }

    public override void UpdateGamePlay()
    {
        // The base call decides IsGamePlayActive, so it has to run before the check.
        base.UpdateGamePlay();

        if (!IsGamePlayActive)
        {
            StopRotating?.Invoke();
            // AudioSource is fetched in Start, so an UpdateGamePlay before Start, or with no child
            // AudioSource, fails here.
            AudioSource.Stop();
            StopAllCoroutines();
            return;
        }

        StartRotating?.Invoke();

        PlayAudio();
    }

    void PlayAudio()
    {
        // With no clip assigned, events still fire but no sound plays.
        if (!loopingTrapClip)
        {
            return;
        }

        AudioSource.clip = loopingTrapClip;
        AudioSource.Play();
    }
}
