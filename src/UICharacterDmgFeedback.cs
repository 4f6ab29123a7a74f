/*
 * Drives two kinds of full-screen images. The first kind is damage vignettes (fire, ice, poison,
 * light, blood). Each one flashes to full alpha and then fades out in a coroutine. The second kind
 * is hazard overlays, which callers show or hide with SetHazardEffect and fade by adding alpha
 * steps through UpdateHazardEffect. Two dictionaries hold per-vignette flags. A hit that arrives
 * while a fade is running does not start a second coroutine. It sets a reset flag, and the running
 * coroutine then jumps back to full alpha.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UICharacterDmgFeedback : MonoBehaviour
{
    /// <summary>
    /// The first five named values after None are vignettes and the last four are hazards. None
    /// matches no case in any switch below.
    /// </summary>
    public enum DmgEffect { None, Fire, Ice, Poison, Light, Blood,PoisonHazard, UnderwaterHazard, SnowHazard, LavaHazard }
    /// <summary>
    /// True while a FadeDmgEffect coroutine for that effect is running, and checked by
    /// ControlCoroutine so the same image never gets two coroutines fading it.
    /// </summary>
    private Dictionary<DmgEffect, bool> IsVignetteEffectRunning { get; set; } = new Dictionary<DmgEffect, bool>();
    /// <summary>
    /// Set when a hit arrives during a running fade. The coroutine consumes it by clearing it and
    /// setting alpha back to 1.
    /// </summary>
    private Dictionary<DmgEffect, bool> IsVignetteEffectReset { get; set; } = new Dictionary<DmgEffect, bool>();
    [SerializeField]
    private Image iceEffect;
    [SerializeField]
    private Image poisonEffect;
    [SerializeField]
    private Image fireEffect;
    [SerializeField]
    private Image lightEffect;
    [SerializeField]
    private Image bloodEffect;
    [SerializeField]
    private Image poisonHazardEffect;
    [SerializeField]
    private Image underwaterHazardEffect;
    [SerializeField]
    private Image lavaHazardEffect;
    [SerializeField]
    private Image snowHazardEffect;
    /// <summary>
    /// Alpha lost per second. With the default of 1, a fade from 1 reaches the 0.1 snap point after
    /// about 0.9 seconds and then drops straight to 0.
    /// </summary>
    [SerializeField]
    private float fadeSpeed = 1f;
    /// <summary>
    /// Only assigned when empty, so the first enabled instance keeps the slot. Nothing in this
    /// class clears it.
    /// </summary>
    public static UICharacterDmgFeedback Instance { get; set; }
    private void OnEnable()
    {
        if (Instance == null)
        {

            Instance = this;
        }

        // Seeds both dictionaries with false for the five vignette effects only. The ContainsKey
        // checks make re-enabling harmless, and hazard values never get entries.
        if (!IsVignetteEffectRunning.ContainsKey(DmgEffect.Fire))
        {
            IsVignetteEffectRunning.Add(DmgEffect.Fire, false);
        }
        if (!IsVignetteEffectRunning.ContainsKey(DmgEffect.Ice))
        {
            IsVignetteEffectRunning.Add(DmgEffect.Ice, false);
        }
        if (!IsVignetteEffectRunning.ContainsKey(DmgEffect.Poison))
        {
            IsVignetteEffectRunning.Add(DmgEffect.Poison, false);
        }
        if (!IsVignetteEffectRunning.ContainsKey(DmgEffect.Light))
        {
            IsVignetteEffectRunning.Add(DmgEffect.Light, false);
        }
        if (!IsVignetteEffectRunning.ContainsKey(DmgEffect.Blood))
        {
            IsVignetteEffectRunning.Add(DmgEffect.Blood, false);
        }
        if (!IsVignetteEffectReset.ContainsKey(DmgEffect.Fire))
        {
            IsVignetteEffectReset.Add(DmgEffect.Fire, false);
        }
        if (!IsVignetteEffectReset.ContainsKey(DmgEffect.Ice))
        {
            IsVignetteEffectReset.Add(DmgEffect.Ice, false);
        }
        if (!IsVignetteEffectReset.ContainsKey(DmgEffect.Poison))
        {
            IsVignetteEffectReset.Add(DmgEffect.Poison, false);
        }
        if (!IsVignetteEffectReset.ContainsKey(DmgEffect.Light))
        {
            IsVignetteEffectReset.Add(DmgEffect.Light, false);
        }
        if (!IsVignetteEffectReset.ContainsKey(DmgEffect.Blood))
        {
            IsVignetteEffectReset.Add(DmgEffect.Blood, false);
        }
    }

    /// <summary>
    /// Copies the keys into a list because writing into a Dictionary while enumerating its live
    /// Keys collection throws. If a fade is cut off by disabling, its running flag stays true.
    /// Without this reset, ControlCoroutine would then only ever set the reset flag, and that
    /// effect would never start again.
    /// </summary>
    private void OnDisable()
    {
        // Coroutines stop when the component is disabled, so no fade is running afterwards.
        foreach (DmgEffect key in new List<DmgEffect>(IsVignetteEffectRunning.Keys))
        {
            IsVignetteEffectRunning[key] = false;
            IsVignetteEffectReset[key] = false;
        }
    }

    /// <summary>
    /// Hides all four hazard overlays and zeroes their alpha.
    /// </summary>
    public void ResetAllHazardEffets()
    {
        SetHazardEffect(DmgEffect.PoisonHazard, false);
        SetHazardEffect(DmgEffect.UnderwaterHazard, false);
        SetHazardEffect(DmgEffect.SnowHazard, false);
        SetHazardEffect(DmgEffect.LavaHazard, false);
    }

    /// <summary>
    /// Alpha is set to 0 whether the overlay is being shown or hidden, so a newly shown overlay
    /// starts invisible until UpdateHazardEffect raises it. Vignette values and None match no case
    /// and do nothing.
    /// </summary>
    public void SetHazardEffect(DmgEffect dmgEffect, bool isActive)
    {
        switch (dmgEffect)
        {
            case DmgEffect.PoisonHazard:
                poisonHazardEffect.color = new Color(poisonHazardEffect.color.r, poisonHazardEffect.color.g, poisonHazardEffect.color.b, 0f);
                poisonHazardEffect.gameObject.SetActive(isActive);
                break;
            case DmgEffect.UnderwaterHazard:
                underwaterHazardEffect.color = new Color(underwaterHazardEffect.color.r, underwaterHazardEffect.color.g, underwaterHazardEffect.color.b, 0f);
                underwaterHazardEffect.gameObject.SetActive(isActive);
                break;
            case DmgEffect.SnowHazard:
                snowHazardEffect.color = new Color(snowHazardEffect.color.r, snowHazardEffect.color.g, snowHazardEffect.color.b, 0f);
                snowHazardEffect.gameObject.SetActive(isActive);
                break;
            case DmgEffect.LavaHazard:
                lavaHazardEffect.color = new Color(lavaHazardEffect.color.r, lavaHazardEffect.color.g, lavaHazardEffect.color.b, 0f);
                lavaHazardEffect.gameObject.SetActive(isActive);
                break;

        }

    }

    /// <summary>
    /// Adds alphaValue to the current alpha, and a negative value lowers it. For example, 0.2 plus
    /// 0.05 gives 0.25. The sum is not clamped here, and non-hazard values do nothing.
    /// </summary>
    public void UpdateHazardEffect(DmgEffect dmgEffect, float alphaValue)
    {
        switch (dmgEffect)
        {
            case DmgEffect.PoisonHazard:
                poisonHazardEffect.color = new Color(poisonHazardEffect.color.r, poisonHazardEffect.color.g, poisonHazardEffect.color.b, poisonHazardEffect.color.a + alphaValue);
                break;
            case DmgEffect.UnderwaterHazard:
                underwaterHazardEffect.color = new Color(underwaterHazardEffect.color.r, underwaterHazardEffect.color.g, underwaterHazardEffect.color.b, underwaterHazardEffect.color.a + alphaValue);
                break;
            case DmgEffect.SnowHazard:
                snowHazardEffect.color = new Color(snowHazardEffect.color.r, snowHazardEffect.color.g, snowHazardEffect.color.b, snowHazardEffect.color.a + alphaValue);
                break;
            case DmgEffect.LavaHazard:
                lavaHazardEffect.color = new Color(lavaHazardEffect.color.r, lavaHazardEffect.color.g, lavaHazardEffect.color.b, lavaHazardEffect.color.a + alphaValue);
                break;

        }
    }

    /// <summary>
    /// Only the fire, ice and poison arcane spell types trigger a vignette. Every other spell type,
    /// including unlisted ones, falls through with no effect.
    /// </summary>
    public void SetSpellEffect(Spells spell)
    {
        switch (spell.spellTypeEnum)
        {
            case ResourcesEnum.SpellType.Arcane:
                break;
            case ResourcesEnum.SpellType.FireArcane:
                StartEffect(DmgEffect.Fire);
                break;
            case ResourcesEnum.SpellType.IceArcane:
                StartEffect(DmgEffect.Ice);
                break;
            case ResourcesEnum.SpellType.PoisonArcane:
                StartEffect(DmgEffect.Poison);
                break;
            case ResourcesEnum.SpellType.Heal:
                break;
            case ResourcesEnum.SpellType.Buff:
                break;
            case ResourcesEnum.SpellType.Damage:
                break;
            case ResourcesEnum.SpellType.LifeSteal:
                break;
            case ResourcesEnum.SpellType.Sprint:
                break;
            case ResourcesEnum.SpellType.ManaBoost:
                break;
            case ResourcesEnum.SpellType.AirArcane:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Maps each vignette value to its image. Hazard values and None are ignored.
    /// </summary>
    public void StartEffect(DmgEffect dmgEffect)
    {
        switch (dmgEffect)
        {
            case DmgEffect.Fire:
                ControlCoroutine(DmgEffect.Fire, fireEffect);
                break;
            case DmgEffect.Ice:
                ControlCoroutine(DmgEffect.Ice, iceEffect);
                break;
            case DmgEffect.Poison:
                ControlCoroutine(DmgEffect.Poison, poisonEffect);
                break;
            case DmgEffect.Light:
                ControlCoroutine(DmgEffect.Light, lightEffect);
                break;
            case DmgEffect.Blood:
                ControlCoroutine(DmgEffect.Blood, bloodEffect);
                break;
        }


    }

    /// <summary>
    /// Starts a fade when none is running for this effect. Otherwise it sets the reset flag so the
    /// running fade restarts at full alpha. A missing dictionary key logs an error instead of
    /// throwing.
    /// </summary>
    void ControlCoroutine(DmgEffect effect, Image image)
    {

        if (IsVignetteEffectRunning.ContainsKey(effect) && IsVignetteEffectReset.ContainsKey(effect))
        {
            if (!IsVignetteEffectRunning[effect])
            {
                StartCoroutine(FadeDmgEffect(effect, image));
            }
            else
            {
                IsVignetteEffectReset[effect] = true;
            }
        }
        else
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "Dictionary IsVignetteEffectRunning in UICharacterDmgFeedback doesn't contain the specified effect!" + effect.ToString());
        }
    }

    /// <summary>
    /// The running flag is set before the first yield, so a second hit in the same frame only sets
    /// the reset flag. The RGB values are captured once and kept for every frame.
    /// </summary>
    IEnumerator FadeDmgEffect(DmgEffect effect, Image image)
    {

        IsVignetteEffectRunning[effect] = true;
        image.color = new Color(image.color.r, image.color.g, image.color.b, 1);
        float alpha = 1f;
        Color color = image.color;

        image.gameObject.SetActive(true);

        // Each frame lowers alpha by deltaTime times fadeSpeed. At 60 frames per second with
        // fadeSpeed 1, that is about 0.0167 per frame. Once alpha falls below 0.1 it is set to 0.
        while (alpha > 0)
        {
            alpha -= Time.deltaTime * fadeSpeed;
            if (alpha < 0.1f)
            {
                alpha = 0;
            }
            image.color = new Color(color.r, color.g, color.b, alpha);
            // This check runs after alpha may already have been set to 0. A hit on the final frame
            // therefore sets alpha back to 1 and keeps the loop going instead of being lost.
            if (IsVignetteEffectReset[effect])
            {
                alpha = 1;
                IsVignetteEffectReset[effect] = false;
            }

            yield return null;
        }

        // Clears the running flag only after hiding the image, so the next StartEffect begins a
        // fresh coroutine.
        image.gameObject.SetActive(false);
        IsVignetteEffectRunning[effect] = false;
        yield return null;
    }
}
