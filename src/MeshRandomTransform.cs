/*
 * At Start, randomises the object once. It applies a world-space position offset and an Euler
 * rotation offset, each drawn per axis within plus or minus its maximum. It also sets a local
 * scale drawn between a per-axis minimum and maximum.
 */
using UnityEngine;

public class MeshRandomTransform : MonoBehaviour
{
    [HeaderAttribute("Set on Start")]
    [HeaderAttribute("Random Position (-max / max) within a 3x3m area")]
    [SerializeField]
    private float posMaxX;
    [SerializeField]
    private float posMaxY;
    [SerializeField]
    private float posMaxZ;

    [SerializeField]
    [HeaderAttribute("Use -max / max for rotation on a single axe")]
    private float rotationMaxX;
    [SerializeField]
    private float rotationMaxY;
    [SerializeField]
    private float rotationMaxZ;

    [HeaderAttribute("Use min / max for scale on a single axe")]
    [SerializeField]
    private float scaleMinX = 1;
    [SerializeField]
    private float scaleMinY = 1;
    [SerializeField]
    private float scaleMinZ = 1;
    [SerializeField]
    private float scaleMaxX = 1;
    [SerializeField]
    private float scaleMaxY = 1;
    [SerializeField]
    private float scaleMaxZ = 1;

    private void Start()
    {
        // Position
        float posX = transform.position.x + Random.Range(-posMaxX, posMaxX);
        float posY = transform.position.y + Random.Range(-posMaxY, posMaxY);
        float posZ = transform.position.z + Random.Range(-posMaxZ, posMaxZ);
        // With posMaxX at 1.5 and a starting x of 10, the new x lands between 8.5 and 11.5; a
        // maximum of zero leaves that axis unchanged.
        transform.position = new Vector3(posX, posY, posZ);

        // Rotation
        float rotX = transform.eulerAngles.x + Random.Range(-rotationMaxX, rotationMaxX);
        float rotY = transform.eulerAngles.y + Random.Range(-rotationMaxY, rotationMaxY);
        float rotZ = transform.eulerAngles.z + Random.Range(-rotationMaxZ, rotationMaxZ);
        transform.eulerAngles = new Vector3(rotX, rotY, rotZ);

        // Scale
        float scaleX = Random.Range(scaleMinX, scaleMaxX);
        float scaleY = Random.Range(scaleMinY, scaleMaxY);
        float scaleZ = Random.Range(scaleMinZ, scaleMaxZ);
        // Scale replaces the current local scale rather than multiplying it, so with the default
        // minimum and maximum of 1, each axis becomes exactly 1.
        transform.localScale = new Vector3(scaleX, scaleY, scaleZ);
    }
}
