/*
 * Spins the object every frame at the per-axis speeds scaled by rotationSpeed until
 * ShouldStopRotation is set, then snaps it to defaultRot.
 */
using System.Collections;
using UnityEngine;

public class ProjectileRotate : MonoBehaviour
{
    public float rotationSpeedX = 90f;
    public float rotationSpeedY;
    public float rotationSpeedZ;

    [SerializeField]
    float rotationSpeed = 10f;

    [SerializeField]
    Vector3 defaultRot;

    public  bool ShouldStopRotation { get; set; }

    IEnumerator Start()
    {
        while (!ShouldStopRotation)
        {
            // With X at 90 and rotationSpeed at 10, the object turns 900 degrees per second about
            // its local X axis.
            this.transform.Rotate(new Vector3(rotationSpeedX, rotationSpeedY, rotationSpeedZ) * Time.deltaTime * rotationSpeed, Space.Self);
            yield return null;
        }
        this.transform.rotation = Quaternion.Euler(defaultRot);
        yield return null;
    }
}
