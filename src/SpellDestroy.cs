/*
 * Ends a projectile when it enters a trigger that passes the filters: it stops the movement,
 * starts the explosion, disables the collider and destroys the object after destroyDelay. The
 * filters run in order: missing owner, config-ignored tags, owner-ignore, then spell-ignore tags.
 * The last filter gets the optional extra tag and, for creature or trap casters, the Enemy tag.
 */
using UnityEngine;

public class SpellDestroy : MonoBehaviour
{
    [SerializeField] float destroyDelay = 2f;
    /// <summary>
    /// In some cases (phyricmaster spawing magical orb), we need to avoid an spell to collide with creature
    /// </summary>
    [Tooltip("If we need the spell to collide with specific items (default is environment and wall)")]
    [SerializeField] bool shouldCheckExtraTag = false;
    [ConditionalHide("shouldCheckExtraTag", true)]
    [SerializeField] TagsList.TagsLists extraTag = TagsList.TagsLists.Ground;
    /// <summary>
    /// Passed on only when a creature or trap cast the spell.
    /// </summary>
    private TagsList.TagsLists additionalCreatureTag = TagsList.TagsLists.Enemy;

    ProjectileOwner ProjectileOwner { get; set; }
    MoveProjectile MoveProjectile { get; set; }
    SpellExplosion SpellExplosion { get; set; }
    Collider Collider { get; set; }

    //if spell is cast by an enemy.
    bool isEnemyOrTrapCastingSpell = false;

    private void Start()
    {
        ProjectileOwner = GetComponentInChildren<ProjectileOwner>();
        MoveProjectile = GetComponent<MoveProjectile>();
        SpellExplosion = GetComponent<SpellExplosion>();
        Collider = GetComponent<Collider>();
    }

    /// <summary>
    /// SpellEffect calls this with the Player tag on spells cast by a creature or trap.
    /// </summary>
    public void UpdateColliderExtraTag(bool checkExtraTag, TagsList.TagsLists extraTagForCollider)
    {
        shouldCheckExtraTag = checkExtraTag;
        extraTag = extraTagForCollider;
    }

    private void OnTriggerEnter(Collider other)
    {
        // The owner is looked up in Start, so triggers before Start return here.
        if (ProjectileOwner == null)
        {
            return;
        }
        if (TagsList.ReturnIfIgnoreConfigColliderTags(other))
        {
            return;
        }
        if (ProjectileOwner.ReturnIfSpellIgnoreOwner())
        {
            return;
        }
        if (ProjectileOwner.Creature != null || ProjectileOwner.IsTrap)
        {
            // Nothing resets the flag, so once set it stays set for this component.
            isEnemyOrTrapCastingSpell = true;
        }
        if (TagsList.ReturnSpellsIgnoreCollidersTag(other, shouldCheckExtraTag ? extraTag : null,
                                                    isEnemyOrTrapCastingSpell ? additionalCreatureTag : null))
        {
            return;
        }

        if (MoveProjectile)
        {
            MoveProjectile.StopMovement();
        }

        if (SpellExplosion)
        {
            SpellExplosion.DestroyEffect();
        }
        if (Collider)
        {
            Collider.enabled = false;
        }
        Destroy(gameObject, destroyDelay);
    }
}
