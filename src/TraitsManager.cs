using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Utils;
using Newtonsoft.Json;
using PixelCrushers.DialogueSystem;
using static PlayerManager;

public class TraitsManager : MonoBehaviour
{
    public enum FlatulenceEffect
    {
        None,
        NoReason,
        PhysicalCombat,
        MagicalCombat,
        EnvironmentChange,
        CampFire
    }

    #region FIELDS

    public static TraitsManager instance;

    public Dictionary<string, Traits> DictOfTraitsRef { get; set; } 
                                            = new Dictionary<string, Traits>();
    // Post Fx Variables
    [Header ("Post Fx Effect")]
    public float DefaultVignetteIntensity = 0.2f;
    public float EnabledVignetteIntensity = 0.6f;
    public Vector2 EnabledVignettePosition = new Vector2(0.25f, 0.5f);
    public Vector2 DefaultVignettePosition = new Vector2(0.5f, 0.5f);

    // Custom Effect Variable
    [Header("Custom Blur Effect")]
    [Tooltip("Duration in seconds for the blur effect")]
    public float scalpDuration = 60;

    // Battle Melee/Magic (Flatulence Trait)
    [Header("Custom Flatulence Variables")]
    [Tooltip("Percent that is removed to the current health after sniffing the flatulence effect of one of the character")]
    [Range(0, 1)]
    public float dmgHealthPercent = 0.1f;
    [Tooltip("Percent change of applying the flatulence effect for no reason")]
    [Range (0, 1)]
    public float noReasonEffectPercent = 0.35f;
    [Tooltip("Percent change of applying the flatulence effect in melee combat")]
    [Range(0, 1)]
    public float meleeCombatEffectPercent = 0.02f;
    [Tooltip("Percent change of applying the flatulence effect when casting a spell")]
    [Range(0, 1)]
    public float spellCombatEffectPercent = 0.02f;
    [Tooltip("Percent change of applying the flatulence effect when changing environment")]
    [Range(0, 1)]
    public float EnvironmentChangeEffectPercent = 0.1f;
    [Tooltip("Percent change of applying the flatulence effect at the camp fire")]
    [Range(0, 1)]
    public float campFireEffectPercent = 0.25f;
    #endregion

