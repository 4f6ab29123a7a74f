/*
 * Starts and drives the Steam client and exposes settings that SteamworksAchievements reads. Awake
 * registers the singleton and, unless disableSteamConnection is set, asks Steam to relaunch the
 * game when needed, initialises the client with appId and subscribes to achievement progress.
 * Update pumps Steam callbacks each frame while connected, and OnDisable unsubscribes and shuts
 * the client down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Steamworks;
using Steamworks.Data;
using UnityEngine;

public class SteamworksManager : MonoBehaviour
{
    [Tooltip("If TRUE, we don't execute steam connection and we play offline")]
    [SerializeField]private bool disableSteamConnection = true;

    [Header("Steam Variables & Parameters")]
    [SerializeField] private uint appId = 0u;
    public bool resetSteamStats;
    
    [Header("Achievement Variables")]
    public bool enableSteamAchievementsInEditor = true;
    public float delayBeforePoppingAchievement = 1f;
    
    
    public static SteamworksManager Instance { get; set; }

   private void Awake()
   {
       if (Instance == null)
       {
           Instance = this;
       }
       
       // Instance is set before this early return, so the public settings remain readable when
       // playing offline.
       if (disableSteamConnection)
       {
           return;
       }
       
       // RestartAppIfNecessary returns true when Steam will relaunch the game itself, in which
       // case this process is asked to quit.
       if (SteamClient.RestartAppIfNecessary(appId))
       {
           Application.Quit();
       }

       try
       {
           SteamClient.Init(appId, true);
       }
       catch (Exception ex)
       {
           Utils.DebugCustomDisplay(false, null,  Utils.DebugCode.Steamworks, ex.Message);
       }
       
       // Removing before adding keeps a single subscription of this handler even if Awake runs
       // again.
       SteamUserStats.OnAchievementProgress -= AchievementChanged;
       SteamUserStats.OnAchievementProgress += AchievementChanged;
   }

   IEnumerator Start()
   {
       if (!SteamClient.IsValid)
       {
           Utils.DebugCustomDisplay(false, null,  Utils.DebugCode.Steamworks, "Steam is not initialized!");
           yield break;
       }
       
       yield return null;
   }

   private void OnDisable()
   {
       SteamUserStats.OnAchievementProgress -= AchievementChanged;

       SteamClient.Shutdown();
   }

   void Update()
   {
       if (disableSteamConnection)
       {
           return;
       }
       
       SteamClient.RunCallbacks();
   }
    
   void AchievementChanged(Achievement ach, int currentProgress, int progress)
   {
       // State is true once the achievement is unlocked; otherwise the current progress and goal
       // are logged.
       if (ach.State)
       {
           Debug.Log(ach.Name + " WAS UNLOCKED!");
       }
       else
       {
           Utils.DebugCustomDisplay(true, null,  Utils.DebugCode.Informative, "Steamworks Achievement Progress: " + ach.Name + " Current Progress: " + currentProgress + " Goal: " + progress);
       }
   }
}
