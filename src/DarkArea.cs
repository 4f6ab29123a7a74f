/*
 * Dims or restores the player's character light while the player is inside this trigger volume,
 * working only through the shared CharacterLight singleton. On entry it stores this area's GUID as
 * the current dark area and lerps the light intensity, and the distance if enabled, over
 * lerpDuration. On exit it clears that state and lerps the light back to its defaults. With
 * resetOnExit off and isResetLight on, the area acts as a reset zone and restores the light on
 * entry instead.
 */
using UnityEngine;

public class DarkArea : MonoBehaviour
{
    [SerializeField]
    [Tooltip("Set the player's light intensity")]
    [Range(0, 1)]
    private float newPlayerLightIntensity = 0.5f;

    [ConditionalHide("isLightDistanceUpdated", true)]
    [SerializeField]
    [Range(1, 8)] 
    private float newPlayerLightDistance = 4;
    
    [Space(8)]
    [SerializeField]
    private float lerpDuration = 1;

    [SerializeField]
    private FadeLight.Fade fadeType = FadeLight.Fade.Out;

    [SerializeField]
    private bool isLightIntensityInPercentage;

    [SerializeField]
    [Tooltip("When we exit the trigger we reset the light intensity to the default value, using the current lerp duration.")]
    private bool resetOnExit = true;

    [Space(8)] 
    [SerializeField]
    private bool isLightDistanceUpdated;

    [SerializeField]
    private bool isResetLight;
    
    private string myGuid;

    private void OnEnable()
    {
        // The GUID is read here so it is set before any trigger callback passes it to
        // CharacterLight.
        myGuid = GetComponent<GUIDGenerator>()._id;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag(TagsList.ReturnPlayerTag()))
        {
            return;
        }

        // Stops here when CharacterLight reports that this GUID is not a new area for the team, so
        // the light lerp does not restart.
        if (!CharacterLight.Instance.ReturnIfTeamIsEnteringNewAreaVolume(myGuid))
        {
            return;
        }

        //We don't reset, but we still store the current darkArea?
        if (!resetOnExit && isResetLight)
        {
            CharacterLight.Instance.IsTeamInDarkArea = false;
            CharacterLight.Instance.CurrentDarkAreaGuid = string.Empty;
            ResetLight();
            return;
        }
        
        CharacterLight.Instance.IsTeamInDarkArea = true;
        CharacterLight.Instance.CurrentDarkAreaGuid = myGuid;
        CharacterLight.Instance.UpdateCharacterLightIntensity(lerpDuration, fadeType, newPlayerLightIntensity, isLightIntensityInPercentage);
        
        if (isLightDistanceUpdated)
        {
            CharacterLight.Instance.UpdateCharacterLightDistance(lerpDuration, newPlayerLightDistance, fadeType);
        }
    }
    
    private void OnTriggerExit(Collider other)
    {
        // With resetOnExit off, the light keeps this area's values after the player leaves.
        if (!resetOnExit)
        {
            return;
        }
        
        if (!other.CompareTag(TagsList.ReturnPlayerTag()))
        {
            return;
        }

        CharacterLight.Instance.IsTeamInDarkArea = false;
        CharacterLight.Instance.CurrentDarkAreaGuid = string.Empty;
        
        //Trigger has been re-entered by another one, we exit
        if (CharacterLight.Instance.IsTeamInDarkArea)
        {
            return;
        }

        ResetLight();
    }
    
    private void ResetLight()
    {
        CharacterLight.Instance.ResetCharacterLightIntensity(lerpDuration);
        
        // Distance is reset only when this area changed it on entry.
        if (isLightDistanceUpdated)
        {
            CharacterLight.Instance.ResetCharacterLightDistance(lerpDuration);
        }
    }
}
