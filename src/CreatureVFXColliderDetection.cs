using UnityEngine;

public class CreatureVFXColliderDetection : MonoBehaviour
{
    [Tooltip("Name of the VfxCollider on the player")]
    [SerializeField] private string vfxColliderName = "VfxCollider";

    /// <summary>
    /// Set on the first valid hit and never reset here, so this reports at most one attack.
    /// </summary>
    private bool ExecuteOnce { get; set; }

    private void OnParticleCollision(GameObject other)
    {
        // Only particle hits on an object whose name exactly matches the player's collider name
        // count.
        if (other.name != this.vfxColliderName)
        {
            return;
        }
        // so it doesn't run again if more than one character is damaged
        if (ExecuteOnce)
        {
            return;
        }
        // we ignore the enviroment collisions and ground collisions
        if (other.GetComponent<Rigidbody>() != null)
        {
            ExecuteOnce = true;
            CombatManager.Instance.CreatureAttackVFX(GetComponent<Collider>());
        }
    }
}
