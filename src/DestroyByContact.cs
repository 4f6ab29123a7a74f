/*
 * Ends a projectile's life when its trigger touches any collider not tagged Teleport, optionally
 * spawning an explosion first. Start reads from child components whether the projectile is a spell
 * and whether it is silent. OnTriggerEnter then either clears those flags and hands the object
 * back to PoolManager, or destroys it, with a delay for spells. Nothing happens unless autoDestroy
 * is set.
 */
using UnityEngine;

/// <summary>
/// Responsible for destroying the projectile when it collides with another collider.
/// </summary>
public class DestroyByContact : MonoBehaviour
{
    [Tooltip("If true, the projectile will be recycled and reused by the pool manager instead of destroyed.")]
    [SerializeField, Header("Pool Attributes")]
    private bool recycleProjectile;

    [Tooltip("The child game object to destroy on pooling. Added when the container is spawned.")]
    public GameObject GameObjectToDestroyOnPooling;

    [Header("Explosion happens when the collider touches another collider")]
    [SerializeField]
    private GameObject explosion;
    [SerializeField] [ConditionalHide("recycleProjectile", true, true)]
    private bool autoDestroy;
    [SerializeField]
    private bool playExplosion;

    [Tooltip("If the projectile is a spell, we need to wait a bit before destroying it")]
    [SerializeField] [ConditionalHide("recycleProjectile", true, true)]
    private float delayBeforeDestroy = 0.1f;

    private bool IsSpell { get; set; }
    private bool isProjectileSilent;

    private void Start()
    {
        // Is it a spell?
        ProjectileOwner projectileOwner = GetComponentInChildren<ProjectileOwner>(true);
        // The true argument includes inactive children, so the components are found even when
        // their objects start disabled.
        ProjectileBreak projectileBreak = GetComponentInChildren<ProjectileBreak>(true);
        if (projectileBreak != null)
        {
            projectileBreak.ReturnProjectileProperties(out bool isSilent);
            isProjectileSilent = isSilent;
        }
        // Without a ProjectileOwner, IsSpell stays false, so an explosion can play and destruction
        // happens without delay.
        if (projectileOwner)
        {
            IsSpell = projectileOwner.IsMagicalProjectile;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Are we allowing destruction on collider delegation?
        if (!autoDestroy)
            return;

        // Colliders tagged Teleport pass through without triggering an explosion, recycling or
        // destruction.
        if (!other.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Teleport)))
        {
            // Create explosion.
            if (playExplosion && !IsSpell && !isProjectileSilent)
                Instantiate(explosion, transform.position, transform.rotation);

            // Dynamic object pool takes over here.
            if (recycleProjectile)
            {
                // The flags are cleared before recycling because Start runs only once per
                // component, so a reused instance does not read them again.
                ResetProjectileAttributes();
                PoolManager.Instance.RecyclePoolItem(gameObject);
            }
            else
                Destroy(gameObject, (IsSpell) ? delayBeforeDestroy : 0);
        }
    }

    private void ResetProjectileAttributes()
    {
        // Destroy the children object managed by the Dynamic Object Pool system.
        if (GameObjectToDestroyOnPooling != null)
            Destroy(GameObjectToDestroyOnPooling);

        IsSpell = false;
        isProjectileSilent = false;
    }
}
