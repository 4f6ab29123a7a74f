/*
 * Gameplay hooks for quests: one releases the player's quest movement lock; the other raises a
 * static event for underwater talking, at most once per two seconds.
 */
using UnityEngine;

public class QuestGamePlayCustomEvents : MonoBehaviour
{
    float minDelayToTalk = 2f;
    float currentTime;

    public delegate void OnPlayerTalkingUnderwater();
    public static event OnPlayerTalkingUnderwater PlayerIsTalkingUnderwater;


    public void UnlockPlayerMove()
    {
        PlayerMovement.Instance.IsLockedForQuest = false;
    }
    
    public void PlayUnderwaterTalk()
    {
        if (WaterManager.Instance.IsPlayerInWater && Time.time > currentTime + minDelayToTalk)
        {
            currentTime = Time.time;
            PlayerIsTalkingUnderwater?.Invoke();
        }
    }
}
