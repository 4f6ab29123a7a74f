/*
 * Spins an object around its own axes every frame, using per-axis speeds scaled by one multiplier.
 * Callers can start and stop the spin and restore the speeds captured at startup. A single flag
 * both keeps the loop running and stops StartRotation from launching a second loop while one is
 * active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class TrapRotate : MonoBehaviour
{
    [SerializeField, Tooltip("Should rotate on start")]
    private bool rotateOnStart = true;
    public float rotationSpeedX = 90;
    public float rotationSpeedY = 0;
    public float rotationSpeedZ = 0;

    [SerializeField]
    private float rotationSpeed = 10;

    bool isRotating = false;

    float defaultRotationSpeedX;
    float defaultRotationSpeedY;
    float defaultRotationSpeedZ;

    IEnumerator Start()
    {
        // Defaults are captured here so that ResetSpeed undoes later changes to the speeds, such
        // as the grinder negating rotationSpeedX on each pass.
        defaultRotationSpeedX = rotationSpeedX;
        defaultRotationSpeedY = rotationSpeedY;
        defaultRotationSpeedZ = rotationSpeedZ;

        if (rotateOnStart)
        {
            StartCoroutine(RotateForEver());
        }

        yield return null;
    }

    IEnumerator RotateForEver()
    {
        isRotating = true;
        while(isRotating)
        {
            // Example: rotationSpeedX 90 times rotationSpeed 10 turns the object 900 degrees per
            // second around its local X axis.
            transform.Rotate(new Vector3(rotationSpeedX, rotationSpeedY, rotationSpeedZ) * Time.deltaTime * rotationSpeed, Space.Self);
            yield return null;
        }

        yield return null;
    }

    public void StartRotation()
    {
        if(!isRotating)
        {
            isRotating = true;
            StartCoroutine(RotateForEver());
        }
    }

    public void StopRotation()
    {
        // The loop ends on its next frame, when it rechecks the flag, and the object keeps its
        // current rotation.
        isRotating = false;
    }
    
    public void ResetSpeed()
    {
        rotationSpeedX = defaultRotationSpeedX;
        rotationSpeedY = defaultRotationSpeedY;
        rotationSpeedZ = defaultRotationSpeedZ;
    }
}
