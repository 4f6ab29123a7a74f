/*
 * Stores a list of achievement entries as a project asset, editable in the Inspector and created
 * from the Create menu.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Steamworks", menuName = "ScriptableObjects/SteamworksSO", order = 1)]
public class SteamworksSO : ScriptableObject
{
    [SerializeField] public List<SteamworksAchievements.SteamAchievement> Achievements;
}
