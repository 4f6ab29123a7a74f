/*
 * Singleton that maps the game's achievement enum to Steam stats and achievements. Start waits for
 * a valid Steam client, optionally resets everything, then requests the current stats; until that
 * request succeeds, UpdateAchievement and ReturnIfSteamStatsIsCompleted log and bail out.
 * UpdateAchievement raises the linked integer stat, by one or to a given value, and once it
 * reaches the trigger value a coroutine waits the manager's delay and triggers the Steam
 * achievement. The per-achievement data is looked up by enum in the steamworksSO list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Steamworks;
using Steamworks.Data;
using UnityEngine;

public class SteamworksAchievements : MonoBehaviour
{
    public string achievementPrefix = "ACH_";
    public string statPrefix = "STA_";
    
    [SerializeField] private SteamworksSO steamworksSO;

    /// <summary>
    /// Holds the result of RequestCurrentStats and stays false until Start gets that far.
    /// </summary>
    private bool _initializedStats;
    public static SteamworksAchievements Instance { get; set; }

    /// <summary>
    /// Each value is matched against SteamAchievement.achievement rows in steamworksSO; a value
    /// with no row makes ReturnAchievementInfo return null.
    /// </summary>
    public enum AchievementEnums
    {
        CombatBackstab10,
        CombatBackstab25,
        CombatDualWieldingUnlock,
        CombatCriticalHit10,
        CombatCriticalHit50,
        CombatPistol01,
        
        CompleteGame,
        CompleteGameNightmareMode,
        CompleteQuest01,
        CompleteQuest05,
        CompleteCraftRecipe01,
        CompleteCraftRepair01,
        CompleteCraftSalvage01,
        CompleteCraftEnchant01,
        CompleteCraftStationWoodworking,
        CompleteCraftStationJeweller,
        CompleteCraftStationAlchemist,
        CompleteCraftStationCampfire,
        CompleteCraftStationBlacksmith,
        CompleteCraftStationTailoring,
        CompleteCraftStationEnchanter,
        CompleteTravel1000,
        CompleteTravel10000,
        CompleteHideouts01,
        CompleteHideoutsAll,
        CompleteBindingStone01,
        CompleteBindingStoneAll,
        CompleteDig01,
        CompleteDig10,
        CompleteSecret01,
        CompleteSecret10,
        
        FallHole01,
        FallHole25,
        Fart01,
        Fart25,
        HarvestRock01,
        HarvestPlant01,
        
        LootSoulCorrupted100,
        LootSoulCorrupted500,
        LootSoulPurified01,
        LootSoulPurified10,
        
        NPCAddGroup,
        NPCRemoveGroup,
        NPCResurrection,
        
        PlayerResurrection,
        PlayerLevel10,
        PlayerLevel25,
        PlayerLevel50,
        PlayerTraitOneEye,
        PlayerTraitOneEyeLevel10,
        PlayerMinTrait05Level10,
        
        SpellCast01,
        UseRope01,
        UseRope25,
        UseShovel,
        
        WelcomeInGame,
        WelcomeDeath,
        WelcomeNGPlus,
        WelcomeNightmare,
        
        NPCQuestResurrection,
        
        LazyCrafter,
        TreasureTracker,
        CompleteScrollsElora10,
        CompleteScrollsElayne10,
        CompleteScrollsDravivan10
    }
    
    /// <summary>
    /// One row per achievement: statsName is the integer stat counted, and achievementName is
    /// triggered when that stat reaches triggerValue.
    /// </summary>
    [System.Serializable]
    public class SteamAchievement
    {
        public string achievementName;
        public string statsName;
        [Tooltip("Description is added in steam")]
        public string description;
        public int triggerValue;
        public AchievementEnums achievement;
    }
    
    public List<AchievementEnums> ReturnAllAchievementEnums() {
        // Enum.GetValues lists the values in ascending numeric order, which here is their
        // declaration order.
        return ((AchievementEnums[])Enum.GetValues(typeof(AchievementEnums))).Cast<AchievementEnums>().ToList();
    }
    
    void Awake()
    {
        // The first instance to register keeps the slot; later ones never replace it.
        if (Instance == null)
        {
            Instance = this;
        }
    }
    
    void OnEnable()  
    {
        // Repeats Awake's check so the component registers on enable whenever Instance is null.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    private IEnumerator Start()
    {
        // Polls each frame; when SteamworksManager skips SteamClient.Init, the loop keeps waiting
        // and _initializedStats stays false.
        while (!SteamClient.IsValid)
        {
            yield return null;
        }
        
        
        if (SteamworksManager.Instance.resetSteamStats)
        {
            // Passing true to ResetAll also clears unlocked achievements.
            SteamUserStats.ResetAll(true);
        }
        
        _initializedStats = SteamUserStats.RequestCurrentStats();

        yield return null;
    }

    public void UpdateAchievement(AchievementEnums achievementEnum, bool setAchievementOnCompletion = true, bool isSet = false, int setValue = 0, bool enableInNightmare = false)
    {
        // In nightmare team mode progress is ignored unless the caller passes enableInNightmare.
        if (PlayerMovement.Instance.IsTeamNightMare && enableInNightmare == false) return;
        if (_initializedStats == false)
        {
            //It needs to be set to true, but if it taunts stuff, then it creates an error most of the time.
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Steamworks, "_initializedStats has not been set to TRUE. Can't add stats or achievements");
            return;
        }

        var achievementInfo = ReturnAchievementInfo(achievementEnum);
        var result = SteamUserStats.GetStatInt(achievementInfo.statsName);
        // The stat changes only while below triggerValue, so once reached, further calls do
        // nothing. Example: triggerValue 10 and stat 9 gives AddStat to 10, and the coroutine
        // triggers; with isSet and setValue 25 the stat becomes 25 and also triggers.
        if (result < achievementInfo.triggerValue)
        {
            if (isSet == false)
            {
                SteamUserStats.AddStat(achievementInfo.statsName, 1);
                // The local result is updated by hand so DelayAchievement compares the new value
                // without reading Steam again.
                result++;
            }
            else
            {
                SteamUserStats.SetStat(achievementInfo.statsName, setValue);
                result = setValue;
            }
            
            StartCoroutine(DelayAchievement(achievementInfo, result));
        }
    }

    public bool ReturnIfSteamStatsIsCompleted(AchievementEnums achievementEnum)
    {
        if (_initializedStats == false)
        {
            //It needs to be set to true, but if it taunts stuff, then it creates an error most of the time.
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Steamworks, "_initializedStats has not been set to TRUE. Can't add stats or achievements");
            return false;
        }

        var achievementInfo = ReturnAchievementInfo(achievementEnum);
        var result = SteamUserStats.GetStatInt(achievementInfo.statsName);
        return result >= achievementInfo.triggerValue;
    }
    
    IEnumerator DelayAchievement(SteamAchievement steamAchievement, int result)
    {
        // Below the trigger value the coroutine ends at once, without the delay.
        if (result >= steamAchievement.triggerValue)
        {
            yield return new WaitForSeconds(SteamworksManager.Instance.delayBeforePoppingAchievement);
            var achievement = new Steamworks.Data.Achievement(steamAchievement.achievementName);
            achievement.Trigger();
        }

        yield return null;
    }
    
    SteamAchievement ReturnAchievementInfo(AchievementEnums achievementEnum)
    {
        // Linear scan; the first row with this enum wins, and null comes back when none matches.
        for (int st = 0; st < steamworksSO.Achievements.Count; st++)
        {
            if (steamworksSO.Achievements[st].achievement == achievementEnum)
            {
                return steamworksSO.Achievements[st];
            }
        }

        return null;
    }
}
