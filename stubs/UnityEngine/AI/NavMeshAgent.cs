// Stand-in for UnityEngine.AI.NavMeshAgent: the agent keeps its destination and settings. The
// stand-in has no baked navigation mesh, so the agent is never on one and does not move by itself.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        Vector3 m_Destination;

        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public bool isStopped { get; set; }
        public bool isOnNavMesh { get { return false; } }
        public bool pathPending { get { return false; } }
        public Vector3 nextPosition { get { return transform.position; } }

        public Vector3 destination { get { return m_Destination; } set { m_Destination = value; } }
        public bool SetDestination(Vector3 target) { m_Destination = target; return true; }

        // Straight-line distance left to the destination.
        public float remainingDistance { get { return Vector3.Distance(transform.position, m_Destination); } }

        // Places the agent at once at the given position.
        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            m_Destination = newPosition;
            return true;
        }
    }
}
