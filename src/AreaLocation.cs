/*
 * Marks a trigger volume as a named area. When the player settles inside it, the area is
 * announced, the player's stored location is updated, a first-visit banner is shown, and a
 * flatulence effect may fire. Entry starts in OnTriggerEnter, or directly from OnEnable if the
 * player's last known position already lies in the collider's bounds. A chain of coroutines then
 * waits for the player to stop moving, raises OnAreaLocationChanged, waits on streaming and level
 * readiness, and writes the location to PlayerManager. IsPlayerEnterAreaTriggerOnEnable blocks a
 * second entry while the chain started on enable is running, and it is cleared where the chain
 * ends.
 */
using Aura2API;
using System.Collections;
using UnityEngine;

public class AreaLocation : MonoBehaviour
{
    [Tooltip("Displays the banner and the sound when entering an area")][SerializeField] private bool shouldDisplayAreaBanner;
    public AreaLocationName currentAreaLocationName;
    public AreaType currentAreaTypeName;
    /// <summary>
    /// Extra wait after AreaManager allows the banner; it is used only when a streaming volume is
    /// active.
    /// </summary>
    [Tooltip ("How much time we wait before showing up the banner")][SerializeField] private float delayDisplayBannerOnStreaming = 1f;
    /// <summary>
    /// Added before the banner only when shouldDelayDisplayBannerOnLoad is set, after the level is
    /// ready for interaction.
    /// </summary>
    [SerializeField][Tooltip ("How much time we wait before showing up the banner when we load the game for the first time")][ConditionalHide("shouldDelayDisplayBannerOnLoad",true)]private float delayDisplayBannerOnEnterArea = 0.5f;
    /// <summary>
    /// Seconds waited after the banner step before the area type comparison in TriggerFlatulence.
    /// The wait also happens when no banner is shown.
    /// </summary>
    [SerializeField] private float delayFartAfterBanner = 2f;
    /// <summary>
    /// Sent with the area in OnAreaLocationChanged and shown on the banner. A value other than None
    /// that is not yet visited forces the banner, even when the main area was visited.
    /// </summary>
    [Tooltip("This is used to specify a section from the area so we have a different name.")][SerializeField] private AreaLocationName subAreaName;
    /// <summary>
    /// Exit resets only PlayerManager's stored location; it does not raise OnAreaLocationChanged.
    /// </summary>
    [Tooltip ("If true, when the player exits the trigger it will reset the locations to None.")][SerializeField][Space(8f)]private bool shouldResetAreaOnExit;
    [SerializeField][Space(6f)]private bool shouldDelayDisplayBannerOnLoad;

    //getters and setters
    private NewAreaDiscovered NewArea { get; set; }
  
    /// <summary>
    /// EnumPassthru stores these as plain integers, so saved data refers to the numbers given to
    /// existing members. Renumbering a member changes what stored numbers map to. Members without
    /// an explicit value continue from the previous one.
    /// </summary>
    [ProtoBuf.ProtoContract(EnumPassthru = true)]//for saving
    public enum AreaLocationName : int { 
        
