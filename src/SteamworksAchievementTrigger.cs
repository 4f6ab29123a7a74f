/*
 * Advances a chosen Steam achievement when a player-tagged collider enters, after optional checks
 * and a delay. TriggerEnteredEvent starts a coroutine that checks the New Game Plus level and the
 * one-eye trait, waits, then forwards to SteamworksAchievements.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SteamworksAchievementTrigger : MonoBehaviour
{
    [SerializeField] private float extraDelayForAchievementTrigger = 1f;
    [SerializeField] private SteamworksAchievements.AchievementEnums achievement;
    [SerializeField] private bool isTriggerOnNGPlus;
    [SerializeField] private bool isOneEyeTrait;

    public void TriggerEnteredEvent(Collider other)
    {
        if (other.CompareTag(TagsList.ReturnPlayerTag()))
        {
            StartCoroutine(AchievementDelay());
        }
    }

    IEnumerator AchievementDelay()
    {
        if (isTriggerOnNGPlus)
        {
            var ngPlusStats = SaveGameManager.Instance.ReturnCurrentSaveGameStats();
            if (ngPlusStats != null)
            {
                // If no save stats are returned, the NG+ check is skipped and the achievement
                // still goes ahead; only a loaded save with a value below 1 stops it.
                if (ngPlusStats.currentNewGamePlusValue < 1) yield break;
            }
        }

        if (isOneEyeTrait)
        {
            var p = PlayerManager.Instance.ReturnCharacterPlayer();
            if (p == null) yield break; 
            if (p.HasTraitOneEye() == false) yield break;
        }
            
        // Each entry starts its own coroutine, so repeated entries each add progress once.
        yield return new WaitForSeconds(extraDelayForAchievementTrigger);
        SteamworksAchievements.Instance.UpdateAchievement(achievement);
    }
}
