using System.Collections;
using UnityEngine;

/// <summary>
/// Lever-driven lift that carries the player, stretches its ropes and keeps tile and save data in
/// step with the platform position.
/// </summary>
public class Elevator : NavigationGameplay
{
	#region Elevator Curves

	[Header("Audio")]
	[SerializeField] private AudioSource myAudioSource;
	[SerializeField] private AudioClip movingElevator;
	[SerializeField] private AudioClip stoppingElevator;
	[SerializeField] private AudioClip audioClipLever;

	[SerializeField, Header("Ground Position"), Tooltip("We only run it once, on one of the two script to prevent nullying the assignment for the \"ground tile\" ")]
	private bool shouldRunOnStart;

	#endregion

	//////////////////////////////////////////
	// INSPECTOR

	#region Variables

	[Header("Elevator + Platform. Need the info to parent / unparent the platform with the player as it goes up/down")]

	[Tooltip("This is the moving platform")]
	public Transform elevatorPlatform;

	public Transform elevatorPlatformRoof;
	public Transform elevatorParent;

	[Tooltip("The ropes we can scale. If Null, we ignore them.")]
	public Transform scalableRopes;

	public Vector3 defaultRopeScale = new Vector3(1, 1, 0.98f);
	
	[Tooltip("Offset we add to the Y scale of the rope")]
	public float scalableRopeYModifier = 1;

	[Header("Levers - Can be broken and will be hidden if so.")]
	// Can also do a trigger area, but we don't have the activation curves for different switches, still thinking about the best way to do it
	public Animation lever;

	public bool levelIsDown;

	public float animationSpeed = 5f;

	[SerializeField] private Transform startPosElevator;
	private BoxCollider startPosElevatorCollider;

	[SerializeField] private Transform endPosElevator;
	private BoxCollider endPosElevatorCollider;

	[SerializeField, Tooltip("If FALSE, the elevator is starting at the opposite position")] 
	private bool isElevatorStartingDefaultPosition = true;
	
	private float minDistanceCheck = 1f;

	public GameObject[] ObjectsAttachedToPlatform { get; set; }

	public bool IsLeverOn { get; set; } = false;

	bool ElevatorIsMoving { get; set; }

	#endregion

	public override void AfterOnEnable()
	{
		base.AfterOnEnable();

		// The id comes from the parent so both scripts on one lift share one save entry.
		_Id = elevatorParent.gameObject.GetComponent<GUIDGenerator>()._id;
	}

	public override IEnumerator AssignTransforms()
	{
		base.AssignTransforms();

		//We set it in the scene instead
		foreach (AnimationState states in lever)
		{
			states.speed = animationSpeed;
		}

		if (startPosElevator != null)
			startPosElevatorCollider = startPosElevator.GetComponent<BoxCollider>();

		if (endPosElevator != null)
			endPosElevatorCollider = endPosElevator.GetComponent<BoxCollider>();

		// Only one of the paired scripts does the ground-tile setup, so the other cannot undo its
		// tile assignment.
		if (shouldRunOnStart)
		{
			if (!isElevatorStartingDefaultPosition)
			{
				StartCoroutine(AnimateLever(false));

				// A lift starting at the far end has its lever flipped and platform snapped there
				// before the tile checks below read positions.
				elevatorPlatform.position = endPosElevator.position;
			}

			SerializationManager.Instance.AddItemToNavigationList(this);

			//We are setting their positions as FALSE since we don't need any tiles below the platform when it's on the ground floor
			// Plus when it's really high in the mountain, it will have colliders, so we're setting them to false as well
			if (TileManager.instance.ReturnIfTileExists(startPosElevator.position))
			{
				TileManager.instance.AddRemoveTileToDictionary(startPosElevator.position, false);
			}
			if (TileManager.instance.ReturnIfTileExists(endPosElevator.position))
			{
				TileManager.instance.AddRemoveTileToDictionary(endPosElevator.position, false);
			}

			//Need to check if the platform part is on the ground to put the tile onto the dictionary
			if (!TileManager.instance.ReturnIfTileExists(elevatorPlatform.position))
			{
				UpdateTileManager();
			}

			TileManager.instance.AddTilesToDictionary(elevatorPlatformRoof.position);

			//we should always have a rope on the front for the top position, since we can only go "one way"
			UpdatePlatformColliders();
		}

		StartCoroutine(ReloadLever());

		yield return null;
	}

	void OnMouseDown()
	{
		//Bug because of mouse down and not Mouse Up (Access exact same thing)
		if (Utils.IsPlayerCloseToDistance(transform, maxInteractionDistance))
		{
			// Ignores clicks while a ride is running so two coroutines never drive the platform at
			// once.
			if (ElevatorIsMoving)
				return;

			//We are already on the transition zone , no need to use the call button or the lever
			if (NavigationManager.instance.CurrentNavigation == NavigationManager.NavigationType.ElevatorCallButton)
			{
				// We don't need to remove OBJs since the player will be there
				StartCoroutine(AnimateLever(true));
				StartCoroutine(Climb(false));
			}
			else if (!NavigationManager.instance.IsinElevatorTransitionArea)
			{
				StartCoroutine(AnimateLever(true));
				StartCoroutine(Climb(true));
				StartCoroutine(StreamLevel());
			}
		}
	}
	
	public IEnumerator ReloadLever()
	{
		// Only replays the lever pose for the saved state; unlike AnimateLever it does not flip
		// IsLeverOn.
		if (IsLeverOn)
			lever.Play("Down");
		else
			lever.Play("Up");

		yield return null;
	}

