using UnityEngine;

public class RiftTeleportManager : MonoBehaviour
{
    [SerializeField] Transform teleportEntranceRift;
    /// <summary>
    /// Stays null until ReturnTeleportTransform is first called.
    /// </summary>
    public static RiftTeleportManager Instance;

    private void Awake()
    {
        Instance = null;
    }

    public Transform ReturnTeleportTransform()
    {
        Instance = this;
        return teleportEntranceRift;
    }
}
