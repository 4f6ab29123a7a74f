/*
 * Moves a spawned item away from the player. Unless the item is dropped on the ground or manually
 * spawned, StartProjectile enables ProjectilePush movement and starts ProjectileBehaviour and
 * CheckForOutOfMapThrow. ProjectileBehaviour picks a flight distance from the item type and the
 * water hazard, and records non-ammo items as dropped. It then derives launch speeds from a range
 * formula and moves the transform each frame in local space. Ammo flies straight and is destroyed
 * on a hit or past its distance; other items follow an arc until TargetTouchedSomething becomes
 * true.
 */
namespace Dravivan.Items
{
    using Dravivan.Environment;
    using Dravivan.Player;
    using System.Collections;
    using UnityEngine;

    [RequireComponent(typeof(ProjectilePush))]

    public class ProjectileThrow : ProjectilePhysical
    {
        private Vector3 target;
        public float firingAngle = 5f;
        public float gravity = 9.8f;

        public float distanceDefaultItem = 4f;

        [Tooltip("When using a throw item - Throwable Item Class")]
        public float distanceThrow = 12f;

        [Tooltip("When using a Bow or Crossbow")]
        public float distanceRange = 20f;

        [Tooltip("When using a FireArm")]
        public float distanceFireArm = 40f;


        private float defaultDistance { get; set; }

        private Transform projectileTransform;
        private Transform playerTransform;

        [SerializeField, Header("Variable Modifier for Underwater Behaviour")]
        private float speedUnderwater = 0.5f;
        [SerializeField]
        private float speedTranslationUnderwater = 0.05f;
        [SerializeField]
        private float distanceDefaultItemUnderwater;

        public bool IsThrown { get { return LootRandomInstantiate.IsThrown; } }
        /// <summary>
        /// Caches LootRandomInstantiate and copies its isLoadedInScene into IsProjectileFromLevel,
        /// which is later passed to SerializationManager. A missing component is only logged.
        /// </summary>
        public override void AfterStart()
        {
            LootRandomInstantiate = GetComponent<LootRandomInstantiate>();
            if (LootRandomInstantiate != null)
            {
                IsProjectileFromLevel = LootRandomInstantiate.isLoadedInScene;
            }
            else
            {
                Debug.LogError("Missing Component on Projectile for LootRandomInstantiate : " + this.name, this.gameObject);
            }
        }

        public override void StartProjectile()
        {
            base.StartProjectile();

            if (DropItemOnGround == true)
                return;

            if (!IsProjectileManuallySpawned)
            {
                GetComponent<ProjectilePush>().CanMoveProjectile = true;

                StartCoroutine(ProjectileBehaviour());
                StartCoroutine(CheckForOutOfMapThrow());
            }
        }

