/*
 * Keeps the record of every hideout, keyed by GUID, along with whether it has been discovered and
 * whether its network is unlocked. It also tracks the current hideout building level. On enable,
 * it seeds the record with every hideout in the HideoutsSO asset as undiscovered, then groups the
 * same HideoutProperties objects by network. Because the grouped lists hold the same objects, a
 * flag set by GUID is seen by the network check. Discovering a hideout updates achievements, shows
 * the discovery UI and raises HideoutIsDiscovered. Changing the level raises HideoutHasLevelledUp.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using UnityEngine;

public class HideoutManager : MonoBehaviour
{
    #region Singleton
    public static HideoutManager Instance { get; private set; }

    #endregion

    #region Datas For Hideout Tiers and Levelling
    public delegate void OnHideoutDiscovered();
    public static event OnHideoutDiscovered HideoutIsDiscovered;
    private BuildingClass.BuildingLevel buildingLevel;
    [ProtoMember(100)] [HideInInspector]
    public BuildingClass.BuildingLevel CurrentHideoutLevel {
        get { return buildingLevel; }
        // Raises HideoutHasLevelledUp on every assignment, including when the value stays the
        // same.
        set {
            buildingLevel = value;
            HideoutHasLevelledUp?.Invoke();
        } }
    [Serializable]
    [ProtoContract]
    public class HideoutProperties
    {
        [ProtoMember(1)] public LevelManager.AllLevels levelLocationName;
        [ProtoMember(2)] public bool isDiscovered;
        [ProtoMember(3)] public Vector3 positionFromNavigation;
        [ProtoMember(4)] public Vector3 positionOutside;
        [ProtoMember(5)] public Vector3 positionInside;
        [ProtoMember(6)] public HideoutNetworkGroup.HideoutNetwork hideoutNetwork;
        [ProtoMember(7)] public string hideoutName;
        [ProtoMember(8)] public string guid;
        [ProtoMember(9)] public bool isNetworkUnlocked;
    }
    [HideInInspector] public string hideoutPrefix = "Hideout";
    /// <summary>
    /// Holds both discovered and undiscovered hideouts. Use isDiscovered, not ContainsKey, to tell
    /// whether a hideout has been found.
    /// </summary>
    public Dictionary<string, HideoutProperties> DictOfHideoutsDiscovered { get; set; } = new Dictionary<string, HideoutProperties>();
    [Tooltip("Using the SO to be able to debug the stones and teleport quickly to them.")]
    public HideoutsSO hideoutsSO;

    /// <summary>
    /// Filled only by AddAllHideoutsToDict. Hideouts added later through AddHideoutToDict under a
    /// new GUID do not join any network list.
    /// </summary>
    public Dictionary<HideoutNetworkGroup.HideoutNetwork, List<HideoutProperties>> dictOfHideoutNetwork = new Dictionary<HideoutNetworkGroup.HideoutNetwork, List<HideoutProperties>>();


    public bool UnlockHideoutLocationDebug { get; set; } = false;
    #endregion


    #region Delegates and Properties : Hideout Levelling Up and UI Discovery
    [SerializeField]
    private NewAreaDiscovered newHideoutDiscoveredUI;
    [SerializeField]
    private UIHideoutInstantiate uIHideoutInstantiate;

    public delegate void OnHideoutLevelUp();
    public static event OnHideoutLevelUp HideoutHasLevelledUp;
    public bool HideoutDictIsComplete { get; private set; } = false;
    #endregion
    #region MonoBehavior
    /// <summary>
    /// The flag is set false before the dictionary is built and true after, within this one call.
    /// Code running in other frames therefore sees false only until this manager has been enabled.
    /// </summary>
    void OnEnable()
    {
        if (!Instance)
        {
            Instance = this;
        }

        HideoutDictIsComplete = false;
        AddAllHideoutsToDict(false);
        HideoutDictIsComplete = true;
    }
    #endregion

    public void ClearDictOfDiscoveredHideouts(bool isFromNewGamePlus)
    {
        if (!isFromNewGamePlus) //If its new game, we clear all dict. Otherwise, we keep them and reset the discovery because of main quests
        {
            DictOfHideoutsDiscovered.Clear();
        }
        else
        {
            foreach (KeyValuePair<string, HideoutProperties> item in DictOfHideoutsDiscovered)
            {
                item.Value.isNetworkUnlocked = false; //Reset the network completion
            }
        }
    }
    public void ResetHideoutListOnLoad()
    {
        uIHideoutInstantiate.ResetHideoutListOnLoad();
    }
    public void DisplayDiscoveredHideoutUI(string hideoutName)
    {
        if (newHideoutDiscoveredUI)
        {
            newHideoutDiscoveredUI.gameObject.SetActive(true);
        }
        if (newHideoutDiscoveredUI) newHideoutDiscoveredUI.ShowHideoutMessage(hideoutName);
    }

    private void AddAllHideoutsToDict(bool isFound)
    {
        for (int i = 0; i < hideoutsSO.hideoutsProperties.Count; i++)
        {
            // Entries that already exist, for example from loaded data, are left unchanged. Only
            // missing GUIDs are added. positionFromNavigation is not set from the asset.
            if (!DictOfHideoutsDiscovered.ContainsKey(hideoutsSO.hideoutsProperties[i]._Id))
            {
                DictOfHideoutsDiscovered.Add(hideoutsSO.hideoutsProperties[i]._Id, new HideoutProperties()
                {
                    levelLocationName = hideoutsSO.hideoutsProperties[i].levelLocationName,
                    isDiscovered = isFound,
                    positionInside = hideoutsSO.hideoutsProperties[i].positionInterior,
                    positionOutside = hideoutsSO.hideoutsProperties[i].positionExterior,
                    hideoutNetwork = hideoutsSO.hideoutsProperties[i].hideoutNetwork,
                    hideoutName = hideoutsSO.hideoutsProperties[i].hideoutName,
                    guid = hideoutsSO.hideoutsProperties[i]._Id,
                });
            }
        }
        foreach (var item in DictOfHideoutsDiscovered)
        {
            if (!dictOfHideoutNetwork.ContainsKey(item.Value.hideoutNetwork))
            {
                dictOfHideoutNetwork.Add(item.Value.hideoutNetwork, new List<HideoutProperties>() { item.Value });
            }
            else
            {
                dictOfHideoutNetwork[item.Value.hideoutNetwork].Add(item.Value);
            }

        }
    }

    public void UnlockAllHideouts()
    {
        foreach (KeyValuePair<string, HideoutProperties> item in DictOfHideoutsDiscovered)
        {
            item.Value.isDiscovered = true;
            item.Value.isNetworkUnlocked = true;
        }
        UnlockHideoutLocationDebug = true;
    }

    /// <summary>
    /// Returns true when the network is unknown or has no hideouts. It returns false as soon as one
    /// hideout in the network is still locked.
    /// </summary>
    public bool ReturnIfNeworkCompleted(HideoutNetworkGroup.HideoutNetwork hideoutNetwork)
    {
        if (dictOfHideoutNetwork.ContainsKey(hideoutNetwork))
        {
            foreach (var item in dictOfHideoutNetwork[hideoutNetwork])
            {
                if (!item.isNetworkUnlocked)
                {
                    return false;
                }
            }
        }
        return true;
    }
    public void UpdateHideoutInNetwork( string HideoutGUID)
    {
        if (DictOfHideoutsDiscovered.ContainsKey(HideoutGUID))
        {
            DictOfHideoutsDiscovered[HideoutGUID].isNetworkUnlocked = true;
        }
    }
    /// <summary>
    /// An already discovered GUID returns at once, so the achievements, UI and event fire only on
    /// the first discovery. A new GUID gets the name hideoutPrefix followed by the level's enum
    /// name.
    /// </summary>
    public void AddHideoutToDict(string HideoutGUID, LevelManager.AllLevels level, Vector3 positionInside, Vector3 positionOutside, Vector3 positionFromNavigation, HideoutNetworkGroup.HideoutNetwork hideoutNetwork)
    {
        if (ReturnIfHideoutAlreadyActivated(HideoutGUID)) { return; }

        if (!DictOfHideoutsDiscovered.ContainsKey(HideoutGUID))
        {
            DictOfHideoutsDiscovered.Add(HideoutGUID, new HideoutProperties()
            {
                levelLocationName = level,
                isDiscovered = true,
                positionInside = positionInside,
                positionOutside = positionOutside,
                positionFromNavigation = positionFromNavigation,
                hideoutNetwork = hideoutNetwork,
                hideoutName = hideoutPrefix + level.ToString(),
                guid = HideoutGUID
            }) ;
        }
        else
        {
            DictOfHideoutsDiscovered[HideoutGUID].isDiscovered = true;
        }

        //Steam Achievements
        SteamworksAchievements.Instance.UpdateAchievement(SteamworksAchievements.AchievementEnums.CompleteHideouts01, true);
        if (ReturnIfAllHideoutHaveBeenUnlocked())
        {
            SteamworksAchievements.Instance.UpdateAchievement(SteamworksAchievements.AchievementEnums.CompleteHideoutsAll, true);
        }


        DisplayDiscoveredHideoutUI(DictOfHideoutsDiscovered[HideoutGUID].hideoutName);
        HideoutIsDiscovered?.Invoke();

    }

    public bool ReturnIfHideoutAlreadyActivated(string HideoutGUID)
    {
        return DictOfHideoutsDiscovered.ContainsKey(HideoutGUID) && DictOfHideoutsDiscovered[HideoutGUID].isDiscovered;
    }

    /// <summary>
    /// Returns true if at least one discovered hideout is in the given level.
    /// </summary>
    public bool ReturnIfHideoutAlreadyActivated(LevelManager.AllLevels level)
    {
        int nbOfHideouts = 0;
        foreach (KeyValuePair<string, HideoutProperties> kvp in DictOfHideoutsDiscovered)
        {
            if (kvp.Value.levelLocationName == level)
            {
                nbOfHideouts += kvp.Value.isDiscovered == true ? 1 : 0;
            }
        }
        return nbOfHideouts > 0;
    }



    public bool ReturnIfHideoutHasbeenUnlocked()
    {
        foreach (KeyValuePair<string, HideoutProperties> kvp in DictOfHideoutsDiscovered)
        {
            if (kvp.Value.isDiscovered == true)
            {
                return true;
            }
        }
        return false;
    }

    bool ReturnIfAllHideoutHaveBeenUnlocked()
    {
        foreach (KeyValuePair<string, HideoutProperties> kvp in DictOfHideoutsDiscovered)
        {
            if (kvp.Value.isDiscovered == false)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns the enum value of CurrentHideoutLevel as an integer. BankManager.MaxBankSlots uses
    /// it as the tier multiplier.
    /// </summary>
    public int ReturnCurrentHideoutLevelTier()
    {
        return ((int)CurrentHideoutLevel);
    }
}
