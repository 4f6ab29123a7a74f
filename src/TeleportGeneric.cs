/*
 * Passes this object's destination, delays, fade speed, fade colour and audio fade settings to
 * TeleportManager's TeleportPlayer coroutine when the public TeleportPlayer method is called.
 */
using UnityEngine;

public class TeleportGeneric : MonoBehaviour
{
    [SerializeField]
    private TeleportManager.AudioFadeProperties audioFadeProperties;
    [SerializeField]
    private float delayAfterAudioForFadeIn;

    [SerializeField] 
    [Tooltip("Delay before starting the fade / teleport")]
    private float delayBeforeTeleport = 0.25f;
    [SerializeField] 
    [Tooltip("Delay before fade in comes back")]
    private float delayBeforeFadeIn = 1f;

    [SerializeField] private float fadeSpeed = 1;

    [Space(6)]
    [SerializeField] private Transform destinationPoint;

    [SerializeField, Space(10)] 
    [Tooltip("Custom Fade color if needed for teleporting the player")]
    private Color fadeColor;

    public void TeleportPlayer()
    {
        if (audioFadeProperties != null)
        {
            // A delay of zero or less is written as null into the settings object, overwriting any
            // earlier value before that object is handed to the manager.
            audioFadeProperties.delayAfterAudioForFadeIn = delayAfterAudioForFadeIn > 0 ? delayAfterAudioForFadeIn : null;
        }

        // The coroutine runs on the teleport manager, so deactivating this GameObject does not stop
        // the teleport sequence.
        TeleportManager.Instance.StartCoroutine(TeleportManager.Instance.TeleportPlayer(
            destinationPoint,
            delayBeforeTeleport,
            delayBeforeFadeIn,
            fadeSpeed,
            fadeColor,
            audioFadeProperties));
    }
}
