/*
 * Editor-creatable asset whose entries each pair a list of levels with a list of integer creature
 * levels.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "CreatureLeveling", menuName = "ScriptableObjects/CreatureLeveling")]
public class CreatureLevelingSO : ScriptableObject
{
    [SerializeField]
    public List<CreatureLevelingProperties> listOfCreatureLevelRange = new List<CreatureLevelingProperties>();

    [System.Serializable]
    public class CreatureLevelingProperties
    {
        /// <summary>
        /// Several levels can share one entry, and nothing here stops a level from appearing in
        /// more than one entry.
        /// </summary>
        public List<LevelManager.AllLevels> levels = new List<LevelManager.AllLevels>();
        public List<int> creatureLevelsRange = new List<int>();
    }
}
