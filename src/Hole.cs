using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Hole : NavigationGameplay
{
	//default Y => style 387 => 8.75
	//default Y => style 467 => 9

	//Compare le premier pour voir si on peut tomber dans le gap

	[SerializeField, Tooltip("Default value is 9"), ConditionalHide("shouldOverrideFallSpeed", true)] private float overrideFallSpeed = 5.5f;
	[SerializeField, ConditionalHide("hasInvisibleFloorBelow", true)] private float distanceFromInvisibleFloorToGround = 3;

	[SerializeField, Tooltip("This collider will be used to check if the player wants to add a fire camp under the hole")] private GameObject navigationTile;
	[SerializeField] private bool shouldOverrideFallSpeed;

	[HideInInspector, Tooltip("Used with invisible floors that (de)activate.")] 
	public bool isInvisibleFloorEnabled;
	public bool isUsedForInvisibleFloorOnly;
	[Tooltip("Used with invisible floors that (de)activate.")] public bool hasInvisibleFloorBelow;
	
	[SerializeField, Tooltip("Script Reference used with invisible floors that (de)activate."), ConditionalHide("hasInvisibleFloorBelow", true)]
	private TileWalkabilityUpdate tileWalkabilityUpdateRef;

    [SerializeField, Tooltip("Collider that checks if the player is above the trap, but will also be used as a bound detection for the player to climb down.")] 
	private BoxCollider navigationSetBoxCollider;
	
	public TrapHoleSingle TrapHoleSingle { get; set; }
	PlayerFall PlayerFall { get; set; }
	
	public override IEnumerator AssignTransforms()
	{
		base.AssignTransforms();

		PlayerFall = GameObject.FindGameObjectWithTag(TagsList.ReturnPlayerTag()).GetComponent<PlayerFall>();
		TrapHoleSingle = GetComponent<TrapHoleSingle>();
		
		if (navigationTile == null)
		{
			Utils.DebugCustomDisplay(true, gameObject, 
				Utils.DebugCode.Error, "No navigationTile found! Please add one.",
				Utils.DebugCode.Informative, "",
				Utils.DebugCode.Informative, "",
				Utils.DebugCode.Informative, "");
		}
		else
		{
			// Places the tile under this hole, offsetVertical (negative for a hole) up from it.
			navigationTile.transform.position = transform.position + Vector3.up * offsetVertical;
		}

		yield return null;
	}

	//To prevent falling before it's enabled (can't move)

	void OnTriggerEnter(Collider other)
	{
		//Gotta do stuff like climbing Ladder to not have shit happen
		if (other.CompareTag(TagsList.ReturnPlayerTag()))
		{
			// A player already falling does not start a second fall from a hole it passes.
			if (other.transform.GetComponentInChildren<PlayerMovement>().IsFalling)
				return;

			StartCoroutine(WaitForPlayerStop());
		}
	}

	//Still have graphical bug when falling??!?!? (bc of 3 holes on z axis when player move on hole, but doesn't see 2 other colliders next to him since he's is technically outside)
	public void CheckIfPlayerOnTile()
	{
		StartCoroutine(WaitForPlayerStop());
	}

	/// <summary>
	/// Waits until the player exists and has stopped moving, then falls only if the trap is open or
	/// the invisible floor is off.
	/// </summary>
	IEnumerator WaitForPlayerStop()
	{
		while (PlayerMovement.Instance == null)
		{
			yield return null;
		}

		while (PlayerMovement.Instance.IsMoving)
		{
			yield return null;
		}

		if (isUsedForInvisibleFloorOnly)
		{
			// Invisible-floor holes ignore the trap state and depend only on the floor flag.
			if (isInvisibleFloorEnabled)
				yield break;
		}
		else if (!TrapHoleSingle.IsTrapOpened)
			yield break;

		if (NavigationManager.instance.CurrentNavigation == NavigationManager.NavigationType.Hole)
		{
			// Also requires the player to be inside this hole's bounds, since neighbouring hole
			// triggers can fire too.
			if (navigationSetBoxCollider.bounds.Contains(PlayerMovement.Instance.playerTr.position))
			{
				StartCoroutine(Climb());
			}
		}

		yield return null;
	}
	
	public override IEnumerator Climb(bool isClimbingWithPlayer = true)
	{
		// Always written so an override left by an earlier hole does not carry over.
		PlayerFall.ShouldOverrideDefaultSpeedHeight = shouldOverrideFallSpeed;

		if (shouldOverrideFallSpeed)
			PlayerFall.OverrideDefaultSpeedHeight = overrideFallSpeed;

		float overrideVerticalOffset = offsetVertical;
		var climbLevel = ClimbLevel;
		
		// An active invisible floor below lengthens the drop by the extra distance to the real
		// ground.
		if (hasInvisibleFloorBelow && tileWalkabilityUpdateRef != null && tileWalkabilityUpdateRef.IsEnabled)
		{
			overrideVerticalOffset += distanceFromInvisibleFloorToGround;

			climbLevel = new Vector3(climbLevel.x, climbLevel.y + distanceFromInvisibleFloorToGround, climbLevel.z);
		}

		//Add an extra one for maxFallHeight when we test it out
		//Just multiplying by the tile size overall
		yield return StartCoroutine(PlayerFall.StartFall(false, false, Vector3.zero, Vector3.zero, Vector3.zero, 
			overrideVerticalOffset, climbLevel,
			(int)((overrideVerticalOffset + PlayerFormulas.ReturnNoDmgMaxFallDistance()) / gridSize * PlayerFormulas.ReturnFallDmgPerTile())));

		yield return null;
	}
}
