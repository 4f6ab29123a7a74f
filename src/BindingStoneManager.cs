/*
 * Tracks which binding stones the player has discovered, keyed by stone GUID and seeded from the
 * stone list in bindingStonesSO. On enable, every listed stone is put in the dictionary and marked
 * undiscovered. After a save reload, only stones missing from the dictionary are added.
 * UpdateBindingStoneInDict changes a stone's flag and reports an achievement.
 * SetBindingStoneProperties picks a stone from the dictionary, and BindingStoneTeleportPlayer then
 * passes that stone's level to LevelManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;

public class BindingStoneManager : MonoBehaviour
{
    public static BindingStoneManager Instance { get; set; }
    public Dictionary<string, BindingStoneProperties> DictOfBindingStonesDiscovered { get; set; } = new Dictionary<string, BindingStoneProperties>();
    [Tooltip("Using the SO to be able to debug the stones and teleport quickly to them.")]
    public BindingStonesSO bindingStonesSO;
    [Tooltip("This is the monimum distance with the player to be able to teleport him to the new location.\n it will prevent using the button to teleport at the same location.")]
    public float minDistanceToEnableBindingStoneTeleport = 12f;
    public BindingStoneProperties CurrentSelectedBindingStoneProperty { get; set; }

    private void OnEnable()
    {
        // The first enabled instance becomes Instance, and later ones leave it unchanged.
        if (!Instance) Instance = this;
        // Passing false marks every stone listed in the SO as undiscovered, whether the entry is
        // new or already in the dictionary.
        AddAllBindingStoneToDict(false);

        // Removing before adding keeps a single subscription when the component is disabled and
        // enabled again.
        SaveGameManager.SaveGameIsReloaded -= UpdateBindingStoneLocation;
        SaveGameManager.SaveGameIsReloaded += UpdateBindingStoneLocation;
    }

    private void OnDisable()
    {
        SaveGameManager.SaveGameIsReloaded -= UpdateBindingStoneLocation;
    }

    /// <summary>
    /// Unlike AddAllBindingStoneToDict, this keeps the isDiscovered value of existing entries and
    /// adds only SO stones absent from the dictionary, as undiscovered.
    /// </summary>
    private void UpdateBindingStoneLocation()
    {
        for (int i = 0; i < bindingStonesSO.bindingStonesProperties.Count; i++)
        {
            if (!DictOfBindingStonesDiscovered.ContainsKey(bindingStonesSO.bindingStonesProperties[i]._Id))
            {
                DictOfBindingStonesDiscovered.Add(bindingStonesSO.bindingStonesProperties[i]._Id, new BindingStoneProperties(){ 
                    levelLocationName = bindingStonesSO.bindingStonesProperties[i].levelLocationName,
                    isDiscovered = false,
                    position = bindingStonesSO.bindingStonesProperties[i].position,
                    eulerAngles = bindingStonesSO.bindingStonesProperties[i].eulerAngles,
                    gUID = bindingStonesSO.bindingStonesProperties[i]._Id
                });
            }
        }
    }

    /// <summary>
    /// Marks every stone listed in the SO as undiscovered again.
    /// </summary>
    public void ResetBindingStonesPropertiesOnReload(){
        AddAllBindingStoneToDict(false);
    }

    public void SetBindingStoneProperties(BindingStoneProperties bindingStoneProperties){
        // The stone is looked up by gUID, so the selection is the dictionary's own entry rather
        // than the passed object. A null argument or an unknown GUID clears the selection.
        CurrentSelectedBindingStoneProperty = bindingStoneProperties != null ? ReturnBindingStoneProperties(bindingStoneProperties.gUID) : null ;
    }

    public void BindingStoneTeleportPlayer(){
        // With no selection the call does nothing.
        if (CurrentSelectedBindingStoneProperty != null){
            LevelManager.Instance.UpdateAllLevelsStates(CurrentSelectedBindingStoneProperty.levelLocationName, true);
        }
    }

    /// <summary>
    /// isFound is applied to every SO stone: missing ones are created with it and existing ones are
    /// overwritten with it.
    /// </summary>
    private void AddAllBindingStoneToDict(bool isFound){
        for (int i = 0; i < bindingStonesSO.bindingStonesProperties.Count; i++)
        {
            if (!DictOfBindingStonesDiscovered.ContainsKey(bindingStonesSO.bindingStonesProperties[i]._Id)){
                DictOfBindingStonesDiscovered.Add(bindingStonesSO.bindingStonesProperties[i]._Id, new BindingStoneProperties(){ 
                    levelLocationName = bindingStonesSO.bindingStonesProperties[i].levelLocationName,
                    isDiscovered = isFound,
                    position = bindingStonesSO.bindingStonesProperties[i].position,
                    eulerAngles = bindingStonesSO.bindingStonesProperties[i].eulerAngles,
                    gUID = bindingStonesSO.bindingStonesProperties[i]._Id
                });
            }
            else 
            {
                DictOfBindingStonesDiscovered[bindingStonesSO.bindingStonesProperties[i]._Id].isDiscovered = isFound;
            }
        }
    }

    public void UpdateBindingStoneInDict(string BindingStoneGUID, bool isFound){
        // An unknown GUID is only logged, and the achievement check below still runs.
        if (DictOfBindingStonesDiscovered.ContainsKey(BindingStoneGUID)){
            DictOfBindingStonesDiscovered[BindingStoneGUID].isDiscovered = isFound;
        }
        else 
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Error, "Binding stone was not found: " + BindingStoneGUID);
        }

        // If every entry is discovered, the all-stones achievement is reported, otherwise the
        // first-stone one; this happens even when isFound was false.
        if (ReturnIfAllBindingStonesUnlocked()){
            SteamworksAchievements.Instance.UpdateAchievement(SteamworksAchievements.AchievementEnums.CompleteBindingStoneAll, true);
        }
        else 
        {
            SteamworksAchievements.Instance.UpdateAchievement(SteamworksAchievements.AchievementEnums.CompleteBindingStone01, true);
        }
    }

    public bool ReturnIfBindingStoneAlreadyActivated(string BindingStoneGUID){
        // Unknown GUIDs count as not activated.
        return (DictOfBindingStonesDiscovered.ContainsKey(BindingStoneGUID) && DictOfBindingStonesDiscovered[BindingStoneGUID].isDiscovered);
    }

    public BindingStoneProperties ReturnBindingStoneProperties(string BindingStoneGUID){
        if (DictOfBindingStonesDiscovered.ContainsKey(BindingStoneGUID)){
            return DictOfBindingStonesDiscovered[BindingStoneGUID];
        }
        return null;
    }

    /// <summary>
    /// An empty dictionary counts as all unlocked.
    /// </summary>
    private bool ReturnIfAllBindingStonesUnlocked(){
        foreach(KeyValuePair<string, BindingStoneProperties> dictEntry in DictOfBindingStonesDiscovered)
        {
            if (!dictEntry.Value.isDiscovered){
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The ProtoMember numbers identify fields in serialized data, so changing them would stop
    /// saved values from matching these fields.
    /// </summary>
    [System.Serializable, ProtoContract]
    public class BindingStoneProperties
    {
        [ProtoMember(1)]
        public LevelManager.AllLevels levelLocationName;
        [ProtoMember(2)]
        public bool isDiscovered;
        [ProtoMember(3)]
        public Vector3 position;
        [ProtoMember(4)]
        public Vector3 eulerAngles;
        [ProtoMember(7)]
        public string gUID;
    }
}
