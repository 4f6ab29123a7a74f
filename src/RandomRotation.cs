/*
 * Rotates a target transform (rotationPoint, or this object if unset) in one of three ways: a
 * single random jump of local Euler angles in EnableRotation, a continuous spin while
 * rotateOnUpdate is true, or a sine-driven back-and-forth while rotationIsPingPong is true. Both
 * continuous modes are coroutines that rotate once, wait a frame, then start a new copy of
 * themselves, so clearing the flag ends the loop. SetRotatingPoint must run before any rotation,
 * to choose the target and the direction sign.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Set a rotation to the GameObject(s)
/// </summary>
public class RandomRotation : MonoBehaviour
{
    [Tooltip("Override the target transform. If null, will use the gameobject the script is attached to.")]
    [SerializeField]
    private Transform rotationPoint;
    /// <summary>
    /// The resolved target; it stays null until SetRotatingPoint runs.
    /// </summary>
    private Transform transformGO = null;

    /// <summary>
    /// Each max sets a symmetric range, so 360 allows an offset from -360 to 360 degrees.
    /// </summary>
    [Header("Use min max for rotation on a single axe")]
    public float rotationMaxX = 360.0f;
    public float rotationMaxY = 0.0f;
    public float rotationMaxZ = 0.0f;
    [Header("Rotation variables for rotation effect")]
    public float rotationSpeedX = 0.0f;
    public float rotationSpeedY = 360.0f;
    public float rotationSpeedZ = 0.0f;

    [Tooltip("Random the direction of rotation (negative instead of positive rotation)")]
    [SerializeField] private bool reverseRotation = false;
    [Tooltip("The rotation is done in a Coroutine, not the update function. Can stop the rotation if the bool is set to FALSE at runtime.")]
    public bool rotateOnUpdate = false; 
    
    public bool rotateAll;
    // OR
    public bool rotateX;
    public bool rotateY;
    public bool rotateZ;

    [Tooltip("Override the manual trigger and enable the rotation on enable")]
    [SerializeField] private bool startOnEnable = false; 

    [Header("If TRUE, the rotation will be on the item using Sin Ping Pong effect")]
    [SerializeField]
    private bool rotationIsPingPong = false;
    [ConditionalHide("rotationIsPingPong", true)]
    [SerializeField]
    private bool isRotateAroundYAxis = false;
    [SerializeField]
    [ConditionalHide("rotationIsPingPong", true)]
    private float pingPongSpeedX = 10.0f;
    [SerializeField]
    [ConditionalHide("rotationIsPingPong", true)]
    private float pingPongSpeedY = 10.0f;
    [SerializeField]
    [ConditionalHide("rotationIsPingPong", true)]
    private float pingPongSpeedZ = 10.0f;
    [ConditionalHide("rotationIsPingPong", true)]
    [SerializeField]
    private bool isRotateAroundXAxis = false;
    [ConditionalHide("rotationIsPingPong", true)]
    [SerializeField]
    private bool isRotateAroundZAxis = false;
    [ConditionalHide("rotationIsPingPong", true)]
    [SerializeField]
    [Tooltip("Height variation between the lower and higher point in X")]
    private Vector3 amplitude = new Vector3(0.05f, 0.05f, 0.05f);

    public bool isLocal = true;

    /// <summary>
    /// Either 1 or -1, from reverseRotation; only the continuous spin applies it.
    /// </summary>
    private float modifier = 1f;
    
    private void OnEnable()
    {
        SetRotatingPoint();
        // Only startOnEnable starts rotation automatically; otherwise EnableRotation must be
        // called.
        if (startOnEnable)
        {
            if (!rotationIsPingPong)
            {
                EnableRotation();
            }
            else
            {
                StartCoroutine(StartPinpPongRotationLoop());
            }
        }
    }

    private void OnDisable()
    {
        // Ends both self-restarting loops; they restart on enable only if startOnEnable is set.
        StopAllCoroutines();
    }

    private void SetRotatingPoint()
    {
        // Recomputed on every enable, so changes to reverseRotation or rotationPoint take effect
        // the next time the object is enabled.
        modifier = reverseRotation ? -1 : 1;
        transformGO = rotationPoint != null ? rotationPoint : transform;
    }

    /// <summary>
    /// Enable the rotation based on a enabled trigger in start.
    /// </summary>
    public void EnableRotation()
    {
        // Covers calls made before OnEnable has resolved the target.
        if (transformGO == null)
        {
            SetRotatingPoint();
        }

        //Rotate the GameObject
        float rSpeedX = UnityEngine.Random.Range(-rotationMaxX, rotationMaxX);
        float rSpeedY = UnityEngine.Random.Range(-rotationMaxY, rotationMaxY);
        float rSpeedZ = UnityEngine.Random.Range(-rotationMaxZ, rotationMaxZ);
        // rotateAll adds all three random offsets at once; otherwise only the axes whose flags are
        // set are changed.
        if (rotateAll)
        {
            transformGO.localEulerAngles += new Vector3(rSpeedX, rSpeedY, rSpeedZ);
        }
        else
        {
            Vector3 tempRot = transformGO.localEulerAngles != null ? transformGO.localEulerAngles : transformGO.localEulerAngles;
            // Offsets are added to the angles read once into tempRot.
            if (rotateX)
            {
                transformGO.localEulerAngles = new Vector3(tempRot.x + rSpeedX, tempRot.y, tempRot.z);
            }
            if (rotateY)
            {
                transformGO.localEulerAngles = new Vector3(tempRot.x, tempRot.y + rSpeedY, tempRot.z);
            }
            if (rotateZ)
            {
                transformGO.localEulerAngles = new Vector3(tempRot.x, tempRot.y, tempRot.z + rSpeedZ);
            }
        }

        // Each call starts another self-restarting loop, so calling this twice with rotateOnUpdate
        // set doubles the spin rate.
        if (rotateOnUpdate)
        {
            StartCoroutine(StartRotationLoop());
        }
    }


    private IEnumerator StartRotationLoop()
    {
        //Rotate the GameObject
        if (isLocal)
        {
            // Example: rotationSpeedY 360 at 60 fps is about 6 degrees per frame, one full turn
            // per second, turning the opposite way when modifier is -1.
            transformGO.Rotate(new Vector3(rotationSpeedX, rotationSpeedY, rotationSpeedZ) * Time.deltaTime * modifier);
        }
        else
        {
            transformGO.Rotate(new Vector3(rotationSpeedX, rotationSpeedY, rotationSpeedZ) * Time.deltaTime * modifier, Space.World);
        }

        yield return null;
        // The flag is checked after the frame wait, so setting rotateOnUpdate false stops the spin
        // by the next frame.
        if (rotateOnUpdate)
        {
            StartCoroutine(StartRotationLoop());
        }
    }

    private IEnumerator StartPinpPongRotationLoop()
    {
        if (isRotateAroundYAxis)
        {
            // The step per frame is amplitude × sin(Time.time) × speed × deltaTime. With the
            // defaults 0.05 and 10, that peaks at 0.5 degrees per second. The sine changes sign
            // every π seconds, so the object swings back and forth, and all axes stay in phase.
            transformGO.Rotate(Vector3.up, amplitude.y * Mathf.Sin(Time.time) * pingPongSpeedY * Time.deltaTime);
        }
        if (isRotateAroundXAxis)
        {
            transformGO.Rotate(Vector3.right, amplitude.x * Mathf.Sin(Time.time) * pingPongSpeedX * Time.deltaTime);
        }
        if (isRotateAroundZAxis)
        {
            transformGO.Rotate(Vector3.forward, amplitude.z * Mathf.Sin(Time.time) * pingPongSpeedZ * Time.deltaTime);
        }

        yield return null;
        // Keeps swinging while rotationIsPingPong stays true; this loop is started only from
        // OnEnable with startOnEnable.
        if (rotationIsPingPong)
        {
            StartCoroutine(StartPinpPongRotationLoop());
        }
    }
}
