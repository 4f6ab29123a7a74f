/*
 * Asset, created from the ScriptableObjects/GameVersion menu, holding version strings and a list
 * of versions with descriptions.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "GameVersion", menuName = "ScriptableObjects/GameVersion")]

public class VersionSO : ScriptableObject
{
    public string alchemistItems;
    public string dialogueManagerQuestFieldRequiredUpdateVersion;
    public string currentVersion;
    public List<VersionProperty> VersionProperties;

    [System.Serializable]
    public class VersionProperty
    {
        public string version;
        /// <summary>
        /// Gives the description a text area of 10 to 100 lines in the Inspector.
        /// </summary>
        [TextArea(10, 100)]
        public string description;
    }
}
