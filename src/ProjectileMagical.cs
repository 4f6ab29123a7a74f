/*
 * A magical projectile that explodes on any trigger contact except Teleport-tagged colliders.
 */
using UnityEngine;

public class ProjectileMagical : ProjectileMovement
{
    public GameObject explosionEffect;

    void OnTriggerEnter(Collider other)
    {
        if (TagsList.CompareColliderTagWithOtherTag(other, TagsList.TagsLists.Teleport))
        {
            return;
        }

        // The explosion spawns at the closest point on the hit collider's bounding box to the
        // projectile.
        Vector3 myBoundPoint = other.gameObject.GetComponent<Collider>().ClosestPointOnBounds(transform.position);
        Instantiate(explosionEffect, myBoundPoint, Quaternion.identity);
        Destroy(this.gameObject);
    }
}
