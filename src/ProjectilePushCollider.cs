/*
 * Tracks the projectile colliders currently inside this object's box trigger and reports whether
 * the player is touching one. OnTriggerEnter records each collider tagged Projectiles once,
 * together with a child MeshRenderer named "Mesh" or tagged as a visual loot drop. OnTriggerExit
 * removes it, and OnDisable empties the list. IsPlayerTouchingProjectile first needs a tracked
 * renderer visible on screen, then prunes stale entries, and answers whether any remain.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ProjectilePushCollider : MonoBehaviour
{
    class ProjectilePushColliderData
    {
        public Collider collider;
        public MeshRenderer meshRenderer;
    }
    BoxCollider boxCollider;
    List<ProjectilePushColliderData> lootColliders = new List<ProjectilePushColliderData>();
    void Awake()
    {
        boxCollider = GetComponent<BoxCollider>();
    }
    void OnDisable()
    {
        lootColliders.Clear();
    }
    bool ReturnIfAnyColliderVisible()
    {
        for (int i = 0; i < lootColliders.Count; i++)
        {
            if (lootColliders[i] != null && lootColliders[i].meshRenderer != null && lootColliders[i].meshRenderer.isVisible)
                return true;
        }
        return false;
    }

    public bool IsPlayerTouchingProjectile()
    {
        //return false if all the loots are not visible on screen.
        if (!ReturnIfAnyColliderVisible()) return false;

        //Create a list of loot colliders
        this.ValidateIfBoundsContainsColliders();
        return lootColliders.Count > 0;
    }
    void ValidateIfBoundsContainsColliders()
    {
        for (int i = 0; i < lootColliders.Count; i++)
        {
            // An entry is kept only if its collider's transform position lies inside the box
            // bounds and it has a renderer, so loot with no matching visual mesh never counts.
            if (lootColliders[i] != null && lootColliders[i].meshRenderer != null && lootColliders[i].collider != null && boxCollider.bounds.Contains(lootColliders[i].collider.transform.position))
            {
                continue;
            }
            lootColliders.RemoveAt(i);
            // Step back after RemoveAt so the element shifted into slot i is still checked.
            i--;
        }
    }
    void OnTriggerEnter(Collider other)
    {
        if (TagsList.CompareColliderTagWithOtherTag(other, TagsList.TagsLists.Projectiles))
        {
            //only adding an item once to the list
            if (lootColliders.Where(x => x.collider == other).Count() < 1)
            {
                ProjectilePushColliderData ppcData = new ProjectilePushColliderData();
                ppcData.collider = other;
                // FirstOrDefault leaves meshRenderer null when no child matches; such entries
                // never count as visible and are removed at the next validation.
                ppcData.meshRenderer = other.GetComponentsInChildren<MeshRenderer>().Where(x => x.name == "Mesh" || x.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.InGameLootVisualDrop))).FirstOrDefault();//We only want visual assets loot

                lootColliders.Add(ppcData);
            }
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (TagsList.CompareColliderTagWithOtherTag(other, TagsList.TagsLists.Projectiles))
        {
            lootColliders.RemoveAll(x => x.collider == other);
        }
    }
}
