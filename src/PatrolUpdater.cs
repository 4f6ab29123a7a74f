using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class PatrolUpdater : GameplayTrigger
{
    [Tooltip("The new patrol group we want to use when a gameplay is activated")]
    [SerializeField] private GameObject newPatrolPointGroup;

    [Tooltip("The default patrol group we want to re-apply when a gameplay is disabled")]
    [SerializeField] private GameObject defaultPatrolPointGroup;

    /// <summary>
    /// This function is called to trigger a gameplay and update the default patrol group when the start has been done
    /// </summary>
    public override void GameplayTriggerAfterStart()
    {
        base.GameplayTriggerAfterStart();
    }

    /// <summary>
    /// This function is called when we need to re-activate the gameplay
    /// </summary>
    public override void EnableGameplayOnReload()
    {
        base.EnableGameplayOnReload();
    }

    /// <summary>
    /// This function is called when the player talk to an NPC and that the gameplay is triggered
    /// </summary>
    public override void UpdateGamePlay()
    {
        SetCreaturePatrol(GamePlayController.Instance.ConfirmTriggerGameplayRequirement(new Gameplay[] { this }));
    }

    /// <summary>
    /// The argument is the requirement check from UpdateGamePlay. When it is true, creatures return
    /// to the default group. When it is false, they use the new group.
    /// </summary>
    private void SetCreaturePatrol(bool isDefaultPatrol)
    {
        //Find all enemy creature patrols in the scene
        List<CreaturePatrol> creaturePatrolsInTheScene = GameObject.FindGameObjectsWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Enemy))
            .Select(x => x.GetComponent<CreaturePatrol>()).ToList();

        for (int i = 0; i < creaturePatrolsInTheScene.Count; i++)
        {
            // If the creature is in the bounding of the scripts
            bool isInBounds = MyBounds.ReturnTargetInsideBounds(creaturePatrolsInTheScene[i].transform.position);
            if (isInBounds)
            {
                creaturePatrolsInTheScene[i].UpdatePatrolGroup(isDefaultPatrol ? defaultPatrolPointGroup.transform : newPatrolPointGroup.transform);
            }
        }
    }
}
