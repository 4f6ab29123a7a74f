/*
 * Defines the per-destination travel settings and hands this component's destination list to the
 * travel menu singleton, then shows or hides that menu. Each entry states whether it is offered,
 * whether travel loads a level or teleports, which levels to show or hide, and the fade timings.
 */
using System.Collections.Generic;
using UnityEngine;

public class TravelMenuActivation : MonoBehaviour
{
    [System.Serializable]
    public class TravelProperties
    {
        public string destinationName;

        public Transform destinationPoint;

        [Tooltip("Is the destination available from that location (NPC, etc.)")]
        public bool isAvailable;

        public bool isLoadingLevel;

        public List<LevelManager.AllLevels> myLevelsToShow = new List<LevelManager.AllLevels>();

        public List<LevelManager.AllLevels> myLevelsToHide = new List<LevelManager.AllLevels>();
        public LevelManager.AllLevels levelToLoad;

        [Tooltip ("Is only used when we need to load a new scene, but that the spawn point is not the default one.")]
        public Transform alternateLoadingDestinationPoint;

        public TeleportManager.AudioFadeProperties audioFadeProperties = new TeleportManager.AudioFadeProperties();

        /// <summary>
        /// When travel starts, this value is copied into
        /// audioFadeProperties.delayAfterAudioForFadeIn.
        /// </summary>
        [Tooltip("Set the delayAfterAudioForFadeIn from AudioFadeProperties (hidden by the nullable float)")]
        public float delayAfterAudioForFadeIn = 0.25f;

        public float delayBeforeFade = 0.25f;
        public float delayBetweenFade = 0.25f;
        public float fadeSpeed = 0.75f;
    }

    public List<TravelProperties> travelProperties = new List<TravelProperties>();

    public void EnableTravelMenuEvent(bool enableMenu)
    {
        // A new list is passed because the menu keeps the reference and clears it on close, which
        // would otherwise empty this serialized list.
        List<TravelProperties> travelProperty = new List<TravelProperties>();
        travelProperty.AddRange(travelProperties);

        UITravelMenu.Instance.SetTravelProperties(travelProperty);
        UITravelMenu.Instance.SetTravelMenuVisibility(enableMenu);
    }
}
