/*
 * Drives the scene's directional light, ambient render settings and main camera background from
 * LightClass presets. MyCurrentDirectionalClass holds the preset last applied;
 * ReloadDirectionalLight, run one frame after Start, and UpdateRenderSettings read it back.
 * SetPitchBlack and SetLightIntensity store a new preset through SetDirectionalLightValues once
 * their fades are started. ChangeColorLighting switches the ambient mode and, for trilight or
 * skybox, starts coroutines that move the ambient colors or intensity toward the preset, keeping
 * the running color lerps in fields so a later change can stop them.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering;

public class LightManager : MonoBehaviour
{
    public static LightManager Instance { get; set; }

    [SerializeField] private Light myDirectionalLight;

    private Camera CameraMain { get; set; }

    /// <summary>
    /// A lighting preset serialized both by Unity and by protobuf-net; fields without a ProtoMember
    /// number, such as the fade times and the two AmbientSettings, are kept only by Unity.
    /// </summary>
    [System.Serializable, ProtoBuf.ProtoContract]
    public class LightClass
    {
        public float timeToFade;
        [SerializeField, ProtoBuf.ProtoMember(100)]
        public Color Color;
        [ProtoBuf.ProtoMember(1)]
        public float intensity;
        [ProtoBuf.ProtoMember(2)]
        public LightShadows LightShadows;

        [ProtoBuf.ProtoMember(3), Space(6)]        
        public DefaultReflectionMode defaultReflectionMode;
        [ProtoBuf.ProtoMember(20)]       
        public AmbientMode ambientMode = AmbientMode.Trilight;
        [ProtoBuf.ProtoMember(21), ConditionalEnumHide("ambientMode", 0, HideInInspector = true), Range(0.0f, 1.0f)]
        public float skyboxIntensity = 1.0f;
        [ConditionalEnumHide("ambientMode", 0, HideInInspector = true)]
        public float timeToFadeSkyboxIntensity = .25f;

        [ProtoBuf.ProtoMember(25), Space(6), Tooltip("Default Clear Flag value for the Camera")]
        public CameraClearFlags cameraClearFlagsEnum = CameraClearFlags.Skybox;

        /// <summary>
        /// Stored as an int and cast to CameraClearFlags in UpdateRenderSettings; this field, not
        /// cameraClearFlagsEnum, is what gets applied to the camera.
        /// </summary>
        [ProtoBuf.ProtoMember(30), HideInInspector] public int cameraClearFlags;

        [SerializeField, ProtoBuf.ProtoMember(35), ColorUsage(true, true)] public Color32 cameraColor;
        /// <summary>
        /// Trilight ambient colors; ChangeColorLighting lerps RenderSettings toward these three
        /// values.
        /// </summary>
        [ProtoBuf.ProtoMember(32), HideInInspector, SerializeField, ColorUsage(true, true)] public Color32 skyColor;
        [ProtoBuf.ProtoMember(33), HideInInspector, SerializeField, ColorUsage(true, true)] public Color32 equatorColor;
        [ProtoBuf.ProtoMember(34), HideInInspector, SerializeField, ColorUsage(true, true)] public Color32 groundColor;
        /// <summary>
        /// Ambient mode is restored from this string in UpdateRenderSettings; an empty or
        /// unparsable value falls back to ambientMode.
        /// </summary>
        [ProtoBuf.ProtoMember(40), HideInInspector, SerializeField] public string ambientModeString;

        [Space(6)] public AmbientSettings defaultAmbientSettings = new();
        public AmbientSettings pitckBlackSettings = new();
    }

    [System.Serializable, ProtoBuf.ProtoContract]
    public class AmbientSettings
    {
        [ProtoBuf.ProtoMember(1), ColorUsage(true, true)] public Color32 skyColor;
        [ProtoBuf.ProtoMember(2), ColorUsage(true, true)] public Color32 equatorColor;
        [ProtoBuf.ProtoMember(3), ColorUsage(true, true)] public Color32 groundColor;
    }

    [SerializeField] public LightClass MyCurrentDirectionalClass;

    private void Awake()
    {
        if (!Instance)
        {
            // The first instance awakened becomes the singleton; later ones leave Instance as is.
            Instance = this;
        }
        // Finds the camera through its CameraSetup component, searching inactive objects too.
        CameraMain = FindAnyObjectByType<CameraSetup>(FindObjectsInactive.Include).GetComponent<Camera>();
    }
    private IEnumerator Start()
    {
        // Waiting to the end of the first frame gives other objects time to set
        // MyCurrentDirectionalClass before it is applied.
        yield return new WaitForEndOfFrame();
        ReloadDirectionalLight();
    }

    void OnApplicationQuit()
    {
        // Halts every fade and lerp coroutine started on this behaviour.
        StopAllCoroutines();
    }

    void SetDirectionalLightValues(LightClass lightClass)
    {
        // Keeps a reference to the passed preset, so the write below also changes the caller's
        // object.
        MyCurrentDirectionalClass = lightClass;
        // Records the mode as text; UpdateRenderSettings parses this string first when restoring
        // the ambient mode.
        MyCurrentDirectionalClass.ambientModeString = lightClass.ambientMode.ToString();
    }

    /// <summary>
    /// Applies a preset at once with no fades, and adopts it as current only when none is stored
    /// yet; camera settings are left untouched.
    /// </summary>
    public void SetDirectionalLightIntensity(LightClass lightClass)
    {
        if (MyCurrentDirectionalClass == null)
        {
            MyCurrentDirectionalClass = lightClass;
        }
        //Setup directional light.
        myDirectionalLight.intensity = lightClass.intensity;
        myDirectionalLight.shadows = lightClass.LightShadows;
        myDirectionalLight.color = lightClass.Color;
        //Setup environment lighting
        RenderSettings.defaultReflectionMode = lightClass.defaultReflectionMode;
        RenderSettings.ambientMode = lightClass.ambientMode;
        RenderSettings.ambientIntensity = lightClass.skyboxIntensity;

        RenderSettings.ambientSkyColor = lightClass.skyColor;
        RenderSettings.ambientGroundColor = lightClass.groundColor;
        RenderSettings.ambientEquatorColor = lightClass.equatorColor;

    }

    public void ReloadDirectionalLight()
    {
        if (MyCurrentDirectionalClass == null)
        {
            return;
        }

        // Applies the stored preset immediately; the guard above makes this a no-op when none is
        // stored.
        RenderSettings.ambientSkyColor = MyCurrentDirectionalClass.skyColor;
        RenderSettings.ambientGroundColor = MyCurrentDirectionalClass.groundColor;
        RenderSettings.ambientEquatorColor = MyCurrentDirectionalClass.equatorColor;

        myDirectionalLight.intensity = MyCurrentDirectionalClass.intensity;
        myDirectionalLight.color = MyCurrentDirectionalClass.Color;
        myDirectionalLight.shadows = MyCurrentDirectionalClass.LightShadows;

        UpdateRenderSettings();
    }

    /// <summary>
    /// Requires MyCurrentDirectionalClass to be non-null; ReloadDirectionalLight and
    /// ChangeColorLighting check this.
    /// </summary>
    public void UpdateRenderSettings()
    {
        CameraMain.clearFlags = (CameraClearFlags)MyCurrentDirectionalClass.cameraClearFlags;
        CameraMain.backgroundColor = MyCurrentDirectionalClass.cameraColor;

        RenderSettings.defaultReflectionMode = MyCurrentDirectionalClass.defaultReflectionMode;

        AmbientMode newMode;
        // TryParse of "Trilight" gives AmbientMode.Trilight; the result is then written back into
        // ambientMode so both fields agree.
        RenderSettings.ambientMode = System.Enum.TryParse(MyCurrentDirectionalClass.ambientModeString, out newMode) ? newMode : MyCurrentDirectionalClass.ambientMode;
        MyCurrentDirectionalClass.ambientMode = RenderSettings.ambientMode;
    }

    #region Light Transitions
    public Light ReturnTheCurrentDirectionalLight()
    {
        return myDirectionalLight;
    }

    /// <summary>
    /// Returns without storing the preset when the light's intensity already equals the preset's;
    /// otherwise starts a fade from the current intensity with 0 as the target and stores the
    /// preset right away, before the fade ends.
    /// </summary>
    public void SetPitchBlack(LightClass lightClass)
    {
        if (ReturnIfIntensityIsEqual(lightClass))
        {
            return;
        }

        StartCoroutine(FadeLight.FadeLightSource(lightClass.timeToFade, myDirectionalLight.intensity, 0, FadeLight.Fade.In, myDirectionalLight));
        SetDirectionalLightValues(lightClass);
    }

    /// <summary>
    /// Must be run as a coroutine. Shadows change at once, the intensity fade runs alongside, and
    /// only the color lerp is awaited before the preset is stored; the intensity fade is skipped
    /// when values already match, but the color lerp always runs.
    /// </summary>
    public IEnumerator SetLightIntensity(LightClass lightClass, FadeLight.Fade fade)
    {
        // if process is already done
        if (!ReturnIfIntensityIsEqual(lightClass))
        {
            myDirectionalLight.shadows = lightClass.LightShadows;
            StartCoroutine(FadeLight.FadeLightSource(lightClass.timeToFade, myDirectionalLight.intensity, lightClass.intensity, fade, myDirectionalLight));
        }
        yield return StartCoroutine(FadeLight.LerpLightColor(lightClass.timeToFade, myDirectionalLight, myDirectionalLight.color, lightClass.Color));

        SetDirectionalLightValues(lightClass);
    }

    bool ReturnIfIntensityIsEqual(LightClass lightClass)
    {
        // Exact float comparison, so 0.5 and 0.50001 count as different.
        return myDirectionalLight.intensity == lightClass.intensity;
    }

    public bool ReturnIfSkyboxLightIntensityIsEqual(LightClass lightClass)
    {
        return RenderSettings.ambientIntensity == lightClass.skyboxIntensity;
    }

    public void ChangeColorLighting(LightClass lightClass)
    {
        // Render settings are re-applied from the current state when one is stored, then the
        // ambient mode of lightClass is applied before any lerp.
        if (MyCurrentDirectionalClass != null)
        {
            // Restores from the preset stored before this call, so the ambient mode set on the
            // next line overrides the one it restores.
            UpdateRenderSettings();
        }
        RenderSettings.ambientMode = lightClass.ambientMode;

        if (lightClass.ambientMode == AmbientMode.Trilight)
        {
            // Previous trilight lerps are stopped first so two coroutines never write the same
            // ambient color at once.
            if (SkyColor != null)
            {
                StopCoroutine(SkyColor);
            }
            if (EquatorColor != null)
            {
                StopCoroutine(EquatorColor);
            }
            if (GroundColor != null)
            {
                StopCoroutine(GroundColor);
            }

            SkyColor = LerpSkyColor(lightClass);
            StartCoroutine(SkyColor);

            EquatorColor = LerpEquatorColor(lightClass);
            StartCoroutine(EquatorColor);

            GroundColor = LerpGroundColor(lightClass);
            StartCoroutine(GroundColor);
        }
        else if (lightClass.ambientMode == AmbientMode.Skybox)
        {
            // Skybox intensity lerps are not kept in a field, so a later call cannot stop them;
            // ambient modes other than trilight and skybox only get the mode set above.
            if (!ReturnIfSkyboxLightIntensityIsEqual(lightClass))
            {
                StartCoroutine(LerpSkyBoxIntensity(lightClass));
            }
        }
    }

    IEnumerator LerpSkyBoxIntensity(LightClass lightClass)
    {
        float t = 0;
        // Direction of travel: -1 when the target is below the current intensity, otherwise 1.
        float incModifier = lightClass.skyboxIntensity < RenderSettings.ambientIntensity ? -1 : 1;
        float speedModifier = lightClass.timeToFadeSkyboxIntensity;

        while (true)
        {
            // t accumulates, so the step grows each frame: with a modifier of 0.25 and 0.02 s
            // frames, t is 0.005, 0.01, 0.015, moving the intensity 0.03 in total after three
            // frames. Unscaled time keeps it advancing even when Time.timeScale is 0.
            t += Time.unscaledDeltaTime * speedModifier;
            RenderSettings.ambientIntensity += t * incModifier;

            // incModifier is only ever -1 or 1, so this branch handles the decreasing case.
            if (incModifier < 1 && RenderSettings.ambientIntensity <= lightClass.skyboxIntensity)
            {
                break;
            }
            else if (incModifier > 0 && RenderSettings.ambientIntensity >= lightClass.skyboxIntensity)
            { break; }

            yield return null;
        }
        // Snaps to the exact target, since the last step usually passes it.
        RenderSettings.ambientIntensity = lightClass.skyboxIntensity;

        yield return null;
        yield break;
    }

    /// <summary>
    /// Holds the running sky lerp so ChangeColorLighting can stop it before starting a new one.
    /// </summary>
    IEnumerator SkyColor;
    IEnumerator LerpSkyColor(LightClass lightClass)
    {
        // Returns at once when the color already matches, without waiting a frame.
        if (RenderSettings.ambientSkyColor == lightClass.skyColor)
        { yield break; }

        float t = 0;
        // Each frame lerps from the already-moved color, so the change eases out; t passes 1 after
        // about one second of unscaled time and the color is then set exactly.
        while (t <= 1)
        {
            t += Time.unscaledDeltaTime;
            RenderSettings.ambientSkyColor = Color.Lerp(RenderSettings.ambientSkyColor, lightClass.skyColor, t);
            yield return null;
        }
        RenderSettings.ambientSkyColor = lightClass.skyColor;
        yield return null;
        yield break;
    }
    /// <summary>
    /// Holds the running equator lerp, stopped and replaced by ChangeColorLighting.
    /// </summary>
    IEnumerator EquatorColor;
    IEnumerator LerpEquatorColor(LightClass lightClass)
    {
        if (RenderSettings.ambientEquatorColor == lightClass.equatorColor)
        {
            yield break;
        }

        float t = 0;
        while (t <= 1)
        {
            t += Time.unscaledDeltaTime;
            RenderSettings.ambientEquatorColor = Color.Lerp(RenderSettings.ambientEquatorColor, lightClass.equatorColor, t);
            yield return null;
        }
        RenderSettings.ambientEquatorColor = lightClass.equatorColor;
        yield return null;
        yield break;
    }
    /// <summary>
    /// Holds the running ground lerp, stopped and replaced by ChangeColorLighting.
    /// </summary>
    IEnumerator GroundColor;
    IEnumerator LerpGroundColor(LightClass lightClass)
    {
        if(RenderSettings.ambientGroundColor == lightClass.groundColor)
        {
            yield break;
        }

        float t = 0;
        while (t <= 1)
        {
            t += Time.unscaledDeltaTime;
            RenderSettings.ambientGroundColor = Color.Lerp(RenderSettings.ambientGroundColor, lightClass.groundColor, t);
            yield return null;
        }
        RenderSettings.ambientGroundColor = lightClass.groundColor;
        yield return null;
        yield break;
    }

    #endregion
}
