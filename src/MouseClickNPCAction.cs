/*
 * Makes a navmesh NPC stop and turn toward the camera when the player is close, then walk on once
 * the player moves away or a conversation ends. LookAtPlayer halts the agent, sets the idle
 * animation and starts a turning coroutine and a polling coroutine. Either the poller or
 * ResumePatrolOnConversationEnd then calls ResumePatrol, which restarts the agent and the walk
 * animation only if the destination is still ahead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class MouseClickNPCAction : MonoBehaviour
{
    [SerializeField]
    private NavMeshAgent agent;

    [Tooltip("If empty, will search for the first active animator in the hierarchy (children)")]
    [SerializeField]
    private Animator Animator;

    [Tooltip("Prevent the NPC from looking at the player and stopping the current animation.")]
    [SerializeField]
    private bool shouldIgnoreMouseClick = false;

    [ConditionalHide("shouldIgnoreMouseClick", true)]
    [SerializeField]
    private AnimationManager.AnimationType animationType;

    [ConditionalHide("shouldIgnoreMouseClick", true)]
    [SerializeField]
    private PlayCustomAnimation playCustomAnimation;

    [Tooltip("Slerp speed modifier to set the npc ROTATION at the patrol point")]
    [SerializeField] private float rotatingSpeed = 1f;

    [SerializeField] private float minDistanceToInteractWithNPC = 4.5f;
    [SerializeField] private float minDistanceFromPlayerToResumePatrol = 6f;
    [SerializeField] private float minDelayCheckProximityPlayer = 0.25f;

    private void OnEnable()
    {
        // An animator assigned in the Inspector is kept; otherwise the first one found in the
        // children is used, and a missing one is only logged.
        if (Animator == null)
        {
            Animator = GetComponentInChildren<Animator>();
        }

        if (Animator == null)
        {
            Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.Error, "No animator found in the hierarchy for the Quest NPC Template", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
        }
    }

    public void LookAtPlayer()
    {
        // Miss the canvas type - this is world space
        if (!Utils.IsPlayerCloseToDistance(transform, minDistanceToInteractWithNPC)) return;

        // UI stuff
        if (UIUtils.IsCursorOverUserInterface()) return;

        // Animation is playing from an event, then ignore this script when needed
        if (playCustomAnimation != null)
        {
            // The click is ignored only when the flag is set and the configured custom animation
            // has the same type as animationType.
            if (shouldIgnoreMouseClick && animationType == playCustomAnimation.customAnimation.animationType)
            {
                return;
            }
        }
        
        // no agent, nothing to do
        if(agent == null)
        {
            return;
        }

        // Stop navmesh
        agent.isStopped = true;

        // Stop walk animation
        AnimationManager.Instance.SetIdleState(Animator, false);

        // Turn toward target
        Vector3 target = Camera.main.transform.position;
        // The camera target is flattened to the NPC's own height so the turn stays horizontal.
        StartCoroutine(Utils.TurnNPCTowardTarget(new Vector3(target.x, transform.position.y, target.z), transform, rotatingSpeed));

        // Set a counter to valid the waiting
        StartCoroutine(WaitToResumePatrol());
    }

    /// <summary>
    /// Stopping every coroutine also ends any turn or proximity wait started by LookAtPlayer, so
    /// the poller cannot resume patrol a second time.
    /// </summary>
    public void ResumePatrolOnConversationEnd()
    {
        // Clear out the coroutine
        StopAllCoroutines();

        // Resume patrolling
        ResumePatrol();
    }

    private IEnumerator WaitToResumePatrol()
    {
        bool canResumePatrol = false;

        // The player check runs before each wait, so after the player leaves there is still one
        // more wait of minDelayCheckProximityPlayer before patrol resumes.
        while (!canResumePatrol)
        {
            // Check if player has moved away
            if (!Utils.IsPlayerCloseToDistance(transform, minDistanceFromPlayerToResumePatrol))
            {
                canResumePatrol = true;
            }

            // Optimisation
            yield return new WaitForSeconds(minDelayCheckProximityPlayer);
        }

        // Resume patrolling
        ResumePatrol();

        yield return null;
    }

    private void ResumePatrol()
    {
        // Not arrived at destination yet ? resume patrol
        if (agent != null && agent.remainingDistance >= agent.stoppingDistance + 0.1f)
        {
            // The agent restarts only when remainingDistance is at least stoppingDistance plus
            // 0.1. With a stopping distance of 0.5, at least 0.6 must remain; otherwise the agent
            // stays stopped.
            agent.isStopped = false;
            StartCoroutine(Utils.TurnNPCTowardTarget(Quaternion.identity, transform, rotatingSpeed, true));
            // Set a walking animation
            AnimationManager.Instance.SetWalkAnimationState(Animator);
        }
    }
}
