using UnityEngine;

public class DebugInvisibleCollision : MonoBehaviour
{
    /// <summary>
    /// Lines last one frame, so call every frame; a non-unit direction makes the miss ray longer
    /// than distance.
    /// </summary>
    public static void DebugDrawRaycast(Vector3 origin, Vector3 direction, float distance, Color color)
    {
        if (Physics.Raycast(origin, direction, out RaycastHit hit, distance))
        {
            Debug.DrawLine(origin, hit.point, color); // Visual line for debugging

            Debug.Log("Hit: " + hit.collider.name, hit.collider.gameObject); // Highlights in Hierarchy
        }
        else
        {
            Debug.DrawRay(origin, direction * distance, color); // Draws full ray if no hit
        }
    }
}
