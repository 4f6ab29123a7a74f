/*
 * Tracks the player entering and leaving a hazard area and publishes it through a static event and
 * shared WaterManager state. EnteredTrigger and ExitedTrigger act only for the player's collider.
 * Entering runs a coroutine that may wait first, raises the event only if no hazard was flagged
 * yet, then marks the hazard. Exiting stops that coroutine and undoes the state only if entry had
 * completed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerHazardDetection : MonoBehaviour
{
    [SerializeField][Tooltip("The type of hazard that this trigger represents. Water shouldn't be used, as only used for Underwater behaviors.")] 
    private WaterManager.HazardEnumType hazardType = WaterManager.HazardEnumType.Poison;

    /// <summary>
    /// Static, so subscribers hear every hazard instance; the bool is true on entry and false on
    /// exit.
    /// </summary>
    public static event OnPlayerInsidePoison PlayerIsInHazard;
    public delegate void OnPlayerInsidePoison(bool isInside, WaterManager.HazardEnumType hazardType);

    [Tooltip("The VFX that represent the hazard")]
    [SerializeField] private List<GameObject> vfxEffects = new List<GameObject>();
    private List<Collider> MyBounds { get; set; } = new List<Collider>();
    [SerializeField] private bool IsTargetInsideBounds { get; set; }
    /// <summary>
    /// Set only when the entry coroutine finishes, so leaving during the delay leaves the shared
    /// state untouched.
    /// </summary>
    private bool IsHazardCounted { get; set; }
    [Tooltip("If true, we delay the action before the trigger activates.")]
    [SerializeField] private bool delayTrigger;
    [SerializeField] private float delayOnEnter;

    public void EnteredTrigger(Collider other)
    {
        if (TagsList.CompareColliderTagWithPlayer(other))
        {
            // Each player entry starts a new coroutine; exiting stops all of them at once.
            StartCoroutine(DelayForTrigger());
        }
    }

    private IEnumerator DelayForTrigger()
    {
        if (delayTrigger)
        {
            yield return new WaitForSeconds(delayOnEnter);
        }

        // The event fires only on the change from no hazard to hazard, so overlapping zones don't
        // announce entry twice; the flag and type are written either way.
        if (!WaterManager.Instance.IsPlayerInHazard)
        {
            PlayerIsInHazard?.Invoke(true, hazardType);
        }
        WaterManager.Instance.IsPlayerInHazard = true;
        IsHazardCounted = true;
        WaterManager.Instance.HazardType = hazardType;
    }

    /// <summary>
    /// Clears the shared hazard flag and type, and raises the exit event when the player leaves
    /// after the hazard took hold.
    /// </summary>
    public void ExitedTrigger(Collider other)
    {
        if (TagsList.CompareColliderTagWithPlayer(other))
        {
            // Cancels a pending delayed entry so the hazard never takes hold after the player has
            // left.
            StopAllCoroutines();
            if (!IsHazardCounted)
            {
                return;
            }
            IsHazardCounted = false;
            WaterManager.Instance.IsPlayerInHazard = false;
            if (WaterManager.Instance.IsPlayerInHazard)
            {
                return;
            }
            PlayerIsInHazard?.Invoke(false, hazardType);
            WaterManager.Instance.HazardType = WaterManager.HazardEnumType.None;
        }
    }

    /// <summary>
    /// Waits each frame while PlayerMovement reports IsEndMoving. Then, if ReturnTargetInsideBounds
    /// says the player's position is not inside MyBounds, raises the exit event and clears the
    /// hazard type.
    /// </summary>
    IEnumerator ReturnIfPlayerInsideBounds()
    {
        while (PlayerMovement.Instance.IsEndMoving)
        {
            yield return null;
        }

        // if player is not insid ethe bounds, trigger it
        IsTargetInsideBounds = ExtensionMethods.ReturnTargetInsideBounds(MyBounds, PlayerMovement.Instance.playerTr.position);
        if (IsTargetInsideBounds == false)
        {
            PlayerIsInHazard?.Invoke(false, this.hazardType);
            WaterManager.Instance.HazardType = WaterManager.HazardEnumType.None;
        }
        yield return null;
    }
}
