/*
 * Trigger on one side of a door that keeps tile walkability and creature pathing in line with the
 * door state. A player who enters and stops moving inside it, while the door's requirement is
 * unmet, makes the tile on this side walkable and the one at oppositeSide blocked. Creatures with
 * a BehaviorTree are flagged as inside, pointed at this trigger and tracked, so CloseBothSides and
 * OpenBothSides can add or drop oppositeSide in each tracked creature's restricted tiles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DoorOpenAccess : MonoBehaviour
{
    public Transform oppositeSide;
    public Door myDoor;
    private List<BehaviorTree> BehaviorTrees { get; set; }
    private bool isPlayerInTrigger;

    private void Awake()
    {
        BehaviorTrees = new List<BehaviorTree>();
    }

    private void EnableDoorAccess(Vector3 pos, bool enableAccess)
    {
        TileManager.instance.UpdateTileStateInDictionary(pos, enableAccess);
    }

    private void OnTriggerEnter(Collider other)
    {
        StartCoroutine(WaitForDoorAnimation(other));
    }

    private IEnumerator WaitForDoorAnimation(Collider other)
    {
        if (TagsList.CompareColliderTagWithOtherTag(other, TagsList.TagsLists.Enemy))
        {
           
            BehaviorTree creatureBehaviorTree = SetBoolForCreatureInsideDoor(other.gameObject, true);

            if (!BehaviorTrees.Contains(creatureBehaviorTree))
            {
                BehaviorTrees.Add(creatureBehaviorTree);
            }
        }

        if (TagsList.CompareColliderTagWithPlayer(other))
        {
            isPlayerInTrigger = true;
            // isPlayerInTrigger, cleared by OnTriggerExit, tells whether the player left while
            // moving.
            while (PlayerMovement.Instance.IsMoving)
            {
                yield return null;
            }

            if (!isPlayerInTrigger)
            {
                yield break;
            }

            PlayerPositionManager.Instance.IsPlayerInsideDoorArea = true;
            if (!GamePlayController.Instance.ConfirmTriggerGameplayRequirement(myDoor))
            {
                EnableDoorAccess(oppositeSide.position, false);
                EnableDoorAccess(transform.position, true);
            }
        }

        yield return null;
    }

    private void OnTriggerExit(Collider other)
    {
        if (TagsList.CompareColliderTagWithOtherTag(other, TagsList.TagsLists.Enemy))
        {
            BehaviorTree creatureBehaviorTree = SetBoolForCreatureInsideDoor(other.gameObject, false);

            if (BehaviorTrees.Contains(creatureBehaviorTree))
            {
                // Clears the opposite-side restriction for every tracked creature before removing
                // the exiting one.
                UpdateRestrictedTilesForCreature(true);
                BehaviorTrees.Remove(creatureBehaviorTree);
            }
        }

        if (TagsList.CompareColliderTagWithPlayer(other))
        {
            isPlayerInTrigger = false;
            PlayerPositionManager.Instance.IsPlayerInsideDoorArea = false;

        }
    }

    private void UpdateRestrictedTilesForCreature(bool isOpened)
    {
        if (BehaviorTrees == null)
        {
            return;
        }

        for (int i = 0; i < BehaviorTrees.Count; i++)
        {
            // Adds the restriction when closing and it is absent; removes it when opening.
            if (!isOpened && !BehaviorTrees[i].restrictedFloorTiles.ContainsKey(oppositeSide.position))
            {
                // The stored value is always false, since this branch runs only when isOpened is
                // false; the key's presence is what restricts.
                BehaviorTrees[i].restrictedFloorTiles.Add(oppositeSide.position, isOpened);
            }          
            else if (isOpened)
            {
                BehaviorTrees[i].restrictedFloorTiles.Remove(oppositeSide.position);
            }
        }
    }

    private BehaviorTree SetBoolForCreatureInsideDoor(GameObject go, bool isInside)
    {
        BehaviorTree BehaviorTree = go.GetComponent<BehaviorTree>();

        if (BehaviorTree)
        {
            BehaviorTree.IsInsideDoorArea = isInside;
            if (isInside)
            {
                BehaviorTree.MyDoorAccess = this;
            }
            else
            {
                BehaviorTree.MyDoorAccess = null;
            }
        }
        else
        {
            Debug.LogWarning("Creature BehaviourTree component not found!");
        }

        return BehaviorTree;
    }

    /// <summary>
    /// Restricts tracked creatures only; tile walkability is left as it is.
    /// </summary>
    public void CloseBothSides()
    {
        UpdateRestrictedTilesForCreature(false);
    }

    public void OpenBothSides()
    {
        EnableDoorAccess(transform.position, true);
        UpdateRestrictedTilesForCreature(true);
    }

    /// <summary>
    /// True only while the requirement is unmet and the creature's position matches this trigger's
    /// position within a 0.2 tolerance.
    /// </summary>
    public bool ShouldIgnoreDoorWalkability(Vector3 creaturePos)
    {
        if (GamePlayController.Instance.ConfirmTriggerGameplayRequirement(myDoor))
        {
            return false;
        }

        if (Utils.ArePositionsAlmostEqual(creaturePos, transform.position, .2f))
        {
            return true;
        }

        return false;
    }
}
