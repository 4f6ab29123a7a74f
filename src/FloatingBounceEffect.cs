/*
 * Moves objects along selected axes with a sine wave around a recorded rest position, either this
 * component's own transform or, in multi mode, the objects listed in floatingItems, each with its
 * entry's own amplitude and speed. Awake records rest positions for the listed objects, OnEnable
 * records this transform's rest position, Update applies the offset every frame and OnDisable puts
 * everything back at rest. The shared tmpPos field carries the position being built, so it is
 * reset to each object's rest value before use. With isEnabledOnTriggerEnter set, motion runs only
 * between TriggerEntered and TriggerExited calls for a player-tagged collider.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Simple component that make an item float up and down - magic item.
/// </summary>
public class FloatingBounceEffect : MonoBehaviour
{
    /// <summary>
    /// When true, Update returns early until TriggerEntered sets SetBounceEffect, and stops again
    /// after TriggerExited.
    /// </summary>
    [Tooltip("If we don't want the effect to play all the time, we only activate it when the player is in the volume.")]
    [SerializeField] private bool isEnabledOnTriggerEnter;

    /// <summary>
    /// Selects multi mode; the component-level amplitude and speed below then go unused, because
    /// SetMovingPosition reads them from each FloatingProperties entry.
    /// </summary>
    [SerializeField] [Tooltip("If TRUE, we check all the children and add some randomness to each instance.")]
    private bool isMultiFloatingItems;

    /// <summary>
    /// Peak offset per axis: the sine swings from minus to plus this value around rest, so 0.05 on
    /// Y moves between rest-0.05 and rest+0.05, a travel of 0.1.
    /// </summary>
    [Tooltip("Height variation between the lower and higher point in X")] [Space(8)] [SerializeField]
    private Vector3 amplitude = new Vector3(0.05f, 0.05f, 0.05f);

    /// <summary>
    /// Chooses local or world space both for recording rest positions and for writing them back;
    /// switching it after they are recorded applies them in the other space.
    /// </summary>
    [SerializeField] private bool isLocalPosition;

    /// <summary>
    /// Together with isMovingZ and isMovingY, picks the axes that Update and SetMovingPosition
    /// write into tmpPos.
    /// </summary>
    [SerializeField] private bool isMovingX;

    [SerializeField] private bool isMovingZ;

    [SerializeField] private bool isMovingY = true;

    /// <summary>
    /// Angular speed in radians per second passed to Mathf.Sin with Time.time; one full cycle takes
    /// 2π divided by this, about 12.6 seconds at 0.5.
    /// </summary>
    [Tooltip("Speed at which the movement is executed")] [SerializeField]
    private Vector3 speed = new Vector3(0.5f, 0.5f, 0.5f);

    public List<FloatingProperties> floatingItems = new List<FloatingProperties>();

    /// <summary>
    /// Gate for the trigger mode; starts false and is changed only by TriggerEntered and
    /// TriggerExited.
    /// </summary>
    private bool SetBounceEffect { get; set; }

    /// <summary>
    /// Get the list of default position.
    /// </summary>
    private void Awake()
    {
        if (isMultiFloatingItems)
        {
            for (int i = 0; i < floatingItems.Count; i++)
            {
                // An entry with a valid single floatingItem stores its rest in defaultPos, and its
                // floatingItems list is not read.
                if (floatingItems[i].floatingItem.IsGameObjectValid(false))
                {
                    floatingItems[i].defaultPos = isLocalPosition
                        ? floatingItems[i].floatingItem.transform.localPosition
                        : floatingItems[i].floatingItem.transform.position;
                }
                else
                {
                    if (floatingItems[i].floatingItems.Count > 0)
                    {
                        for (int j = 0; j < floatingItems[i].floatingItems.Count; j++)
                        {
                            if (floatingItems[i].floatingItems[j].IsGameObjectValid(false))
                            {
                                // Only valid items get a real rest position; others keep a placeholder so indices stay paired.
                                floatingItems[i].defaultPositions.Add(isLocalPosition
                                    ? floatingItems[i].floatingItems[j].transform.localPosition
                                    : floatingItems[i].floatingItems[j].transform.position);
                            }
                            else
                            {
                                floatingItems[i].defaultPositions.Add(Vector3.zero);
                            }
                        }
                    }
                }
            }
        }
    }

    private void OnEnable()
    {
        // Because OnDisable moves the transform back to rest first, re-enabling records the rest
        // position again rather than a point mid-swing. In multi mode this value is recorded but
        // not used.
        defaultPos = isLocalPosition ? transform.localPosition : transform.position;
        // Seeding tmpPos with the rest position makes the axes that are not animated stay at rest.
        tmpPos = defaultPos;
    }

    private void OnDisable()
    {
        // Restoring rest positions leaves objects where they started instead of wherever the wave
        // stopped.
        if (isMultiFloatingItems)
        {
            ResetAllTransforms();
        }
        else
        {
            if (isLocalPosition)
            {
                transform.localPosition = defaultPos;
            }
            else
            {
                transform.position = defaultPos;
            }
        }
    }

    /// <summary>
    /// Trigger for the volume.
    /// </summary>
    public void TriggerEntered(Collider other)
    {
        // Only a collider carrying the tag from TagsList.ReturnPlayerTag counts, and only when
        // trigger mode is on.
        if (other.CompareTag(TagsList.ReturnPlayerTag()) && isEnabledOnTriggerEnter)
        {
            SetBounceEffect = true;
        }
    }

    /// <summary>
    /// Trigger for the volume.
    /// </summary>
    public void TriggerExited(Collider other)
    {
        if (other.CompareTag(TagsList.ReturnPlayerTag()) && isEnabledOnTriggerEnter)
        {
            SetBounceEffect = false;
        }
    }

    private Vector3 tmpPos;
    private Vector3 defaultPos;

    private void Update()
    {
        if (isEnabledOnTriggerEnter && SetBounceEffect == false)
        {
            return;
        }

        if (isMultiFloatingItems)
        {
            UpdateAllTransforms();
        }
        else
        {
            if (isMovingX)
            {
                // The offset is computed from the rest position each frame rather than added to
                // the last one, so it cannot drift; at speed 0.5 and Time.time of π seconds, Sin
                // gives 1 and x sits at rest plus amplitude.
                tmpPos.x = defaultPos.x + amplitude.x * Mathf.Sin(speed.x * Time.time);
            }

            if (isMovingY)
            {
                tmpPos.y = defaultPos.y + amplitude.y * Mathf.Sin(speed.y * Time.time);
            }

            if (isMovingZ)
            {
                tmpPos.z = defaultPos.z + amplitude.z * Mathf.Sin(speed.z * Time.time);
            }

            if (isLocalPosition)
            {
                transform.localPosition = tmpPos;
            }
            else
            {
                transform.position = tmpPos;
            }
        }
    }

    private void UpdateAllTransforms()
    {
        for (int i = 0; i < floatingItems.Count; i++)
        {
            var currentPos = floatingItems[i].defaultPos;
            if (floatingItems[i].floatingItem.IsGameObjectValid(true))
            {
                // tmpPos is a shared field, so it is reset to this item's rest value before
                // SetMovingPosition; otherwise axes that are off would carry the previous item's
                // position.
                tmpPos = currentPos;
                // The return value is ignored; the result is read back through tmpPos.
                SetMovingPosition(currentPos, floatingItems[i]);
                SetAllTransforms(tmpPos, floatingItems[i].floatingItem);
            }
            else
            {
                if (floatingItems[i].floatingItems.Count > 0)
                {
                    for (int j = 0; j < floatingItems[i].floatingItems.Count; j++)
                    {
                        if (floatingItems[i].floatingItems[j].IsGameObjectValid(true))
                        {
                            // Relies on Awake having added one defaultPositions entry per
                            // floatingItems element in the same order; elements added later have
                            // no rest entry.
                            currentPos = floatingItems[i].defaultPositions[j];
                            tmpPos = currentPos;
                            SetMovingPosition(currentPos, floatingItems[i]);
                            SetAllTransforms(tmpPos, floatingItems[i].floatingItems[j]);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Writes the enabled axes of the shared tmpPos from currentPos with the entry's amplitude and
    /// speed, while the axis flags still come from this component.
    /// </summary>
    private Vector3 SetMovingPosition(Vector3 currentPos, FloatingProperties effect)
    {
        if (isMovingX)
        {
            tmpPos.x = currentPos.x + effect.amplitude.x * Mathf.Sin(effect.speed.x * Time.time);
        }

        if (isMovingY)
        {
            tmpPos.y = currentPos.y + effect.amplitude.y * Mathf.Sin(effect.speed.y * Time.time);
        }

        if (isMovingZ)
        {
            tmpPos.z = currentPos.z + effect.amplitude.z * Mathf.Sin(effect.speed.z * Time.time);
        }

        return tmpPos;
    }

    /// <summary>
    /// The gameObject parameter hides the component's own gameObject property, so the write goes to
    /// the passed object.
    /// </summary>
    private void SetAllTransforms(Vector3 position, GameObject gameObject)
    {
        if (isLocalPosition)
        {
            gameObject.transform.localPosition = position;
        }
        else
        {
            gameObject.transform.position = position;
        }
    }

    /// <summary>
    /// Follows the same entry structure as Awake, putting each valid object back at its stored rest
    /// position in the space chosen by isLocalPosition.
    /// </summary>
    private void ResetAllTransforms()
    {
        for (int i = 0; i < floatingItems.Count; i++)
        {
            if (isLocalPosition)
            {
                if (floatingItems[i].floatingItem.IsGameObjectValid(false))
                {
                    floatingItems[i].floatingItem.transform.localPosition = floatingItems[i].defaultPos;
                }
                else
                {
                    if (floatingItems[i].floatingItems.Count > 0)
                    {
                        for (int j = 0; j < floatingItems[i].floatingItems.Count; j++)
                        {
                            if (floatingItems[i].floatingItems[j].IsGameObjectValid(false))
                            {
                                floatingItems[i].floatingItems[j].transform.localPosition =
                                    floatingItems[i].defaultPositions[j];
                            }
                        }
                    }
                }
            }
            else
            {
                if (floatingItems[i].floatingItem.IsGameObjectValid(false))
                {
                    floatingItems[i].floatingItem.transform.position = floatingItems[i].defaultPos;
                }
                else
                {
                    if (floatingItems[i].floatingItems.Count > 0)
                    {
                        for (int j = 0; j < floatingItems[i].floatingItems.Count; j++)
                        {
                            if (floatingItems[i].floatingItems[j].IsGameObjectValid(false))
                            {
                                floatingItems[i].floatingItems[j].transform.position = floatingItems[i].defaultPositions[j];
                            }
                        }
                    }
                }
            }
        }
    }

    // Container for each floating items. If there are more than one floating item, we add a bit of randomness.
    [System.Serializable]
    public class FloatingProperties
    {
        // Gameobject
        public GameObject floatingItem;
        [HideInInspector] public Vector3 defaultPos;

        public List<GameObject> floatingItems = new List<GameObject>();

        [Tooltip("Height variation between the lower and higher point in X")]
        public Vector3 amplitude = new Vector3(0.05f, 0.05f, 0.05f);

        [Tooltip("Speed at which the movement is executed")]
        public Vector3 speed = new Vector3(0.5f, 0.5f, 0.5f);

        [HideInInspector] public List<Vector3> defaultPositions = new List<Vector3>();
    }
}
