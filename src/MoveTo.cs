/*
 * Walks an NPC's NavMeshAgent to a set transform when Lua calls MoveTo, then raises
 * OnEndCustomEvent with true. The work runs as a chain of coroutines. First a delay and the start
 * of walking, then polling until the path exists and the remaining distance falls to the stopping
 * distance. After that comes a second delay, an optional turn toward a target, and finally the
 * event.
 */
using PixelCrushers.DialogueSystem;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;

[System.Serializable]
public class MyMoveToEvent : UnityEvent<bool> { }

public class MoveTo : MonoBehaviour
{
    public MyMoveToEvent OnEndCustomEvent;

    [SerializeField] private Transform moveToLocation;
    [SerializeField] private float waitBeforeMove = 1.0f;

    [Tooltip("Should we orient the NPC when he has reached the destination. We orient the Agent toward the target transform.")]
    [SerializeField] private bool orientOnReachLocation;
    [ConditionalHide(nameof(orientOnReachLocation), true)]
    [SerializeField] private Transform orientationTarget;
    [SerializeField] private float waitBeforeTriggerEndEvent = 1.0f;

    [SerializeField] private NavMeshAgent myAgent;
    [SerializeField] private Animator Animator;

    private void OnEnable()
    {
        // The true inside the lambda only lets GetMethodInfo select the method. It is not run.
        Lua.RegisterFunction("MoveTo", this, SymbolExtensions.GetMethodInfo(() => MoveToPosition(true)));
    }

    private void OnDisable()
    {
        Lua.UnregisterFunction("MoveTo");
    }

    public void MoveToPosition(bool shouldMove)
    {
        if (!shouldMove)
        {
            return;
        }

        StartCoroutine(ReadyToMove());
    }

    private IEnumerator ReadyToMove()
    {
        // If the agent is missing or not on a NavMesh, the coroutine ends without moving, so
        // OnEndCustomEvent is never raised for that call.
        if (myAgent != null && myAgent.isOnNavMesh)
        {
            yield return new WaitForSeconds(waitBeforeMove);

            AnimationManager.Instance.SetWalkAnimationState(Animator);
            // The agent is enabled and unstopped before SetDestination so that it actually travels
            // toward the new destination.
            myAgent.enabled = true;
            myAgent.isStopped = false;
            myAgent.SetDestination(moveToLocation.position);

            StartCoroutine(Wait());
        }
    }

    private IEnumerator Wait()
    {
        if (DebugPrintManager.Instance.enableQuestsDebug)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Informative, "NPC start moving toward destination");
        }

        // Waiting a frame and then for pathPending to clear keeps remainingDistance from being
        // read before the new path exists.
        yield return new WaitForEndOfFrame();

        while (myAgent.pathPending) { yield return null; }


        // Arrival is measured along the agent's current path, not straight-line to the target.
        while (myAgent.remainingDistance > myAgent.stoppingDistance)
        {
            yield return null;
        }

        if (DebugPrintManager.Instance.enableQuestsDebug)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Informative, "NPC has reached destination");
        }

        AnimationManager.Instance.SetIdleState(Animator);

        StartCoroutine(ReachedEndPosition());
    }

    private IEnumerator ReachedEndPosition()
    {
        yield return new WaitForSeconds(waitBeforeTriggerEndEvent);

        if (orientOnReachLocation)
        {
            yield return StartCoroutine(SetOrientation());
        }

        OnEndCustomEvent.Invoke(true);

        yield return null;
    }

    private IEnumerator SetOrientation()
    {
        // Falls back to the destination itself when no orientation target is set.
        Transform targetTransform = orientationTarget == null ? moveToLocation : orientationTarget.transform;
        // Using the agent's own height for y keeps the turn to the horizontal plane.
        var targetPos = new Vector3(targetTransform.position.x, myAgent.transform.position.y, targetTransform.position.z);

        yield return StartCoroutine(Utils.TurnNPCTowardTarget(targetPos, myAgent.transform));
    }
}
