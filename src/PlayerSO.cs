/*
 * Editor-creatable asset holding a single PlayerManager.Player stats record.
 */
using HighlightPlus;
using UnityEngine;

[CreateAssetMenu(fileName = "PlayerSO", menuName = "ScriptableObjects/PlayerSO")]
public class PlayerSO : ScriptableObject
{
    /// <summary>
    /// Player stats
    /// </summary>
    public PlayerManager.Player Player;
}
