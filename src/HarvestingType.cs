/*
 * Describes a harvestable node: the tool class it needs, its size, the resource type it yields and
 * how close the player must be to it. HarvestingProgress reads the size through the two lookup
 * properties to get the hit count and the amount per step. In the editor, OnValidate tints the
 * rock and fragment renderers of Blacksmith nodes.
 */
using UnityEngine;

public class HarvestingType : MonoBehaviour
{
    [Header("Inform what kind of tool is needed to harvest the item")]
    public ResourcesEnum.CraftingToolRequirement harvestingClass;

    [ConditionalEnumHide(nameof(harvestingClass), (int)ResourcesEnum.CraftingToolRequirement.Blacksmith, HideInInspector = true)]
    public ResourcesEnum.FragmentType fragmentType;
    [ConditionalEnumHide(nameof(harvestingClass), (int)ResourcesEnum.CraftingToolRequirement.Blacksmith, HideInInspector = true), SerializeField]
    Color rocksColor;
    [ConditionalEnumHide(nameof(harvestingClass), (int)ResourcesEnum.CraftingToolRequirement.Blacksmith, HideInInspector = true), SerializeField]
    Renderer[] rockRenderers;


    [ConditionalEnumHide(nameof(harvestingClass), (int)ResourcesEnum.CraftingToolRequirement.Blacksmith, HideInInspector = true), SerializeField, ColorUsage(true, true)]
    Color32 fragmentsColor;
    [ConditionalEnumHide(nameof(harvestingClass), (int)ResourcesEnum.CraftingToolRequirement.Blacksmith, HideInInspector = true), SerializeField]
    Renderer[] fragmentsRenderers;

    [Header("Depending of the size, it will require more hits to destroy it")]
    public HarvestingSize HarvestingCustomSize;

    public enum HarvestingSize
    {
        None,
        Small,
        Medium,
        Large,
        XtraLarge,
        Huge,
        XtraHuge
    }

    public ResourcesEnum.RawType HarvestingCustomItemTypeRaw;
    public ResourcesEnum.RefinedType HarvestingCustomItemTypeRefined;

    [Header("Custom Properties"), Space(8)]
    public float maxInteractionDistance = 3.5f;

    /// <summary>
    /// Created lazily in OnValidate; these private fields are not serialized.
    /// </summary>
    MaterialPropertyBlock propertyRockBlock;
    MaterialPropertyBlock propertyFragmentBlock;
    /// <summary>
    /// Editor callback that runs when inspector values change; only Blacksmith nodes with a
    /// fragment type are tinted. Property blocks give each renderer its own colour without editing
    /// the shared materials, and fragments get the same value as both colour and emission.
    /// </summary>
    private void OnValidate()
    {
        if (fragmentType == ResourcesEnum.FragmentType.None || harvestingClass != ResourcesEnum.CraftingToolRequirement.Blacksmith)
            return;

        if (propertyRockBlock == null)
            propertyRockBlock = new MaterialPropertyBlock();

        if (propertyFragmentBlock == null)
            propertyFragmentBlock = new MaterialPropertyBlock();

        propertyRockBlock.SetColor("_Color", rocksColor);
        propertyFragmentBlock.SetColor("_Color", fragmentsColor);
        propertyFragmentBlock.SetColor("_EmissionColor", fragmentsColor);

        foreach (Renderer r in rockRenderers)
        {
            r.SetPropertyBlock(propertyRockBlock);
        }
        foreach (Renderer r in fragmentsRenderers)
        {
            r.SetPropertyBlock(propertyFragmentBlock);
        }
    }

    /// <summary>
    /// Total hits for a full harvest, by size. HarvestingProgress divides this by its mesh count to
    /// find when each step advances; for example, Large needs 9 hits over 3 meshes, so one step
    /// every 3 hits.
    /// </summary>
    public int ReturnCurrentHitNeededForCompleteHarvest
    {
        get
        {
            switch (HarvestingCustomSize)
            {
                case HarvestingSize.XtraHuge:
                    return 27;
                case HarvestingSize.Huge:
                    return 21;
                case HarvestingSize.XtraLarge:
                    return 15;
                case HarvestingSize.Large:
                    return 9;
                case HarvestingSize.Medium:
                    return 6;
                case HarvestingSize.Small:
                    return 3;
                case HarvestingSize.None:
                    return 1;
                default:
                    return 1;
            }
        }
    }

    /// <summary>
    /// Resources granted per step, not per node; None grants 0, while any unlisted value falls to
    /// the default of 1.
    /// </summary>
    public int ReturnCurrentCollectedHarvest
    {
        get
        {
            switch (HarvestingCustomSize)
            {
                case HarvestingSize.XtraHuge:
                    return 4;
                case HarvestingSize.Huge:
                    return 3;
                case HarvestingSize.XtraLarge:
                    return 2;
                case HarvestingSize.Large:
                    return 2;
                case HarvestingSize.Medium:
                    return 1;
                case HarvestingSize.Small:
                    return 1;
                case HarvestingSize.None:
                    return 0;
                default:
                    return 1;
            }
        }
    }
}
