/*
 * Stores each building's level by building id and answers lookups, returning None with isFound
 * false for an unknown id. Levels can be registered as an enum, or as a string whose second
 * capitalized segment names the level. A string that contains the Bank type name also sets the
 * hideout level.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using ProtoBuf;

public class BuildingManager : MonoBehaviour
{
    public static BuildingManager Instance;
    [SerializeField]
    public Dictionary <string, BuildingStatus> DictOfBuildings = new Dictionary <string, BuildingStatus>();

    private void OnEnable() 
    {
        if (Instance == null) Instance = this;    
    }

    public BuildingClass.BuildingLevel ReturnBuildingStatus(string _Id, out bool isFound)
    {
        // isFound lets callers tell an unregistered building apart from one registered with level
        // None.
        isFound = false;
        if (DictOfBuildings == null || DictOfBuildings.Count < 1) return BuildingClass.BuildingLevel.None;
        if (DictOfBuildings.ContainsKey(_Id)){
            isFound = true;
            return DictOfBuildings[_Id].buildingLevel;
        }
        return BuildingClass.BuildingLevel.None;
    }

    public void RegisterBuildingToManager(string _Id, BuildingClass.BuildingLevel buildingLevel)
    {
        if (DictOfBuildings == null) DictOfBuildings = new Dictionary<string, BuildingStatus>();
        // Registering an id again overwrites its level instead of adding a second entry.
        if (!DictOfBuildings.ContainsKey(_Id)) DictOfBuildings.Add(_Id, new BuildingStatus(){ 
            buildingLevel = buildingLevel, 
            _Id = _Id
            });
        else
            DictOfBuildings[_Id].buildingLevel = buildingLevel;
    }

    public void RegisterBuildingToManager(string _Id, string buildingLevel)
    {   
        // The pattern splits before every uppercase letter except the first character, so
        // "AbcDefGhi" gives "Abc", "Def" and "Ghi", and only "Def" is parsed. A string with no
        // second segment throws, as does one that names no BuildingLevel member.
        string[] sepBuilding = Regex.Split(buildingLevel, @"(?<!^)(?=[A-Z])");
        BuildingClass.BuildingLevel buildingLevelConversion = (BuildingClass.BuildingLevel)Enum.Parse(typeof(BuildingClass.BuildingLevel), sepBuilding[1]);
        RegisterBuildingToManager(_Id, buildingLevelConversion);

        if (buildingLevel.ToString().Contains(BuildingClass.BuildingType.Bank.ToString()))
            HideoutManager.Instance.CurrentHideoutLevel = buildingLevelConversion;
    }

    [System.Serializable, ProtoContract]
    public class BuildingStatus
    {
        [ProtoMember(1)]
        public string _Id;
        [ProtoMember(2)]
        public BuildingClass.BuildingLevel buildingLevel; 
    }

}
