/*
 * Marks an area whose child colliders turn a camera effect on when the player stops moving after
 * an entry, and off when the player stops outside all triggers. TriggerEntered and TriggerExited
 * each start a coroutine that waits until PlayerMovement stops moving. The coroutine then tests
 * the player's last known position against each collider's bounds. Per-collider flags change
 * CameraVFX's shared counter only when they flip, so each collider adds at most one to the count.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CameraVFXTrigger : MonoBehaviour
{
    [SerializeField] private CameraVFX.VFXType vFXType;
    /// <summary>
    /// Maps each child collider to whether the player was inside its bounds at the latest check.
    /// </summary>
    private Dictionary<Collider, bool> myColliders = new Dictionary<Collider, bool>();

    private void Awake()
    {
        SetColliderBounds();
    }

    private void SetColliderBounds()
    {
        // The map is filled once, so colliders added to the children later are never tracked.
        if (myColliders.Count != 0) return;

        foreach (var collider1 in GetComponentsInChildren<Collider>().ToList())
            myColliders.Add(collider1, false);
    }

    private void SetCameraInCollidersBounds()
    {
        SetColliderBounds();

        foreach (var collider1 in myColliders.Keys.ToList())
            if (collider1.bounds.Contains(PlayerPositionManager.Instance.MyPlayer.PlayerLastKnownPosition))
            {
                // Only a false-to-true flip adds to the counter, so repeated entry checks for the
                // same collider do not inflate it.
                if (myColliders[collider1] == false)
                {
                    myColliders[collider1] = true;
                    CameraVFX.Instance.IsCameraInTrigger = true;
                }
            }
            else
            {
                if (myColliders[collider1])
                {
                    myColliders[collider1] = false;
                    CameraVFX.Instance.IsCameraInTrigger = false;
                }
            }
    }

    private bool IsPlayerInsideCollidersBounds()
    {
        return myColliders.Any(x => x.Value);
    }

    public void TriggerEntered()
    {
        StartCoroutine(WaitForEndMove(true));
    }

    public void TriggerExited()
    {
        StartCoroutine(WaitForEndMove(false));
    }

    private IEnumerator WaitForEndMove(bool isEnteringTrigger)
    {
        if (CameraVFX.Instance == null) yield break;

        //this extra wait call is because the move end event could get triggered after a small delay
        while (PlayerMovement.Instance.IsMoving) yield return null;

        if (isEnteringTrigger)
        {
            SetCameraInCollidersBounds();
            // The effect is switched on for every reported entry, whether or not the bounds check
            // found the player inside.
            CameraVFX.Instance.SetCameraVFX(vFXType, true);
        }
        else
        {
            SetCameraInCollidersBounds();
            // The player still stands in one of this trigger's colliders, so the effect stays on.
            if (IsPlayerInsideCollidersBounds()) yield break;
            ShouldDisableVFX();
        }
    }

    private void OnDisable()
    {
        StopAllCoroutines();
        // Releasing this trigger's own inside flags here drops its part of the trigger count, since
        // this trigger's pending exit will never run.
        bool wasInside = IsPlayerInsideCollidersBounds();
        foreach (var collider1 in myColliders.Keys.ToList())
            if (myColliders[collider1])
            {
                myColliders[collider1] = false;
                if (CameraVFX.Instance) CameraVFX.Instance.IsCameraInTrigger = false;
            }
        if (wasInside && CameraVFX.Instance) ShouldDisableVFX();
    }

    private void ShouldDisableVFX()
    {
        // Another trigger still counts the camera as inside, so the effect is kept.
        if (CameraVFX.Instance.IsCameraInTrigger) return;
        CameraVFX.Instance.SetCameraVFX(vFXType, false);
    }
}
