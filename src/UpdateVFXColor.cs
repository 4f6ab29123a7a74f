/*
 * On Awake, gathers the particle systems under each object in vfxFeedback and colours them with
 * either the crafting UI's colour for resourceType or the inspector colour.
 */
using System.Collections.Generic;
using UnityEngine;
using static ResourcesEnum;

public class UpdateVFXColor : MonoBehaviour
{
    [Tooltip("The group containing the vfxs")]
    [SerializeField] List<GameObject> vfxFeedback;
    [Tooltip("The new color for the vfxs")]
    public Color color = Color.white;
    [Tooltip("The resource type you want to use for the vfxs")]
    public RawType resourceType;

    private void Awake()
    {
        SetVFXColors();
    }

    void SetVFXColors()
    {
        List<ParticleSystem> myVFXSystem = new List<ParticleSystem>();

        if (vfxFeedback != null && vfxFeedback.Count > 0)
        {
            for (int i = 0; i < vfxFeedback.Count; i++)
            {
                // Only active particle systems are gathered, and an empty list is still passed on.
                myVFXSystem.AddRange(vfxFeedback[i].GetComponentsInChildren<ParticleSystem>());
            }
        }

        Utils.SetVFXColors(ReturnColor(), myVFXSystem);
    }

    /// <summary>
    /// Return the color of the selected resource type, or the default color if none is set
    /// </summary>
    /// <returns></returns>
    Color ReturnColor()
    {
        UIColorCraftingResources uiColorCrafting = FindAnyObjectByType<UIColorCraftingResources>();

        // Falls back to color when no UIColorCraftingResources is loaded or resourceType is None.
        if (uiColorCrafting != null && resourceType !=  RawType.None)
        {
            return uiColorCrafting.ReturnSelectedColor(resourceType);
        }

        return color;
    }

}
