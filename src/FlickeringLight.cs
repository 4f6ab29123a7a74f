/*
 * Animates a light's intensity along a looping random curve. Every few frames it decides from the
 * player's distance and the attached mesh's visibility whether the light keeps its shadows. While
 * the light stays active, it also jitters the light around a stored anchor and, for creature
 * lights, follows a bone. Awake caches the light, its authored shadow mode and the anchor.
 * OnEnable waits for Awake and then starts the flicker coroutine if autoStart is set, and
 * OnDisable stops every coroutine on the component once flicker has started.
 */
using System.Collections;
using UnityEngine;

public class FlickeringLight : MonoBehaviour
{
    [Tooltip("We want to make sure we don't have multiple lights enable when resting at the fire camp")]
    [SerializeField]
    private bool disableLightOnPlayerRestAtFireCamp = true;

    [Tooltip("Runs the script on update every [x] frames")]
    public int intervalUpdate = 3;

    [Tooltip("The mesh that uses the light")]
    public MeshRenderer attachedMesh = null;
    [Tooltip("Enable the light effect if the distance (in tile metric) is less than the value")]
    public int maxDistanceTileEffect = 10;
    [Tooltip("Disable the light effect if the distance (in tile metric) is more than the value & the light is not visible")]
    public int minDistanceDisableTileEffect = 3;
    // Generator
    public bool autoStart = false;
    [Tooltip("How long before looping back to the beginning of the curve")]
    public float cycleDuration = 2.0f;
    public int keysCount = 10;
    [Tooltip("The value around which the intensity will be randomized")]
    public float startVal = 1.0f;
    [Tooltip("The min and max of the curve")]
    public float randMin = -1.0f, randMax = 1.0f;
    [Tooltip("The curve will be multiplied by that value and added to startVal.You could use only the curve, but to change the light's behaviour you would need to resample the keys. It involves Random calls, and can be expensive.By using intensity and startVal, you can modulate it at any time for no cost.")]
    public float flickrIntensity = 1.0f;
    /// <summary>
    /// Divisor of the flicker intensity; StartFlickeringLight sets it to 1.
    /// </summary>
    private float reduced = 1f;
    // Generator

    AnimationCurve curve = null;
    // variables for shadow
    [Tooltip("Set the type of object")]
    public bool isTorchLight = false;
    public bool isLightFireCamp = false;
    public bool isLampLight = false;

    public bool isOnPlayer = false;
    private Vector3 lightPos = Vector3.zero;
    /// <summary>
    /// Anchor for position jitter. It is a world position for static lights, a local position for
    /// lights on the player, and zero for creature lights, where it becomes an offset from the
    /// bone.
    /// </summary>
    private Vector3 defaultPos = Vector3.zero;
    private float lightPosY = 1.5f;
    /// <summary>
    /// Height above the parent used for fire-camp lights.
    /// </summary>
    private float offsetPosLightFireCamp = 0.5f;

    private Light currentLight = null;
    private Transform currentLightTr = null;
    /// <summary>
    /// Shadow mode as authored. Update turns shadows off when the light is out of range, and
    /// UpdateLightFromMesh restores this value.
    /// </summary>
    private LightShadows lightShadows;

    public bool animateLight;
    public bool animateShadow = true;
    public float ShakeIntensity = 0.005f;    // Amount to shake
    public float delayShadowUpdate = 0.1f;
    private Quaternion OriginalRot;
    /// <summary>
    /// Time the next jitter is due; it advances by delayShadowUpdate after each jitter.
    /// </summary>
    private float currentTime;

    private bool isAwakeDone = false;
    /// <summary>
    /// Set when the flicker coroutine starts, so StopFlickeringLight only stops coroutines after
    /// that point.
    /// </summary>
    private bool isCoroutineStarted = false;

    public bool isLightOnCreature;
    public GameObject attachToBone;

    private void OnEnable()
    {
        StartCoroutine(StartFlickerOnEnable());
    }

