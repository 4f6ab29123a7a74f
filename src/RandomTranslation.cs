/*
 * Moves an object back and forth between bounds on the selected axes. OnEnable records the
 * starting pose once and can restore it. Motion starts from OnEnable when startOnEnable is set,
 * and otherwise once from Start. StartTranslation turns the stored offsets into absolute bounds
 * around the current world position, then launches one coroutine per chosen axis after a random
 * delay. Each axis coroutine sweeps up to its maximum and back down to its minimum, and restarts
 * only when moveOnUpdate is set.
 */
using System.Collections;
using UnityEngine;

public class RandomTranslation : MonoBehaviour
{
    [SerializeField, Header("if TRUE the translation is based on the object orientation")]
    private bool isLocalTransform;
    [SerializeField, Header("Custom Transform Properties")]
    private bool resetTransformOnEnable;

    [SerializeField] private bool startOnEnable;

    /// <summary>
    /// These are captured only the first time OnEnable runs, guarded by IsTransformSet, so later
    /// enables restore the original pose rather than wherever the object was left.
    /// </summary>
    private Vector3 DefaultPosition { get; set; }
    private Quaternion DefaultRotation { get; set; }
    private Vector3 DefaultScale { get; set; }

    private bool IsTransformSet { get; set; }

    [Header("Bouce between two positions or set random")]
    public float translationMaxX;
    public float translationMinX;

    public float translationMaxY;
    public float translationMinY;

    public float translationMaxZ;
    public float translationMinZ;
    private float currentTransX;
    private float currentTransY;
    private float currentTransZ;
    /// <summary>
    /// These hold the inspector values cached on the first StartTranslation call. The translation
    /// fields are later overwritten with absolute bounds, so later calls must take the offsets from
    /// here.
    /// </summary>
    private float offsetMaxX, offsetMinX, offsetMaxY, offsetMinY, offsetMaxZ, offsetMinZ;
    private bool offsetsSet;

    [Header("Select which direction you want to move")]
    public bool moveX;
    public bool moveY;
    public bool moveZ;

    [Header("Will bounce if you check this option")]
    public bool moveOnUpdate;

    [Header("Speed Movement if is on Update")]
    public float speed = 1;
    [Tooltip("Will add a small delay at the beginning to prevent all items moving at the same time.")]
    public bool unsyncronizeMovement = true;

    private Transform transformGO;

    private void OnEnable()
    {
        if (!IsTransformSet)
        {
            if (isLocalTransform)
            {
                DefaultPosition = transform.localPosition;
                DefaultRotation = transform.localRotation;
            }
            else
            {
                DefaultPosition = transform.position;
                DefaultRotation = transform.rotation;
            }
            DefaultScale = transform.localScale;

            IsTransformSet = true;
        }

        // Position and rotation are restored as local or world values according to
        // isLocalTransform, while scale is always local.
        if (resetTransformOnEnable)
        {
            if (isLocalTransform)
            {
                transform.localPosition = DefaultPosition;
                transform.localRotation = DefaultRotation;
            }
            else
            {
                transform.position = DefaultPosition;
                transform.rotation = DefaultRotation;
            }
            transform.localScale = DefaultScale;
        }

        // Deactivating the GameObject stops its coroutines, so starting again here lets the motion
        // resume on each re-enable.
        if (startOnEnable)
        {
            StartCoroutine(StartTranslation());
        }
    }

    private IEnumerator Start()
    {
        // Start runs once, after the first OnEnable, so without startOnEnable the motion is
        // started only a single time per component.
        if (!startOnEnable) { StartCoroutine(StartTranslation()); }
        yield return null;
    }

