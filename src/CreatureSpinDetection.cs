/*
 * Turns a player touching the trigger into one push: SetDetectionMode arms detection, the first
 * player contact pushes the player away from creatureTransform and passes on the damage flag, then
 * detection disarms itself.
 */
using UnityEngine;

// this is a trigger detection
public class CreatureSpinDetection : MonoBehaviour
{
    [SerializeField]
    private Transform creatureTransform;
    [SerializeField]
    private PushPlayer pushPlayer;

    private bool IsDetectionOn
    {
        get;
        set;
    }

    private bool IsDoingDamages
    {
        get;
        set;
    }

    public void SetDetectionMode(bool isStarting, bool isDoingDmgs)
    {
        IsDetectionOn = isStarting;
        IsDoingDamages = isDoingDmgs;
    }

    public void TriggerEntered(Collider other)
    {
        if (other.CompareTag(TagsList.ReturnPlayerTag()) && IsDetectionOn)
        {
            pushPlayer.isDoingDamages = IsDoingDamages;
            pushPlayer.PushBackPlayer(creatureTransform);
            // Disarming here means one push per arming, even if the player stays in or re-enters
            // the trigger.
            IsDetectionOn = false;
        }
    }
}
