/*
 * Moves the player along a corridor by interpolating from the current position to that position
 * plus ClimbLevel. Climb reveals the sprite tiles along the path and starts level streaming. It
 * then waits on MoveForward, which advances a 0 to 1 progress value each frame, tilts the camera
 * for a walking bob and plays a footstep each time progress crosses the next per-tile threshold.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public class Corridor : NavigationGameplay
{
	#region Variables

	//Want distance to be calculated to make it a more constant speed
	private Vector3 startPosition;
	private Vector3 endPosition;

	/// <summary>
	/// Normalises speed to a 4-unit reference as 4 divided by the real start-to-end distance. An
	/// 8-unit corridor gives 0.5, so progress advances half as fast and world speed stays the same.
	/// </summary>
	private float speedRatioBaseDistance;
	private const float defaultStairsDistance = 4f;

	private float t;

	#endregion
	#region Movement / Climbing

	public override IEnumerator Climb(bool isClimbingWithPlayer = true)
	{
		startPosition = playerTr.position;
		endPosition = playerTr.position + ClimbLevel;

		PlayerAudio.Instance.PlayFootSteps();

		bool isGoingFront = false;

		// Casts 4.5 units forward from rayCastHeigth above the feet. If the hit object has a
		// NavigationGameplay whose direction is Front, isGoingFront becomes true and is passed to
		// MoveForward.
		if (Physics.Raycast(playerTr.position + Vector3.up * rayCastHeigth, playerTr.TransformDirection(Vector3.forward), out RaycastHit hit, 4.5f))
		{
			NavigationGameplay navGameplayRef = hit.transform.gameObject.GetComponent<NavigationGameplay>();

			if (navGameplayRef != null)
				isGoingFront = (navGameplayRef.direction == DirectionNav.Front) ? true : false;
		}

		StartCoroutine(StreamLevel());

		float distanceModulo = offsetForward / gridSize;

		WorldMapManager.Instance.UpdateSpriteTileVisibility(playerTr.position.ToVector3Int());

		// Reveals one tile per grid step ahead. The loop runs the smallest whole number of times
		// not below |offsetForward / gridSize|, so offsetForward 6 with gridSize 2 reveals three
		// tiles.
		for (int i = 0; i < Mathf.Abs(distanceModulo); ++i)
		{
			WorldMapManager.Instance.UpdateSpriteTileVisibility(Utils.RoundPositionInt(playerTr.position + playerTr.TransformDirection(Vector3.forward) * gridSize * (i+1)));
		}
		
		yield return StartCoroutine(MoveForward(isGoingFront));

		yield return null;
	}

	#endregion

	#region Length Navigation
	#region Set Length

	[System.Serializable]
	public class CorridorSoundSteps
	{
		public float minValue;
		public bool isChecked;
	}

	IEnumerator MoveForward(bool isGoingFront)
	{
		float distance;
		t = 0;

		if (Mathf.Abs(offsetBackward) >= Mathf.Abs(offsetForward))
		{
			distance = Mathf.Abs(offsetBackward);
		}
		else
		{
			distance = Mathf.Abs(offsetForward);
		}

		// Camera calculation for player body movement
		Vector3 camLastPos = cameraTr.position;
		Vector3 camRot = cameraTr.localEulerAngles;
		float camDist = 0;

		float speed = PlayerMovement.Instance.speed;
		float amount = PlayerMovement.Instance.amount;

		// Turns the longer of the two offsets into a tile count. For example, offsetForward -6,
		// offsetBackward 2 and gridSize 2 give 3.
		distance /= gridSize;

		int cnt = 0;
		float delta;

		List<CorridorSoundSteps> corridorSoundSteps = new List<CorridorSoundSteps>();
		// Adds one footstep threshold per tile at (i+1)/distance of progress, so three tiles give
		// 1/3, 2/3 and 1.
		for (int i = 0; i < distance; ++i)
		{
			delta = (i + 1) / distance;
			var info = new CorridorSoundSteps()
			{
				minValue = delta,
				isChecked = false
			};

			corridorSoundSteps.Add(info);
		}

		PlayerPositionManager.Instance.MyPlayer.PlayerMoveToPosition = endPosition;

		speedRatioBaseDistance = Mathf.Abs(defaultStairsDistance / Vector3.Distance(startPosition, endPosition));

		var currentSpeed = moveSpeedChange / gridSize * factor * PlayerMovement.Instance.currentPercentBonus * speedRatioBaseDistance * PlayerMovement.Instance.corridorSpeedModifier;

		while (t < 1)
		{
			t += Time.deltaTime * currentSpeed;

			playerTr.position = Vector3.Lerp(startPosition, endPosition, t);

			//Camera Calculation
			camDist += (cameraTr.position - camLastPos).magnitude;
			camLastPos = cameraTr.position;
			// Pitch follows a sine of the camera's accumulated travel, so the bob is tied to
			// distance covered rather than to elapsed time.
			camRot.x = Mathf.Sin(camDist * speed) * amount;
			cameraTr.localEulerAngles = camRot;

			// cnt only advances after a footstep plays, so each threshold triggers one sound.
			if (corridorSoundSteps[cnt] != null)
				if (t >= corridorSoundSteps[cnt].minValue && !corridorSoundSteps[cnt].isChecked)
				{
					PlayerAudio.Instance.PlayFootSteps();
					cnt += 1;
				}

			yield return null;
		}

		yield return null;
	}

	#endregion
	#endregion
}
