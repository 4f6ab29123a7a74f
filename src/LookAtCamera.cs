/*
 * Each frame, copies the main camera's rotation, found at Start, onto the object so it faces the
 * same way as the camera.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour
{
    private Camera cameraToLookAt;

    private void Start()
    {
        cameraToLookAt = Camera.main;
    }

    private void Update()
    {
        if (cameraToLookAt == null) return;
        var lookPos = cameraToLookAt.transform.position - transform.position;
        lookPos.x = lookPos.z = 0f;
        transform.LookAt(cameraToLookAt.transform.position - lookPos);
        transform.rotation = cameraToLookAt.transform.rotation;
    }
}
