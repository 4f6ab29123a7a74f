/*
 * Editor-creatable asset that lists hideouts. Each entry holds a name, a level, a discovered flag,
 * exterior and interior positions, an _Id string, and the hideout network the hideout belongs to.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Hideouts", menuName = "ScriptableObjects/Hideouts")]
public class HideoutsSO : ScriptableObject
{
    [SerializeField]
    public List<HideoutsProperties> hideoutsProperties = new List<HideoutsProperties>();

    [System.Serializable]
    public class HideoutsProperties
    {
        public string hideoutName;
        public LevelManager.AllLevels levelLocationName;
        public bool isDiscovered;
        public Vector3 positionExterior;
        public Vector3 positionInterior;
        public string _Id;
        public HideoutNetworkGroup.HideoutNetwork hideoutNetwork;
    }
}
