/*
 * Holds a per-asset list of inspector-edited settings and answers lookups by asset name: whether
 * to skip an asset, which scripts to add, which VFX and audio to attach, and what scale to use.
 * Each query scans the list for the first entry whose name matches exactly. When nothing matches,
 * the bool queries yield false, the out parameters come back null or false, and the scale falls
 * back to one. Duplicate names are allowed, but only the first matching row is ever read.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AssetGeneratorConfiguration : MonoBehaviour
{
    /// <summary>
    /// One inspector row; its name is the key that every query compares, with an exact and
    /// case-sensitive string match, against the item name it is given.
    /// </summary>
    [System.Serializable]
    public class AssetProperty
    {
        public string name;
        public bool shouldExcludeFromGeneration;
        public bool shouldDisableRandomRotationScript;
        [Space(6f)]
        [Tooltip("Mostly for projectiles")]
        public bool includeScriptProjectileRotate;
        [Tooltip("Only for the bombs (fire, ice, etc.)")]
        public bool includeScriptBombBehavior;
        [ConditionalHide(nameof(includeScriptBombBehavior), true)]
        public GameObject prefabVFXExplosion;
        [ConditionalHide(nameof(includeScriptBombBehavior), true)]
        public GameObject prefabVFXExplosionLarge;
        [Tooltip("Only for the magical arrows and bolt (fire, ice, etc.)")]
        public bool includeScriptArrowBehavior;
        public bool includeScriptProjectileBreak;
        public bool isProjectileMagical;
        [ConditionalHide(nameof(isProjectileMagical), true)]
        public GameObject prefabVFXMagic;
        [ConditionalHide(nameof(isProjectileMagical), true)]
        public GameObject prefabVFXMagicThrowEffect;
        [ConditionalHide(nameof(isProjectileMagical), true, true)]
        public GameObject prefabVFXBroken;
        [ConditionalHide(nameof(isProjectileMagical), true, true)]
        public AudioClip audioClipVFXBroken;
        public bool includeScriptProjectileOwner;
        [Space(6f)]
        public Vector3 scaleValue = new Vector3(1f, 1f, 1f);
    }

    public List<AssetProperty> assetsPropertyList = new List<AssetProperty>();

    /// <summary>
    /// Looks up the exact item name first, and only on a miss with a non-empty itemType retries
    /// using itemType as the key, so a row named after a type acts as a shared default. Example: no
    /// row for "Sword_A" but a row "Sword" with scale (2,2,2), called with itemType "Sword",
    /// returns (2,2,2); with neither row present it returns (1,1,1).
    /// </summary>
    public Vector3 ReturnScaleValue(string itemName, string itemType = "")
    {
        var assetProperty = assetsPropertyList.Where(x => x.name == itemName).FirstOrDefault();

        if (string.IsNullOrEmpty(itemType) == false && assetProperty == null)
        {
            assetProperty = assetsPropertyList.Where(x => x.name == itemType).FirstOrDefault();
        }

        if (assetProperty != null)
        {
            return assetProperty.scaleValue;
        }
        
        return new Vector3(1f, 1f, 1f);
    }
    
    public bool ShouldIncludeScriptProjectileRotate(string itemName)
    {
        // FirstOrDefault on the projected bools returns false both when no row matches and when
        // the row's flag is false, so callers cannot tell these apart; the same holds for the
        // other single-bool queries.
        return assetsPropertyList.Where(x => x.name == itemName).Select(x => x.includeScriptProjectileRotate).FirstOrDefault();
    }
    
    public bool ShouldExcludeFromGeneration(string itemName)
    {
        return assetsPropertyList.Where(x => x.name == itemName).Select(x => x.shouldExcludeFromGeneration).FirstOrDefault();
    }
    
    public bool ShouldDisableScriptRandomRotation(string itemName)
    {
        return assetsPropertyList.Where(x => x.name == itemName).Select(x => x.shouldDisableRandomRotationScript).FirstOrDefault();
    }
    
    /// <summary>
    /// Returns the row's includeScriptProjectileBreak flag and hands back its broken VFX, broken
    /// audio and magical flag; a matched row fills the out values even when the returned flag is
    /// false.
    /// </summary>
    public bool ShouldIncludeScriptProjectileBreak(string itemName, out GameObject vfxBreak, out AudioClip vfxAudio, out bool isProjectileMagical)
    {
        var assetProperty = assetsPropertyList.Where(x => x.name == itemName).FirstOrDefault();
        // Out parameters must all be assigned before returning, so the no-match path sets each one
        // to null or false.
        if (assetProperty == null)
        {
            vfxAudio = null;
            isProjectileMagical = false;
            vfxBreak = null;
            return false;
        }
        
        vfxBreak = assetProperty.prefabVFXBroken;
        vfxAudio = assetProperty.audioClipVFXBroken;
        isProjectileMagical = assetProperty.isProjectileMagical;
        
        return assetProperty.includeScriptProjectileBreak;
    }
    
    /// <summary>
    /// Same pattern for bombs: both explosion prefabs come out whenever a row matches, and the bomb
    /// flag is the return value.
    /// </summary>
    public bool ShouldIncludeScriptBombBehavior(string itemName, out GameObject vfxBreak, out GameObject vfxBreakLarge)
    {
        var assetProperty = assetsPropertyList.Where(x => x.name == itemName).FirstOrDefault();
        if (assetProperty == null)
        {
            vfxBreak = null;
            vfxBreakLarge = null;
            return false;
        }
        
        vfxBreak = assetProperty.prefabVFXExplosion;
        vfxBreakLarge = assetProperty.prefabVFXExplosionLarge;
        return assetProperty.includeScriptBombBehavior;
    }

    public bool ShouldIncludeScriptProjectileOwner(string itemName)
    {
        return assetsPropertyList.Where(x => x.name == itemName).Select(x => x.includeScriptProjectileOwner).FirstOrDefault();
    }
    
    /// <summary>
    /// For arrows, vfxExplosion receives prefabVFXMagic and vfxEffect receives
    /// prefabVFXMagicThrowEffect, not the broken or explosion prefabs.
    /// </summary>
    public bool ShouldIncludeScriptArrowBehavior(string itemName, out GameObject vfxExplosion, out GameObject vfxEffect)
    {
        var assetProperty = assetsPropertyList.Where(x => x.name == itemName).FirstOrDefault();
        if (assetProperty == null)
        {
            vfxExplosion = null;
            vfxEffect = null;
            return false;
        }
        
        vfxExplosion = assetProperty.prefabVFXMagic;
        vfxEffect = assetProperty.prefabVFXMagicThrowEffect;
        return assetProperty.includeScriptArrowBehavior;
    }
}
