/*
 * Describes a navigation item that the player moves through: its direction, the offset the player
 * is moved by, an optional broken state, and the level streaming done during the move. Subclasses
 * override Climb, while StreamLevel runs alongside it and waits until HasPlayerReachedDestination
 * becomes true. With isLevelTransition, the screen fades to a colour while levels are hidden,
 * unloaded, preloaded and activated in that order, and fades back once the player has arrived.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class NavigationGameplay : NavigationBase
{
	
	public string _Id { get; set; }

	/// <summary>
	/// Indicates if the item is going up or down.
	/// </summary>
	public enum DirectionNav
	{
		Up, 
		Down,
		Front,
		Back,
		UpDown
	}

	[Header("Indicates if the item is going up or down.")]
	public DirectionNav direction;

	[Header("Indicates if the item is broken and needs to be fixed.")]
	public bool isBroken = false;

	[ConditionalHide(nameof(isBroken), true)]
	public GameObject brokenItem;

	[Tooltip("If Not null, The player will be moved to this position and orientation when reaching the destination.")]
	public Transform endPlayerPositionAndOrientation;


	[HideInInspector]
	public bool HasPlayerReachedDestination { get; set; }


	[Header("Vector offset and direction used to move the player to the destination")]
	[ConditionalEnumHide("direction", 0, 1, HideInInspector = true)]
	public float offsetHorizontal = 3f;

	[ConditionalEnumHide("direction", 0, 1, HideInInspector = true)]
	public float offsetVertical = 3f;

	[Header("Vector offset and direction used to move the player to the destination")]
	[ConditionalEnumHide("direction", 2, 3, HideInInspector = true)]
	[Tooltip("Move by vec(x,x) the player forward ")]
	public float offsetForward = 3f;

	[Tooltip("Move by vec(x,x) the player in the opposite direction when coming back")]
	[ConditionalEnumHide("direction", 2, 3, HideInInspector = true)]
	public float offsetBackward = 3f;

	public const int offsetValueForDownStairs = -3;

	[Tooltip("If TRUE, a fade to / from color will happen to hide the activation of the streamed level. Default Color is Black")]
	[Header("Streaming Options - Fade screen and activates the level to avoid glitches and effects transition.")]
	public bool isLevelTransition;

	[Tooltip("We force the acoustics to change when we stream and enable the level. This is the default location the player will enter.")]
	[SerializeField]
	private AreaLocation.AreaLocationName areaLocationName;

	[Tooltip("Set the levels we want to preload.")]
	[SerializeField]
	private List<LevelManager.AllLevels> levelsToPreLoad = new List<LevelManager.AllLevels>();

	[Tooltip("Set the levels we want to make visible.")]
	[SerializeField]
	private List<LevelManager.AllLevels> levelsToUnhide = new List<LevelManager.AllLevels>();

	[Tooltip("Set the levels we want to make hidden. if \"isLevelTransition\" is set to FALSE, we will still allow hidding levels.")]
	[SerializeField]
	private List<LevelManager.AllLevels> levelsToHide = new List<LevelManager.AllLevels>();

	[Tooltip("Set the levels we want to unload.")]
	[SerializeField]
	private List<LevelManager.AllLevels> levelsToUnload = new List<LevelManager.AllLevels>();

	[ConditionalHide(nameof(isLevelTransition), true)]
	[Tooltip("The fake environment we show before loading the real level. Disabled Once loaded.")]
	public StreamingFakeEnvironment streamingFakeEnvironment;

	[ConditionalHide(nameof(isLevelTransition), true)]
	[Tooltip("If TRUE, can customize the color for the fade screen")]
	public bool isFadeColorCustom;

	[Tooltip("The color of the fade screen if needed.")]
	[ConditionalHide(nameof(isFadeColorCustom), true)]
	public Color fadeColor = Color.black;

	public Vector3 ClimbLevel
	{
		get
		{
			Vector3 _position;
			// Example: forward (0,0,1), offsetHorizontal 3 and offsetVertical 3 give (0, 3, -3),
			// i.e. 3 up and 3 against the item's facing. UpDown takes the else branch.
			if (direction == DirectionNav.Down || direction == DirectionNav.Up)
			{
				_position = new Vector3(transform.TransformDirection(Vector3.forward).x * offsetHorizontal * -1, offsetVertical, transform.TransformDirection(Vector3.forward).z * offsetHorizontal * -1);
			}
			else
			{
				// Horizontal only: y is 0 and the offset points against the item's forward.
				_position = new Vector3(transform.TransformDirection(Vector3.forward).x * offsetForward * -1, 0, transform.TransformDirection(Vector3.forward).z * offsetForward * -1);
			}
			return _position;
		}
	}

	/// <summary>
	/// Yields a single frame; subclasses override it with the actual move.
	/// </summary>
	public virtual IEnumerator Climb(bool isClimbingWithPlayer = true)
	{
		yield return null;
	}

	public IEnumerator StreamLevel ()
	{
		// Without a level transition nothing is faded, loaded or unloaded: once the player
		// arrives, only levelsToHide are hidden.
		if (!isLevelTransition)
		{
			while (!HasPlayerReachedDestination)
				yield return null;

			// Set before hiding, since no fade happens on this path.
			PlayerMovement.Instance.IsFadeCompleteForStreaming = true;

			if (levelsToHide.Count > 0)
			{
				yield return StartCoroutine(StreamingManager.Instance.HideLevels(levelsToHide));
			}
			yield break;
		}
		else
		{
			// Wait for Streaming manager to be assigned
			while (StreamingManager.Instance == null)
			{
				yield return null;
			}

			// Stays false for the whole transition and is set again only after the fade back.
			PlayerMovement.Instance.IsFadeCompleteForStreaming = false;

			// fade in
			yield return StartCoroutine(LoadingScreen.Instance.FadeToCustomColor(fadeColor, false, StreamingManager.Instance.fadeInSpeedModifier));

			// Hide levels
			if (levelsToHide.Count > 0)
			{
				yield return StartCoroutine(StreamingManager.Instance.HideLevels(levelsToHide));
			}

			// Unload levels
			if (levelsToUnload.Count > 0)
			{
				yield return StartCoroutine(StreamingManager.Instance.UnloadLevels(levelsToUnload));
			}

			// PreLoad levels
			if (levelsToPreLoad.Count > 0)
			{
				yield return StartCoroutine(StreamingManager.Instance.PreloadLevels(levelsToPreLoad));
			}

			// Unhide levels
			if (levelsToUnhide.Count > 0)
			{
				// The area location is passed for the level being entered, and lightmap data is
				// set for the first unhidden level only.
				yield return StartCoroutine(StreamingManager.Instance.StreamAndActivateLevels(levelsToUnhide, areaLocationName));

				LightmapManager.Instance.SetLightmapDataForLoadedLevel(levelsToUnhide[0]);
			}

			// Wait for the player to have finished crawling / climbing / going down elevator.
			if (NavigationManager.instance.CurrentNavigation == NavigationManager.NavigationType.Elevator)
			{
				while (NavigationManager.instance.IsinElevatorTransitionArea)
				{
					yield return null;
				}
			}
			else
			{
				while (!HasPlayerReachedDestination)
				{
					yield return null;
				}
			}

			// Scaled-time pause after arrival before fading back.
			yield return new WaitForSeconds(StreamingManager.Instance.delayBeforeFadeToGame);

			if (endPlayerPositionAndOrientation != null)
			{
				// Places the player on the marker while the screen is faded, and copies the same
				// point into PlayerMoveToPosition so the two agree.
				PlayerMovement.Instance.playerTr.position = endPlayerPositionAndOrientation.position;
				PlayerMovement.Instance.playerTr.rotation = endPlayerPositionAndOrientation.rotation;

				PlayerPositionManager.Instance.MyPlayer.PlayerMoveToPosition = PlayerMovement.Instance.playerTr.position;
			}
			// fade out.
			yield return StartCoroutine(LoadingScreen.Instance.FadeToGameCustomColor(fadeColor, false, StreamingManager.Instance.fadeOutSpeedModifier));


			PlayerMovement.Instance.IsFadeCompleteForStreaming = true;
		}
		yield return null;
	}

	/// <summary>
	/// When broken, deactivates brokenItem or warns if none is set; otherwise does nothing.
	/// </summary>
	public void IsBroken()
	{
		if (isBroken)
		{
			if (brokenItem != null)
			{
				brokenItem.SetActive(false);
			}
			else
			{
				Debug.LogWarning("No item assigned!", this.gameObject);
			}
		}
	}
}
