using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// This script is called when somebody wants to teleport the player on an event
/// </summary>
public class PlayerTeleportEvent : MonoBehaviour
{
    [Tooltip("If true, the player will match the destination orientation")]
    [SerializeField]
    bool shouldMatchDestinationOrientation;
    [Tooltip("The destination where the player will be teleported")]
    [SerializeField]
    Transform teleportDestination;

    [Tooltip("If true, will trigger a white flash like the resurrection altar.")]
    [SerializeField, Space(5)]
    private bool isTriggeringFlash;
    [SerializeField, ConditionalHide("isTriggeringFlash", true)]
    private Color fadeInColor = Color.white;
    [SerializeField, ConditionalHide("isTriggeringFlash", true)]
    private Color fadeOutColor = Color.white;
    [SerializeField, ConditionalHide("isTriggeringFlash", true)]
    private float pauseFlashDuration = 0.25f;

    [Space(5)]
    [Tooltip("Event triggered after the teleportation is done")]
    public UnityEvent OnPostTeleportEvent;

    void OnEnable()
    {
        if (teleportDestination == null)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "Teleport destination not set for " + gameObject.name);
        }
    }

    /// <summary>
    /// This method is used to teleport the player to a specified destination that's set from this prefab.
    /// </summary>
    public void TeleportPlayerOnCustomEvent()
    {
        // The coroutine runs on this component, so disabling it mid-sequence leaves IsTeleporting
        // set to true.
        StartCoroutine(WaitForEndOfMove());
    }

    /// <summary>
    /// As the timeline triggered the animation, we need to wait it to finish before teleporting the player
    /// </summary>
    /// <returns></returns>
    IEnumerator WaitForEndOfMove()
    {
        // Set before waiting so movement code can see a teleport is pending while the current move
        // finishes.
        PlayerMovement.Instance.IsTeleporting = true;

        while (PlayerMovement.Instance.IsMoving)
        {
            yield return null;
        }

        // Flash fade in effect
        if (isTriggeringFlash)
        {
            // Waited on fully so the position change happens while the screen is covered by the
            // flash.
            yield return StartCoroutine(ResurrectionManager.Instance.StartResurrectionSequence(fadeInColor));
        }

        // A null destination, already reported in OnEnable, throws here.
        PlayerPositionManager.Player.transform.position = teleportDestination.position;
        if (shouldMatchDestinationOrientation)
        {
            PlayerPositionManager.Player.transform.rotation = teleportDestination.rotation;
        }
        // Called after both position and rotation are set so the stored player position matches
        // the transform.
        PlayerPositionManager.Instance.UpdatePlayerPosition();

        // Flash fade out effect
        if (isTriggeringFlash)
        {
            yield return new WaitForSeconds(pauseFlashDuration);
            yield return StartCoroutine(ResurrectionManager.Instance.EndResurrectionSequence(fadeOutColor));
        }

        // The post-teleport event runs before IsTeleporting is cleared, so listeners still see the
        // teleport in progress.
        OnPostTeleportEvent?.Invoke();
        PlayerMovement.Instance.IsTeleporting = false;
    }
}
