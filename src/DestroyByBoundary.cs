using UnityEngine;

public class DestroyByBoundary : MonoBehaviour
{
    /// <summary>
    /// Destroys the projectile if it leaves the boundary.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        // Anything leaving this trigger volume is destroyed, not only projectiles.
        Destroy(other.gameObject);
    }
}