        private IEnumerator ProjectileBehaviour()
        {
            if (LootRandomInstantiate == null)
                LootRandomInstantiate = GetComponent<LootRandomInstantiate>();

            IsAmmo = false;


            // Thrown items take their range from their type: throwing weapons use distanceThrow,
            // arrows and bolts use distanceRange, and ammo uses distanceFireArm. Any other thrown
            // type leaves defaultDistance at its previous value. Items that are not thrown use the
            // normal or underwater default distance.
            if (LootRandomInstantiate.IsThrown == true)
            {
                ResourcesItem validatedItem = ResourceManager.Instance.ReturnItemInstance(name);

                IsAmmo = (validatedItem.weaponTypeEnum == ResourcesEnum.WeaponType.Ammo);

                if (validatedItem.resourceClass == ResourcesEnum.Class.ThrowingWeapon)
                    defaultDistance = distanceThrow;
                else
                {
                    if(validatedItem.weaponTypeEnum == ResourcesEnum.WeaponType.Arrow || validatedItem.weaponTypeEnum == ResourcesEnum.WeaponType.Bolt)
                        defaultDistance = distanceRange;
                    else if (IsAmmo == true)
                        defaultDistance = distanceFireArm;
                }
            }
            else
            {
                if (WaterManager.Instance.HazardType == WaterManager.HazardEnumType.Water)
                    defaultDistance = distanceDefaultItemUnderwater;
                else
                    defaultDistance = distanceDefaultItem;
            }

            if (IsAmmo == false)
            {
                RaycastHit[] hits;
                // Collects hits on hitDetectionLayerMask below the item, casting from one unit
                // above it along its local down axis, up to maxRaycastDistanceBelow.
                hits = Physics.RaycastAll(myTransform.position + (myTransform.TransformDirection(Vector3.up)), -myTransform.TransformDirection(Vector3.up), maxRaycastDistanceBelow, (int)hitDetectionLayerMask);

                ReturnHighestPosition(hits, out Vector3 pos);


                ThrowManager.Instance.ReturnHorizontalOffsetForItemsOnGround(out Vector3 offset);
                // Non-ammo items are recorded as dropped before they fly, at the position from
                // ReturnHighestPosition plus ThrowManager's horizontal offset.
                SerializationManager.Instance.ItemIsDropped(this, IsProjectileFromLevel, LootRandomInstantiate.ResourceItemAssigned, offset + pos);
            }
            playerTransform = PlayerPositionManager.Player.transform;
            projectileTransform = transform;

            // target is defaultDistance ahead of the player and is lowered by 1.5 for non-ammo
            // items. It is only used to measure the distance for the speed formula.
            target = playerTransform.position + (playerTransform.TransformDirection(Vector3.forward)) * defaultDistance;
            target.y -= (!IsAmmo) ? 1.5f : 0f;

            projectileTransform.position += transform.right * ProjectileOffset;

            if (IsAmmo)
            {
                projectileTransform.position += (transform.up * offsetYBullets) + BulletOffset;

                gravity = 1f;
            }

            float target_Distance = Vector3.Distance(projectileTransform.position, target);

            // From the range formula d = v² sin(2θ) / g, this value is v². With firingAngle 5,
            // gravity 9.8 and d = 4: sin 10° ≈ 0.174, so v² ≈ 4 × 9.8 / 0.174 ≈ 225.8.
            float projectile_Velocity = target_Distance / (Mathf.Sin(2 * firingAngle * Mathf.Deg2Rad) / gravity);

            // Continuing the example, v ≈ 15.0, so Vx ≈ 15.0 × cos 5° ≈ 14.97 and Vy ≈ 15.0 × sin
            // 5° ≈ 1.31. Ammo moves forward at the full v and never uses Vy.
            float Vx = (IsAmmo) ? Mathf.Sqrt(projectile_Velocity) : Mathf.Sqrt(projectile_Velocity) * Mathf.Cos(firingAngle * Mathf.Deg2Rad);
            float Vy = Mathf.Sqrt(projectile_Velocity) * Mathf.Sin(firingAngle * Mathf.Deg2Rad);

            float elapse_time = 0;
            float currentSpeed = speed;
            float currentSpeedTranslation = (IsAmmo) ? speedTranslationBullet : speedTranslation;

            // In water, both speed multipliers are replaced, for ammo as well.
            if (WaterManager.Instance.HazardType == WaterManager.HazardEnumType.Water)
            {
                currentSpeed = speedUnderwater;
                currentSpeedTranslation = speedTranslationUnderwater;
            }

            Vector3 defaultPos = projectileTransform.position;
            // maxDistance is measured along the projectile's own forward, so it equals
            // defaultDistance because TransformDirection keeps unit length.
            Vector3 newMaxPos = projectileTransform.position + projectileTransform.TransformDirection(Vector3.forward) * defaultDistance;
            float maxDistance = Vector3.Distance(projectileTransform.position, newMaxPos);

            if (IsAmmo)
            {
                // If something on the bullet layers lies within defaultDistance ahead, the bullet
                // is placed at the hit point and destroyed at once instead of flying.
                if(Physics.Raycast(defaultPos, projectileTransform.TransformDirection(Vector3.forward), out RaycastHit hit, defaultDistance, (int)hitDetectionBulletLayerMask))
                {
                    if (hit.collider != null)
                    {
                        projectileTransform.position = hit.point;
                        DestroyBulletTypeAmmo(false);

                        yield break;
                    }
                }
            }

            while (TargetTouchedSomething == false)
            {
         
                if (IsAmmo)
                {
                    // Translate works in local space, so ammo moves straight along its forward and
                    // is destroyed once it is farther than maxDistance from its start. The loop
                    // ends after IsAmmoDestroyed becomes true.
                    projectileTransform.Translate(0, 0, Vx * Time.deltaTime * currentSpeedTranslation);

                    if (Vector3.Distance(defaultPos, projectileTransform.position) > maxDistance && IsAmmoDestroyed == false)
                    {
                        DestroyBulletTypeAmmo(false);
                    }
                    else if(IsAmmoDestroyed == true)
                    {
                        yield break;
                    }
                }
                else
                {
                    // Each frame the vertical step is (Vy − gravity × elapsed) × deltaTime ×
                    // speed, so the item rises and then falls. Meanwhile it moves forward by Vx ×
                    // deltaTime × speedTranslation.
                    projectileTransform.Translate(0, (Vy - (gravity * elapse_time)) * Time.deltaTime * currentSpeed, Vx * Time.deltaTime * currentSpeedTranslation);
                }

                elapse_time += Time.deltaTime;

                yield return null;
            }
        }
    }
}