    private void OnDisable()
    {
        StopFlickeringLight();
    }

    /// <summary>
    /// Waits until Awake has cached the light before starting flicker, and clears the started flag
    /// for this enable.
    /// </summary>
    private IEnumerator StartFlickerOnEnable()
    {
        isCoroutineStarted = false;

        while(isAwakeDone == false)
        {
            yield return null;
        }

        StartFlickerCoroutine();

        yield return null;
    }

    private void Awake()
    {
        currentLight = GetComponent<Light>();
        // Without a Light component, currentLightTr stays null.
        if (currentLight)
        {
            currentLightTr = currentLight.transform;
            lightShadows = currentLight.shadows;
        }

        // Without a mesh, Update skips the distance test and keeps the light active.
        if (attachedMesh == null && enabled)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.HighWarning,
                "There is no mesh renderer attached to the light script! Light will never be disabled: " + gameObject.name, Utils.DebugCode.Informative,
                "", Utils.DebugCode.Informative,
                "", Utils.DebugCode.Informative,
                "");
        }

        lightPosY = transform.position.y;
        if (isLightFireCamp)
        {
            // Fire-camp lights take their height from the parent plus the offset, not from their
            // own position.
            lightPosY = gameObject.transform.parent.transform.position.y + offsetPosLightFireCamp;
        }

        // Only static lights keep a world anchor. Lights on the player keep their local offset,
        // and for lights on a creature defaultPos stays zero.
        if (isOnPlayer == false && isLightOnCreature == false)
        {
            lightPos = new Vector3(currentLightTr.position.x, lightPosY, currentLightTr.position.z);
            defaultPos = lightPos;
        }
        else if (isOnPlayer && isLightOnCreature == false)
        {
            defaultPos = currentLightTr.localPosition;
        }

        isAwakeDone = true;
    }

    private void StartFlickerCoroutine()
    {
        if (autoStart)
            StartCoroutine("StartFlickeringLight");
    }

    public void RestartFlickeringLight()
    {
        // Starts flicker whatever autoStart is set to.
        StartCoroutine("StartFlickeringLight");
    }

    public void StopFlickeringLight()
    {
        if (isCoroutineStarted)
        {
            // This also ends StartFlickerOnEnable and any other coroutine on this component.
            StopAllCoroutines();
        }
    }

    private IEnumerator StartFlickeringLight()
    {
        isCoroutineStarted = true;

        reduced = 1f;
        // A new random curve is drawn each time flicker starts.
        ResampleKeys();

        // Checked once: if the light is disabled when flicker starts, the coroutine ends without
        // animating.
        if(GetComponent<Light>().enabled == true)
        {
            while (Application.isPlaying)
            {
                float t = 0f;
                // t runs from 0 to 1 over cycleDuration seconds, then restarts on the same curve.
                float cycleInv = 1f / cycleDuration;

                while (t < 1f)
                {
                    // Example: startVal 1, a curve value of -0.4, flickrIntensity 0.5 and reduced
                    // 1 give 0.8.
                    currentLight.intensity = (startVal + curve.Evaluate(t) * flickrIntensity) / reduced;
                    t += (Time.deltaTime * cycleInv);
                    yield return null;
                }
            }
        }

        yield return null;
    }

    /// <summary>
    /// These two handlers only log; the visibility that Update uses comes from
    /// attachedMesh.isVisible.
    /// </summary>
    private void OnBecameInvisible()
    {
        Debug.Log("OnBecameInvisible");
    }

    private void OnBecameVisible()
    {
        Debug.Log("OnBecameVisible");
    }

    private void Update()
    {
        if (Time.frameCount % this.intervalUpdate == 0)
        {
            if (PlayerMovement.Instance == null || PlayerMovement.Instance.playerTr == null)
            {
                return;
            }

            // While the team rests, this light has no shadows, and no jitter or bone following
            // runs.
            if (this.disableLightOnPlayerRestAtFireCamp == true && PlayerMovement.Instance.IsTeamResting == true)
            {
                if (currentLight.shadows != LightShadows.None)
                {
                    currentLight.shadows = LightShadows.None;
                }

                return;
            }

            if (this.attachedMesh != null)
            {
                // Squared distances avoid a square root. With maxDistanceTileEffect 10 and
                // gridSize 3, the limit is 100 * 9 = 900, which is 30 units. A visible mesh uses
                // the larger tile limit and a hidden one the smaller.
                float getDistance = (PlayerMovement.Instance.playerTr.position - currentLightTr.position).sqrMagnitude;
                if ((this.attachedMesh.isVisible && (getDistance < (this.maxDistanceTileEffect * this.maxDistanceTileEffect) * (PlayerMovement.Instance.gridSize * PlayerMovement.Instance.gridSize)))
                    || ((this.attachedMesh.isVisible == false && (getDistance < (this.minDistanceDisableTileEffect * this.minDistanceDisableTileEffect) * (PlayerMovement.Instance.gridSize * PlayerMovement.Instance.gridSize)))))
                {
                    this.UpdateLightFromMesh();
                }
                else
                {
                    // Out of range, shadows go off and the light's position is left where it was.
                    if (this.currentLight.shadows != LightShadows.None)
                    {
                        this.currentLight.shadows = LightShadows.None;
                    }
                    return;
                }
            }
            else
            {
                this.UpdateLightFromMesh();
            }
        }
    }

    private void UpdateLightFromMesh()
    {
        // Restores the authored shadow mode that Update may have turned off.
        if (this.currentLight.shadows != this.lightShadows)
        {
            this.currentLight.shadows = this.lightShadows;
        }

        if (animateLight == true)
        {
            if (Time.time >= currentTime)
            {
                // Offset of up to ShakeIntensity in any direction around the anchor.
                var PosWithNoise = this.defaultPos + (UnityEngine.Random.insideUnitSphere * ShakeIntensity);
                // Player lights move in local space so they stay attached to the moving player.
                if (isOnPlayer && isLightOnCreature == false)
                    currentLightTr.localPosition = PosWithNoise;
                else
                    currentLightTr.position = PosWithNoise;
                currentTime += delayShadowUpdate;
            }
        }

        // Runs after the jitter, so a creature light always ends at the bone position plus
        // defaultPos, which Awake leaves at zero.
        if (isLightOnCreature == true)
        {
            Vector3 lightPos = defaultPos + attachToBone.transform.position;
            currentLightTr.position = lightPos;
        }
    }

    /// <summary>
    /// Stores new flicker parameters and draws a fresh curve. A running flicker uses them on its
    /// next frame, because its loop reads curve, startVal and flickrIntensity every frame.
    /// </summary>
    public void ResampleKeys(float _startVal, float _randMin, float _randMax, float _intensity)
    {
        startVal = _startVal;
        flickrIntensity = _intensity;

        randMin = _randMin;
        randMax = _randMax;

        ResampleKeys();
    }

    public void ResampleKeys()
    {
        // At least two keys, so the interval below never divides by zero.
        keysCount = Mathf.Max(keysCount, 2);

        Keyframe[] keyFrames = new Keyframe[keysCount];
        // Keys are spaced evenly over 0..1: 10 keys give a step of 1/9.
        float timeInterval = 1f / (keysCount - 1);

        for (int i = 0; i < keysCount; i++)
        {
            keyFrames[i] = new Keyframe(i * timeInterval, Random.Range(randMin, randMax));
        }

        float first = keyFrames[0].value;
        float last = keyFrames[keyFrames.Length - 1].value;
        // The first and last keys are set to their average so the curve ends where it begins and
        // the loop has no jump.
        float average = (first + last) * 0.5f;

        keyFrames[0].value = average;
        keyFrames[keyFrames.Length - 1].value = average;

        curve = new AnimationCurve(keyFrames);
    }
}
