/*
 * Climbs the player up a ladder in two timed phases, or hands a Down ladder over to a ledge fall.
 * The player first walks distanceToLadder forward. After a short pause the player is interpolated
 * up by ClimbLevel, and a climbing sound plays at each rung threshold. IsTeamUsingNavGameplay is
 * true for the whole sequence and is reset before each exit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ladder : NavigationGameplay
{
	[Tooltip("Move distance to the ladder before climbing it")]
	[SerializeField] private float distanceToLadder = 1.15f;

	[System.Serializable]
	public class LadderSteps
	{
		public float minValue;
		public bool isChecked;
	}

	public override IEnumerator Climb(bool isClimbingWithPlayer = true)
	{
		float t = 0;

		float speedModifier; // for player movement
		float incSpeed = 1.75f; //for coroutine movement

		float endDelay = 0.15f;

		PlayerMovement.Instance.IsTeamUsingNavGameplay(true);

		if (direction == DirectionNav.Down)
		{
			yield return StartCoroutine(PlayerMovement.Instance.StartFallFromLedge((int)offsetVertical));
			PlayerMovement.Instance.IsTeamUsingNavGameplay(false);
			yield return null;
			yield break;
		}

		Vector3 startPosition = playerTr.position;
		Vector3 midPosition = playerTr.position + playerTr.TransformDirection(Vector3.forward) * distanceToLadder;

		// Records the destination as one grid tile forward plus ClimbLevel, which differs from the
		// ladder-side endPosition reached below.
		PlayerPositionManager.Instance.MyPlayer.PlayerMoveToPosition = playerTr.position + playerTr.TransformDirection(Vector3.forward) * gridSize + ClimbLevel;

		PlayerAudio.Instance.PlayFootSteps();

		speedModifier = PlayerMovement.Instance.climbLadderSpeed;

		// Underwater, the approach rate of climbLadderSpeed times 1.75 progress per second is also
		// scaled by UnderwaterWalkModifier.
		if (WaterManager.Instance.HazardType == WaterManager.HazardEnumType.Water)
		{
			speedModifier *= WaterManager.Instance.UnderwaterWalkModifier;
		}

		StartCoroutine(StreamLevel());

		while (t < 1)
		{
			t += Time.deltaTime * speedModifier * incSpeed;
			playerTr.position = Vector3.Lerp(startPosition, midPosition, t);
			yield return null;
		}

		yield return new WaitForSeconds(endDelay);

		t = 0;

		Vector3 endPosition = playerTr.position + ClimbLevel;

		int cnt = 0;
		float delta;
		
		List<LadderSteps> ladderSteps = new List<LadderSteps>();
		//Should be the total amount of steps the ladder will do
		for (int i = 0; i < offsetVertical; ++i)
		{
			// Creates one rung threshold per unit of offsetVertical, so offsetVertical 3 gives
			// 1/3, 2/3 and 1.
			delta = (i + 1) / offsetVertical;
			var info = new LadderSteps()
			{
				minValue = delta,
				isChecked = false
			};

			ladderSteps.Add(info);
		}

		//we want to go faster here
		speedModifier = 3f / offsetVertical;

		// Progress advances at 3/offsetVertical per second, so the climb lasts offsetVertical/3
		// seconds plus the rung pauses. A height of 6 takes 2 seconds.
		while (t < 1)
		{
			t += Time.deltaTime * speedModifier;
			playerTr.position = Vector3.Lerp(midPosition, endPosition, t);

			if (ladderSteps[cnt] != null)
				if (t >= ladderSteps[cnt].minValue && !ladderSteps[cnt].isChecked)
				{
					PlayerAudio.Instance.PlayClimbLadder();

					cnt += 1;
					// Each rung sound holds the climb for 0.25 s, and progress does not advance
					// during that wait.
					yield return new WaitForSeconds(0.25f);
				}

			yield return null;
		}

		yield return new WaitForSeconds(endDelay);

		PlayerMovement.Instance.IsTeamUsingNavGameplay(false);

		yield return null;
	}

	public IEnumerator Drop()
	{
		// until end of level animation

		yield return null;
	}
	
}