        [ProtoBuf.ProtoEnum(Name = "None", Value = 0)]
        None,
        [ProtoBuf.ProtoEnum(Name = "StartNewGame", Value = 1)]
        StartNewGame,
        [ProtoBuf.ProtoEnum(Name = "PrisonCells", Value = 2)]
        PrisonCells,
        [ProtoBuf.ProtoEnum (Name = "GuardWards", Value = 3)]
        GuardWards,
        [ProtoBuf.ProtoEnum(Name = "PrisonCave", Value = 4)]
        PrisonCave,
        [ProtoBuf.ProtoEnum(Name = "CastleCourtyard", Value = 5)]
        CastleCourtyard,
        [ProtoBuf.ProtoEnum(Name = "CastleForest", Value = 6)]
        CastleForest,
        [ProtoBuf.ProtoEnum(Name = "CastleForestRuins", Value = 7)]
        CastleForestRuins,
        [ProtoBuf.ProtoEnum(Name = "CastleVillage", Value = 8)]
        CastleVillage,
        [ProtoBuf.ProtoEnum(Name = "SwampRockyMountains", Value = 9)]
        SwampRockyMountains,
        [ProtoBuf.ProtoEnum(Name = "VillageRockyMountains", Value = 10)]
        VillageRockyMountains,
        [ProtoBuf.ProtoEnum(Name = "ForestRockyMountains", Value = 11)]
        ForestRockyMountains,
        [ProtoBuf.ProtoEnum(Name = "DungeonRift01", Value = 12)]
        DungeonRift01,
        [ProtoBuf.ProtoEnum(Name = "DungeonRift02", Value = 13)]
        DungeonRift02,
        [ProtoBuf.ProtoEnum(Name = "DungeonRift03", Value = 14)]
        DungeonRift03,
        [ProtoBuf.ProtoEnum(Name = "DungeonRift04", Value = 15)]
        DungeonRift04,
        [ProtoBuf.ProtoEnum(Name = "DungeonRift05", Value = 16)]
        DungeonRift05,
        [ProtoBuf.ProtoEnum(Name = "Mines01", Value = 17)]
        Mines01,
        [ProtoBuf.ProtoEnum(Name = "Mines02", Value = 18)]
        Mines02,
        [ProtoBuf.ProtoEnum(Name = "Mines03", Value = 19)]
        Mines03,
        [ProtoBuf.ProtoEnum(Name = "BurntLand01", Value = 20)]
        BurntLand01,
        [ProtoBuf.ProtoEnum(Name = "BurntLand02", Value = 21)]
        BurntLand02,
        [ProtoBuf.ProtoEnum(Name = "BurntLand03", Value = 22)]
        BurntLand03,
        [ProtoBuf.ProtoEnum(Name = "Swamp01", Value = 69)]
        Swamp01 = 69,
        [ProtoBuf.ProtoEnum(Name = "Swamp02", Value = 70)]
        Swamp02,
        [ProtoBuf.ProtoEnum(Name = "Swamp03", Value = 71)]
        Swamp03,
        [ProtoBuf.ProtoEnum(Name = "Beach01", Value = 72)]
        Beach01,
        [ProtoBuf.ProtoEnum(Name = "Beach02", Value = 73)]
        Beach02,
        [ProtoBuf.ProtoEnum(Name = "Beach03", Value = 74)]
        Beach03,
        [ProtoBuf.ProtoEnum(Name = "Beach04", Value = 75)]
        Beach04,
        [ProtoBuf.ProtoEnum(Name = "Beach05", Value = 76)]
        Beach05,
        [ProtoBuf.ProtoEnum(Name = "Beach06", Value = 77)]
        Beach06,
        [ProtoBuf.ProtoEnum(Name = "BeachBackground", Value = 78)]
        BeachBackground,
        [ProtoBuf.ProtoEnum(Name = "BeachUndergroundCaves", Value = 80)]
        BeachUndergroundCaves=80,
        [ProtoBuf.ProtoEnum(Name = "Cemetery01", Value = 81)]
        Cemetery01,
        [ProtoBuf.ProtoEnum(Name = "Cemetery02", Value = 82)]
        Cemetery02,
        [ProtoBuf.ProtoEnum(Name = "Cemetery03", Value = 83)]
        Cemetery03,
        [ProtoBuf.ProtoEnum(Name = "CemeteryCrypt01", Value = 84)]
        CemeteryCrypt01,
        [ProtoBuf.ProtoEnum(Name = "CemeteryCrypt02", Value = 85)]
        CemeteryCrypt02,
        [ProtoBuf.ProtoEnum(Name = "CemeteryCrypt03", Value = 86)]
        CemeteryCrypt03,
        [ProtoBuf.ProtoEnum(Name = "Crypt01", Value = 87)]
        Crypt01,
        [ProtoBuf.ProtoEnum(Name = "Catacombs01", Value = 88)]
        Catacombs01,
        [ProtoBuf.ProtoEnum(Name = "Swamp04", Value = 89)]
        Swamp04,
        [ProtoBuf.ProtoEnum(Name = "CemeteryRockyMountains", Value = 90)]
        CemeteryRockyMountains,
        [ProtoBuf.ProtoEnum(Name = "BeachRockyMountains", Value = 91)]
        BeachRockyMountains,
        [ProtoBuf.ProtoEnum(Name = "Nightmare_Easy", Value = 92)]
        Nightmare_Easy,
        [ProtoBuf.ProtoEnum(Name = "Nightmare_Normal", Value = 93)]
        Nightmare_Normal,
        [ProtoBuf.ProtoEnum(Name = "Nightmare_Hard", Value = 94)]
        Nightmare_Hard,
        [ProtoBuf.ProtoEnum(Name = "Nightmare_VeryHard", Value = 95)]
        Nightmare_VeryHard,
        [ProtoBuf.ProtoEnum(Name = "Nightmare_Insane", Value = 96)]
        Nightmare_Insane,
        [ProtoBuf.ProtoEnum(Name = "Nightmare_Nightmare", Value = 97)]
        Nightmare_Nightmare,
        [ProtoBuf.ProtoEnum(Name = "Beach07", Value = 98)]
        Beach07,
        [ProtoBuf.ProtoEnum(Name = "SwampRefuge", Value = 99)]
        SwampRefuge,
        [ProtoBuf.ProtoEnum(Name = "DravivanAllGameplay", Value = 175)]
        DravivanAllGameplay = 175,
        [ProtoBuf.ProtoEnum(Name = "AnimationZoo", Value = 180)]
        AnimationZoo = 180,
        [ProtoBuf.ProtoEnum(Name = "DravivanCreatures", Value = 181)]
        DravivanCreatures,
        [ProtoBuf.ProtoEnum(Name = "EmptyScene", Value = 199)]
        EmptyScene = 199,
        [ProtoBuf.ProtoEnum(Name = "Dungeon01", Value = 201)]
        Dungeon01 = 201,
        [ProtoBuf.ProtoEnum(Name = "Dungeon02", Value = 202)]
        Dungeon02,
        [ProtoBuf.ProtoEnum(Name = "Dungeon03", Value = 203)]
        Dungeon03,
        [ProtoBuf.ProtoEnum(Name = "Dungeon04", Value = 204)]
        Dungeon04,
        [ProtoBuf.ProtoEnum(Name = "Dungeon05", Value = 205)]
        Dungeon05,
        [ProtoBuf.ProtoEnum(Name = "Library01", Value = 301)]
        Library01 = 301,
        [ProtoBuf.ProtoEnum(Name = "LibraryDungeon01", Value = 302)]
        LibraryDungeon01,
        [ProtoBuf.ProtoEnum(Name = "LibraryDungeon02", Value = 303)]
        LibraryDungeon02,
        [ProtoBuf.ProtoEnum(Name = "LibraryDungeon03", Value = 304)]
        LibraryDungeon03,
        [ProtoBuf.ProtoEnum(Name = "LibraryDungeon04", Value = 305)]
        LibraryDungeon04,
        [ProtoBuf.ProtoEnum(Name = "Sewers01", Value = 351)]
        Sewers01 = 351,
        [ProtoBuf.ProtoEnum(Name = "SewersDungeon01", Value = 352)]
        SewersDungeon01,
        [ProtoBuf.ProtoEnum(Name = "SewersDungeon02", Value = 353)]
        SewersDungeon02,
        [ProtoBuf.ProtoEnum(Name = "SewersDungeon03", Value = 354)]
        SewersDungeon03,
        [ProtoBuf.ProtoEnum(Name = "SnowMountain01", Value = 400)]
        SnowMountain01 = 400,
        [ProtoBuf.ProtoEnum(Name = "SnowMountain02", Value = 401)]
        SnowMountain02,
        [ProtoBuf.ProtoEnum(Name = "SnowMountain03", Value = 402)]
        SnowMountain03,
        [ProtoBuf.ProtoEnum(Name = "SnowRuz01", Value = 403)]
        SnowRuz01,
        [ProtoBuf.ProtoEnum(Name = "SnowRuz02", Value = 404)]
        SnowRuz02,
        [ProtoBuf.ProtoEnum(Name = "SnowRuz03", Value = 405)]
        SnowRuz03,
        [ProtoBuf.ProtoEnum(Name = "SnowRuzBackground", Value = 406)]
        SnowRuzBackground,
        [ProtoBuf.ProtoEnum(Name = "CemeteryUnderground01", Value = 450)]
        CemeteryUnderground01 = 450,
        [ProtoBuf.ProtoEnum(Name = "CemeteryUnderground02", Value = 451)]
        CemeteryUnderground02,
        [ProtoBuf.ProtoEnum(Name = "Inventory", Value = 500)]
        Inventory = 452,
        [ProtoBuf.ProtoEnum(Name = "DungeonRiftBossFight", Value = 500)]
        DungeonRiftBossFight = 900,
        [ProtoBuf.ProtoEnum(Name = "MinesDungeon01", Value = 600)]
        MinesDungeon01 = 600,
        [ProtoBuf.ProtoEnum(Name = "CastleForestMageSanctum", Value = 601)]
        CastleForestMageSanctum,
        [ProtoBuf.ProtoEnum(Name = "BeachUndergroundCaves01", Value = 1000)]
        BeachUndergroundCaves01 = 1000,
        [ProtoBuf.ProtoEnum(Name = "BeachUndergroundCaves02", Value = 1001)]
        BeachUndergroundCaves02,
        [ProtoBuf.ProtoEnum(Name = "BeachUndergroundCaves03", Value = 1002)]
        BeachUndergroundCaves03,
        [ProtoBuf.ProtoEnum(Name = "BeachUndergroundCaves04", Value = 1003)]
        BeachUndergroundCaves04,
        [ProtoBuf.ProtoEnum(Name = "Hideout_BeachForest", Value = 1100)]
        Hideout_BeachForest = 1100,
        [ProtoBuf.ProtoEnum(Name = "Hideout_BurntLand", Value = 1101)]
        Hideout_BurntLand,
        [ProtoBuf.ProtoEnum(Name = "Hideout_Catacombs", Value = 1102)]
        Hideout_Catacombs,
        [ProtoBuf.ProtoEnum(Name = "Hideout_Swamp", Value = 1103)]
        Hideout_Swamp,
        [ProtoBuf.ProtoEnum(Name = "Hideout_RuinsForest", Value = 1104)]
        Hideout_RuinsForest,



    }
    [ProtoBuf.ProtoContract(EnumPassthru = true)]//for saving
    public enum AreaType : int
    {
        [ProtoBuf.ProtoEnum(Name = "None", Value = 0)]
        None,
        [ProtoBuf.ProtoEnum(Name = "Interior", Value = 1)]
        Interior,
        [ProtoBuf.ProtoEnum(Name = "Exterior", Value = 2)]
        Exterior,

    }
    /// <summary>
    /// Static, so every AreaLocation raises the same event. AcousticsAceFilesUpdater listens to it
    /// to swap acoustics data.
    /// </summary>
    public delegate void AreaLocationHasChanged(AreaLocationName areaLocationName, AreaLocationName subAreaName);
    public static event AreaLocationHasChanged OnAreaLocationChanged;
    /// <summary>
    /// Set after OnEnable starts an entry itself, so a physics OnTriggerEnter that follows cannot
    /// start a second chain. It is cleared at the end of either branch of the chain.
    /// </summary>
    private bool IsPlayerEnterAreaTriggerOnEnable { get; set; }
    /// <summary>
    /// The player's area type, captured just before this area overwrites it, for the comparison in
    /// TriggerFlatulence.
    /// </summary>
    private AreaType previousAreaTypeName;

