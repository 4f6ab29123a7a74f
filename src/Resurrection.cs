/*
 * Remembers which dead character's loot last entered this trigger. When the gameplay requirement
 * is confirmed, it runs the manager's fade-out, revives that character, fades back in and raises
 * OnResurrectionFinished. The GUID is cleared after each resurrection, so another loot entry is
 * needed before the next one.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class Resurrection : GameplayTrigger
{
    [Tooltip("Event that triggers after the resurrection is completed (fade in / out done)")]
    [Space(10)]
    public UnityEvent OnResurrectionFinished;
    /// <summary>
    /// Empty or null means no dead character is waiting; ResurrectPlayer then stops without fading.
    /// </summary>
    private string DeadCharacterGUIDRef { get; set; }
    private GameObject DeadCharacterGO { get; set; }

    #region GameplayTrigger

    public override void GameplayTriggerAfterStart()
    {
        base.GameplayTriggerAfterStart();
    }

    public override void UpdateGamePlay()
    {
        if (GamePlayController.Instance.ConfirmTriggerGameplayRequirement(this))
        {
            // Runs once per confirmed update; the coroutine does the GUID check.
            StartCoroutine(ResurrectPlayer());
        }
    }

    #endregion

    private IEnumerator ResurrectPlayer()
    {
        // Waits to the end of the frame before checking, so a loot entry in the same frame can set
        // the GUID first.
        yield return new WaitForEndOfFrame();

        if (string.IsNullOrEmpty(DeadCharacterGUIDRef)) { yield break; }

        StartCoroutine(RessurectionSequence());
    }

    private void OnTriggerEnter(Collider other)
    {
        LootRandomInstantiate resource = other.GetComponentInParent<LootRandomInstantiate>();

        // Both branches store the same GUID and object, so either flag is enough. Loot without
        // ResourceItemAssigned, or with neither flag set, leaves the earlier values unchanged.
        if (resource != null && resource.ResourceItemAssigned != null)
        {
            if (resource.ResourceItemAssigned.isNPCToRessurect)
            {
                DeadCharacterGUIDRef = resource.ResourceItemAssigned.deadCharacterGUID;
                DeadCharacterGO = resource.gameObject;
            }
            else if (resource.ResourceItemAssigned.isCharacterDead)
            {
                DeadCharacterGUIDRef = resource.ResourceItemAssigned.deadCharacterGUID;
                DeadCharacterGO = resource.gameObject;
            }
        }
    }

    private IEnumerator RessurectionSequence()
    {
        // The screen must be fully faded before the character is spawned and the loot removed.
        yield return StartCoroutine(ResurrectionManager.Instance.StartResurrectionSequence());

        ResurrectionManager.Instance.ResurrectPlayer(DeadCharacterGUIDRef, DeadCharacterGO);
        // Only the GUID is cleared; DeadCharacterGO keeps its last value.
        DeadCharacterGUIDRef = string.Empty;

        yield return StartCoroutine(ResurrectionManager.Instance.EndResurrectionSequence());
        TriggerEvent();
    }

    void TriggerEvent()
    {
        OnResurrectionFinished?.Invoke();
    }
}
