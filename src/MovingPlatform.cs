/*
 * Moves a platform between two marker transforms, one move per trigger, and keeps the tile map, an
 * optional scaling rope, in-sync gameplay items, sound, camera shake and linked loot in step with
 * it. CurrentPosition and NextPosition hold the two ends of the next move. GameplayAfterStart
 * primes them, ReloadPositions may jump the platform straight to the end marker, and each finished
 * Animate swaps them so the next trigger goes back. The tiles under the platform are removed from
 * TileManager before a move and added again at the new positions afterwards. IsLerping is shared
 * by UpdateGamePlay and Animate so that a trigger during a move is refused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MovingPlatform : Gameplay
{

	[Tooltip("The transform group to move.")]
	[SerializeField, Header("Moving Platform Variables")]
	private Transform platform;

	[Tooltip("if TRUE, will ignore the platform and won't update the \"platform position\". Useful when the platform blocks an access for example.")]
	[SerializeField]
	private bool ignoreUpdateTilePosition;


	[Tooltip("Optional item. For all cranes we use a rope that scales with the platform to simulate the rope movement"), Space(8), SerializeField]
	private Transform scalingRopeItem;

	[Tooltip("What is the scale factor. For example, we need to scale x3 for 1m")]
	[SerializeField]
	private float scaleRatioPerMeter = 3;

	[Tooltip("What is the scale orientation")]
	[SerializeField]
	private ScaleOrientation scaleOrientation = ScaleOrientation.Y;

	public enum ScaleOrientation
	{
		X,
		Y,
		Z
	}

	[Tooltip("If the rope is already scaled (the platform needs to be at the lower position)")]
	[SerializeField]
	private bool isScaleAtStart;

	[Tooltip("Do we want the platform to move (back & forth) each time we interact with a button / lever type."), Space(8), SerializeField]
	private bool isPlatformPingPong;

	[Tooltip("If we extend the platform, we need to add the other \"tiles\" so they are registered in the map."), Space(8), SerializeField]
	public List<Transform> additionalPlatforms;

	[SerializeField]
	private float movingSpeed;

	[SerializeField]
	private AudioClip platformStop;

	[SerializeField]
	private AudioClip platformMove;

	[SerializeField]
	private AudioSource audioSource;
	/// <summary>
	/// True from the start of a move until its last frame.
	/// </summary>
	private bool IsLerping { get; set; }
	/// <summary>
	/// The two ends of the next move; Animate swaps them after each move so successive triggers
	/// alternate direction.
	/// </summary>
	private Vector3 NextPosition { get; set; }
	private Vector3 CurrentPosition { get; set; }

	[SerializeField]
	private Transform startPosition;

	[SerializeField]
	private Transform endPosition;

	[Space(12)]
	[Tooltip("Enable camera shake when moving the object?")]
	[SerializeField]
	private bool shouldCameraShakeWhileMoving;

	[Tooltip("Do we want an extra \"shake\" when the move ends.")]
	[SerializeField]
	private bool shouldCameraShakeEndMove;

	[Tooltip("Link the LootAutoParenting prefab so the loot items can be updated and saved"), SerializeField, Header("Linked Loot items in case the player drops them"), Space(6)]
	private LootAutoParenting lootAutoParenting;

	[Header("Extra Moving Items")]
	[Tooltip("Extra items to rotate IN-SYNC with the platform. Will start and stop at the same time as the moving plaftorm."), SerializeField, Space(6)]
	private List<Gameplay> rotateGameplayItems;

	public override void GameplayAfterStart()
	{
		// Registers the tiles at the platform's scene-placed position, so they stay registered
		// even if ReloadPositions returns early.
		UpdateTilePositions(true);
		CurrentPosition = startPosition.position;
		NextPosition = endPosition.position;
		ReloadPositions();
	}

	/// <summary>
	/// Reloads the platform position and item position.
	/// Will not run if the confirm trigger requirment is not valid.
	/// </summary>
	private void ReloadPositions()
	{
		// When the trigger requirement already holds, the platform jumps to its end state without
		// animating; otherwise it stays where GameplayAfterStart left it.
		if (!GamePlayController.Instance.ConfirmTriggerGameplayRequirement(this))
		{
			return;
		}

		// UpdateTilePositions reads the platform's current position, so the old tiles must be
		// unregistered before the platform is moved.
		UpdateTilePositions(false);

		platform.transform.position = endPosition.position;

		if (scalingRopeItem)
		{
			// With isScaleAtStart the rope is set to unit scale; otherwise it gets its full
			// length, since ReturnScaleCurrentValue(1, 1) is 1 plus (maximum minus 1).
			scalingRopeItem.transform.localScale = isScaleAtStart ? new Vector3(1, 1, 1) : ReturnScaleCurrentValue(1, 1);
		}
		// Ends are set so that the next move goes from the end marker back to the start.
		CurrentPosition = endPosition.position;
		NextPosition = startPosition.position;
		UpdateTilePositions(true);

		SetExtraItemsInSyncRotation();

		StartCoroutine(WaitForNotificationOnReload());
	}

	private IEnumerator WaitForNotificationOnReload ()
	{
		// Real time, so the delay also runs while Time.timeScale is zero.
		yield return new WaitForSecondsRealtime(0.1f);

		if (notifyItemsOnActionEnd)
		{
			NotifyItemsAnimationHasEnded();
		}

		yield return null;
		yield break;

	}

	public override void UpdateGamePlay()
	{
		// A trigger while the platform is still moving is ignored; otherwise any other coroutine
		// is stopped so two lerps never run at once.
		if (IsLerping)
		{
			return;
		}
		StopAllCoroutines();
		// A coroutine cannot be started on an inactive object, so the move is skipped then.
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine(Animate());
		}
	}

	// Disabling the object stops the move, so a later trigger is taken again.
	public override void GameplayAfterOnDisable()
	{
		base.GameplayAfterOnDisable();
		IsLerping = false;
	}

	public override IEnumerator Animate()
	{
		// A ping-pong platform moves even when the trigger requirement is not met.
		if ((!GamePlayController.Instance.ConfirmTriggerGameplayRequirement(this)) && isPlatformPingPong == false)
		{
			yield break;
		}
		
		if (IsLerping)
		{
			yield return null;
		};
		IsLerping = true;
		// The tiles at the departure position stay unregistered for the whole move and are
		// re-added at the destination after it.
		UpdateTilePositions(false);
		float _timeStartedLerping = Time.time;
		float timeTakenDuringLerp = movingSpeed;

		audioSource.clip = platformMove;
		audioSource.Play();

		RotateExtraItemsInSync();

		int isReverse = 1;
		float currentScale = 1;
		if (scalingRopeItem != null)
		{
			// A rope not at unit scale is taken as extended, so this move shrinks it (isReverse
			// -1) starting from the maximum scale.
			isReverse = scalingRopeItem.transform.localScale != new Vector3(1, 1, 1) ? -1 : 1;
		}

		if (scalingRopeItem != null)
		{
			currentScale = (isReverse == 1) ? 1 : ReturnMaximumLocalScale();
		}
		if (shouldCameraShakeWhileMoving)
		{
			SetCustomCameraShake(true);
		}
		while (IsLerping)
		{
			// Lerp between (lastPos) and (newPos).
			float pElapsed = (Time.time - _timeStartedLerping) / timeTakenDuringLerp;
			// Vector3.Lerp clamps t to 1, so the last frame lands exactly on NextPosition even
			// when pElapsed overshoots.
			platform.position = Vector3.Lerp(CurrentPosition, NextPosition, pElapsed);
			if (scalingRopeItem != null)
			{
				// Example with a maximum of 6: extending at pElapsed 0.5 gives 1 + 5 * 0.5 = 3.5;
				// retracting from 6 gives 6 - 2.5 = 3.5. This value is not clamped, so it can pass
				// the end scale on the last frame.
				scalingRopeItem.transform.localScale = ReturnScaleCurrentValue(pElapsed * isReverse, currentScale);
			}
			// The flag is cleared only here, so the loop ends on the first frame at or past the
			// duration.
			if (pElapsed >= 1f)
			{
				IsLerping = false;
			}
			yield return null;
		}
		if (shouldCameraShakeWhileMoving)
		{
			SetCustomCameraShake(false);
		}
		if (notifyItemsOnActionEnd)
		{
			NotifyItemsAnimationHasEnded ();
		}
		if (shouldCameraShakeEndMove)
		{
			PlayCameraShakeEnd();
		}
		// Rotate Gameplay Items attached in sync with platform.
		RotateExtraItemsInSync();
		audioSource.clip = platformStop;
		audioSource.Play();
		// Swap the ends: the departure point becomes the target of the next move.
		NextPosition = CurrentPosition;
		CurrentPosition = platform.position;

		if (scalingRopeItem != null)
		{
			// Snaps the rope to its exact end scale after the last, possibly overshooting, frame.
			scalingRopeItem.transform.localScale = (isReverse == 1) ? ReturnScaleCurrentValue(1, 1) : new Vector3(1, 1, 1);
		}
		UpdateTilePositions(true);
		if(lootAutoParenting)
		{
			lootAutoParenting.UpdateLootPositionOnEndMovement();
		}
	}

	/// <summary>
	/// Return the maximum scale (ex: if scale has 5m, the maximum scale will be 5 (becareful about the unit if 1 grid is 3 meter 5 will be 5 * grid) )
	/// </summary>
	/// <returns>float value for the platform maximum scale</returns>
	private float ReturnMaximumLocalScale()
	{
		// The marker offset is taken as positive by Abs and scaled; only the component for
		// scaleOrientation is returned.
		Vector3 maxScale = (startPosition.position - endPosition.position).Abs() * scaleRatioPerMeter;

		switch (scaleOrientation)
		{
			case ScaleOrientation.X:
				return maxScale.x;
			case ScaleOrientation.Y:
				return maxScale.y;
			default:
				return maxScale.z;
		}
	}

	private Vector3 ReturnScaleCurrentValue(float percentScale, float currentScale)
	{
		// Example: a maximum scale of 6 gives 6-1 = 5, so a full extension grows from 1 to 6.
		var _scaleRatio = ReturnMaximumLocalScale() - 1f;

		switch (scaleOrientation)
		{
			case ScaleOrientation.X:
				return new Vector3(currentScale + _scaleRatio * percentScale, 1, 1);
			case ScaleOrientation.Y:
				return new Vector3(1, currentScale + _scaleRatio * percentScale, 1);
			default:
				return new Vector3(1, 1, currentScale + _scaleRatio * percentScale);
		}
	}

	/// <summary>
	/// Marks each in-sync item active; used on reload, where the platform jumps without animating.
	/// </summary>
	private void SetExtraItemsInSyncRotation()
	{
		if (rotateGameplayItems != null)
		{
			for (int i = 0; i < rotateGameplayItems.Count; i++)
			{
				rotateGameplayItems[i].IsGamePlayActive = true;
			}
		}
	}
	/// <summary>
	/// Calls each in-sync item's own UpdateGamePlay; Animate calls this at both the start and the
	/// end of a move.
	/// </summary>
	private void RotateExtraItemsInSync()
	{
		if (rotateGameplayItems != null)
		{
			for (int i = 0; i < rotateGameplayItems.Count; i++)
			{
				rotateGameplayItems[i].UpdateGamePlay();
			}
		}
	}

	/// <summary>
	/// false removes the platform's tiles from TileManager and raises a walk-state change for each
	/// one, and true adds them. Positions are read from the transforms at call time, so where the
	/// call sits relative to moving the platform decides which tiles change.
	/// </summary>
	private void UpdateTilePositions(bool isEnabled)
	{
		if(ignoreUpdateTilePosition == true)
		{
			return;
		}

		if (isEnabled == false)
		{
			TileManager.instance.RemoveTileFromDictionary(platform.position);
			TileManager.instance.InvokeTileWalkStateHasChanged(platform.position);
		}
		else
		{
			TileManager.instance.AddTilesToDictionary(platform.position);
		}
		for (int i = 0; i < additionalPlatforms.Count; i++)
		{
			if (isEnabled == false)
			{
				TileManager.instance.RemoveTileFromDictionary(additionalPlatforms[i].position);
				TileManager.instance.InvokeTileWalkStateHasChanged(additionalPlatforms[i].position);
			}
			else
			{
				TileManager.instance.AddTilesToDictionary(additionalPlatforms[i].position);
			}
		}
	}
}
