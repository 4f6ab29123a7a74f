/*
 * Holds the per-level creature arrays that CreatureGenerator uses in place of its own spawn array.
 */
using System.Collections.Generic;
using UnityEngine;

public class CreatureGeneratorSpawnerRules : MonoBehaviour
{
    [System.Serializable]
    public class CreatureNightmareRules
    {
        public GameObject[] nightmareCreatures;
        public LevelManager.AllLevels nightmareLevel = LevelManager.AllLevels.Nightmare_Easy;
    }

    /// <summary>
    /// CreatureGenerator takes the first rule whose nightmareLevel matches the level being loaded.
    /// </summary>
    public List<CreatureNightmareRules> creatureNightmareRules = new List<CreatureNightmareRules>();
}
