using System.Collections;
using UnityEngine;

/// <summary>
/// Lets the player kick a dropped item one tile along the ground, or take back an item they threw
/// earlier by walking into it.
/// </summary>
public class ProjectilePush : MonoBehaviour
{
    public bool CanMoveProjectile { get; set; } = true;
    //projectile movement when walk on them and they have a box collider.

    public float speed = 5f;

    [SerializeField]
    [Tooltip("Will disable the auto push item if the item is placed by the designer")]
    LootRandomInstantiate lootRandomInstantiate;

    public float projectileSpeedUnderwater = 1f;

    [Range(1,3)]
    [Tooltip("Distance from the center of the ground tile to the edge")]
    public float offsetPosEnd = 1.25f;

    [Tooltip("If we want to disable the distance check for the pushed item from the center of the bounds")]
    public bool disableBoundCheckDistance = true;
    Transform ProjectileTr => this.transform;
    Transform PlayerTr => PlayerPositionManager.Player.transform;
    private float t;
    Collider ColliderGround { get; set; }
    bool CanMoveProjectileOnGround { get; set; } = true;
    bool checkOnce;
    
    void OnEnable()
    {
        if (lootRandomInstantiate == null)
        {
            lootRandomInstantiate = this.GetComponent<LootRandomInstantiate>();
        }
        if (lootRandomInstantiate != null)
        {
            // Items placed in the scene by the designer start out as not pushable.
            this.CanMoveProjectile = !this.lootRandomInstantiate.isLoadedInScene;
        }
    }

    public void CustomOnTriggerEnter(Collider other)
    {
        if (ShouldWeSetBoxCollider(other) && !checkOnce)
        {
            ColliderGround = other;
            checkOnce = true;
        }
        if (!PlayerMovement.Instance.IsMoving || PlayerMovement.Instance.IsRotating) return;
        // A push only happens while the player is walking and not turning, and only after a ground
        // collider is known, because the move loop reads its bounds.
        if (TagsList.CompareColliderTagWithOtherTag(other, TagsList.TagsLists.ProjectilePush) && CanMoveProjectile && ColliderGround)
        {
            //only for the throwable items picked by the player before
            if (lootRandomInstantiate != null && lootRandomInstantiate.ResourceItemAssigned != null && !string.IsNullOrEmpty(lootRandomInstantiate.ResourceItemAssigned.thrownPlayerRefGuid))
            {
                InventoryManager.Instance.AddThrownItemBackInPlayerHandsOrInventory(PlayerManager.Instance.ReturnPlayerFromGUID(lootRandomInstantiate.ResourceItemAssigned.thrownPlayerRefGuid), lootRandomInstantiate.ResourceItemAssigned);
                if (this.gameObject.TryGetComponent<LootGrab>(out LootGrab lootGrab))
                {
                    //remove item from ground - we wont move the items on ground in this case
                    lootGrab.RemoveLootFromGround();
                }
            }//Only for the items dropped by the monster or of the ground or by the player - not for pickable items
            else
            {
                // CanMoveProjectile is cleared inside the coroutine, so each item can only be
                // kicked once.
                StartCoroutine(MoveProjectileOnGround());
            }
        }
    }
    bool ShouldWeSetBoxCollider(Collider other)
    {
        if (TagsList.CompareColliderTagWithOtherTag(other, TagsList.TagsLists.PressurePlate))
        {
            var  plate = other.GetComponent<PressurePlate>();
            if (plate != null && plate.isVisible)
            {
                checkOnce = true;
                return false;
            }
        }

        if (TagsList.CompareColliderTagWithOtherTag(other, TagsList.TagsLists.Ground) || TagsList.CompareColliderTagWithOtherTag(other, TagsList.TagsLists.GroundProp))
        {
            return true;
        }
        if (TagsList.CompareColliderTagWithOtherTag(other, TagsList.TagsLists.Environment))
        {
            Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.MedWarning, "Should we set the pushable value to TRUE? Is it an item falling on the ground? Value is set to FALSE ", Utils.DebugCode.Informative, "other name: " + other.name + " other.transform.parent.name: " + other.transform.parent.name);
        }
        return false;
    }

    public  void StopItemMovement()
    {
        CanMoveProjectileOnGround = false;
    }

    /// <summary>
    /// Moving the throwable item on the ground in the direction of the player - to create a multi keys puzzle for the player to solve.
    /// </summary>
    /// <returns></returns>
    IEnumerator MoveProjectileOnGround()
    {
        CanMoveProjectileOnGround = true;
        CanMoveProjectile = false;
        t = 0;

        //get the last distance of the player from the loot to move the loot by the player the exact same distance
        float lastPlayerToLootDistance = Vector3.Distance(PlayerPositionManager.Instance.MyPlayer.PlayerLastKnownPosition, ProjectileTr.position);

        Vector3 direction = PlayerMovement.Instance.GetPlayerOrientationVector();

        Vector3 startPosition = ProjectileTr.position;
        //the end position is the projectile position + the direction of the player multiply by the game gridsize=> equals the end of the tile
        Vector3 endPosition = ProjectileTr.position + direction * (PlayerMovement.Instance.gridSize + this.offsetPosEnd) - lastPlayerToLootDistance * direction;
        
        float currentSpeed = WaterManager.Instance != null && WaterManager.Instance.IsPlayerInWater ? projectileSpeedUnderwater : speed;
        while (CanMoveProjectileOnGround)
        {
            
            // t reaches 1 after 1/speed seconds: 0.2 s at a speed of 5, or 1 s under water at a
            // speed of 1.
            t += Time.deltaTime * currentSpeed;
            ProjectileTr.position = Vector3.Lerp(startPosition, endPosition, t);
            if (Vector3.Distance(ColliderGround.bounds.center, ProjectileTr.position) > this.offsetPosEnd && !this.disableBoundCheckDistance) //the distance can't be bigger than X from the center of the bounds if the kick is too fast.
            {
                CanMoveProjectileOnGround = false;
            }
            yield return null;

            // This is checked after the yield, so the final frame is drawn at t of 1 or more. Lerp
            // clamps t, so the item stops exactly at the end position.
            if (t >= 1f)
            {
                CanMoveProjectileOnGround = false;
            }
        }
        //save the item position on the ground
        SerializationManager.Instance.UpdateItemPosition(ProjectileTr.position, GetComponent<GUIDGenerator>()._id);

        yield return null;
    }
}
