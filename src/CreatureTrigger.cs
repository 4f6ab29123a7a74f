/*
 * Runs the gameplay trigger's behaviour when creatures of chosen types enter or leave its volume.
 * It tracks the creatures inside as a list of their behaviour-tree ids. Behaviour fires when the
 * list grows from empty to one id, and again when it is empty after an exit. TriggerType decides
 * which of the two events count, and an optional delay applies to enter only. The list is cleared
 * on disable and before base start-up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ProtoBuf;
using PixelCrushers;
using UnityEngine;
using static InventoryManager;

[ProtoContract]
[Serializable]
public class CreatureTrigger : GameplayTrigger
{
    [Tooltip("The creature we want to trigger the gameplay")]
    [Space(8f)]
    [HelpBox("CREATURE VOLUME PROPERTIES", PixelCrushers.HelpBoxMessageType.Warning)]
    [SerializeField]
    [Space(8f)]
    private List<Creatures.CreatureType> listOfCreatureTargetType = new List<Creatures.CreatureType>();
    /// <summary>
    /// Holds behaviour-tree ids of the matching creatures inside the volume. An id is added at most
    /// once.
    /// </summary>
    private List<string> ListOfCreatureGuids { get; set; } = new List<string>();

    public enum TriggerType { EnterOnly, ExitOnly, EnterAndExit, EnterResetBoundsOnExit }

    [Tooltip("If Enter & Exit, The trigger will reset on exit and be able to retrigger when re-entered.")]
    [SerializeField]
    private TriggerType triggerType = TriggerType.EnterAndExit;

    [SerializeField]
    private bool delayTrigger;

    private bool isInside;

    [ConditionalHide("delayTrigger", true)]
    [SerializeField]
    private float delayOnEnter;

    private void OnDisable()
    {
        ListOfCreatureGuids.Clear();
    }

    public override void GameplayTriggerAfterStart()
    {
        ListOfCreatureGuids.Clear();

        base.GameplayTriggerAfterStart();
    }

    public void EnteredTrigger(Collider other)
    {
        if (triggerType == TriggerType.ExitOnly)
        {
            return;
        }

        if (TagsList.CompareColliderTagWithOtherTag(other, TagsList.TagsLists.Enemy)
            && ReturnCreatureType(other, out var creatureChecker))
        {
            // The delay, when enabled, is waited out before the creature is counted.
            StartCoroutine(DelayForTrigger(other, creatureChecker));
        }
    }

    IEnumerator DelayForTrigger(Collider other, CreatureAbility creatureAbility)
    {
        if (delayTrigger)
        {
            yield return new WaitForSeconds(delayOnEnter);
        }

        UpdateCreatureListAndBehaviour(other, creatureAbility, false);
    }

    public void ExitedTrigger(Collider other)
    {
        if (triggerType == TriggerType.EnterOnly)
        {
            return;
        }

        if (TagsList.CompareColliderTagWithOtherTag(other, TagsList.TagsLists.Enemy)
            && ReturnCreatureType(other, out var creatureChecker))
        {
            // In this mode exits are ignored, so the list never shrinks here.
            if (triggerType == TriggerType.EnterResetBoundsOnExit)
            {
                return;
            }

            UpdateCreatureListAndBehaviour(other, creatureChecker, true);
        }
    }

    private void UpdateCreatureListAndBehaviour(Collider creatureCollider, CreatureAbility creatureAbility, bool isTriggerExit)
    {
        // The creature's position is checked against MyBounds. A collider exit while the creature
        // is still inside the bounds removes it only if it is dead.
        isInside = MyBounds.ReturnTargetInsideBounds(creatureCollider.transform.position);
        if (isTriggerExit)
        {
            if (!isInside || creatureAbility.CreatureHP.IsDead)
            {
                ListOfCreatureGuids.Remove(creatureAbility.CreatureComponents.behaviorTree._Id);
            }

            // Behaviour fires whenever the list is empty after an exit, even if this creature's id
            // was not in it.
            if (ListOfCreatureGuids.Count < 1)
            {
                UpdateBehaviour();
            }
        }
        else
        {
            if (!ListOfCreatureGuids.Contains(creatureAbility.CreatureComponents.behaviorTree._Id))
            {
                ListOfCreatureGuids.Add(creatureAbility.CreatureComponents.behaviorTree._Id);

                // Only the first arrival fires. If two creatures enter, the second only adds its
                // id.
                if (ListOfCreatureGuids.Count == 1)
                {
                    UpdateBehaviour();
                }
            }
        }
    }

    /// <summary>
    /// The out parameter receives the collider's CreatureAbility whether or not its type matches.
    /// </summary>
    private bool ReturnCreatureType(Collider creatureCollider, out CreatureAbility creatureAbility)
    {
        var creatureChecker = creatureCollider.GetComponent<CreatureAbility>();
        creatureAbility = creatureChecker;
        return listOfCreatureTargetType.Contains(creatureChecker.MyCreatureType);
    }
}
