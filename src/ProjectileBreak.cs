/*
 * Shows an item breaking: it spawns a VFX prefab, plays a break clip through PoolManager and can
 * destroy the object. Magical items skip all of it. The settings can come from the inspector or
 * from SetScriptFromGeneration at runtime.
 */
using PixelCrushers;
using UnityEngine;

public class ProjectileBreak : MonoBehaviour
{
    [HelpBox("The effect is used when the player is throwing an item and that the item has a chance to break.", PixelCrushers.HelpBoxMessageType.Info)]
    [Header("VFX effect that happens when the item is broken.")]
    [SerializeField]
    private GameObject vfxBroken;

    [Tooltip("If the projectile has a magical component, we ignore the destruction")]
    [SerializeField]
    private bool isMagical;

    [SerializeField]
    private AudioClip breakSFX;

    [Header("Projectile Options")]
    [Space(8f)]
    [Tooltip("If TRUE, the projectile doesn't do any sound or plays any VFXs")]
    [SerializeField]
    private bool isDestroySilent;

    public void SetScriptFromGeneration(GameObject brokenVfx, AudioClip audioClip, bool isMagic)
    {
        isMagical = isMagic;
        vfxBroken = brokenVfx;
        breakSFX = audioClip;
    }

    /// <summary>
    /// Exposes isDestroySilent to callers. DestroyItemWithFX itself does not read it.
    /// </summary>
    public void ReturnProjectileProperties(out bool isSilent)
    {
        isSilent = isDestroySilent;
    }

    public void DestroyItemWithFX(bool shouldDestroyGO)
    {
        // This early return also skips destruction, so a magical item survives even when
        // shouldDestroyGO is true.
        if (isMagical)
        {
            return;
        }

        if (vfxBroken)
        {
            Instantiate(vfxBroken, transform.position, transform.rotation);
            // The sound plays only when a VFX prefab is also assigned.
            if (breakSFX)
            {
                PoolManager.Instance.PlayClipAtPointSpawn(breakSFX, transform.position,
                    1,
                    1,
                    1f,
                    true,
                    false);
            }
        }

        if (shouldDestroyGO)
        {
            Destroy(this.gameObject);
        }
    }
}
