/*
 * Hides a character's name canvas while the team is at a fire camp, and shows it again when
 * FireCampManager reports that the team has left.
 */
using UnityEngine;

public class FireCampToggleUIName : MonoBehaviour
{
    [SerializeField, Tooltip("The UI Canvas of the character using the fire camp.")]
    GameObject fireCampUICharacterName;

    void OnEnable()
    {
        // Unsubscribing first means repeated enables never add the handler twice.
        FireCampManager.TeamIsEnteringFireCamp -= TeamIsEnteringFireCamp;
        FireCampManager.TeamIsEnteringFireCamp += TeamIsEnteringFireCamp;
    }

    private void OnDisable()
    {
        FireCampManager.TeamIsEnteringFireCamp -= TeamIsEnteringFireCamp;
    }

    void TeamIsEnteringFireCamp(bool isEnteringFireCamp)
    { 
        if(isEnteringFireCamp)
        {
            fireCampUICharacterName.SetActive(false);
            return;
        }

        fireCampUICharacterName.SetActive(true);
    }
}
