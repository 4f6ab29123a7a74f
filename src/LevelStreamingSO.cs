/*
 * Editor asset that stores three lists of LevelManager types: level streaming references, level
 * spawn-point settings and dungeon spawn-point settings. It has no logic of its own.
 */
using System.Collections.Generic;
using UnityEngine;


[CreateAssetMenu(fileName = "LevelStreamings", menuName = "ScriptableObjects/LevelStreamings")]
public class LevelStreamingSO : ScriptableObject
{
    // List of levels where GameObjects can appear
    public List<LevelManager.LevelStreamingReference> levelStreamingReferences = new List<LevelManager.LevelStreamingReference>();
    /// <summary>
    /// The spawn-point lists are independent of the references list, and nothing here keeps their
    /// counts or order in step.
    /// </summary>
    public List<LevelManager.LevelSpawnPointProperties> levelSpawnPointProperties = new List<LevelManager.LevelSpawnPointProperties>();
    public List<LevelManager.DungeonSpawnPointProperties> dungeonSpawnPointProperties = new List<LevelManager.DungeonSpawnPointProperties>();

}
