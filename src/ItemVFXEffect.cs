/*
 * Starts or hides an item's particle effect and point light when the item appears. Start resolves
 * the item's resource data and checks whether it has runes attached. If it does, ActivateEffect
 * colors every particle system, the light and a fresnel material with the item's icon color.
 * Otherwise the effect group and the light are switched off.
 */
using UnityEngine;

public class ItemVFXEffect : MonoBehaviour
{
    [SerializeField]
    private string itemName = string.Empty;
    [SerializeField]
    private GameObject vfxGroup;
    [SerializeField]
    private ParticleSystem vfxSystem;

    [Tooltip("The light that will be affected by the vfx")]
    [SerializeField]
    private Light customPointLight;

    [SerializeField]
    private UpdateItemMaterial updateMaterial;

    [SerializeField]
    private float fresnelAlphaValue = 0.9f;

    public Color Inventory3dItemColor { get; set; }

    // Start is called before the first frame update
    private void Start()
    {
        // The search includes inactive parents. An item placed by a loot spawner uses the resource
        // assigned there; otherwise it is looked up by itemName.
        LootRandomInstantiate lootRandomInstantiate = GetComponentInParent<LootRandomInstantiate>(true);
        ResourcesItem resourcesItem;
        if (lootRandomInstantiate == null)
        {
            resourcesItem = ResourceManager.Instance.ReturnItemInstance(itemName);
        }
        else
        {
            resourcesItem = lootRandomInstantiate.ResourceItemAssigned;
        }
        if (resourcesItem.HasRunesAttached())
        {
            ActivateEffect(UIColorItemIconTemplate.Instance.ReturnItemSpriteColor(resourcesItem));
        }
        else
        {
            vfxGroup.SetActive(false);
            customPointLight.gameObject.SetActive(false);
        }
    }

    private void ActivateEffect(Color color)
    {
        // Both references must be set or nothing happens at all, including the light and fresnel
        // updates.
        if (vfxGroup != null && vfxSystem != null)
        {
            if (!vfxGroup.activeSelf)
            {
                vfxGroup.SetActive(true);
            }

            var allParticles = vfxGroup.GetComponentsInChildren<ParticleSystem>(true);
            foreach (var particle in allParticles)
            {
                var main = particle.main;
                main.startColor = color;
                var emission = particle.emission;
                emission.enabled = true;
                // Only each key's color is replaced. Key times stay the same, so the gradient
                // becomes a single flat color. The edited key array is then written back to the
                // gradient, and the gradient to the module.
                var currentLifetimeColor = particle.colorOverLifetime.color.gradient;
                var colorKeys = currentLifetimeColor.colorKeys;
                for (int i = 0; i < currentLifetimeColor.colorKeys.Length; i++)
                {
                    colorKeys[i].color = color;
                }
                currentLifetimeColor.colorKeys = colorKeys;
                var colorLifetime = particle.colorOverLifetime;
                colorLifetime.color = currentLifetimeColor;
            }

            Color32 newColor = (Color32)color;

            vfxSystem.Play(true); ;
            customPointLight.color = color;
            customPointLight.gameObject.SetActive(true);
            // RGB comes from the item color, and alpha is the fraction scaled to a byte. For
            // example, 0.9 × 255 = 229.5, which the cast truncates to 229.
            updateMaterial.SetFresnel(true, new Color32(newColor.r, newColor.g, newColor.b, (byte)(fresnelAlphaValue * 255)));
        }
    }
}