	// Used by the player only when climbing
	IEnumerator AnimateLever(bool isPlayingAudio = false)
	{
		if (!IsLeverOn)
			lever.Play("Down");
		else
			lever.Play("Up");

		// Flipped after choosing the clip, so the animation always shows the new state.
		IsLeverOn = !IsLeverOn;
		
		if (isPlayingAudio)
		{
			if (audioClipLever != null)
				PoolManager.Instance.PlayClipAtPointSpawn(audioClipLever, this.transform.position);
		}

		yield return null;
	}

	#region Climb
	//Check navGameplay Code. Should be the same but reversed
	public override IEnumerator Climb(bool isClimbingWithPlayer = true)
	{
		ElevatorIsMoving = true;

		//If player is closer to the end of the elevator, the return position is false, otherwise it's true
		Vector3 endElevatorPosCheckDist = elevatorPlatform.position - playerTr.position;
		// Player within 1.5 tiles of the platform rides it with the offset as given; farther away
		// the offset is negated to bring the platform back.
		int isPlayerCloserToElevatorEnd = endElevatorPosCheckDist.magnitude >= gridSize * 1.5f ? -1 : 1;

		// Platform and roof tiles are taken out of the dictionary for the ride and re-added at the
		// new position afterwards.
		UpdateTileManager();
		TileManager.instance.RemoveTileFromDictionary(elevatorPlatformRoof.position);

		float t = 0;

		float forwardOffsetX = -elevatorPlatform.transform.TransformDirection(Vector3.forward).x * offsetHorizontal;
		float forwardOffsetZ = -elevatorPlatform.transform.TransformDirection(Vector3.forward).z * offsetHorizontal;

		Vector3 elevatorForwardOffset = new Vector3(forwardOffsetX, offsetVertical, forwardOffsetZ);

		var endPosition = elevatorPlatform.transform.position + elevatorForwardOffset * isPlayerCloserToElevatorEnd;
		//If we are going "down", we don't go the same speed
		//Same goes for ROPES

		var startPosition = elevatorPlatform.transform.position;

		PlayAudio(movingElevator, true);

		//To make sure the speed is always constant, we want to check the distance bw start and end elevator
		float distance = ReturnElevatorDistance();
		var currentRopeScale = scalableRopes != null ? scalableRopes.localScale : Vector3.zero;
		//If they are the same, it's going UP
		var endRopeScale = currentRopeScale == defaultRopeScale ? new Vector3(defaultRopeScale.x, distance + scalableRopeYModifier, defaultRopeScale.z) : defaultRopeScale;

		//Speed is too slow no matter what if the platform is starting "higher"

		if (isClimbingWithPlayer)
			PlayerMovement.Instance.IsTeamUsingNavGameplay(true);

		while (t < 1)
		{
			// Dividing by tile distance keeps world speed constant: a 4-tile trip takes four times
			// as long as a 1-tile trip.
			t += Time.deltaTime * (moveSpeedChange / distance) * factor;
			elevatorPlatform.position = Vector3.Lerp(startPosition, endPosition, t);

			if (scalableRopes != null)
				scalableRopes.localScale = Vector3.Lerp(currentRopeScale, endRopeScale, t);

			if (isClimbingWithPlayer)
				playerTr.position = elevatorPlatform.position;

			yield return null;
		}

		PlayAudio(stoppingElevator, false);

		//For save files, now the platform position will be on the top
		UpdateTileManager();
		// Re-added only after the ride so saves record the roof at the final position.
		TileManager.instance.AddTilesToDictionary(elevatorPlatformRoof.position);

		// Maybe a little bit hacky, but reworked the dictionary so it's more accurate for gameplay mechanics
		if (isClimbingWithPlayer)
			PlayerPositionManager.Instance.UpdatePlayerPosition();

		SerializationManager.Instance.UpdateItemToNavigationList(this);

		if (isClimbingWithPlayer)
			PlayerMovement.Instance.IsTeamUsingNavGameplay(false);

		// Resets rope scale and end colliders from the final position, removing lerp drift.
		UpdatePlatformColliders();

		ElevatorIsMoving = false;

		yield return null;
	}

	float ReturnElevatorDistance()
	{
		float distance;

		// Horizontal offset wins when set; vertical is used only for purely vertical lifts. Both
		// zero gives distance 0, which the speed divides by.
		if (offsetHorizontal != 0)
			distance = Mathf.Abs(offsetHorizontal) / gridSize;
		else
			distance = Mathf.Abs(offsetVertical) / gridSize;

		return distance;
	}

	void PlayAudio(AudioClip clip, bool isloop)
	{
		myAudioSource.loop = isloop;
		myAudioSource.clip = clip;
		myAudioSource.Play();
	}

	// isGoingUp = TRUE
	public void UpdateTileManager()
	{
		TileManager.instance.AddRemoveTileToDictionary(elevatorPlatform.position, true);
	}

	void UpdatePlatformColliders()
	{
		//We need to activate the rope depending if we play the game at first
		//Platform started on the LOW level
		if (Utils.ArePositionsAlmostEqual(elevatorPlatform.position, startPosElevator.transform.position, minDistanceCheck))
		{
			startPosElevatorCollider.enabled = true;
			endPosElevatorCollider.enabled = false;

			if (scalableRopes != null)
				scalableRopes.localScale = defaultRopeScale;
		}
		else
		{
			//Platform started on the HIGH level
			startPosElevatorCollider.enabled = false;
			endPosElevatorCollider.enabled = true;

			if (scalableRopes != null)
				scalableRopes.localScale = new Vector3(defaultRopeScale.x, ReturnElevatorDistance() + scalableRopeYModifier, defaultRopeScale.z);
		}
	}

	#endregion
}
