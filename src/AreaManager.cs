/*
 * Singleton that records which named areas have been visited and exposes two scene-wide flags for
 * other scripts to set and read.
 */
using UnityEngine;

using System.Collections.Generic;

public class AreaManager : MonoBehaviour
{
    #region Properties
    public static AreaManager                  Instance     { get; set; }
    public Dictionary<AreaLocation.AreaLocationName, bool>    DictOfVisitedArea { get; set; } = new Dictionary<AreaLocation.AreaLocationName, bool>();
    public bool                                CanDisplayLevelNameBanner { get; set; }
    public bool                                IsPlayerInAltarOfResurrectionRange { get; set; }
    #endregion

    #region Methods
    private void OnEnable () {

        if (!Instance) {
            Instance = this;
        }
    }

    public void AddVisitedAreaToDict (AreaLocation.AreaLocationName areaLocationName) {

        // Duplicates are ignored, so an existing value stays unchanged.
        if (!DictOfVisitedArea.ContainsKey (areaLocationName)) {
            DictOfVisitedArea.Add (areaLocationName, true);
        }
    }

    public bool ReturnIfAreaAlreadyVisited (AreaLocation.AreaLocationName areaLocationName) {

        // Requires both the key and a true value, so a key set to false through the public
        // dictionary reads as unvisited.
        return DictOfVisitedArea.ContainsKey (areaLocationName) && DictOfVisitedArea[areaLocationName] == true;
    }
    #endregion
}
