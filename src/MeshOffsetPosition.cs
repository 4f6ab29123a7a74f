/*
 * On Awake, shifts the object once by the serialized offset in world space, so a zero offset
 * leaves it unmoved.
 */
using UnityEngine;

public class MeshOffsetPosition : MonoBehaviour
{
    [SerializeField]
    [Header("Set on Awake - Add offset to current position")]
    private Vector3 addOffsetSpawnPos = Vector3.zero;

    private void Awake()
    {
        transform.position = new Vector3(transform.position.x + addOffsetSpawnPos.x, transform.position.y + addOffsetSpawnPos.y, transform.position.z + addOffsetSpawnPos.z);
    }
}
