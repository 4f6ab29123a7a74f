/*
 * Runs a screen-fade teleport: it fades to a color, rearranges streamed levels while the screen is
 * covered, moves the player, then fades back, with optional sounds around each fade. Callers
 * either use StartTeleportPlayerCoroutine or StartStreamingTeleportPlayer, which copy level lists
 * into four shared fields and launch TeleportPlayer, or fill those fields with SetStreamingLevels
 * and run TeleportPlayer themselves. TeleportPlayer reads the fields when it reaches each step and
 * clears all four at its end. IsPlayerTeleporting stays true from the first delay until the fade
 * back to the game completes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TeleportManager : MonoBehaviour
{
    /// <summary>
    /// Sound settings for one teleport, built in the Inspector or by the two factory methods below;
    /// null means no teleport sounds at all.
    /// </summary>
    [System.Serializable]
    public class AudioFadeProperties
    {
        [Tooltip("Clip to play when we fade to color")]
        public AudioClip fadeOutClip;
        [Tooltip("Clip to play when we fade back to game")]
        public AudioClip fadeInClip;
        /// <summary>
        /// When true, TeleportPlayer waits for the fade-in clip to finish before fading back; when
        /// false the clip plays while the fade runs.
        /// </summary>
        public bool shouldWaitAudioCompleteBeforeFadeIn;
        [Tooltip("Should we play the audio clip using the Player Audio manager or through the UI Audio")]
        public bool playFadeInClipOnPlayerAudio;

        [Tooltip("Do we want to fade off the the audio clip volume before fading back to the game")]
        public bool fadeAudioClip;
        [Tooltip("At what time do we want to start fading the audio, in length %")]
        [ConditionalHide("fadeAudioClip", true)]
        [Range(0.0f, 1.0f)]
        public float fadeOffAudioPlayPercent = 0.75f;
        [Tooltip("Fade Audio Speed")]
        [ConditionalHide("fadeAudioClip", true)]
        public float fadeOffAudioSpeed = 2f;

        /// <summary>
        /// Null skips the extra wait; any value is a pause in seconds before the fade back to the
        /// game.
        /// </summary>
        public float? delayAfterAudioForFadeIn;
    }

    /// <summary>
    /// Each value except None picks a clip from UIAudioManager in ReturnHideoutClip.
    /// </summary>
    public enum HideoutAudioType
    {
        None,
        hideoutHatchOpen,
        hideoutHatchClose,
        hideoutOpenDoor,
        hideoutCloseDoor,
        hideoutMagicalTeleport,
        hideoutManhole,
        hideoutLandEnter,
        hideoutClimbLadder,
    };


    /// <summary>
    /// Shared between the setup methods and TeleportPlayer; each holds levels for one step of the
    /// sequence and is emptied after every teleport.
    /// </summary>
    List<LevelManager.AllLevels> levelsToShow = new List<LevelManager.AllLevels>();
    List<LevelManager.AllLevels> levelsToHide = new List<LevelManager.AllLevels>();
    List<LevelManager.AllLevels> levelsToPreload = new List<LevelManager.AllLevels>();
    List<LevelManager.AllLevels> levelsToUnload = new List<LevelManager.AllLevels>();

    public static TeleportManager Instance { get; private set; }
    public bool IsPlayerTeleporting { get; set; }

    // On Enable, make sure the Instance is correctly set
    void OnEnable()
    {
        // Only the first enabled instance claims Instance; later ones leave it unchanged.
        if (Instance == null)
            Instance = this;
    }

    /// <summary>
    /// Fills only the two clips and the two wait settings; the remaining fields keep their
    /// defaults, so fadeAudioClip is false and playFadeInClipOnPlayerAudio is false.
    /// </summary>
    public AudioFadeProperties ReturnNewAudioFadeProperties(AudioClip fadeIn, AudioClip fadeOut, float? delayAfterAudioForFadeIn, bool shouldWaitAudioCompleteBeforeFadeIn)
    {
        return new AudioFadeProperties { fadeInClip = fadeIn, fadeOutClip = fadeOut, delayAfterAudioForFadeIn = delayAfterAudioForFadeIn, shouldWaitAudioCompleteBeforeFadeIn = shouldWaitAudioCompleteBeforeFadeIn };
    }

    public AudioFadeProperties ReturnNewHideoutAudioFadeProperties(HideoutAudioType hideoutFadeIn, HideoutAudioType hideOutFadeOut, float? delayAfterAudioForFadeIn, bool shouldWaitAudioCompleteBeforeFadeIn)
    {
        // Both clips go through ReturnHideoutClip, so passing None yields the hatch-close clip
        // rather than a null clip, and TeleportPlayer will then play a sound.
        return new AudioFadeProperties { fadeInClip = ReturnHideoutClip(hideoutFadeIn), fadeOutClip = ReturnHideoutClip(hideOutFadeOut), delayAfterAudioForFadeIn = delayAfterAudioForFadeIn, shouldWaitAudioCompleteBeforeFadeIn = shouldWaitAudioCompleteBeforeFadeIn };
    }

    AudioClip ReturnHideoutClip(HideoutAudioType hideoutAudioType)
    {
        switch (hideoutAudioType)
        {
            case HideoutAudioType.hideoutHatchOpen: return UIAudioManager.Instance.hideoutHatchOpen; 
            case HideoutAudioType.hideoutHatchClose: return UIAudioManager.Instance.hideoutHatchClose;
            case HideoutAudioType.hideoutOpenDoor: return UIAudioManager.Instance.hideoutOpenDoor;
            case HideoutAudioType.hideoutCloseDoor: return UIAudioManager.Instance.hideoutCloseDoor;
            case HideoutAudioType.hideoutMagicalTeleport: return UIAudioManager.Instance.hideoutMagicalTeleport;
            case HideoutAudioType.hideoutManhole: return UIAudioManager.Instance.hideoutManhole;
            case HideoutAudioType.hideoutLandEnter: return UIAudioManager.Instance.hideoutLandEnter;
            case HideoutAudioType.hideoutClimbLadder: return UIAudioManager.Instance.hideoutClimbLadder;
        }

        // Reached for None and any value without a case, so every call returns a clip.
        return UIAudioManager.Instance.hideoutHatchClose;
    }

    public void StartTeleportPlayerCoroutine(Transform destinationPoint, float delayBeforeStartFade, float delayBetweenFade, float fadeSpeed, Color fadeColor, AudioFadeProperties audioFadeProperties, List<LevelManager.AllLevels> myLevelsToShow, List<LevelManager.AllLevels> myLevelsToHide, bool forceAcousticsUpdate = false, AreaLocation.AreaLocationName areaLocationName = AreaLocation.AreaLocationName.None, bool fadeAudio = false)
    {
        // ToList copies the caller's lists, so the Clear calls at the end of TeleportPlayer leave
        // the caller's lists intact. Preload and unload lists are left as they are.
        levelsToShow = myLevelsToShow.ToList();
        levelsToHide = myLevelsToHide.ToList();
        // Passes forcePreloadLevels as false, so any preload list runs after the player has moved.
        StartCoroutine(TeleportPlayer(destinationPoint, delayBeforeStartFade, delayBetweenFade, fadeSpeed, fadeColor, audioFadeProperties, false, forceAcousticsUpdate, areaLocationName, fadeAudio));
    }

    public void StartStreamingTeleportPlayer(Transform destinationPoint, float delayBeforeStartFade, float delayBetweenFade, float fadeSpeed, Color fadeColor, AudioFadeProperties audioFadeProperties, TeleportStreaming.TeleportDestination teleportDestination)
    {
        // Only non-empty destination lists replace the shared fields; an empty one leaves whatever
        // the field already holds, which is an empty list after a completed teleport.
        if (teleportDestination.levelsToUnhide.Count > 0)
        {
            levelsToShow = teleportDestination.levelsToUnhide.ToList();
        }
        
        if (teleportDestination.levelsToPreLoad.Count > 0)
        {
            levelsToPreload = teleportDestination.levelsToPreLoad.ToList();
        }

        if (teleportDestination.levelsToHide.Count > 0)
        {
            levelsToHide = teleportDestination.levelsToHide.ToList();
        }

        if (teleportDestination.levelsToUnload.Count > 0)
        {
            levelsToUnload = teleportDestination.levelsToUnload.ToList();
        }

        // Uses the default optional arguments: no forced preload, no acoustics update, no audio
        // fade.
        StartCoroutine(TeleportPlayer(destinationPoint, delayBeforeStartFade, delayBetweenFade, fadeSpeed, fadeColor, audioFadeProperties));
    }

    /// <summary>
    /// Sets the shared lists without starting a teleport; a later TeleportPlayer call uses them. A
    /// null or empty preload list keeps the current preload field.
    /// </summary>
    public void SetStreamingLevels(List<LevelManager.AllLevels> myLevelsToShow, List<LevelManager.AllLevels> myLevelsToHide, List<LevelManager.AllLevels> myLevelsToPreload)
    {
        levelsToShow = myLevelsToShow.ToList();
        levelsToHide = myLevelsToHide.ToList();

        if (myLevelsToPreload != null && myLevelsToPreload.Count > 0)
        {
            levelsToPreload = myLevelsToPreload.ToList();
        }
    }

    public IEnumerator TeleportPlayer(Transform destinationPoint, float delayBeforeStartFade, float delayBetweenFade, float fadeSpeed, Color fadeColor, AudioFadeProperties audioFadeProperties, bool forcePreloadLevels = false, bool forceAcousticsUpdate = false, AreaLocation.AreaLocationName areaLocationName = AreaLocation.AreaLocationName.None, bool fadeAudio = false)
    {
        // Raised before the first yield so other code sees the teleport as started during the
        // initial delay.
        IsPlayerTeleporting = true;

        yield return new WaitForSeconds(delayBeforeStartFade);

        if (audioFadeProperties != null && audioFadeProperties.fadeOutClip != null)
        {
            // The fade-out clip starts without waiting, so it plays over the fade to color.
            UIAudioManager.Instance.PlayClip(audioFadeProperties.fadeOutClip);
        }

        // Waits for the screen to be fully covered before any level or player change.
        yield return StartCoroutine(LoadingScreen.Instance.FadeToCustomColor(fadeColor, fadeAudio, fadeSpeed));
        
        // With forcePreloadLevels, preloading happens here, before hiding, using
        // ForcePreloadLevels; otherwise it happens after the move.
        if (levelsToPreload != null && forcePreloadLevels)
        {
            yield return StartCoroutine(StreamingManager.Instance.ForcePreloadLevels(levelsToPreload));
        }

        if(UICanvasManager.instance)
        {
            // Clears any sign text so it does not stay on screen at the destination.
            UICanvasManager.instance.SetSignMessage(string.Empty, false);
        }

        // -- Hide the levels specified --
        if(levelsToHide != null && levelsToHide.Count > 0)
        {
            // Hiding finishes before the player moves, and the player moves before the destination
            // levels are shown.
            yield return StartCoroutine(StreamingManager.Instance.HideLevels(levelsToHide));
        }

        // -- Move the player transform to a valid position --
        PlayerPositionManager.Instance.SetPlayerTransform(destinationPoint);

        // -- Show the levels specified --
        if (levelsToShow != null && levelsToShow.Count > 0)
        {
            yield return StartCoroutine(StreamingManager.Instance.UnhideLevels(levelsToShow));
        }

        // Needs an acoustics updater, the force flag and a real area name; then a fixed one-second
        // wait follows the change.
        if (AcousticsAceFilesUpdater.Instance && forceAcousticsUpdate && areaLocationName != AreaLocation.AreaLocationName.None)
        {
            AcousticsAceFilesUpdater.Instance.ForceAcousticsChangeOnStreamingLevel(areaLocationName, false);
            yield return new WaitForSeconds(1f);
        }
        // -- Preload necessary levels if needed --
        if (levelsToPreload != null && levelsToPreload.Count > 0 && !forcePreloadLevels)
        {
            yield return StartCoroutine(StreamingManager.Instance.PreloadLevels(levelsToPreload));
        }

        // -- Unload the levels specified --
        if (levelsToUnload != null && levelsToUnload.Count > 0)
        {
            yield return StartCoroutine(StreamingManager.Instance.UnloadLevels(levelsToUnload));
        }

        // Only the first shown level sets the lightmap data; for a list of three levels, the other
        // two are not passed.
        if (levelsToShow != null && levelsToShow.Count > 0)
        {
            LightmapManager.Instance.SetLightmapDataForLoadedLevel(levelsToShow[0]);
        }

        // Before fading out to the game, wait a desired delay for scene to load
        yield return new WaitForSeconds(delayBetweenFade);

        // Fade Audio Clip
        if(audioFadeProperties != null && audioFadeProperties.fadeInClip != null)
        {
            // Picks one of four calls: waited or not, and player audio or UI audio. All pass the
            // same fade-off settings. For example, with fadeOffAudioPlayPercent 0.75 and
            // fadeAudioClip true, the clip's volume fade is set to start at 75 percent of its
            // length.
            if (audioFadeProperties.shouldWaitAudioCompleteBeforeFadeIn)
            {
                if (audioFadeProperties.playFadeInClipOnPlayerAudio)
                {
                    yield return StartCoroutine(PlayerAudio.Instance.PlayClipAndNotifyEnd(audioFadeProperties.fadeInClip, audioFadeProperties.fadeOffAudioPlayPercent, audioFadeProperties.fadeOffAudioSpeed, audioFadeProperties.fadeAudioClip));
                }
                else
                {
                    yield return StartCoroutine(UIAudioManager.Instance.PlayClipAndNotifyEnd(audioFadeProperties.fadeInClip, audioFadeProperties.fadeOffAudioPlayPercent, audioFadeProperties.fadeOffAudioSpeed, audioFadeProperties.fadeAudioClip));
                }
            }
            else
            {
                // Started without yield, so the fade back begins while the clip is still playing.
                if (audioFadeProperties.playFadeInClipOnPlayerAudio)
                {
                    StartCoroutine(PlayerAudio.Instance.PlayClipAndNotifyEnd(audioFadeProperties.fadeInClip, audioFadeProperties.fadeOffAudioPlayPercent, audioFadeProperties.fadeOffAudioSpeed, audioFadeProperties.fadeAudioClip));
                }
                else
                {
                    StartCoroutine(UIAudioManager.Instance.PlayClipAndNotifyEnd(audioFadeProperties.fadeInClip, audioFadeProperties.fadeOffAudioPlayPercent, audioFadeProperties.fadeOffAudioSpeed, audioFadeProperties.fadeAudioClip));
                }
            }
        }

        // Wait for delay following the last audio played for fade in
        if (audioFadeProperties != null && audioFadeProperties.delayAfterAudioForFadeIn != null)
        {
            // The null check above makes this cast of the nullable value succeed.
            yield return new WaitForSeconds((float)audioFadeProperties.delayAfterAudioForFadeIn);
        }

        // Uses the same color, audio flag and speed as the fade out.
        yield return StartCoroutine(LoadingScreen.Instance.FadeToGameCustomColor(fadeColor, fadeAudio, fadeSpeed));

        // Lowered before the lists are cleared; nothing yields between the two, so no other code
        // runs in between.
        IsPlayerTeleporting = false;

        // Emptying the shared lists keeps the next teleport from reusing these levels unless new
        // ones are set.
        if (levelsToShow != null)
        {
            levelsToShow.Clear();
        }
        if (levelsToHide != null)
        {
            levelsToHide.Clear();
        }
        if (levelsToPreload != null)
        {
            levelsToPreload.Clear();
        }
        if (levelsToUnload != null)
        {
            levelsToUnload.Clear();
        }
    }

}
