/*
 * Base for navigation components: finds the player and camera transforms, keeps them filled in,
 * and refreshes them when a level scene loads with the player inside it. OnEnable and OnDisable
 * set and clear the transforms and then call the virtual AfterOnEnable and AfterOnDisable, which
 * add and remove the SceneManager.sceneLoaded handler, so overrides need the base call to keep
 * that subscription. The ground-effect lists are static and shared by every instance.
 */
using System.Collections;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.SceneManagement;

public class NavigationBase : MonoBehaviour
{
	/// <summary>
	/// Static, so they persist across instances and scenes until ResetAudioFootSteps clears them.
	/// </summary>
	public static List<PlayerGroundEffect> PlayerAudioGroundEffect = new List<PlayerGroundEffect>();
	public static List<PlayerGroundEffect> PlayerAudioGroundEffectOverride = new List<PlayerGroundEffect>();

	public enum PlayerGroundEffect
	{
		None = 0,
		Grass = 1,
		Metal = 2,
		Snow = 3,
		Stone = 4,
		Earth = 5,
		Wood = 6,
		Ice = 7,
		Water = 8,
		Mud = 9,
		Sand = 10,
		Dirt = 11,
		Underwater = 12
	}

	[Tooltip("Delay before the player can move again")]
	public float moveDelay = 0.05f;

	[Tooltip("How fast the player is rotating around")]
	public float rotationSpeed = 1f;

	public float moveSpeedChange = 4f;

	public float gridSize = 3f;

	public float factor = 2f;

	[Header("Variable for movement")]
	[HideInInspector]
	public float dist;


	[Header ("Variables for Raycast and Spawn Position")]

	public float rayCastHeigth = 1.5f;
	public float offsetSpellSpawnUp = 1.35f;
	public float cameraOffsetPosZ = 0.35f;

	[Tooltip("The distance from the ladder to the next tile")]

	[Header("Variable for Ladders")]
	[SerializeField]
	protected float endMoveClimbLadder = 1.85f;

	[Tooltip("Distance Maximum between the player and the item to interact with")]
	public float maxInteractionDistance = 2.5f;

	[HideInInspector]
	public float maxMouseOverDistance = 3.5f;


	private float maxRaycastDistance = 3f;

	public float MaxRaycastDistance { get => maxRaycastDistance; set => maxRaycastDistance = value; }

	[HideInInspector]
	public Transform playerTr;
	[HideInInspector]
	public Transform cameraTr;

	public static void ResetAudioFootSteps()
	{
		PlayerAudioGroundEffect.Clear();
		PlayerAudioGroundEffectOverride.Clear();
	}

	private void OnEnable()
	{
		// FindObjectsInactive.Include also finds components on inactive objects.
		PlayerMovement playerMovement = FindAnyObjectByType<PlayerMovement>(FindObjectsInactive.Include);
		CameraSetup cameraSetup = FindAnyObjectByType<CameraSetup>(FindObjectsInactive.Include);

		if (playerMovement == null || cameraSetup == null )
		{
			Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Spell, "No Player / Camera found! Aborting - Camera : " + cameraSetup +  " Player: " + playerMovement);
			// Returning before AfterOnEnable means this instance does not listen for scene loads.
			return;
		}

		// Important to get this to be able to scale the movement correctly.
		playerTr = playerMovement.transform;
		cameraTr = cameraSetup.transform;

		AfterOnEnable();
	}

	private void OnDisable()
	{
		playerTr = null;
		cameraTr = null;

		AfterOnDisable();
	}

	public virtual void AfterOnEnable()
	{
		// Removing first keeps a single handler when the object is enabled more than once.
		SceneManager.sceneLoaded -= OnSceneLoaded;
		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	public virtual void AfterOnDisable()
	{
		SceneManager.sceneLoaded -= OnSceneLoaded;
	}

	public void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		// Scenes whose names contain these substrings are skipped.
		if (scene.name.Contains("MainMenu") || scene.name.Contains("BaseLevel")) return;
		AfterOnSceneLoad(scene);
	}

	public virtual void AfterOnSceneLoad(Scene scene)
	{
		StartCoroutine(SceneIsLoaded(scene));
	}

	public IEnumerator SceneIsLoaded (Scene scene)
	{
		//  WE NEED TO VERIFY THAT THE CONTAINER ISN'T EMPTY BEFORE DOING ANYTHING
		yield return StartCoroutine(ScenesManager.Instance.ReturnWhenContainerIsNotEmpty());

		// if the value is false, the LEVEL has been unloaded
		// ENSURE THE PLAYER IS INSIDE WHEN IS TRYING TO SEND TRANSFORM DATA.
		if (ScenesManager.Instance.ReturnCurrentLevelFromAssetPosition(PlayerMovement.Instance.playerTr.position).ToString() != scene.name)
		{
			yield break;
		}

		StartCoroutine(AssignTransforms());
	}

	private IEnumerator Start()
	{
		// Start runs as a coroutine, so AssignTransforms can wait for the player over several
		// frames.
		StartCoroutine(AssignTransforms());
		yield return null;
	}

	public virtual IEnumerator AssignTransforms ()
	{
		// Polls once per frame until PlayerPositionManager has a player, and waits indefinitely if
		// none appears.
		while (PlayerPositionManager.Player == null)
		{
			yield return null;
		}
		// Only fills transforms that are still null, so values set in OnEnable are kept; the
		// camera falls back to Camera.main.
		if (playerTr == null)
		{
			playerTr = PlayerPositionManager.Player.transform;
		}

		if (cameraTr == null)
		{
			cameraTr = Camera.main.transform;
		}
		yield return null;
	}
}
