/*
 * Runs the player's walk into and out of a hideout building by teleporting them between two anchor
 * transforms with a fade and door sounds. Start waits for the scene manager, resolves which level
 * this hideout belongs to, and builds the enter and exit audio settings. A click then calls
 * CallbackOnMouseDown, which runs the TeleportPlayer coroutine. Going inside registers the hideout
 * with HideoutManager once the teleport finishes. Going outside first switches which streamed
 * levels are loaded around this hideout.
 */
using PixelCrushers;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class BankHideout : MonoBehaviour
{
    #region Hideout References for effects and activation 
    [Tooltip("Which network this hideout is part of")]
    public HideoutNetworkGroup.HideoutNetwork myCurrentNetworkGroup;

    /// <summary>
    /// Left at None in the inspector, Start fills it from the hideout's world position. A value set
    /// by hand is kept.
    /// </summary>
    [Tooltip("Assigned automatically on load - For Debug Visibility")]
    public LevelManager.AllLevels myHideoutName;

    [Header("Hideout References for effects and activation")] public GUIDGenerator guidGenerator;
    [SerializeField] private BuildingClass myBuildingBankClass;
    #endregion
    [SerializeField] private float fadeSpeed = 1;
    [Tooltip("Delay before starting the fade / teleport")]
    [SerializeField] private float delayBeforeTeleport = 1;
    [Tooltip("Delay before fade in comes back")]
    [SerializeField] private float delayBeforeFadeIn = 1;
    [Tooltip("Custom Fade color if needed for teleporting the player")]
    [SerializeField] private Color fadeColor;
    [Tooltip("Delay before the fade in comes back if audio is played before")]
    [SerializeField] private float? delayAfterAudioForFadeIn = 0.25f;
    [Tooltip("Delay before the fade in comes back if audio is played before")]
    [SerializeField] private bool shouldWaitAudioCompleteBeforeFadeIn = true;


    [Space(10)]
    #region Positions
    public Transform positionOutside;
    public Transform positionInside;
    public Transform positionFromNavigation;
    #endregion
    #region Audio Properties
    private TeleportManager.AudioFadeProperties EnterHideout { get; set; }
    private TeleportManager.AudioFadeProperties ExitHideout { get; set; }
    #endregion

    #region Monobehavior
    /// <summary>
    /// Runs as a coroutine so it can wait for ScenesManager.Instance before using it. It then waits
    /// one more end of frame, which gives other singletons that Start uses a chance to set
    /// themselves up.
    /// </summary>
    IEnumerator Start()
    {

        while (ScenesManager.Instance == null)
        {
            yield return null;
        }
        yield return new WaitForEndOfFrame();

        if (myHideoutName == LevelManager.AllLevels.None)
        {
            myHideoutName = ScenesManager.Instance.ReturnCurrentLevelFromAssetPosition(transform.position);
        }
        #region Audio Asigned For Teleporting Door
        // The enter and exit settings share the same post-audio delay and wait flag and differ
        // only in their two clips. TeleportPlayer reads these properties, so a teleport started
        // before this point has run would use them unassigned.
        EnterHideout = TeleportManager.Instance.ReturnNewAudioFadeProperties(UIAudioManager.Instance.hideoutLandEnter, UIAudioManager.Instance.hideoutHatchOpen, delayAfterAudioForFadeIn, shouldWaitAudioCompleteBeforeFadeIn);
        ExitHideout = TeleportManager.Instance.ReturnNewAudioFadeProperties(UIAudioManager.Instance.hideoutHatchClose, UIAudioManager.Instance.hideoutClimbLadder, delayAfterAudioForFadeIn, shouldWaitAudioCompleteBeforeFadeIn);
        #endregion

    }
    #endregion

    public void CallbackOnMouseDown(bool isGoingInside)
    {
        StartCoroutine(TeleportPlayer(isGoingInside));
    }

    /// <summary>
    /// The yield on the TeleportManager coroutine makes each branch finish its fade and move before
    /// doing anything else.
    /// </summary>
    private IEnumerator TeleportPlayer(bool isGoingInside)
    {
        if (isGoingInside)
        {
            myBuildingBankClass.UpdateVisualState();
            yield return StartCoroutine(TeleportManager.Instance.TeleportPlayer(positionInside, delayBeforeTeleport, delayBeforeFadeIn, fadeSpeed, fadeColor, EnterHideout));
            // Registration happens only after the teleport has finished. HideoutManager ignores
            // GUIDs that are already discovered, so entering again does not repeat the discovery
            // message or event.
            AddNewHideout();
        }
        else
        {
            // Level streaming is set up before the teleport starts, so the outside levels can
            // start loading while the fade plays.
            LevelManager.Instance.ReturnAllLevelsVisibility(myHideoutName, out List<LevelManager.AllLevels> levelsShouldBeEnabled, out List<LevelManager.AllLevels> levelsShouldBeDisabled);
            TeleportManager.Instance.SetStreamingLevels(levelsShouldBeEnabled, levelsShouldBeDisabled, null);

            yield return StartCoroutine(TeleportManager.Instance.TeleportPlayer(positionOutside, delayBeforeTeleport, delayBeforeFadeIn, fadeSpeed, fadeColor, ExitHideout));
        }
    }

    private void AddNewHideout()
    {
        HideoutManager.Instance.AddHideoutToDict(guidGenerator._id, myHideoutName, positionInside.position, positionOutside.position, positionFromNavigation.position, myCurrentNetworkGroup);
    }

}
