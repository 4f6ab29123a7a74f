/*
 * Plays clips sent by animation events on an NPC. The event's object parameter carries the
 * AudioClip, and its string parameter carries flags. If the string contains isLoopingName the clip
 * loops; if it contains isPitchChanged the pitch is a random value from AudioPitchModifier,
 * otherwise defaultPitch. The isLooping field stops repeated events from restarting a looping clip
 * until StopAudio clears it.
 */
using UnityEngine;

public class AudioNPCAnimation : MonoBehaviour
{
    [SerializeField] private AudioSource AudioSource;

    [Tooltip("Name used in the animation event to trigger a looping animation")][SerializeField] private string isLoopingName = "isLooping";

    [Tooltip("Name used in the animation event to trigger a pitch changes")][SerializeField] private string isPitchChanged = "isPitchChanged";

    [Tooltip("Default pitch value")][SerializeField] private float defaultPitch = 1;

    private bool isLooping;

    public void PlayAudio(AnimationEvent animationEvent)
    {
        if (animationEvent.objectReferenceParameter == null)
            return;

        // The distance check applies only when no main menu instance exists; with the menu
        // present, clips always play.
        if (UIMainMenu.Instance == null)
        {
            if (!Utils.IsPlayerCloseToDistance(transform, AudioSource.maxDistance))
                return;
        }

        SetPitchChanges(animationEvent);

        // A looping event while not looping sets loop and plays once, and the check below then
        // sees isLooping true and skips a second play. A looping event while already looping plays
        // nothing. A non-looping event clears looping and plays once.
        if (IsLooping(animationEvent))
        {
            if (!isLooping)
            {
                SetAudiSourceIsLooping(true);
                PlayClip(animationEvent);
            }
        }
        else
            SetAudiSourceIsLooping(false);

        if (!isLooping)
            PlayClip(animationEvent);
    }

    private void SetPitchChanges(AnimationEvent animationEvent)
    {
        // The match is a case-insensitive substring test, so one string can carry both the looping
        // and the pitch flags.
        if (animationEvent.stringParameter.Contains(isPitchChanged, System.StringComparison.InvariantCultureIgnoreCase))
            AudioSource.pitch = AudioPitchModifier.Instance.ReturnRandomPitchValue(AudioPitchModifier.PitchCategory.NPCAnimations, true);
        else
            AudioSource.pitch = defaultPitch;
    }

    private void PlayClip(AnimationEvent animationEvent)
    {
        if (!IsLooping(animationEvent))
            SetAudiSourceIsLooping(false);

        // The as cast gives null when the object parameter is not an AudioClip.
        AudioSource.clip = animationEvent.objectReferenceParameter as AudioClip;
        AudioSource.Play();
    }

    private void SetAudiSourceIsLooping(bool shouldLoop)
    {
        AudioSource.loop = shouldLoop;
        isLooping = shouldLoop;
    }

    private bool IsLooping(AnimationEvent animationEvent)
    {
        return animationEvent.stringParameter.Contains(isLoopingName, System.StringComparison.InvariantCultureIgnoreCase);
    }

    public void StopAudio(AnimationEvent animationEvent)
    {
        // Only events whose intParameter is 0 stop the audio; other values are ignored.
        if (animationEvent.intParameter == 0)
            StopAudio();
    }

    public void StopAudio ()
    {
        SetAudiSourceIsLooping(false);
        AudioSource.Stop();
    }
}
