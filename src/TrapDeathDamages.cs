using UnityEngine;

/// <summary>
/// Check if the player hits the collider then takes a standard admount of dmgs
/// </summary>
public class TrapDeathDamages : MonoBehaviour
{
    [Tooltip("Will check and damage the player if set to TRUE")]
    [SerializeField] [Space(12)]
    bool shouldPlayerBeDamaged = true;
    [Tooltip("When the player hits the collider, it automatically takes dmgs")]
    [SerializeField]
    int deathDamages = 500;

    [Tooltip("Should the player be automatically killed")]
    [SerializeField]
    bool shouldPlayersBeKilled;

    /// <summary>
    /// Main method to control for the damages
    /// </summary>
    /// <param name="other">Player or Enemy</param>
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(TagsList.ReturnPlayerTag()) && shouldPlayerBeDamaged)
        {
            // Killing takes priority over deathDamages when both are configured.
            if(shouldPlayersBeKilled)
                PlayerFormulas.KillAllPlayers();
            else
                PlayerFormulas.UpdateAllPlayersHealth(-deathDamages, false, false);
        }
    }
}
