/*
 * Editor-creatable asset that lists binding stones. Each entry holds a location name, a level, a
 * discovered flag, a world position and Euler rotation angles, plus an _Id string.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "BindingStones", menuName = "ScriptableObjects/BindingStones")]
public class BindingStonesSO : ScriptableObject
{
    [SerializeField]
    public List<BindingStonesProperties> bindingStonesProperties = new List<BindingStonesProperties>();

    [System.Serializable]
    public class BindingStonesProperties
    {
        public string locationName;
        public LevelManager.AllLevels levelLocationName;
        public bool isDiscovered;
        public Vector3 position;
        public Vector3 eulerAngles;
        
        public string _Id;
    }
}
