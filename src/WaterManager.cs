/*
 * Holds tuning for hazards (water, poison, lava, snow) and the shared state of whether the team is
 * in one. A counter lets overlapping hazard volumes add and remove entries, and the player counts
 * as inside while it is above zero. Lookup methods return per-hazard fill, decrease and delay
 * values chosen by HazardType or by a given type. It also relays fire camp use through a static
 * event.
 */
using UnityEngine;

// Generic Manager for effects that applies when the player is including a hazzard
public class WaterManager : MonoBehaviour
{
    #region EVENTS
    public delegate void OnTeamUseFireCamp(bool isAtFireCamp);
    /// <summary>
    /// Raised by TeamEntersFireCamp with the flag it is given.
    /// </summary>
    public static event OnTeamUseFireCamp TeamIsUsingFireCamp;
    #endregion

    #region CACHE
    [Header("Debug Commands")]
    public bool ignoreWaterEffects = false;

    [Header("Hazard Dmg and Attributes")]
    [Tooltip("Wait for this time before triggering the effect another time (like a DOT effect)")]
    [SerializeField] float increaseIndicatorDelayPoison = .25f;
    [Tooltip("The value of poison increase for each increaseIndicatorDelayWater delay in the Character UI Picture (increase by fillAmount value until reaches 1)")]
    [SerializeField] float increaseFillAmountPoison = 0.01f;
    [SerializeField] float decreaseFillAmountPoison = 0.01f;

    [Space(10)]
    [Tooltip("Wait for this time before triggering the effect another time (like a DOT effect)")]
    [SerializeField] float increaseIndicatorDelaySnow = 2f;
    [Tooltip("The value of snow increase for each increaseIndicatorDelayWater delay in the Character UI Picture (increase by fillAmount value until reaches 1)")]
    [SerializeField] float increaseFillAmountSnow = 0.01f;
    [SerializeField] float decreaseFillAmountSnow = 0.01f;

    [Space(10)]
    [Tooltip("Wait for this time before triggering the effect another time (like a DOT effect)")]
    [SerializeField] float increaseIndicatorDelayLava = .1f;
    [SerializeField] 
    [Tooltip("The value of lava increase for each increaseIndicatorDelayWater delay in the Character UI Picture (increase by fillAmount value until reaches 1)")]
    float increaseFillAmountLava = 0.1f;
    [SerializeField] float decreaseFillAmountLava = 0.02f;

    
    [Header("Water Dmg and Attributes")]
    [Tooltip("Wait for this time before triggering the effect another time (like a DOT effect)")]
    [SerializeField] float increaseIndicatorDelayWater = .25f;
    [SerializeField]
    [Tooltip("The value of water increase for each increaseIndicatorDelayWater delay in the Character UI Picture (increase by fillAmount value until reaches 1)")]
    float increaseFillAmountWater = 0.01f;
    [SerializeField] float decreaseFillAmountWater = 0.02f;

    [Header("Generic Damages taken when the player reaches the Max")]
    [Tooltip("The damage taken by the player when the Amount has reached the max value")]
    public int dmgOverTime = 35;
    [Tooltip("The delay before the player takes the damage (DOT effect)")]
    public float dmgOverTimeDelay = 1.5f;

    [Header("Audio attributes for random breathing")]
    public float audioEffectDelay = 0.25f;
    public float audioMinDelayPlayerBreathing = 8;
    public float audioMaxDelayPlayerBreathing = 13;
    [Tooltip("Fade out effect when the player is leaving the underwater section")]
    public float fadeUnderwaterAmbianceSpeed = 5;

    [Header("Hazard Visual Feedback Options")]
    [Tooltip("Should we display the vignette on the screen when the player is in a hazard?")]
    public bool shouldDisplayHazardFeedbackOnUI = false;

    [Header("Override Movement when underwater")]
    [SerializeField, Range(0,1)] float underwaterMvtModifier = 0.5f;
    [Range(0, 1)] public float underwaterFallTranslationModifier = .25f;
    [Range(0, 1)] public float underwaterFallRotationModifier = .25f;

    /// <summary>
    /// Net number of hazard entries, changed only through the IsPlayerInHazard setter or
    /// ResetTeamInHazard.
    /// </summary>
    int teamInHazardCnt;
    bool isTeamInHazard;
    #endregion

    #region ACCESSORS
    public static WaterManager Instance
    {
        get; set;
    }

    public float UnderwaterWalkModifier => underwaterMvtModifier;

    /// <summary>
    /// Both the flag and the type must match, so leaving with entries still counted keeps this
    /// true.
    /// </summary>
    public bool IsPlayerInWater
    {
        get
        {
            return IsPlayerInHazard && HazardType == HazardEnumType.Water;
        }
    }

    public bool IsPlayerInPoison
    {
        get
        {
            return IsPlayerInHazard && HazardType == HazardEnumType.Poison;
        }
    }

    public bool IsPlayerInHazard
    {
        get
        {
            return isTeamInHazard;
        }
        set
        {
            // The setter counts rather than stores: for example, true, true, false gives a count
            // of 1 and the getter still returns true.
            teamInHazardCnt += value ? 1 : -1;
            isTeamInHazard = teamInHazardCnt > 0;
        }
    }

    public HazardEnumType HazardType { get; set; }

    #endregion

    public enum HazardEnumType { None, Water, Poison,Lava, Snow};

    #region UNITY API
    private void Awake()
    {
        // A later instance leaves the first one as Instance.
        if (Instance == null)
        {
            Instance = this;
        }
    }
    #endregion

    #region FUNCTIONS
    public void TeamEntersFireCamp(bool isAtFireCamp)
    {
        TeamIsUsingFireCamp?.Invoke(isAtFireCamp);
    }

    public void ResetTeamInHazard()
    {
        // Clears the counter outright, whatever entries are outstanding.
        teamInHazardCnt = 0;
        isTeamInHazard = false;
        HazardType = HazardEnumType.None;
    }

    //Aqquire the proper FillAmount for the hazard player image in combat UI
    public float ReturnHazardFillAmount()
    {
        // None, or any value not listed, falls through to 0.
        switch (HazardType)
        {
            case HazardEnumType.Poison: return increaseFillAmountPoison;
            case HazardEnumType.Snow: return increaseFillAmountSnow;
            case HazardEnumType.Water: return increaseFillAmountWater;
            case HazardEnumType.Lava: return increaseFillAmountLava;
        }

        return 0;
    }
    //Aqquire the proper FillAmount decrease  for the hazard player image in combat UI
    public float ReturnHazardDecreaseAmount(HazardEnumType hazardType)
    {
        // Takes the type as a parameter instead of reading HazardType, so it still answers after
        // HazardType has been reset to None.
        switch (hazardType)
        {
            case HazardEnumType.Poison: return decreaseFillAmountPoison;
            case HazardEnumType.Snow: return decreaseFillAmountSnow;
            case HazardEnumType.Water: return decreaseFillAmountWater;
            case HazardEnumType.Lava: return decreaseFillAmountLava;
        }

        return 0;
    }

    //Return the time delay before code is executed again
    public float ReturnHazardIndicatorTimeDelay()
    {
        // With the defaults, Water yields a delay of 0.25, Lava 0.1, and None 0.
        switch (HazardType)
        {
            case HazardEnumType.Poison: return increaseIndicatorDelayPoison;
            case HazardEnumType.Snow: return increaseIndicatorDelaySnow;
            case HazardEnumType.Water: return increaseIndicatorDelayWater;
            case HazardEnumType.Lava: return increaseIndicatorDelayLava;
        }

        return 0;
    }
    #endregion
}
