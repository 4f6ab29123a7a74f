using UnityEngine;

/// <summary>
/// Used by the village controller as a communication hub between the village and the NPCPatrolBehaviour.
/// </summary>
[RequireComponent(typeof(NPCPatrolBehaviour))]
public class NPCAssignPatrol : MonoBehaviour
{
    /// <summary>
    /// Defaults to Village. The value is read by the village controller, not by this class.
    /// </summary>
    [Header("Patrols are assigned when the NPC enters a Village Area or a Resurrection Area")]
    public PatrolType.PatrolEnumType PatrolType = global::PatrolType.PatrolEnumType.Village; // used by the village controller to get the type of patrol assigned

    /// <summary>
    /// We call this on assigning a npc to the village coroutine, to assign their patrol points.
    /// </summary>
    /// <param name="PatrolGroup"></param>
    public void AssignPatrol(GameObject PatrolGroup)
    {
        // A missing group only logs, and the NPC keeps whatever patrol it already had.
        // RequireComponent guarantees the NPCPatrolBehaviour fetched below exists.
        if (PatrolGroup == null)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error,
                "Patrol points haven't been found or have been destroyed! Please check your collider bounds or patrol group!",
                Utils.DebugCode.Informative, "",
                Utils.DebugCode.Informative, "",
                Utils.DebugCode.Informative, "");
            return;
        }

        //send the patrol points to the patrol behaviour script to later start that npc patrol behaviour
        GetComponent<NPCPatrolBehaviour>().AsignPatrolPointsToVillage(PatrolGroup);
    }
}
