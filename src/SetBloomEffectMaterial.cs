/*
 * Applies one glow material from a list to a mesh renderer, chosen by the selected BloomEffects
 * value. Awake requires exactly one list entry per enum member, and Start finds a renderer if none
 * is assigned, then picks the material whose name equals the enum name.
 */
using System.Collections.Generic;
using UnityEngine;

public class SetBloomEffectMaterial : MonoBehaviour
{
    [Header("Will search for a child with material and replace it with the selected material")]
    public BloomEffects bloomEffects;
    [Tooltip("If there is no material assigned, it will search for the children")]
    [SerializeField] private MeshRenderer meshToUpdateMaterial;
    [SerializeField] private List<Material> bloomEffectMaterials = new List<Material>();

    public enum BloomEffects
    {
        GlowBlue,
        GlowRed,
        GlowGreen,
        GlowYellow,
        GlowOrange,
    }

    private void Awake()
    {
        if (bloomEffectMaterials.Count < 1) {
            throw new MissingReferenceException("bloomEffectMaterials list is empty!");
        }

        if (bloomEffectMaterials.Count != System.Enum.GetNames(typeof(BloomEffects)).Length) {
            throw new System.MissingFieldException("There is one missing field from the list or the enum!");
        }
    }

    private void Start()
    {
        if (meshToUpdateMaterial == null) {
            // The true argument lets the search include inactive children.
            var component = GetComponentInChildren<MeshRenderer>(true);
            if (component == null) {
                throw new MissingReferenceException("No mesh renderer found!");
            } else {
                meshToUpdateMaterial = component;
            }
        }

        for (int i = 0; i < bloomEffectMaterials.Count; i++) {
            // GlowRed picks the material named GlowRed; if no name matches, the renderer keeps its
            // current material.
            if (bloomEffectMaterials[i].name == bloomEffects.ToString()) {
                meshToUpdateMaterial.material = bloomEffectMaterials[i];
                return;
            }
        }
    }
}
