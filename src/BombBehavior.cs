/*
 * Makes a thrown bomb explode on its first trigger contact. Once generated, the bomb is wired to
 * its components and effects, and EnableBehavior arms it when thrown and fills in the projectile
 * data from the item catalogue. Before it is armed, trigger contacts are ignored. Once armed, a
 * contact spawns a single or multi-bomb effect and destroys the bomb after destroyDelay.
 */
using UnityEngine;

public class BombBehavior : MonoBehaviour
{
    [SerializeField] private float destroyDelay = 0.1f;
    [SerializeField][Tooltip("For a single bomb explosion")] private GameObject explosionVfx;
    [Tooltip("For multiple bombs explosion")][SerializeField] private GameObject explosionVfxMultiItems;
    [SerializeField] private TriggerCallParent triggerCallParent;
    [SerializeField] private ProjectileOwner owner;
    public bool IsBombThrown { get; set; }
    private bool IsMultipleBombs { get; set; }

    /// <summary>
    /// Looks up components on this same GameObject, so it must run on the bomb object that has
    /// TriggerCallParent and ProjectileOwner.
    /// </summary>
    public void SetScriptFromGeneration(GameObject vfxExplosion, GameObject vfxExplosionMulti)
    {
        triggerCallParent = GetComponent<TriggerCallParent>();
        owner = GetComponent<ProjectileOwner>();
        explosionVfx = vfxExplosion;
        explosionVfxMultiItems = vfxExplosionMulti;
    }

    /// <summary>
    /// nbOfBombThrown chooses the effect: 1 uses the single effect and 2 or more use the multi
    /// effect.
    /// </summary>
    public void EnableBehavior(int nbOfBombThrown)
    {

        IsBombThrown = true;
        IsMultipleBombs = nbOfBombThrown > 1;
        if (triggerCallParent)
        {
            triggerCallParent.enabled = false;
        }
        if (owner)
        {
            // The item is found by this GameObject's name, so the object's name must match a
            // resource item for the spell lookup.
            ResourcesItem myResourcesItem = ResourceManager.Instance.ReturnItemInstance(this.name);
            owner.NbOfItems = nbOfBombThrown;
            owner.MySpell = SpellsManager.Instance.ReturnSerializedSpell(myResourcesItem.spellUsed);
            owner.IsMagicalProjectile = true;
            owner.SpellPower = myResourcesItem.spellPowerIndex;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!IsBombThrown) { return; }

        // Instantiate a VFX at the location when the bomb enters the trigger
        Instantiate(IsMultipleBombs ? explosionVfxMultiItems : explosionVfx, this.transform.position, Quaternion.identity);

        // Destroy the bomb's parent GameObject
        if (transform.parent != null && transform.parent.name == this.name)
        {
            // A parent with the same name as this object is treated as the bomb's wrapper and
            // destroyed with it. Otherwise only this object is destroyed.
            Destroy(gameObject.transform.parent.gameObject, destroyDelay);
        }
        else
        {
            Destroy(gameObject, destroyDelay);
        }

    }
}
