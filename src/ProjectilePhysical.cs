using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places a thrown item once it lands: onto a trap hole, onto the highest ground below it, or back
/// to a reset point if it falls too far below the player.
/// </summary>
public class ProjectilePhysical : ProjectileMovement
{

    [Header("Variables for Raycasting when dropping on the floor")]
    [Tooltip("Max distance raycast check below when the item touches a wall (we check if we have a ground below.")]
    public float maxRaycastDistanceBelow = 15f;

    [Tooltip("Reset the falling items after the specified distance (in tile size) is reached between the item and the player")]
    public float maxFreeFallDistance = 18f;

    public LayerMask hitDetectionLayerMask;
    public LayerMask hitDetectionBulletLayerMask;

    [Tooltip("Offset for the projectile when spawned on the ground")]
    public float offsetProjectilePosOnZGround = 1f;

    [Header("Variables for Raycasting when touching objects")]
    [Tooltip("Offset for Raycast on ground when touching a wall")]
    public float offsetCheck = 1.5f;

    [Tooltip("Offset (Sideways) to add to the item when falling on ground to avoid cluster of items")]
    [Range(0, 7)]
    public int offsetXOnGround = 7;

    [Tooltip("Random spawn the item +/- in X and Z")]
    float randPosOffsetFromFreeFall = .25f;
    float randRotOffsetFromFreeFall = 45f; //rot on Y

    protected bool TargetTouchedSomething { get; set; }
    protected bool IsFalling { get; set; }

    protected float RotationAngle { get; set; }

    bool IsHittingCreature { get; set; }


    #region CheckForOutOfMapThrow
    /// <summary>
    /// Runs each frame until the item touches something; once the vertical gap to the player
    /// reaches the limit, the item is reset and the loop ends because the flag is set.
    /// </summary>
    public IEnumerator CheckForOutOfMapThrow()
    {
        while (!TargetTouchedSomething)
        {
            if (IsDistanceGreaterThanLimit())
            {
                ResetProjectileToSpawnPoint();
                this.ItemDropped();
                // Setting the flag both ends this loop and makes CustomOnTriggerEnter ignore any
                // later contact from the reset item.
                TargetTouchedSomething = true;
            }
            yield return new WaitForEndOfFrame();
            yield return null;
        }
        yield return null;
    }

    bool IsDistanceGreaterThanLimit()
    {
        // Only the vertical gap counts. With a limit of 18 and a grid size of 2, the reset fires
        // once the item is 36 units above or below the player.
        return Mathf.Abs(PlayerMovement.Instance.playerTr.position.y - this.myTransform.position.y) >= this.maxFreeFallDistance * PlayerMovement.Instance.gridSize;
    }

