/*
 * Teleports the player between two dungeon locations when the entrance is clicked. Start waits for
 * ScenesManager to exist, fills in the current level from the object's position if it was left as
 * None, and prepares the audio fade settings. A click runs TeleportPlayer, which looks up the
 * spawn point for the current and target pair, tells TeleportManager which levels to stream, and
 * waits for TeleportManager's teleport coroutine to finish.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System.Collections;

public class DungeonEntrance : MonoBehaviour
{
    [Tooltip("This is the location from where we can access the dungeon (and used for streaming)")]
    public LevelManager.AllLevels currentDungeonEntrance;
    public LevelManager.AllLevels targetDungeonEntrance;
    [Tooltip("Starting audio when we start loading the dungeon")]
    [SerializeField] private TeleportManager.HideoutAudioType fadeOutAudio = TeleportManager.HideoutAudioType.hideoutHatchOpen;
    [Tooltip("Ending audio when we enter the dungeon destination")]
    [SerializeField] private TeleportManager.HideoutAudioType fadeInAudio = TeleportManager.HideoutAudioType.hideoutLandEnter;
    [SerializeField] private float fadeSpeed = 1f;
    [Tooltip("Delay before starting the fade / teleport"), SerializeField] private float delayBeforeTeleport = 1f;
    [Tooltip("Delay before fade in comes back"), SerializeField] private float delayBeforeFadeIn = 1f;
    [Tooltip("Delay before the fade in comes back if audio is played before"), SerializeField] private float? delayAfterAudioForFadeIn = 0.25f;
    [Tooltip("Delay before the fade in comes back if audio is played before"), SerializeField] private bool shouldWaitAudioCompleteBeforeFadeIn = true;
    [Tooltip("Custom Fade color if needed for teleporting the player"), SerializeField] private Color fadeColor;
    [Tooltip("Used by the SO to save the position and rotation for the teleport"), Space(10f)] public Transform positionOutside;

    private TeleportManager.AudioFadeProperties EnterHideout { get; set; }

    /// <summary>
    /// Waits one frame at a time until the ScenesManager singleton exists, then waits for the end
    /// of that frame before reading level data from it.
    /// </summary>
    private IEnumerator Start()
    {
        while (ScenesManager.Instance == null) {
            yield return null;
        }
        yield return new WaitForEndOfFrame();

        if (currentDungeonEntrance == LevelManager.AllLevels.None) {
            currentDungeonEntrance = ScenesManager.Instance.ReturnCurrentLevelFromAssetPosition(transform.position);
        }

        // EnterHideout stays unset until this line runs, so a click before Start finishes passes
        // an unset value to the teleport.
        EnterHideout = TeleportManager.Instance.ReturnNewHideoutAudioFadeProperties(fadeInAudio, fadeOutAudio, delayAfterAudioForFadeIn, shouldWaitAudioCompleteBeforeFadeIn);
    }

    public void CallbackOnMouseDown()
    {
        StartCoroutine(TeleportPlayer());
    }

    private IEnumerator TeleportPlayer()
    {
        LevelManager.DungeonSpawnPointProperties currentDungeonProperty = LevelManager.Instance.ReturnDungeonSpawnPointProperty(currentDungeonEntrance, targetDungeonEntrance);

        // A temporary GameObject carries the spawn point's position and rotation, because
        // TeleportManager.TeleportPlayer takes a Transform rather than raw vectors.
        GameObject teleportTransform = new GameObject();
        teleportTransform.transform.position = currentDungeonProperty.dungeonEntrancePosition;
        teleportTransform.transform.eulerAngles = currentDungeonProperty.dungeonEntranceRotation;

        LevelManager.Instance.ReturnAllLevelsVisibility(targetDungeonEntrance, out var levelsToLoad, out var destinationNeighbour);
        // Only neighbour levels that StreamingManager reports as not yet loaded are passed on as
        // levels to spawn.
        var levelsToSpawn = StreamingManager.Instance.ReturnLevelsNotLoaded(destinationNeighbour);
        TeleportManager.Instance.SetStreamingLevels(levelsToLoad, destinationNeighbour, levelsToSpawn);

        // The coroutine is started on TeleportManager, so it runs on that object; yielding on it
        // pauses this method until the whole fade and teleport completes.
        yield return TeleportManager.Instance.StartCoroutine(TeleportManager.Instance.TeleportPlayer(teleportTransform.transform, delayBeforeTeleport,
        delayBeforeFadeIn, fadeSpeed, fadeColor,
        EnterHideout, areaLocationName: AreaLocation.AreaLocationName.None));

        // Destroyed only after the teleport finishes, so the Transform stays valid while
        // TeleportManager reads it.
        Destroy(teleportTransform);
    }
}
