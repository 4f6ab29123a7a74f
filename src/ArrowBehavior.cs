/*
 * Drives a thrown arrow or bolt. Once armed, it spawns a VFX that follows it. On its first counted
 * trigger contact it spawns an explosion VFX and, unless swapping is turned off, drops a pickup
 * wooden arrow or bolt and destroys itself. EnableBehavior arms a generated arrow and fills its
 * ProjectileOwner from its resource entry and spell, while UpdateArrowBehavior arms one fired by a
 * trap without the swap.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ArrowBehavior : MonoBehaviour
{
    [TooltipAttribute("For a single arrow explosion")]
    [SerializeField]
    private GameObject explosionVfx;

    [SerializeField]
    [Tooltip("VFX for the arrow that has a custom property")]
    private GameObject vfxEffect;

    

    /// <summary>
    /// Child VFX instance made by SpawnVFXEffect and destroyed on impact.
    /// </summary>
    private GameObject spawnedVfxEffect;

    /// <summary>
    /// Stays at the world origin until SetExplosionPosition is called, so that call must come
    /// before impact.
    /// </summary>
    private Vector3 explosionPosition;

    [SerializeField]
    private float destroyDelay = 0.1f;

    [SerializeField]
    private TriggerCallParent triggerCallParent;

    [SerializeField]
    private ProjectileOwner owner;

    [SerializeField]
    [Tooltip("This is the max amount of arrows that can be thrown in one shot")]
    private int maxNbOfArrowsThrown = 1;

    public bool IsArrowThrown { get; set; }


    [TooltipAttribute("If the arrow is thrown from a trap, we don't want to swap the arrow")]
    public bool ShouldSwapArrowOnDestroy { get; set; } = true;
    
    private bool IsArrow { get; set; }

    /// <summary>
    /// Latches on the first counted contact so later overlaps spawn no further explosions or
    /// pickups.
    /// </summary>
    private bool EnterOnce { get; set; }

    /// <summary>
    /// Used when the arrow is built at runtime: picks up the components on this GameObject and
    /// stores the VFX prefabs.
    /// </summary>
    public void SetScriptFromGeneration(GameObject vfxExplosion, GameObject vfxItemEffect)
    {
        triggerCallParent = GetComponent<TriggerCallParent>();
        owner = GetComponent<ProjectileOwner>();

        explosionVfx = vfxExplosion;
        vfxEffect = vfxItemEffect;
    }

    public void EnableBehavior()
    {
        IsArrowThrown = true;

        //We need to set the following variables when we spawn a usable arrow.
        if (owner)
        {
            // The resource item is looked up by this GameObject's name, so that name must match an
            // item entry.
            ResourcesItem item = ResourceManager.Instance.ReturnItemInstance(this.name);

            owner.NbOfItems = maxNbOfArrowsThrown;
            owner.MySpell = SpellsManager.Instance.ReturnSerializedSpell(item.spellUsed);
            owner.IsMagicalProjectile = true;
            owner.IsPhysicalProjectile = true;
            owner.SpellPower = item.spellPowerIndex;

            // Decides whether SwapArrow drops a wooden arrow or a wooden bolt.
            IsArrow = item.weaponTypeEnum == ResourcesEnum.WeaponType.Arrow;

            SpawnVFXEffect();
        }
    }

    private void SpawnVFXEffect()
    {
        spawnedVfxEffect = Instantiate(vfxEffect, transform.position, Quaternion.identity, transform);
    }

    public void SetExplosionPosition(Vector3 impactPosition)
    {
        explosionPosition = impactPosition;
    }

    public void UpdateArrowBehavior(ProjectileOwner owner)
    {
        IsArrowThrown = true;
        // Trap arrows skip SwapArrow, so this script neither drops a pickup for them nor destroys
        // them.
        ShouldSwapArrowOnDestroy = false;
        
        owner.NbOfItems = maxNbOfArrowsThrown;
        owner.IsPhysicalProjectile = true;
        
        SpawnVFXEffect();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (TagsList.ReturnIfIgnoreConfigColliderTags(other)) 
            return;
        
        if (!IsArrowThrown) 
            return;

        if (EnterOnce)
            return;

        EnterOnce = true;

        Instantiate(explosionVfx, explosionPosition, Quaternion.identity);

        if (spawnedVfxEffect)
        {
            Destroy(spawnedVfxEffect);
        }

        if (ShouldSwapArrowOnDestroy)
        {
            StartCoroutine(SwapArrow());
        }
    }

    private IEnumerator SwapArrow()
    {
        yield return new WaitForEndOfFrame();

        ResourcesEnum.LootableItems myLoot;

        if (IsArrow)
        {
            myLoot = new ResourcesEnum.LootableItems()
            {
                ProjectileType = ResourcesEnum.ProjectileType.WoodenArrow,
                nbOfItem = 1
            };
        }
        else
        {
            myLoot = new ResourcesEnum.LootableItems()
            {
                ProjectileType = ResourcesEnum.ProjectileType.WoodenBolt,
                nbOfItem = 1
            };
        }

        List<string> spawnedItemNames;
        LootSpawn.SpawnItem(myLoot, this.transform.position, out spawnedItemNames);

        // When this arrow sits under a parent with the same name, the parent is destroyed so the
        // whole arrow goes; otherwise only this object is, in both cases after destroyDelay
        // seconds.
        if (gameObject.transform.parent.name == this.name)
            Destroy(this.gameObject.transform.parent.gameObject,destroyDelay);
        else 
            Destroy(this.gameObject, destroyDelay);
    }
}
