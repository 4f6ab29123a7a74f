/*
 * Plays the visual and audio feedback for a player's attack. Start waits for
 * PlayerMovement.Instance, then fills a pool with one instance of each weapon-effect prefab, plus
 * one shield effect, under the player transform. StartVFXSlashEffect picks an effect type from the
 * item, and EnablePrefabEffect plays the matching audio, then reuses an inactive pooled instance
 * or instantiates a new one. DisableSlashes destroys and empties that pool. PlayAudio chooses a
 * random clip per SlashAudioType and swaps in the underwater set when the hazard is water.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Add components to player slashes prefab:
/// 1- The gameobject with this script
/// 2- Each slashes
/// </summary>
public class PlayerSlashes : MonoBehaviour
{
    [Header("Sprites for attack effects")]
    [SerializeField]
    private GameObject slashLeft;
    private Image slashLeftSprite;
    private RectTransform slashLeftRect;
    [SerializeField]
    private GameObject slashRight;
    private Image slashRightSprite;
    private RectTransform slashRightRect;
    [SerializeField]
    private GameObject slashUp;
    private Image slashUpSprite;
    private RectTransform slashUpRect;
    [Header("Special VFX for shield and parry effects")]
    [SerializeField]
    private GameObject shieldEffect;
    private GameObject ShieldEffect { get; set; }
    [Tooltip("Disable the slash color effect, as there are too many item options and they might not color match for now.")]
    [SerializeField]
    private bool isSlashColorEffectDisabled = true;
    [SerializeField, Range(0.0f, 10.0f)]
    float speedSlash = 5.0f;
    [SerializeField, Range(0.0f, 1.0f)]
    float alphaStart = 0.75f;
    [Tooltip("Min, Max values for moving the slash effect around the default position in X and Y")]
    [SerializeField]
    private Vector2 randomSlashMinMax = new Vector2(35.0f, 15.0f);
    [Header("Special VFX for Weapon Effects")]
    [Tooltip("If the player has multiple combined effects")]
    [SerializeField]
    private GameObject magicalEffect;
    [SerializeField]
    private GameObject regularEffect;
    [SerializeField]
    private GameObject fireEffect;
    [SerializeField]
    private GameObject iceEffect;
    [SerializeField]
    private GameObject poisonEffect;
    [SerializeField]
    private GameObject lightEffect;
    /// <summary>
    /// Pool of spawned effect instances per bonus type; each list can grow when every instance in
    /// it is still active at the next swing.
    /// </summary>
    private Dictionary<ResourcesEnum.EffectBonusType, List<GameObject>> DictOfEffects { get; set; } = new Dictionary<ResourcesEnum.EffectBonusType, List<GameObject>>();
    [Header("Audio for close attack effects")]
    [SerializeField]
    private AudioClip[] missedAttack;
    [SerializeField]
    private AudioClip[] hitWallAttack;
    [SerializeField]
    private AudioClip[] hitAttack;
    [SerializeField]
    [Header("Audio for Bow / Crossbow attack effects")]
    private AudioClip[] rangedAttack;
    [SerializeField]
    [Header("Audio for throw attack effects")]
    private AudioClip[] throwAttack;
    [Header("Audio for torch attack effects")]
    [SerializeField]
    private AudioClip[] torchAttack;
    [Header("Audio for underwater attack effects")]
    [SerializeField]
    private AudioClip[] underwaterAttack;
    /// <summary>
    /// Parallel to HorizontalSlashesRect: index 0 is the left slash and index 1 the right, so one
    /// random index selects a matching image and rect.
    /// </summary>
    private Image[] HorizontalSlashes { get; set; }
    private RectTransform[] HorizontalSlashesRect { get; set; }

    private IEnumerator Start()
    {
        // Get images from each slashes
        slashLeftSprite = slashLeft.GetComponentInChildren<Image>();
        slashRightSprite = slashRight.GetComponentInChildren<Image>();
        slashUpSprite = slashUp.GetComponentInChildren<Image>();

        // Get canvas RecTransforms
        slashLeftRect = slashLeft.GetComponent<RectTransform>();
        slashRightRect = slashRight.GetComponent<RectTransform>();

        // The effect instances are parented to PlayerMovement.Instance.playerTr, so the pool
        // cannot be built until that singleton exists.
        while (PlayerMovement.Instance == null)
        {
            yield return null;
        }

        HorizontalSlashes = new Image[] { slashLeftSprite, slashRightSprite };
        HorizontalSlashesRect = new RectTransform[] { slashLeftRect, slashRightRect };

        // Every key added here is one EnablePrefabEffect can play without falling back to None;
        // other bonus types have no entry.
        DictOfEffects.Add(ResourcesEnum.EffectBonusType.FireBonus, new List<GameObject> { Instantiate(fireEffect, PlayerMovement.Instance.playerTr) });
        DictOfEffects.Add(ResourcesEnum.EffectBonusType.FreezeBonus, new List<GameObject> { Instantiate(iceEffect, PlayerMovement.Instance.playerTr) });
        DictOfEffects.Add(ResourcesEnum.EffectBonusType.PoisonBonus, new List<GameObject> { Instantiate(poisonEffect, PlayerMovement.Instance.playerTr) });
        DictOfEffects.Add(ResourcesEnum.EffectBonusType.StunBonus, new List<GameObject> { Instantiate(lightEffect, PlayerMovement.Instance.playerTr) });
        DictOfEffects.Add(ResourcesEnum.EffectBonusType.None, new List<GameObject> { Instantiate(regularEffect, PlayerMovement.Instance.playerTr) });
        DictOfEffects.Add(ResourcesEnum.EffectBonusType.MultiColor, new List<GameObject> { Instantiate(magicalEffect, PlayerMovement.Instance.playerTr) });
        // ShieldEffect stays null until this line runs, so SpawnParryPrefabEffect needs Start to
        // have finished.
        ShieldEffect = Instantiate(shieldEffect, PlayerMovement.Instance.playerTr);
    }

    /// <summary>
    /// Return the correct prefab effect
    /// </summary>
    /// <param name="effectBonusType"></param>
    /// <returns></returns>
    private GameObject ReturnPrefabEffect(ResourcesEnum.EffectBonusType effectBonusType)
    {
        // Used only when a pool list has no inactive instance, so the prefab here must match the
        // one first pooled under the same key in Start.
        switch (effectBonusType)
        {
            case ResourcesEnum.EffectBonusType.None:
                return regularEffect;
            case ResourcesEnum.EffectBonusType.FireBonus:
                return fireEffect;
            case ResourcesEnum.EffectBonusType.FreezeBonus:
                return iceEffect;
            case ResourcesEnum.EffectBonusType.PoisonBonus:
                return poisonEffect;
            case ResourcesEnum.EffectBonusType.StunBonus:
                return lightEffect;

            case ResourcesEnum.EffectBonusType.MultiColor: return magicalEffect;
            default:
                return regularEffect;
        }
    }

    /// <summary>
    /// Destroys every pooled instance and clears the dictionary; after this, EnablePrefabEffect
    /// finds neither the requested key nor None, so attacks still play audio but show no effect.
    /// </summary>
    public void DisableSlashes()
    {
        foreach (KeyValuePair<ResourcesEnum.EffectBonusType, List<GameObject>> pair in DictOfEffects)
        {
            foreach (GameObject myEffect in pair.Value)
            {
                Destroy(myEffect);
            }
        }
        DictOfEffects.Clear();
    }

    /// <summary>
    /// Checks run in priority order and each match returns: a prefixed item gets MultiColor tinted
    /// with its icon color, a lit torch gets Fire, then an optional first-bonus color, then the
    /// None fallback.
    /// </summary>
    public void StartVFXSlashEffect(InventoryManager.Item item, SlashAudioType slashAudioType)
    {
        bool isEffectSlashBot = false;

        // Special effect for enchanted weapon with ......COLORS!
        if (item.resourcesItem.hasPrefixName)
        {
            // The color from the item's icon is pushed into the effect's particle systems, so the
            // slash matches the item's tint.
            Color newColor = UIColorItemIconTemplate.Instance.ReturnItemSpriteColor(item.resourcesItem);
            EnablePrefabEffect(ResourcesEnum.EffectBonusType.MultiColor, slashAudioType, true, newColor);
            return;
        }

        // Special effect for using a torch as a weapon
        if (item.resourcesItem.ReturnIfTorchItem() && !item.resourcesItem.IsTorchEmpty())
        {
            EnablePrefabEffect(ResourcesEnum.EffectBonusType.FireBonus, slashAudioType);
            return;
        }

        // Adding color effects based on item bonus type, if we don't want to disable the feature... will cause less confusion... 3 base colors will cause confusion.
        if (!isSlashColorEffectDisabled && item.resourcesItem.bonusTypes.Length >= 1 && item.resourcesItem.bonusTypes[0] != string.Empty &&
            System.Enum.TryParse(item.resourcesItem.bonusTypes[0], out ResourcesEnum.EffectBonusType effectBonusType))
        {
            // A parsed type absent from the pool, for example a non-elemental bonus, is redirected
            // to None inside EnablePrefabEffect.
            EnablePrefabEffect(effectBonusType, slashAudioType);
            isEffectSlashBot = true;
        }

        // Regular fallback color effect for attack
        if (!isEffectSlashBot)
        {
            EnablePrefabEffect(ResourcesEnum.EffectBonusType.None, slashAudioType);
        }
    }

    /// <summary>
    /// Audio plays first, so a sound is heard even when no visual can be shown.
    /// </summary>
    private void EnablePrefabEffect(ResourcesEnum.EffectBonusType myStatus, SlashAudioType slashAudioType, bool isCustomColor = false, Color? color = null)
    {
        StartAudioEffectAttack(slashAudioType);

        // Redirecting unknown types to None means an unpooled bonus type still shows the regular
        // slash.
        if (!DictOfEffects.ContainsKey(myStatus))
        {
            myStatus = ResourcesEnum.EffectBonusType.None;
        }

        if (DictOfEffects.ContainsKey(myStatus))
        {
            foreach (GameObject myEffect in DictOfEffects[myStatus])
            {
                // Only inactive instances are reused; the first one found is activated and the
                // method stops.
                if (!myEffect.activeSelf)
                {
                    // A reused MultiColor instance may still carry the previous item's color, so
                    // it is recolored every time a color is supplied.
                    if (isCustomColor && color != null)
                    {
                        UpdateColorEffect((Color)color, myEffect.GetComponentsInChildren<ParticleSystem>().ToList());
                    }
                    myEffect.SetActive(true);
                    return;
                }
            }
            // Every pooled instance is busy, so a fresh one is created from the prefab for this
            // key and kept in the pool for later swings.
            GameObject instance = Instantiate(ReturnPrefabEffect(myStatus), PlayerMovement.Instance.playerTr);
            DictOfEffects[myStatus].Add(instance);
            if (isCustomColor && color != null)
            {
                UpdateColorEffect((Color)color, instance.GetComponentsInChildren<ParticleSystem>().ToList());
            }
            instance.SetActive(true);
            return;
        }
    }

    private void UpdateColorEffect(Color color, List<ParticleSystem> myVFXSystem)
    {
        Utils.SetVFXColors(color, myVFXSystem);
    }

    /// <summary>
    /// Plays the creature-hit sound and shows the single shield instance; if that instance is
    /// already active, SetActive(true) does not restart it.
    /// </summary>
    public void SpawnParryPrefabEffect()
    {
        StartAudioEffectAttack(SlashAudioType.Creature);
        ShieldEffect.SetActive(true);
    }

    public void StartAudioEffectAttack(SlashAudioType slashAudioType)
    {
        PlayAudio(slashAudioType);
    }

    /// <summary>
    /// Handle the movement of the slash effect and the fade in and out effect
    /// </summary>
    /// <returns></returns>
    private IEnumerator EffectAttack()
    {
        // The int overload of Random.Range excludes the upper bound, so with two entries this
        // yields 0 or 1.
        int randomSlash = Random.Range(0, HorizontalSlashes.Length);
        Image currentImage = HorizontalSlashes[randomSlash];
        RectTransform currentRect = HorizontalSlashesRect[randomSlash];
        float alpha = alphaStart;
        Color color = currentImage.color;
        Vector3 defaultPos = currentRect.localPosition;

        // Move random around
        currentRect.localPosition = new Vector3(defaultPos.x + Random.Range(-randomSlashMinMax.x, randomSlashMinMax.x), defaultPos.y + Random.Range(-randomSlashMinMax.y, randomSlashMinMax.y), defaultPos.z);

        // Set the new color
        currentImage.color = new Color(color.r, color.g, color.b, alpha);

        // Alpha drops by deltaTime × speedSlash each frame: from 0.75 at speed 5 it reaches zero
        // after about 0.15 s.
        while (alpha > 0)
        {
            alpha -= Time.deltaTime * speedSlash;
            // Set the new color
            currentImage.color = new Color(color.r, color.g, color.b, alpha);
            yield return null;
        }
        // Reenable alpha color and UI Position
        currentImage.color = new Color(color.r, color.g, color.b, 0);
        currentRect.localPosition = defaultPos;
        yield return null;
    }

    public enum SlashAudioType
    {
        None,
        Missed,
        Creature,
        Wall,
        Throw,
        Ranged,
        Torch,
        Underwater
    }

    public void PlayAudio(SlashAudioType slashAudioType)
    {
        // Underwater overrides every requested type, including None, so a None request still plays
        // an underwater clip here.
        if (WaterManager.Instance.HazardType == WaterManager.HazardEnumType.Water)
        {
            slashAudioType = SlashAudioType.Underwater;
        }

        // Each clip array used needs at least one entry, because Random.Range(0, 0) returns 0 and
        // indexing an empty array throws.
        AudioClip audioClip = slashAudioType switch
        {
            SlashAudioType.Creature => hitAttack[Random.Range(0, hitAttack.Length)],
            SlashAudioType.Missed => missedAttack[Random.Range(0, missedAttack.Length)],
            SlashAudioType.Wall => hitWallAttack[Random.Range(0, hitWallAttack.Length)],
            SlashAudioType.Ranged => rangedAttack[Random.Range(0, rangedAttack.Length)],
            SlashAudioType.Throw => throwAttack[Random.Range(0, throwAttack.Length)],
            SlashAudioType.Torch => torchAttack[Random.Range(0, torchAttack.Length)],
            SlashAudioType.Underwater => underwaterAttack[Random.Range(0, underwaterAttack.Length)],
            SlashAudioType.None => null,
            _ => null,
        };

        // A null clip, from None or an unknown type, plays nothing.
        if (audioClip != null)
        {
            PlayerAudio.Instance.PlaySlash(audioClip);
        }
    }
}
