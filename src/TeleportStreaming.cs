/*
 * Lets a scene object send the player to one of two configured points through the TeleportManager
 * singleton's streaming teleport. A call to TeleportPlayerToNewArea asks the manager for hideout
 * audio fade properties built from the inspector's clip types and audio timing. It copies their
 * two clips into the component's own AudioFadeProperties instance. It then passes the chosen
 * point, the fade timings and colour, those properties and the matching TeleportDestination level
 * lists to the manager.
 */
using System.Collections.Generic;
using UnityEngine;

public class TeleportStreaming : MonoBehaviour
{
	[SerializeField] private Transform destinationPoint01 = default;
	[SerializeField] private Transform destinationPoint02 = default;

	/// <summary>
	/// Each destination's level lists pair with the point field of the same number; see
	/// TeleportPlayerToNewArea.
	/// </summary>
	[SerializeField] private TeleportDestination teleportDestination01 = new TeleportDestination();
	[SerializeField] private TeleportDestination teleportDestination02 = new TeleportDestination();

	[Tooltip("Starting audio when we start loading the dungeon")]
	[SerializeField] private TeleportManager.HideoutAudioType fadeOutAudio = TeleportManager.HideoutAudioType.hideoutHatchOpen;
	[Tooltip("Ending audio when we enter the dungeon destination")]
	[SerializeField] private TeleportManager.HideoutAudioType fadeInAudio = TeleportManager.HideoutAudioType.hideoutLandEnter;

	private TeleportManager.AudioFadeProperties AudioFadeProperties { get; set; } = new TeleportManager.AudioFadeProperties();

	[Space(12)]
	[SerializeField] private float delayBeforeFade      = .25f;
	[SerializeField] private float delayBetweenFade     = .25f;
	[SerializeField] private float fadeSpeed            = .75f;
	[Tooltip("Delay before the fade in comes back if audio is played before")]
	[SerializeField] private float? delayAfterAudioForFadeIn = .25f;
	[SerializeField][Tooltip("The color of the fade screen if needed.")] private Color fadeColor = Color.black;
	[Tooltip("Delay before the fade in comes back if audio is played before")]
	[SerializeField] private bool shouldWaitAudioCompleteBeforeFadeIn = true;

	[System.Serializable]
	public class TeleportDestination
	{
		[Tooltip("Set the levels we want to preload.")] public List<LevelManager.AllLevels> levelsToPreLoad = new List<LevelManager.AllLevels>();
		[Tooltip("Set the levels we want to make visible.")] public List<LevelManager.AllLevels> levelsToUnhide = new List<LevelManager.AllLevels>();
		[Tooltip("Set the levels we want to make hidden. if \"isLevelTransition\" is set to FALSE, we will still allow hidding levels.")] public List<LevelManager.AllLevels> levelsToHide = new List<LevelManager.AllLevels>();
		[Tooltip("Set the levels we want to unload.")] public List<LevelManager.AllLevels> levelsToUnload = new List<LevelManager.AllLevels>();
	}

	public void TeleportPlayerToNewArea(bool isDestination01)
	{
		//Get audio fade properties
		TeleportManager.AudioFadeProperties properties = TeleportManager.Instance.ReturnNewHideoutAudioFadeProperties(fadeInAudio, fadeOutAudio, delayAfterAudioForFadeIn, shouldWaitAudioCompleteBeforeFadeIn);

		//Set property on Audio Fade
		AudioFadeProperties.fadeOutClip = properties.fadeOutClip;
		// Only the two clips are copied from the returned properties; every other member of the
		// component's own instance keeps its value, and that instance is reused across calls.
		AudioFadeProperties.fadeInClip = properties.fadeInClip;

		// True selects point 01 with teleportDestination01, false selects point 02 with
		// teleportDestination02.
		TeleportPlayer(isDestination01 ? destinationPoint01 : destinationPoint02, isDestination01 ? teleportDestination01 : teleportDestination02);
	}

	private void TeleportPlayer(Transform destinationPoint, TeleportDestination teleportDestination)
	{
		//Start Streaming teleport
		TeleportManager.Instance.StartStreamingTeleportPlayer(destinationPoint, delayBeforeFade, delayBetweenFade, fadeSpeed, fadeColor, AudioFadeProperties, teleportDestination);
	}
}
