/*
 * Replaces materials on weapon or armor renderers with one runtime copy of a template material,
 * once per component on its first enable. SetFresnel tints materials whose names contain Fresnel.
 * Renderers are searched under customRendererGroup, which defaults to this object, and
 * ObjectsToIgnore excludes single renderer objects.
 */
using System.Collections.Generic;
using UnityEngine;

public class UpdateItemMaterial : MonoBehaviour
{
    [SerializeField] public List<GameObject> ObjectsToIgnore = new List<GameObject>();
    [Tooltip("If the GameObject is empty, we use the script GO as the start of the search")]
    public GameObject customRendererGroup;

    [Tooltip("The material we will instanciate on the item to replace it.")]
    [SerializeField] Material newMaterial;

    [Tooltip("We only want to set it to TRUE when we want to have the same material for the Character Customization")]
    [SerializeField] private bool isForCharacterOnly;

    [Tooltip("Won't check if the materials have the same name and will force replace the materials")]
    [SerializeField] private bool forceMaterialUpdate;

    [Tooltip("If it is a resource, we won't update the material")]
    [SerializeField] private bool isWeaponOrArmor;

    private bool IsMaterialInstanciated { get; set; } = false;

    private void OnEnable()
    {
        if (IsMaterialInstanciated)
        {
            return;
        }

        if (!isWeaponOrArmor)
        {
            return;
        }

        // Set before the template null check, so later enables never retry, even when no template
        // was assigned.
        IsMaterialInstanciated = true;

        if (customRendererGroup == null) customRendererGroup = this.gameObject;

        Renderer[] renderers = customRendererGroup.GetComponentsInChildren<Renderer>(true);
        if (!this.newMaterial)
        {
            return;
        }
        // A single copy is shared by every slot this component replaces, and the template asset is
        // left untouched.
        Material newMaterial = Instantiate(this.newMaterial);
        newMaterial.name = this.newMaterial.ToString() + "Instance";

        // Character mode replaces the single material of each renderer that is not ignored,
        // whatever its name.
        if (isForCharacterOnly)
        {
            for (int i = 0; i < renderers.Length; i++)
            {
                if (!ReturnIfShouldIgnoreGameObject(renderers[i].gameObject))
                {
                    renderers[i].material = newMaterial;
                }
            }
            return;
        }

        foreach (Renderer item in renderers)
        {
            // The materials property gives an array copy, so slots are edited here and written
            // back through the assignment below.
            Material[] materials = item.materials;
            for (int i = 0; i < materials.Length; i++)
            {
                // Case-insensitive substring match, so a slot named "Steel (Instance)" matches a
                // template named "Steel". forceMaterialUpdate replaces every slot.
                if (materials[i].name.Contains(this.newMaterial.name, System.StringComparison.InvariantCultureIgnoreCase) || forceMaterialUpdate)
                {
                    if (!ReturnIfShouldIgnoreGameObject(item.gameObject))
                    {
                        materials[i] = newMaterial;
                    }
                }

            }
            item.materials = materials;
        }
    }

    /// <summary>
    /// Only the renderer's own GameObject is compared, so listing a parent does not exclude its
    /// children.
    /// </summary>
    private bool ReturnIfShouldIgnoreGameObject(GameObject go)
    {
        for (int i = 0; i < ObjectsToIgnore.Count; i++)
        {
            if (ObjectsToIgnore[i] == go)
            {
                return true;
            }
        }
        return false;
    }

    public void SetFresnel(bool isVisible, Color32 color)
    {
        if (customRendererGroup == null) customRendererGroup = this.gameObject;
        Renderer[] renderers = customRendererGroup.GetComponentsInChildren<Renderer>(true);

        foreach (Renderer item in renderers)
        {
            // Works on sharedMaterials, so the colour reaches every renderer using those material
            // assets. The "Fresnel" match is case-sensitive.
            for (int i = 0; i < item.sharedMaterials.Length; i++)
            {
                if (item.sharedMaterials[i].name.Contains("Fresnel"))
                {
                    if (isVisible)
                    {
                        item.sharedMaterials[i].SetColor("_Color", color);
                    }
                    else
                    {
                        item.sharedMaterials[i].SetColor("_Color", color);
                    }
                }
            }
        }
    }
}
