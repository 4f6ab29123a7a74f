/*
 * Starts travel to the destination currently selected in the travel menu, either by loading its
 * level additively or by teleporting the player with a black fade, and then closes the menu.
 */
using UnityEngine;

public class UITravelButtonValidation : MonoBehaviour
{
    public void StartTravel()
    {
        // Needs a non-null selection; the menu makes its travel button interactable only while one
        // is set.
        TravelMenuActivation.TravelProperties newTravelProperty = UITravelMenu.Instance.ReturnDefaultTravelProperty();

        // The float is copied into the audio fade settings before the teleport path passes them
        // on.
        newTravelProperty.audioFadeProperties.delayAfterAudioForFadeIn = newTravelProperty.delayAfterAudioForFadeIn;

        if(newTravelProperty.isLoadingLevel)
        {
            LevelManager.Instance.UpdateLevelsInGame(newTravelProperty.levelToLoad,UnityEngine.SceneManagement.LoadSceneMode.Additive,
                LevelManager.AllLevels.None, false, true, false, newTravelProperty.alternateLoadingDestinationPoint);
        }
        else
        {
            TeleportManager.Instance.StartTeleportPlayerCoroutine(newTravelProperty.destinationPoint, newTravelProperty.delayBeforeFade, newTravelProperty.delayBetweenFade,
            newTravelProperty.fadeSpeed, Color.black, newTravelProperty.audioFadeProperties, newTravelProperty.myLevelsToShow, newTravelProperty.myLevelsToHide);
        }

        UITravelMenu.Instance.SetTravelMenuVisibility(false);
    }
}
