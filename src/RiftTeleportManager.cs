/*
 * Singleton holding the transform that serves as the rift entrance teleport point; Awake registers
 * the instance and ReturnTeleportTransform reassigns it before returning that transform.
 */
using UnityEngine;

public class RiftTeleportManager : MonoBehaviour
{
    [SerializeField] Transform teleportEntranceRift;
    /// <summary>
    /// Set in Awake.
    /// </summary>
    public static RiftTeleportManager Instance;

    private void Awake()
    {
        Instance = this;
    }

    public Transform ReturnTeleportTransform()
    {
        Instance = this;
        return teleportEntranceRift;
    }
}