    /// <summary>
    /// FindObjectOfType with true also searches inactive objects. This matters because NewArea's
    /// object is activated later, in WaitForLevelReady.
    /// </summary>
    private void OnEnable()
    {
        if (NewAreaDiscovered.Instance == null)
        {
            NewArea = FindObjectOfType<NewAreaDiscovered>(true);
        }
        else
            NewArea = NewAreaDiscovered.Instance;
        if (PlayerPositionManager.Instance != null)
            if (GetComponent<Collider>().bounds.Contains(PlayerPositionManager.Instance.MyPlayer.PlayerLastKnownPosition))
            {
                // Calling OnTriggerEnter before setting the flag lets this first call pass the
                // flag check. Setting the flag afterwards then blocks the real trigger call.
                OnTriggerEnter(PlayerMovement.Instance.GetComponent<Collider>());
                IsPlayerEnterAreaTriggerOnEnable = true;
            }
    }
    private void OnTriggerEnter(Collider other)
    {
        // Requires the player tag and no chain already started from OnEnable.
        if (TagsList.CompareColliderTagWithPlayer(other) && !IsPlayerEnterAreaTriggerOnEnable)
        {
            StartCoroutine(WaitForPlayerEndMove());
        }
    }
    /// <summary>
    /// Announces the area only after the player stops moving. If PlayerManager already holds this
    /// area and it was visited before, only the sub-location is updated and no banner or type check
    /// runs. Otherwise the level-loading wait continues.
    /// </summary>
    private IEnumerator WaitForPlayerEndMove()
    {
        while (PlayerMovement.Instance.IsMoving)
        {
            yield return null;
        }
        // Raised for every settled entry, including re-entry of an already visited area, before
        // the visited check below.
        OnAreaLocationChanged?.Invoke(currentAreaLocationName,subAreaName);
        if ((PlayerManager.AreaLocationName == currentAreaLocationName) &&
          AreaManager.Instance.ReturnIfAreaAlreadyVisited(currentAreaLocationName))
        {
            PlayerManager.AreaSubLocationName = subAreaName;
            yield return new WaitForEndOfFrame();
            IsPlayerEnterAreaTriggerOnEnable = false;
            yield break;
        }
            // Started as a separate coroutine, so this one ends while the wait goes on.
            StartCoroutine(WaitForLevelLoaded());
    }
    /// <summary>
    /// With a streaming volume, waits until AreaManager allows the banner and then waits
    /// delayDisplayBannerOnStreaming seconds. Without one, it logs and continues at once.
    /// </summary>
    private IEnumerator WaitForLevelLoaded()
    {
        if (StreamingManager.Instance.CurrentStreamingVolume)
        {
            while (!AreaManager.Instance.CanDisplayLevelNameBanner)
            {
                yield return null;
            }
            yield return new WaitForSeconds(delayDisplayBannerOnStreaming);
        }
        else
            Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.Streaming,
                "No streaming volume found! Area Location won't wait for it.", Utils.DebugCode.Informative);
        // Must be read before UpdatePlayerLocation, which replaces PlayerManager.AreaTypeName with
        // this area's type.
        previousAreaTypeName = PlayerManager.AreaTypeName;
        UpdatePlayerLocation();
        StartCoroutine(WaitForLevelReady());
        yield return null;
    }
    private IEnumerator WaitForLevelReady()
    {
        while (!LevelManager.Instance.IsLevelReadyForInteraction)
        {
            yield return null;
        }
        // The banner shows when the main area is unvisited, or when a sub-area is set and
        // unvisited. Example: a visited area with subAreaName None gives isSubareaActive false, so
        // no banner. A visited area with an unvisited sub-area shows the banner with both names.
        if (shouldDisplayAreaBanner)
        {
            bool isSubareaActive = (subAreaName != AreaLocationName.None) && 
                (AreaManager.Instance.ReturnIfAreaAlreadyVisited(subAreaName) == false);
            if (!AreaManager.Instance.ReturnIfAreaAlreadyVisited(currentAreaLocationName) || isSubareaActive)
            {
                if (shouldDelayDisplayBannerOnLoad)
                    yield return new WaitForSeconds(delayDisplayBannerOnEnterArea);
                NewArea.gameObject.SetActive(true);
                NewArea.ShowAreaMessage(currentAreaLocationName,subAreaName);
                // Only currentAreaLocationName is recorded, so the visited state of subAreaName is
                // not changed here.
                AreaManager.Instance.AddVisitedAreaToDict(currentAreaLocationName);
            }
        }
        // This wait and the type check run whether or not a banner was shown.
        yield return new WaitForSeconds(delayFartAfterBanner);
        // Compares the area type held before this zone's location was written with this zone's type.
        TriggerFlatulence();
        yield return new WaitForEndOfFrame();
        // Clearing the flag here lets later trigger entries start new chains.
        IsPlayerEnterAreaTriggerOnEnable = false;
    }
    /// <summary>
    /// Sets area, sub-area and type together, then notifies PlayerManager through LocationChanged.
    /// </summary>
    private void UpdatePlayerLocation()
    {
        PlayerManager.AreaLocationName = currentAreaLocationName;
        PlayerManager.AreaSubLocationName = subAreaName;
        PlayerManager.AreaTypeName = currentAreaTypeName;
        PlayerManager.Instance.LocationChanged(false);
    }
    /// <summary>
    /// Ignored unless shouldResetAreaOnExit is set. For the player it clears area, type and
    /// sub-area to None and notifies PlayerManager.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        if (!shouldResetAreaOnExit)
            return;
        if (TagsList.CompareColliderTagWithPlayer(other))
        {
            PlayerManager.AreaLocationName = AreaLocationName.None;
            PlayerManager.AreaTypeName = AreaType.None;
            PlayerManager.AreaSubLocationName = AreaLocationName.None;
            PlayerManager.Instance.LocationChanged(false);
        }


    }
    /// <summary>
    /// Fires only when the area type changes: Interior to Exterior triggers EnvironmentChange,
    /// while Exterior to Exterior does nothing.
    /// </summary>
    private void TriggerFlatulence()
    {
        if (previousAreaTypeName != currentAreaTypeName)
            TraitsManager.instance.TriggerFlatulenceEffect(TraitsManager.FlatulenceEffect.EnvironmentChange);
    }
}
