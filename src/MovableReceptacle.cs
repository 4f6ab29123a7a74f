/*
 * A slot trigger that calls UpdateBehaviour when an object with the same MatchType enters or
 * leaves it. On entry, it waits until the player has stopped moving before calling. While isBroken
 * is set, both trigger events are ignored. The broken state is registered with
 * EnableMissingPuzzleItem after start, and Animate can repair it there.
 */
using System.Collections;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using ProtoBuf;
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(MovableMatchType))]
[ProtoContract]
public class MovableReceptacle : GameplayTrigger
{
    public bool isBroken;

    [SerializeField] private ResourcesEnum.RefinedType itemType = ResourcesEnum.RefinedType.StoneCrystalBlue;

    [Tooltip("The item that needs to be found / broken")]
    [SerializeField] private GameObject slotItem;

    private MovableMatchType myMatchType;

    private MovableMatchType enteredMovableMatchType;

    public override void GameplayTriggerAfterStart()
    {
        base.GameplayTriggerAfterStart();

        myMatchType = GetComponent<MovableMatchType>();

        if (isBroken)
        {
            // Registration can replace isBroken with the activateItem value returned by
            // EnableMissingPuzzleItem.
            EnableMissingPuzzleItem.RegisterBrokenItem(_Id, isBroken, out bool activateItem, slotItem);

            isBroken = activateItem;
        }
    }

    public override IEnumerator Animate()
    {
        // When EnableMissingPuzzleItem accepts the item, isBroken takes wasReplaced and the method
        // ends without its final yield.
        if(EnableMissingPuzzleItem.CanReplaceItem(_Id, itemType.ToString(), isBroken, slotItem, out bool wasReplaced))
        {
            isBroken = wasReplaced;

            yield break;
        }

        yield return null;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (isBroken)
        {
            return;
        }

        // Searches the entering object and its children. The result is kept in a field that
        // OnTriggerExit overwrites.
        enteredMovableMatchType = other.gameObject.GetComponentInChildren<MovableMatchType>();

        if(enteredMovableMatchType == null)
        {
            return;
        }

        if(enteredMovableMatchType.matchType == myMatchType.matchType)
        {
            StartCoroutine(WaitEndOfMove(other));
        }
    }

    /// <summary>
    /// Waits one frame at a time while PlayerMovement.Instance.IsMoving is true.
    /// </summary>
    private IEnumerator WaitEndOfMove(Collider other)
    {
        while (PlayerMovement.Instance.IsMoving)
        {
            yield return null;
        }

        UpdateBehaviour();

        yield return null;
    }

    private void OnTriggerExit(Collider other)
    {
        if (isBroken)
        {
            return;
        }

        enteredMovableMatchType = other.gameObject.GetComponentInChildren<MovableMatchType>();

        if (enteredMovableMatchType == null)
        {
            return;
        }

        if (enteredMovableMatchType.matchType == myMatchType.matchType)
        {
            // Exit calls UpdateBehaviour immediately, without waiting for the player.
            UpdateBehaviour();
        }
    }
}