    /// <summary>
    /// Fallback order for the reset anchor: the free-fall reset point, then the starting point,
    /// then the player's own position.
    /// </summary>
    private void ResetProjectileToSpawnPoint()
    {
        ProjectileRotate projRotate = this.GetComponentInChildren<ProjectileRotate>(true);
        if (projRotate != null) projRotate.ShouldStopRotation = true;

        // Respawn the object on the ground where the player is standing and updates the player's ref
        // The reset point will either be the one set in the level or a random location on the ground + a random z rot

        GameObject resetPlacePoint = GameObject.FindGameObjectWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.ThrowResetFreeFallPosition));
        //if no reset point,  then use the spawn point
        if (!resetPlacePoint) resetPlacePoint = GameObject.FindGameObjectWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.StartingPoint));

        Vector3 referencePosYPoint;
        //if no spawn point, then use the player position
        if (!resetPlacePoint)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "No default spawn point for throwable items - Restting item to the player's position!", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            referencePosYPoint = PlayerMovement.Instance.playerTr.position;
        }
        else
        {
            referencePosYPoint = resetPlacePoint.transform.position;
        }
        RaycastHit hit;
        // The ray starts one unit above the anchor and checks 3 units down. If it finds nothing,
        // hit stays default, so the item is placed at the world origin plus the random offset.
        Physics.Raycast(referencePosYPoint + this.myTransform.TransformDirection(Vector3.up), -this.myTransform.TransformDirection(Vector3.up), out hit, 3f);

        //Spawn the item at the player's position or at the reset point + a random Y rot
        Vector3 randomPos = new Vector3(UnityEngine.Random.Range(-randPosOffsetFromFreeFall, randPosOffsetFromFreeFall), 0, UnityEngine.Random.Range(-randPosOffsetFromFreeFall, randPosOffsetFromFreeFall));
        Vector3 newRandomRot = new Vector3(0, UnityEngine.Random.Range(-randRotOffsetFromFreeFall, randRotOffsetFromFreeFall), 0);

        SetTransformPosition(hit.point + randomPos);

        // This stores the absolute value of the new yaw. For example, a yaw of 10 with an offset
        // of -30 gives 20, not -20.
        this.RotationAngle = Mathf.Abs(myTransform.eulerAngles.y + newRandomRot.y);
        myTransform.eulerAngles = this.myTransform.eulerAngles + newRandomRot;

        this.UpdateProjectileOwner();
    }
    #endregion

    /// <summary>
    /// The checks run in order. Ammo hitting the environment is destroyed before anything else, and
    /// a pressure plate is recorded even for items that were spawned manually or that skip the
    /// later checks.
    /// </summary>
    public  void CustomOnTriggerEnter(Collider other)
    {
        if (other.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Environment)) && this.IsAmmo)
        {
            this.DestroyBulletTypeAmmo(false);
            return;
        }

        if (TagsList.CompareColliderTagWithOtherTag(other, TagsList.TagsLists.PressurePlate))
        {
            this.MyPressurePlate = other.gameObject.GetComponent<PressurePlate>();
        }

        if (this.IsProjectileManuallySpawned)
        {
            return;
        }

        //this allows to disable the behavior of the projectile class for pickable items. RandomLootInstantiate are for the PickableCreature Class
        if (other.gameObject.layer == this.layerIgnoreRaycast)
        {
            return;
        }

        if (!this.MyselfProjectileMovement)
        {
            return;
        }
        //Allow the player to teleport - no action needed for the item
        if (TagsList.CompareColliderTagWithOtherTag(other, TagsList.TagsLists.Teleport))
        {
            return;
        }
        //Allow the height modifier to apply to the item
        if (TagsList.CompareColliderTagWithOtherTag(other, TagsList.TagsLists.HeightModifier))
        {
            return;
        }

        //Allow only once activation of this function
        if (TargetTouchedSomething) return;

        TargetTouchedSomething = true;

        if (IsFalling)
        {
            return;
        }
        IsFalling = true;

        if (other.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Enemy)))
        {
            // A creature hit stops UpdateProjectileOwner from resetting the owner.
            IsHittingCreature = true;
            
        }

        // Items dropped straight onto the ground skip the ray placement and only go through
        // ItemDropped.
        if (!this.DropItemOnGround)
        {
            this.RayCastProjectile();
        }

        this.ItemDropped();


    }
    /// <summary>
    /// Stops the spin and marks the arrow's explosion point, then casts downward from offsetCheck
    /// units behind the item's forward direction, so that an item touching a wall looks for ground
    /// on its own side.
    /// </summary>
    public virtual void RayCastProjectile()
    {
        // Disable rotation when collide
        ProjectileRotate projRotate = this.GetComponentInChildren<ProjectileRotate>(true);
        if (projRotate != null)
            projRotate.ShouldStopRotation = true;
        var arrow = this.GetComponentInChildren<ArrowBehavior>();
        if (arrow != null)
        {
            arrow.SetExplosionPosition(myTransform.position);
        }

        // This runs after myTransform has already been used above, so it only protects the lines
        // that follow it.
        if (myTransform == null) myTransform = transform;
        // Start the Raycast at the hit ground position
        Vector3 arrowHeightToRaycastFrom = myTransform.position - myTransform.TransformDirection(Vector3.forward) * offsetCheck;

        this.RotationAngle = Mathf.Abs(myTransform.eulerAngles.y + 45f);//keep the orientation the same as the current orientation

        RaycastHit[] hits;
        hits = Physics.RaycastAll(arrowHeightToRaycastFrom + myTransform.TransformDirection(Vector3.up), -myTransform.TransformDirection(Vector3.up), maxRaycastDistanceBelow, this.hitDetectionLayerMask);
        SetProjectileOnGround(hits);

    }


    /// <summary>
    /// Trap hits take priority over the other hits. If any hit is tagged as a trap, it decides the
    /// position even when higher ground was also hit.
    /// </summary>
    public virtual void SetProjectileOnGround(RaycastHit[] hits)
    {
        //Search in the hits if we have a hole
        RaycastHit hit = System.Array.Find(hits, x => x.collider.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Trap)));
        if (hit.collider != null) //if hit a hole
        {
            Hole hole = hit.collider.gameObject.GetComponent<Hole>();

            // This assumes every object tagged as a trap also has both a Hole and a TrapHoleSingle
            // component; otherwise this line or the next one throws.
            TrapHole = hole.gameObject.GetComponent<TrapHoleSingle>();

            int offsetVerticalY = (int)hole.offsetVertical;

            //give a random offset size between (minus positive) offsetSizeMax/10 (0.5) to (plus positive) offsetSizeMax/10 (0.5) => need to divide by 10

            float randomXOffset = UnityEngine.Random.Range(-offsetXOnGround, offsetXOnGround) / 10f;
            //create a vector3 from the transform.position + offset and the y from the hit position.
            Vector3 pos = new Vector3(hit.transform.position.x, hit.point.y, hit.transform.position.z);
            // An open hole pushes the item forward, sideways and up by the hole's offset so it
            // sits beside the opening. A closed hole keeps the item at its centre and registers it
            // on the trap.
            if (TrapHole.IsTrapOpened) //add a small offset to the item position - z = 1
            {
                Vector3 offsetPos = myTransform.TransformDirection(Vector3.forward) * offsetProjectilePosOnZGround + myTransform.TransformDirection(Vector3.right) * randomXOffset + myTransform.TransformDirection(Vector3.up) * offsetVerticalY;
                this.SetTransformPosition(pos + offsetPos);
            }
            else
            {
                this.SetTransformPosition(pos);
                TrapHole.RegisterGameObjectOnTrap(this.gameObject);
            }
        }
        else
        {
            Vector3 highestPos;
            if (ReturnHighestPosition(hits, out highestPos))
            {
                //Set the projectile on the max altitude ground tile
                this.SetTransformPosition(highestPos);
            }
            else
            {
                //return to the player position or spawn point if the highest position is not right
                ResetProjectileToSpawnPoint();
                // The fall sound and the owner update are skipped here because
                // ResetProjectileToSpawnPoint already updates the owner.
                return;
            }
            
        }

        UIAudioManager.Instance.ItemFallOnGround(myTransform.name, myTransform.position, false, true); //sFX and Logic
        this.UpdateProjectileOwner();
    }

    //handle the floating state of the item as well as pressure plate.
    void SetTransformPosition(Vector3 newPosition)
    {
        myTransform.position = newPosition;

        var ld = this.myTransform.gameObject.GetComponent<LootRandomInstantiate>();
        if (ld != null) ld.IsMouseThrow = false;
        // Floating items are lifted by a shared vertical offset after placement, so any caller
        // that sets the position gets the lift too.
        if (ld != null && ld.ResourceItemAssigned.ReturnIfFloatingItem())
        {
            Vector3 floatingOffsetPos;
            ThrowManager.Instance.ReturnVerticalOffsetForFloatingItemOnPlate(out floatingOffsetPos);
            myTransform.position = myTransform.position + floatingOffsetPos;
        }
    }


    /// <summary>
    /// This always returns true, so the reset branch in SetProjectileOnGround is never reached
    /// through this method. The first ground hit that is within maxDistanceYFromGround of the
    /// highest point keeps that point. Each ground hit lower than that is replaced with a spot in
    /// front of the player.
    /// </summary>
    public bool ReturnHighestPosition(RaycastHit[] hits, out Vector3 highestPos)
    {
        ExtensionMethods.ReturnHighestPositionFromHits(hits, out highestPos, true, true);

        var firstElement = highestPos;
        //loop thought all hits to find if we are on the trap hole altitude or the player is higher or lower by one altitude
        foreach (var hit in hits)
        {
            if (hit.collider.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Ground)) || hit.collider.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.GroundProp)))
            {
                // If a ground hit lies more than the tolerance below the highest hit, the highest
                // hit is probably a wall top rather than the floor.
                if (hit.point.y + ThrowManager.Instance.maxDistanceYFromGround < highestPos.y)
                {
                    if (DebugPrintManager.Instance.enableLootDebug)
                        Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "Floor position is not at the same height as the dropped projectile - floor: " + (hit.point.y).ToString() + " loot pos: " + highestPos.y, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");

                    firstElement = ReturnNewPositionFromPlayerPosition();
                }
                else
                {
                    firstElement = highestPos;
                    if (DebugPrintManager.Instance.enableLootDebug)
                        Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Informative, "Floor is found at the right position", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
                    break;
                }
            }
        }
        highestPos = firstElement;
        return true;
    }
    private Vector3 ReturnNewPositionFromPlayerPosition()
    {
        var playerPos = PlayerMovement.Instance.playerTr.position + PlayerMovement.Instance.playerTr.TransformDirection(Vector3.forward) * ThrowManager.Instance.distanceZRespawnGround;
        RaycastHit[] hits;
        hits = Physics.RaycastAll(playerPos + myTransform.TransformDirection(Vector3.up), -myTransform.TransformDirection(Vector3.up), maxRaycastDistanceBelow, this.hitDetectionLayerMask);
        // With no hits, the unprojected point in front of the player is used as it is.
        if (hits.Length < 1)
        {
            return playerPos;
        }
        Vector3 firstElement = hits[0].point;

        foreach (RaycastHit hit in hits)
        {
            if (firstElement.y < hit.point.y)
            {
                firstElement = hit.point;
            }
        }

        return firstElement;
    }

    #region Owner

    /// <summary>
    /// Items that hit a creature keep their owner. Every other landing clears the owner through
    /// ProjectileOwner.
    /// </summary>
    void UpdateProjectileOwner()
    {
        if (this.IsHittingCreature)
        {
            return;
        }

        ProjectileOwner projOwner = this.GetComponentInChildren<ProjectileOwner>(true);
        if (projOwner) projOwner.ResetOwner(true);
    }

    #endregion




}