    #region MONOBEHAVIOUR
    private void OnEnable()
    {
        // The first enabled instance becomes the singleton. Any later copy destroys its whole
        // GameObject, and with it any other components on that object.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    private void Awake()
    {
        // Trait data is loaded in Awake, so it is ready before other objects' Start methods run.
        LoadJSonResources();
    }

    #endregion

    #region FUNDAMENTALS

    /// <summary>
    /// this function will do as it says by taking json files and load into memory
    /// </summary>
    public void LoadJSonResources()
    {
        foreach (Traits traits in JsonHelper.FromJson<Traits>
            (JsonHelper.ReadJsonCategoryFile(nameof(Traits))))
        {
            // The first definition with a given name wins; later duplicates are skipped together
            // with their sprite load.
            if (!DictOfTraitsRef.ContainsKey(traits.traitName))
            {
                DictOfTraitsRef.Add(traits.traitName, traits);
                //ADD SPRITE COMPONENT
                string path = @"Sprites/Traits/" +
                DictOfTraitsRef[traits.traitName].spriteName;
                // The sprite path is Sprites/Traits/ plus spriteName under a Resources folder.
                // Resources.Load returns null when no sprite matches, and that null is stored as
                // is.
                DictOfTraitsRef[traits.traitName].traitSprite = Resources.Load<Sprite>(path);
            }
        }
    }

    /// <summary>
    /// Return the class trait with the corresponding description name
    /// </summary>
    /// <param name="traitDescName"></param>
    /// <returns></returns>
    public Traits ReturnTraitDesc(string traitDescName)
    {
        foreach (KeyValuePair<string, Traits> desc in DictOfTraitsRef)
        {
            // This matches on the description text rather than the key, and the first match in
            // dictionary order is returned.
            if (desc.Value.traitDesc == traitDescName)
            {
                return desc.Value;
            }
        }
        return null;
    }

    public Traits ReturnTraitFromName(string traitName)
    {
        foreach (KeyValuePair<string, Traits> desc in DictOfTraitsRef)
        {
            if (desc.Key == traitName)
            {
                return desc.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// This method will check if the player has the trait based on
    /// the class trait name and will return the bonuses related to it
    /// </summary>
    /// <returns></returns>
    public bool ReturnPlayerTrait(Player player, 
                    out int[] bonus, Traits.TraitsClass traitsClass)
    {
        if (player == null)
        {
            // A single-element array is handed back on every path without bonuses, so callers can
            // read bonus[0] without a length check.
            bonus = new int[1];
            return false;
        }
        for (int i = 0; i < player.playerTraits.Count; i++)
        {
            if (player.playerTraits[i].characterTrait == traitsClass)
            {
                if (player.playerTraits[i].bonuses == null)
                {
                    // A trait without bonuses still counts as found and returns true with the same
                    // one-element default.
                    bonus = new int[1];
                    return true;
                }
                bonus = player.playerTraits[i].bonuses;            
                int bonusCount = 0;
                if (bonus.Length != 0)
                {
                    // Only the first bonus value goes into the debug message; an empty array
                    // reports 0.
                    bonusCount = bonus[0];
                }

                if (DebugPrintManager.Instance.enableTraitsDebug)
                {
                    DebugCustomDisplay(true, gameObject, DebugCode.Traits,
                    "Player is checking the trait for bonus / malus. " +
                    $"Trait Found: {traitsClass} bonus: {bonusCount}",
                   DebugCode.Informative);
                }
                return true;
            }
        }
        bonus = new int[1];
        return false;
    }
    #endregion

    #region DEBUG MODE
    /// <summary>
    /// Debug function activating traits for testing purposes.
    /// </summary>
    /// <param name="traitsClass"></param>
    /// <param name="isEnabled"></param>
    public void ApplyTraitDebugMode(string traitsClass, bool isEnabled)
    {
        DebugCustomDisplay(true, gameObject, DebugCode.LowWarning,
        $"{traitsClass} has been triggered through debug command for testing purpose! " +
        "Disable current trait before enabling a new one!: " +
        $"traitStatus {isEnabled}",
        DebugCode.Informative);
        switch (traitsClass)
        {
            case nameof(Traits.TraitsClass.Clumsy):
                InventoryManager.Instance.DropItemFromHand(PlayerManager.Instance.ReturnCurrentSelectedCharacter());
                break;
            case nameof(Traits.TraitsClass.ScalpTenderness):
                // This always passes true, so isEnabled has no effect on the scalp effect.
                CameraEffects.Instance.TriggerScalpEffect(true);
                break;
            case nameof(Traits.TraitsClass.OneEyed):
                CameraEffects.Instance.TriggerFishEyeEffect(isEnabled);
                break;
            case nameof(Traits.TraitsClass.FlatulenceDisorder):
                TriggerFlatulenceEffect(FlatulenceEffect.NoReason);
                break;
        }
    }
    #endregion

    #region FLATULENCE TRAIT
    /// <summary>
    /// Select a random number based on the percentage
    /// that determine how likely the effect will occur
    /// </summary>
    public bool TriggerFlatulenceEffect(FlatulenceEffect flatulenceEffect)
    {
        // The team check runs first, so no chance is rolled when nobody has the trait.
        if (ReturnIfOneCharacterHasTrait(Traits.TraitsClass.FlatulenceDisorder) &&
            ReturnIfFlatulenceIsOn(flatulenceEffect))
        {
            UIAudioManager.Instance.PlayFarts();
            // The campfire event plays the sound and unlocks achievements but costs no health.
            if (flatulenceEffect != FlatulenceEffect.CampFire)
            {
                AffectPlayerHP(dmgHealthPercent);
            }
            // The achievement is activated here because it is not part of PlayPoints
            SteamworksAchievements.Instance.
                UpdateAchievement(SteamworksAchievements.AchievementEnums.Fart01,
                                  true, false, 0, false);
            SteamworksAchievements.Instance.
                UpdateAchievement(SteamworksAchievements.AchievementEnums.Fart25,
                                  true, false, 0, false);
            return true;
        }
        return false;
    }

    private bool ReturnIfFlatulenceIsOn(FlatulenceEffect flatulenceEffect)
    {
        switch (flatulenceEffect)
        {
            case FlatulenceEffect.PhysicalCombat:
                return IsRandomEffectApplied(meleeCombatEffectPercent);
            case FlatulenceEffect.MagicalCombat:
                return IsRandomEffectApplied(spellCombatEffectPercent);
            case FlatulenceEffect.EnvironmentChange:
                return IsRandomEffectApplied(EnvironmentChangeEffectPercent);
            case FlatulenceEffect.CampFire:
                return IsRandomEffectApplied(campFireEffectPercent);
            case FlatulenceEffect.NoReason:
                return IsRandomEffectApplied(noReasonEffectPercent);
        }
        // None, and any unlisted value, never triggers the effect.
        return false;
    }

    private bool IsRandomEffectApplied(float percent)
    {
        // A new generator is created for each roll, so rolls are made independently on every call.
        System.Random random = new System.Random();
        // NextDouble returns a value in [0, 1), so a percent of 0 only passes on an exact 0.0 draw
        // and 1 always passes.
        return random.NextDouble() <= percent;
    }

    /// <summary>
    /// Affect the player hp 
    /// </summary>
    /// <param name="percent"></param>
    private void AffectPlayerHP(float percent)
    {
        PlayerFormulas.UpdatePlayersHealthBasedOnPercentage(percent, false);
    }
    #endregion

    #region RANDOMIZE TRAIT

    /// <summary>
    /// This method will randomize Traits between 
    /// a min and max point for the player to spend. Since
    /// Traits can either be affliction or bonuses traits. We have to 
    /// randomly add both of them but to balance the game, we make sure It
    /// will return 0 or above (we don't want a negative gold pool when the player starts)
    /// Note that the max affliction param is a negative number instead of a positive one
    /// for more clarity
    /// </summary>
    /// <param name="minPointToSpend"></param>
    /// <param name="maxNbOfAfflictionTraits"></param>
    /// <returns></returns>
    public List<Traits> RandomizeAndReturnTraits(int minPointToSpend, int maxNbOfAfflictionTraits)
    {
        SetMaxAfflictionPoints(out int maxPointsAffliction, out List<Traits> afflictionTraits, 
                                        out List<Traits> bonusTraits);
        List<Traits> finalTraitsToReturn = new List<Traits>();
        int afflictionsCntRet;
        int bonusesCntRetu;

        // we check if the characters doesn't have more negative traits than positive.
        // if that's the case then we retry the entire process again
        do
        {
            // Affliction modifiers are negative, so the summed maxPointsAffliction is negative and
            // its negation is the positive pool size. Unity's int Random.Range excludes the upper
            // bound, so with a total of -12 and minPointToSpend 3 the roll is 3 to 11.
            int randAfflictionPoints = Random.Range(minPointToSpend, -maxPointsAffliction);
            int bonusPoints = randAfflictionPoints;
            afflictionsCntRet = 0;
            bonusesCntRetu = 0;
            int nbOfAffKeepTrying = maxNbOfAfflictionTraits;
            // Copies are taken on each attempt so removals never shrink the source lists used by
            // the next retry.
            List<Traits> randomizedLoop = afflictionTraits.ToList();
            finalTraitsToReturn.Clear();
            // Adding Affliction Traits
            while (nbOfAffKeepTrying > 0 && randAfflictionPoints > 0)
            {
                // We select Traits that will not Overflow the maximum number of point to spend
                List<Traits> lstAffToRand = randomizedLoop.Where(x =>
                                -x.traitCntModifier <= randAfflictionPoints).ToList();

                // there is no traits compatible no need to keep looping
                if (lstAffToRand.Count < 1)
                {
                    break;
                }

                // We select the max points that should be removed
                Traits traitsSelected = lstAffToRand[Random.Range(0, lstAffToRand.Count)];
                finalTraitsToReturn.Add(traitsSelected);
                // Adding the negative modifier lowers the remaining points, while the counter
                // below rises by the same positive amount.
                randAfflictionPoints += traitsSelected.traitCntModifier;
                afflictionsCntRet -= traitsSelected.traitCntModifier;
                // Removing the pick from the working copy keeps the same trait from being chosen
                // twice in one attempt.
                randomizedLoop.Remove(traitsSelected);
                nbOfAffKeepTrying--;
            }
            // bonusPoints becomes the points actually consumed by afflictions: rolling 8 and
            // leaving 2 unspent gives 8 - 2 = 6 points of bonuses to buy.
            bonusPoints -= randAfflictionPoints;

            List<Traits> randomizedLoop2 = bonusTraits.ToList();

            // Adding Bonus Points
            while (bonusPoints > 0)
            {
                // We select Traits that will not exceed the maximum point to spend
                List<Traits> lstAffToRand = randomizedLoop2.Where(x =>
                                x.traitCntModifier <= bonusPoints).ToList();


                // there is no traits compatible no need to keep looping
                if (lstAffToRand.Count < 1)
                {
                    break;
                }

                // We select the max points that should be added
                Traits traitsSelected = lstAffToRand[Random.Range(0, lstAffToRand.Count)];
                finalTraitsToReturn.Add(traitsSelected);
                bonusPoints -= traitsSelected.traitCntModifier;
                bonusesCntRetu += traitsSelected.traitCntModifier;
                randomizedLoop2.Remove(traitsSelected);
            }
        } while (bonusesCntRetu != afflictionsCntRet);
        return finalTraitsToReturn;
    }

    /// <summary>
    /// This function will return the max affliction points available 
    /// by looping through all the traits available on json file
    /// </summary>
    /// <param name="maxPointsAffliction"></param>
    /// <param name="afflictionTraits"></param>
    /// <param name="bonusTraits"></param>
    private void SetMaxAfflictionPoints(out int maxPointsAffliction, 
                out List<Traits> afflictionTraits, out List<Traits> bonusTraits)
    {
        afflictionTraits = new List<Traits>();
        bonusTraits = new List<Traits>();
        maxPointsAffliction = 0;
        foreach (KeyValuePair<string, Traits> item in DictOfTraitsRef)
        {
            // Every trait that is not an affliction goes into the bonus list, and only affliction
            // modifiers add to the returned total.
            if (item.Value.isAffliction)
            {
                afflictionTraits.Add(item.Value);
                maxPointsAffliction += item.Value.traitCntModifier;
            } else
            {
                bonusTraits.Add(item.Value);
            }
        }
    }

    /// <summary>
    /// This function will check if one of the character in the current team
    /// has a trait based on the TraitClass as parameter
    /// </summary>
    /// <param name="traitsClass"></param>
    /// <returns></returns>
    private bool ReturnIfOneCharacterHasTrait(Traits.TraitsClass traitsClass)
    {
        List<PlayerManager.Player> playerInTeam = PlayerManager.Instance.
                                        ReturnAllCharacterInTeam();
        for (int i = 0; i < playerInTeam.Count; i ++)
        {
            for (int x = 0; x < playerInTeam[i].playerTraits.Count; x++)
            {
                if (playerInTeam[i].playerTraits[x].characterTrait == traitsClass)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Return a positive trait a player doesn't have
    /// </summary>
    public Traits ReturnRandomPositiveTrait(Player player)
    {
        // Gets list of positive traits base on player
        List<Traits> rndPositiveTraits = DictOfTraitsRef.Where(x => x.Value.isAffliction == false && 
        !player.playerTraits.Contains(x.Value)).Select(x => x.Value).ToList();
        // Selects one randomly
        return rndPositiveTraits[Random.Range(0, rndPositiveTraits.Count)];
    }
    #endregion
}
