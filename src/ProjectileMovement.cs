/*
 * Base for projectiles. OnEnable caches components. Start assigns the GUID, picks a sideways
 * offset from the mouse x position, then calls the virtual StartProjectile and AfterStart. Drops
 * and grabs are reported to SerializationManager. Many properties are set by outside code before
 * or after spawn.
 */
using UnityEngine;
using System;

public class ProjectileMovement : MonoBehaviour
{
    [HideInInspector]
    public string _Id = string.Empty;

    protected bool IsProjectileFromLevel
    {
        get;
        set;
    }

    public bool DropItemOnGround
    {
        get;
        set;
    }

    public bool IsProjectileSetPosition
    {
        get;
        set;
    }

    protected LootRandomInstantiate LootRandomInstantiate
    {
        get;
        set;
    }

    protected ProjectileMovement MyselfProjectileMovement
    {
        get;
        set;
    }

    protected PressurePlate MyPressurePlate
    {
        get;
        set;
    }

    protected TrapHoleSingle TrapHole
    {
        get;
        set;
    }

    [HideInInspector]
    protected Transform myTransform;
    [HideInInspector]
    protected Rigidbody myRigidbody;

    protected float MouseClickPosition
    {
        get;
        set;
    }

    protected float ProjectileOffset
    {
        get;
        set;
    }

    protected Vector3 BulletOffset
    {
        get;
        set;
    }

    private bool IsGrabbedByPlayer
    {
        get;
        set;
    }

    public float speed;
    public float speedTranslation = 1f;

    [Tooltip("Bullet FireArm Speed")]
    public float speedTranslationBullet = 2f;

    [Tooltip("Offset removed from the Y to lower the bullet")]
    public float offsetYBullets = 1f;

    protected int layerIgnoreRaycast;

    [Tooltip("Offset when multiple projectiles are shot.")]
    public Vector2 offsetRangeXZBullet = new Vector2(0.2f, 0.2f);

    [Range(0, 1f)]
    [Tooltip("Offset percent add from the center of the screen for each side (+ / - 10% for example)")]
    public float offsetProjectilePercent = 0.1f;

    [Tooltip("Offset (sideways) in meters for the projectile to spawn")]
    public float offsetProjectilePosition = 0.5f;

    public bool IsProjectileManuallySpawned
    {
        get;
        set;
    }

    public bool IsAmmo
    {
        get;
        set;
    }

    public bool IsAmmoDestroyed
    {
        get;
        set;
    }

    /// <summary>
    /// OnEnable runs before Start, so the cached transform and rigidbody are ready when
    /// StartProjectile runs.
    /// </summary>
    void OnEnable()
    {
        MyselfProjectileMovement = GetComponent<ProjectileMovement>();

        //Init
        myTransform = transform;
        myRigidbody = GetComponent<Rigidbody>();
        layerIgnoreRaycast = LayerMask.NameToLayer("Ignore Raycast");
    }

    void Start()
    {
        // Unlike GetGUID, this overwrites any id already set.
        _Id = GetComponent<GUIDGenerator>()._id;

        // The offset is chosen before StartProjectile, so subclasses can read ProjectileOffset.
        SetProjectilePosition();

        StartProjectile();

        AfterStart();
    }

    public virtual void AfterStart()
    {

    }

    public void GetGUID()
    {
        if (_Id == String.Empty)
        {
            _Id = GetComponent<GUIDGenerator>()._id;
        }
    }

    //This should only be called once when instantiated!!!
    private void SetProjectilePosition()
    {
        // Skipped when SetProjectilePosition(bool) has already fixed the side.
        if (IsProjectileSetPosition)
        {
            return;
        }

        var screenWidthCenter = Screen.width;
        // Width 1920 with percent 0.1 gives 960 ± 96, so the edges are 864 and 1056. A click at x
        // 500 gives -0.5, at 1000 gives 0, and at 1500 gives +0.5.
        var screenWidthCenterLeft = Screen.width / 2f - (Screen.width / 2f) * offsetProjectilePercent;
        var screenWidthCenterRight = Screen.width / 2f + (Screen.width / 2f) * offsetProjectilePercent;

        MouseClickPosition = Input.mousePosition.x;

        if (MouseClickPosition < screenWidthCenterLeft)
        {
            ProjectileOffset = -offsetProjectilePosition;
        }
        else if (MouseClickPosition > screenWidthCenterRight)
        {
            ProjectileOffset = offsetProjectilePosition;
        }
        else
        {
            ProjectileOffset = 0;
        }
        return;
    }

    public void SetProjectilePosition(bool isLeftSide)
    {
        if (isLeftSide)
        {
            ProjectileOffset = -offsetProjectilePosition;
        }
        else
        {
            ProjectileOffset = offsetProjectilePosition;
        }

        // This flag stops Start from replacing the chosen side with the mouse-based one.
        IsProjectileSetPosition = true;

    }

    public void SetBulletOffsetOnMultipleShot()
    {
        // Each axis gets a random value within ± its range, along the transform's local right and
        // up. With the defaults, each is up to 0.2.
        Vector3 x = myTransform.TransformDirection(Vector3.right) * UnityEngine.Random.Range
            (-offsetRangeXZBullet.x, offsetRangeXZBullet.x);

        Vector3 y = myTransform.TransformDirection(Vector3.up) * UnityEngine.Random.Range
            (-offsetRangeXZBullet.y, offsetRangeXZBullet.y);
        BulletOffset = x + y;
    }


    public virtual void StartProjectile()
    {
    }

    public void ItemDropped()
    {
        // Ammo is never reported as dropped.
        if (!IsAmmo)
        {
            SerializationManager.Instance.ItemIsDropped(this, IsProjectileFromLevel, LootRandomInstantiate.ResourceItemAssigned);
        }
    }

    void OnDisable()
    {
        //When it is disabled it means that a new one has been re-instantiated from the pool, 
        //It means that it was taken by the player so removed from the dropped items list
        if (IsGrabbedByPlayer)
        {
            SerializationManager.Instance.ItemIsDestroyed(this);
        }
    }

    private void OnDestroy()
    {
        // Same report as OnDisable, for objects destroyed while marked as grabbed.
        if (IsGrabbedByPlayer)
        {
            SerializationManager.Instance.ItemIsDestroyed(this);
        }
    }

    public void RemoveProjectile()
    {
        if (TrapHole != null)
        {
            TrapHole.UnregisterGameObjectOnTrap(this.gameObject);
        }

        // Clears the static grab flag and marks this projectile as grabbed, so its later disable
        // or destroy reports removal.
        LootGrab.isLootGrabbed = false;
        IsGrabbedByPlayer = true;
        gameObject.MoveBeforeDestroy();
    }

    public void DestroyBulletTypeAmmo(bool shouldDestroyGO)
    {
        // The destroyed flag is set only when a ProjectileBreak is found. RemoveProjectile runs
        // either way.
        var projectileBreak = this.GetComponentInChildren<ProjectileBreak>();
        if (projectileBreak)
        {
            IsAmmoDestroyed = true;
            projectileBreak.DestroyItemWithFX(shouldDestroyGO);
        }

        RemoveProjectile();
    }
}
