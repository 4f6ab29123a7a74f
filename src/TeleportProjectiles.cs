/*
 * Handles objects that enter the trigger. Spell-tagged colliders and Projectiles-tagged throws are
 * moved onto redirectArrow when redirection is enabled. Projectiles that drop on the ground are
 * set at spawnArrow instead, raised by a small offset.
 */
using Dravivan.Items;
using UnityEngine;

public class TeleportProjectiles : MonoBehaviour 
{
    [Tooltip("Only used if the projectile is flying"), SerializeField]
    private Transform redirectArrow;

    [Tooltip("Only used if we decide to drop a projectile on the ground"), SerializeField]
    private Transform spawnArrow;

    [Tooltip("Will redirect projectiles and spells")]
    public bool isTeleportRedirectProjectiles;

    private float offsetProjectileY = 0.05f;

    private void Start()
    {
        if (!redirectArrow)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "No Transform assigned for redirectArrow", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if(TagsList.CompareColliderTagWithOtherTag(other, TagsList.TagsLists.Spell))
        {
            RedirectProjectile(other.gameObject);
        }
        else
        {
            if (TagsList.CompareColliderTagWithOtherTag(other, TagsList.TagsLists.Projectiles))
            {
                // The search goes up through the parents because the collider may sit on a child,
                // and the whole projectile object is then moved.
                var scriptProjectile = other.gameObject.GetComponentInParent<ProjectileThrow>();
                if (scriptProjectile != null)
                {
                    if (scriptProjectile.DropItemOnGround)
                    {
                        // The drop placement ignores the redirect flag; with a spawn point at y 1,
                        // the projectile lands at y 1.05.
                        scriptProjectile.transform.position = new Vector3(spawnArrow.position.x, spawnArrow.position.y + offsetProjectileY, spawnArrow.position.z); 

                        return;
                    }
                }

                if (scriptProjectile != null) RedirectProjectile(scriptProjectile.gameObject);
            }
        }
    }

    private void RedirectProjectile(GameObject other)
    {
        // This flag gates both spells and projectiles that are not dropped.
        if (!isTeleportRedirectProjectiles) return;

        other.transform.position = redirectArrow.position;
        other.transform.rotation = redirectArrow.localRotation;
    }
}
