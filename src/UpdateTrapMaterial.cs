/*
 * Colours a trap from its spell type one frame after start. A projectile hole tints its particle
 * effects. Otherwise a ColorPropertySetter gets the spell colour as emission or decal colour, and
 * each child light copies the emission colour. A None spell type on the hole or the receptacle
 * aborts with an error.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

[RequireComponent(typeof(ColorPropertySetter))]
public class UpdateTrapMaterial : MonoBehaviour
{
    [SerializeField, ConditionalHide("isSpellReceptacle", true)] SpellReceptacle spellReceptacle;
    [SerializeField, ConditionalHide("isSpellReceptacle", true, true)] bool isSpellReceptacle = true;
    [SerializeField, ConditionalHide("isSpellReceptacle", true, true)] bool isProjectileSpellHole;
    [SerializeField, ConditionalHide("isProjectileSpellHole", true)] ProjectileHole spellProjectileHole;
    [SerializeField, ConditionalHide("isProjectileSpellHole", true)] List<GameObject> vfxFeedback;
    List<ParticleSystem> myVFXSystem;
    [SerializeField] float intensityHDR = 2.5f;
    [SerializeField, ConditionalHide("isProjectileSpellHole", true, true)] ResourcesEnum.SpellType spellEffectType;
    [Tooltip("If TRUE, the decal will be set to the same color as the spell effect type.")]
    [SerializeField, ConditionalHide("isProjectileSpellHole", true, true)] bool isDecalTrapEffect = false;
    [SerializeField] float decalAlphaValue = 0.2f;
    ColorPropertySetter colorSetter;

    void Awake()
    {
        colorSetter = GetComponent<ColorPropertySetter>();
    }

    IEnumerator Start()
    {
        // Waiting one frame reads the spell types only after every Start of the first frame has
        // run.
        yield return null;
        // The hole is checked before the receptacle, so with both flags set an empty hole type
        // aborts first.
        if (isProjectileSpellHole && spellProjectileHole.spellType == ResourcesEnum.SpellType.None)
        {
            Utils.DebugCustomDisplay(true, spellProjectileHole.gameObject, Utils.DebugCode.Error, "Can't assign color to spell projectile hole - Aborting! " + spellProjectileHole.gameObject.name, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            yield break;
        }

        if (isSpellReceptacle && spellReceptacle.spellType == ResourcesEnum.SpellType.None)
        {
            Utils.DebugCustomDisplay(true, spellReceptacle.gameObject, Utils.DebugCode.Error, "Can't assign color to spell receptacle - Aborting! " + spellReceptacle.gameObject.name,Utils.DebugCode.Informative,"", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            yield break;
        }

        // Projectile holes only take the VFX path, so the colour setter and the lights are left
        // unchanged.
        if (isProjectileSpellHole)
        {
            SetVFXColors(SpellColor.Instance.ReturnSpellColor(spellProjectileHole.spellType));
            yield break;
        }

        // With isSpellReceptacle false, the colour comes from spellEffectType.
        SetColorSetter(isSpellReceptacle ? spellReceptacle.spellType : spellEffectType);

        Light[] lights = GetComponentsInChildren<Light>(true);

        // Inactive lights are included, and each reads the emission colour that SetColorSetter
        // just stored.
        foreach (Light child in lights)
        {
            child.color = colorSetter.EmissionColor;
        }
    }

    /// <summary>
    /// Update color of emission color depending of the color saved in the SpellColor
    /// </summary>
    /// <param name="spellType"></param>
    private void SetColorSetter(ResourcesEnum.SpellType spellType)
    {
        colorSetter.EmissionColor = SpellColor.Instance.ReturnSpellColor(spellType);

        // The non-decal mode sets the emission intensity. Decal mode keeps the spell colour but
        // replaces its alpha, so with decalAlphaValue 0.2 it becomes (r, g, b, 0.2), and the
        // intensity is left as it was.
        if (!isDecalTrapEffect)
        {
            colorSetter.EmissionIntensity = intensityHDR;
        }
        else
        {
            colorSetter.MaterialColor = SpellColor.Instance.ReturnSpellColor(spellType);
            colorSetter.MaterialColor = new Color(colorSetter.MaterialColor.r, colorSetter.MaterialColor.g, colorSetter.MaterialColor.b, decalAlphaValue);
        }

        // The values are applied by SetPropertiesFromScript, called after block attributes are
        // enabled.
        colorSetter.enableBlockAttributes = true;
        colorSetter.SetPropertiesFromScript();
    }

    void SetVFXColors(Color spellColor)
    {
        // The list is rebuilt on each call from active particle systems only, because
        // GetComponentsInChildren without true skips inactive ones.
        if (isProjectileSpellHole && vfxFeedback != null && vfxFeedback.Count > 0)
        {
            myVFXSystem = new List<ParticleSystem>();
            for (int i = 0; i < vfxFeedback.Count; i++)
            {
                myVFXSystem.AddRange(vfxFeedback[i].GetComponentsInChildren<ParticleSystem>());
            }
        }

        // With no feedback objects the list stays null and no colour is applied.
        if (myVFXSystem != null && myVFXSystem.Count > 0)
        {
            Utils.SetVFXColors(spellColor, myVFXSystem);
        }
    }
}