    private IEnumerator StartTranslation()
    {
        transformGO = transform;

        // This reads the world position even when isLocalTransform is set. In local mode the
        // counters only measure distance travelled.
        currentTransX = transformGO.position.x;
        currentTransY = transformGO.position.y;
        currentTransZ = transformGO.position.z;

        if (!offsetsSet)
        {
            offsetMaxX = translationMaxX; offsetMinX = translationMinX;
            offsetMaxY = translationMaxY; offsetMinY = translationMinY;
            offsetMaxZ = translationMaxZ; offsetMinZ = translationMinZ;
            offsetsSet = true;
        }
        // Both offsets are added: at world x 5 with a maximum of 2 and a minimum of -2, X moves
        // between about 7 and 3.
        translationMaxX = currentTransX + offsetMaxX;
        translationMinX = currentTransX + offsetMinX;

        translationMaxY = currentTransY + offsetMaxY;
        translationMinY = currentTransY + offsetMinY;

        translationMaxZ = currentTransZ + offsetMaxZ;
        translationMinZ = currentTransZ + offsetMinZ;

        // One delay of 0 to 1 second is drawn and waited before each enabled axis, so Y and Z
        // start one and two delays after X when all three are on.
        var syncMove = unsyncronizeMovement ? Random.Range(0.0f, 1.0f) : 0.0f;
        if (moveX)
        {
            yield return new WaitForSeconds(syncMove);
            StartCoroutine(transInOutX());
        }

        if (moveY)
        {
            yield return new WaitForSeconds(syncMove);
            StartCoroutine(transInOutY());
        }

        if (moveZ)
        {
            yield return new WaitForSeconds(syncMove);
            StartCoroutine(transInOutZ());
        }
        yield return null;
    }

    private IEnumerator transInOutX()
    {

        // In local mode the object moves along its own right axis by the same step, while
        // currentTransX still compares against the world-based bounds as a distance counter.
        while (currentTransX <= translationMaxX)
        {
            var distance = (Time.deltaTime * speed);
            currentTransX += distance;
            if (isLocalTransform)
            {
                transformGO.position += transformGO.TransformDirection(Vector3.right) * distance;
            }
            else
            {
                transformGO.position = new Vector3(currentTransX, transformGO.position.y, transformGO.position.z);
            }

            yield return null;
        }
        while (currentTransX >= translationMinX)
        {
            var distance = (Time.deltaTime * speed);

            currentTransX -= distance;

            if (isLocalTransform)
            {
                transformGO.position -= transformGO.TransformDirection(Vector3.right) * distance;
            }
            else
            {
                transformGO.position = new Vector3(currentTransX, transformGO.position.y, transformGO.position.z);
            }
            yield return null;
        }
        // Without moveOnUpdate the axis makes a single sweep up and back, and the coroutine ends.
        if (moveOnUpdate)
        {
            StartCoroutine(transInOutX());
        }
    }

    private IEnumerator transInOutY()
    {
        // Y has no local branch and always sets the world Y coordinate.
        while (currentTransY <= translationMaxY)
        {
            currentTransY += Time.deltaTime * speed;
            transformGO.position = new Vector3(transformGO.position.x, currentTransY, transformGO.position.z);

            yield return null;
        }
        while (currentTransY >= translationMinY)
        {
            currentTransY -= Time.deltaTime * speed;
            transformGO.position = new Vector3(transformGO.position.x, currentTransY, transformGO.position.z);

            yield return null;
        }
        if (moveOnUpdate)
        {
            StartCoroutine(transInOutY());
        }
    }

    private IEnumerator transInOutZ()
    {
        while (currentTransZ <= translationMaxZ)
        {
            var distance = (Time.deltaTime * speed);
            currentTransZ += distance;
            if (isLocalTransform)
            {
                // Local mode moves along the object's own forward axis.
                transformGO.position += transformGO.TransformDirection(Vector3.forward) * distance;
            }
            else
            {
                transformGO.position = new Vector3(transformGO.position.x, transformGO.position.y, currentTransZ);
            }

            yield return null;
        }
        while (currentTransZ >= translationMinZ)
        {
            var distance = (Time.deltaTime * speed);

            currentTransZ -= distance;

            if (isLocalTransform)
            {
                transformGO.position -= transformGO.TransformDirection(Vector3.forward) * distance;
            }
            else
            {
                transformGO.position = new Vector3(transformGO.position.x, transformGO.position.y, currentTransZ);
            }
            yield return null;
        }
        if (moveOnUpdate)
        {
            StartCoroutine(transInOutZ());
        }
    }
}
