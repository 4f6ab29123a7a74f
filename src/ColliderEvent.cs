/*
 * Relays trigger enter and exit on this object's collider to inspector events. Enter can
 * optionally be held back until the level is ready and the player has stopped teleporting, and
 * anything not tagged as the player can optionally be ignored. When the component is enabled with
 * the player already inside its bounds, it can fire enter at once; a flag then suppresses the
 * physics enter that would duplicate it until the next exit or disable.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class MyColliderEvent : UnityEvent<Collider> { }

public class ColliderEvent : MonoBehaviour 
{
    [TooltipAttribute("If TRUE, we wait for the level to be ready before triggering the event. Usually after loading a level.")]
    public bool shouldWaitForLevelReady = false;
    [TooltipAttribute("If TRUE, we wait for the player to finish teleporting before triggering the event. Happens when going to the hideouts, dungeons, etc.")]
    public bool shouldWaitForPlayerTeleportingFinished = false;
    [TooltipAttribute("If TRUE, we check if the \"Collider\" is already inside and we activate it right away. \n Useful for example when the level loads (and light setup).")]
    public bool shouldActivateOnEnableIfPlayerInsideBounds = false;

    [SerializeField, TooltipAttribute("If TRUE we only trigger the events if the player ENTERS and EXITS"), Space(6)] 
    private bool triggerForPlayerOnly = false;

    public MyColliderEvent TriggerEnter;
    public MyColliderEvent TriggerExit;

    /// <summary>
    /// Set when OnEnable fires enter itself; cleared on exit or disable.
    /// </summary>
    private bool HasBeenActivatedOnEnable { get; set; }

    void OnEnable()
    {
        if (shouldActivateOnEnableIfPlayerInsideBounds)
        {
            var _collider = GetComponent<Collider>();
            if (_collider && PlayerMovement.Instance)
            {
                if (_collider.bounds.Contains(PlayerMovement.Instance.playerTr.position))
                {
                    HasBeenActivatedOnEnable = true;
                    // Fired immediately, without the level-ready, teleport or player-only checks
                    // of the coroutine path.
                    TriggerEnter?.Invoke(PlayerMovement.Instance.playerTr.GetComponent<Collider>());
                }
            }
        }
    }

    void OnDisable()
    {
        // Drops any enter still waiting so it cannot fire after the component is disabled.
        StopAllCoroutines();
        HasBeenActivatedOnEnable = false;
    }

    void OnTriggerEnter(Collider other)
    {
        if (HasBeenActivatedOnEnable)
        {
            return;
        }

        // StartCoroutine cannot run on an inactive object, so entries that arrive then are
        // dropped.
        if (gameObject.activeSelf)
        {
            StartCoroutine(WaitForLevelReady(other));
        }
    }

    /// <summary>
    /// Manual entry that goes through the same waits and filter as a physics enter but ignores the
    /// OnEnable flag.
    /// </summary>
    public void TriggerEvent(Collider other)
    {
        StartCoroutine(WaitForLevelReady(other));
    }

    /// <summary>
    /// Waits each frame for the game to be ready, then for teleporting to end, each only when its
    /// flag is set and its manager exists; the player filter runs after the waits.
    /// </summary>
    private IEnumerator WaitForLevelReady(Collider other)
    {
        //Test if level is ready
        if (LevelManager.Instance != null && shouldWaitForLevelReady)
        {
            while (LevelManager.Instance.IsGameReady() == false)
            { yield return null; }
        }

        if (TeleportManager.Instance != null && shouldWaitForPlayerTeleportingFinished)
        {
            while (TeleportManager.Instance.IsPlayerTeleporting)
            { yield return null; }
        }

        if (triggerForPlayerOnly == true && other.CompareTag(TagsList.ReturnPlayerTag()) == false)
        {
            yield break;
        }

        TriggerEnter?.Invoke(other); //Fire Event from Inspector, if any
    }


    void OnTriggerExit(Collider other)
    {
        // Exit is not delayed; only the player filter applies before the flag is cleared.
        if (triggerForPlayerOnly == true && other.CompareTag(TagsList.ReturnPlayerTag()) == false)
        { return; }

        HasBeenActivatedOnEnable = false;
        TriggerExit?.Invoke(other); //Fire Event from Inspector, if any
    }
}
