using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PixelCrushers.DialogueSystem;

/// <summary>
/// For the directionnal light
/// We also need to keep track of the enter and exit collision from the player
/// We also deal with the Torch if the player is in a dark cave
/// This must be a Trigger collider
/// </summary>
[RequireComponent(typeof(LightData))]
public class LightCustomSettings : MonoBehaviour
{
    #region public fields
    [Header("-= Default Setup =-")]

    [Tooltip("Default Clear Flag value for the Camera")]
    [SerializeField]
    private CameraClearFlags cameraClearFlags = CameraClearFlags.Skybox;

    [System.Serializable]
    public class AmbientSettings
    {
        [ColorUsage(true, true)]
        public Color32 skyColor;

        [ColorUsage(true, true)]
        public Color32 equatorColor;

        [ColorUsage(true, true)]
        public Color32 groundColor;
    }

    public AmbientSettings defaultAmbientSettings = new AmbientSettings();

    [SerializeField]
    private AmbientSettings pitckBlackSettings = new AmbientSettings();
    #endregion

    #region private fields 
    [Tooltip("If TRUE, then we are in restore mode - and set back the Ambiant Settings")]
    [Space(12)]
    [SerializeField]
    private bool isRestoreMode = false;

    [Tooltip("Should the environment be dark so we have to use torches")]
    [SerializeField]
    private bool isPitchBlack = false;

    [Tooltip("The new color background, if we need to change it")]
    [Header("-= Deprecated =-")]
    [SerializeField]
    private Color32 cameraColorBackground;

    private IEnumerator GroundColor, EquatorColor, SkyColor;
    #endregion

    #region public properties
    public LightData LightData
    {
        get;
        set;
    }

    private BoxCollider MyCollider
    {
        get;
        set;
    }
    #endregion

    #region Trigger Enter/Exit
    // Start is called before the first frame update
    void Start()
    {
        // Only builds the data if TriggerEntered has not already done it before Start.
        if (LightData == null)
        {
            SetLightData();
        }
    }

    private void OnApplicationQuit()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// Set the data of the main light 
    /// </summary>
    private void SetLightData()
    {
        // Both lookups happen once and are cached, so later changes to the hierarchy are not
        // picked up.
        LightData = GetComponent<LightData>();
        MyCollider = GetComponentInChildren<BoxCollider>(true);
        if (MyCollider == null)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "Nn collider found!");
        }
        //Set the Clear Flags
        LightData.lightClass.cameraClearFlags = (int)cameraClearFlags;
        // Stores the ambient mode as text next to the enum, keeping the two in step each time the
        // data is built.
        LightData.lightClass.ambientModeString = LightData.lightClass.ambientMode.ToString();
        // Colours come from the LightData's own lightClass settings, not from the two
        // AmbientSettings fields serialized on this component.
        if (isPitchBlack)
        {
            LightData.lightClass.equatorColor = LightData.lightClass.pitckBlackSettings.equatorColor;
            LightData.lightClass.skyColor = LightData.lightClass.pitckBlackSettings.skyColor;
            LightData.lightClass.groundColor = LightData.lightClass.pitckBlackSettings.groundColor;
        }
        else
        {
            LightData.lightClass.equatorColor = LightData.lightClass.defaultAmbientSettings.equatorColor;
            LightData.lightClass.skyColor = LightData.lightClass.defaultAmbientSettings.skyColor;
            LightData.lightClass.groundColor = LightData.lightClass.defaultAmbientSettings.groundColor;
        }
    }

    /// <summary>
    /// Always runs restore mode, whatever isRestoreMode and isPitchBlack are set to.
    /// </summary>
    public void ForceLightSetup()
    {
        SetLightMode(true);
    }

    public void TriggerEntered(Collider other)
    {
        // Only the player starts the light change; any other collider is ignored.
        if (other.CompareTag(TagsList.ReturnPlayerTag()))
        {
            if (LightData == null)
            {
                SetLightData();
            }
            // Waits a frame at a time so the change happens once the player is well inside, not on
            // first contact.
            StartCoroutine(WaitBeforeEnter());
        }
    }

    public void ForceLightUpdateOnLoadLevels(Transform playerTr)
    {
        if (MyCollider == null)
        {
            MyCollider = GetComponentInChildren<BoxCollider>();
        }
        if (MyCollider != null)
        {
            // On level load there is no trigger event, so a bounds test on the player's position
            // stands in for it.
            if (MyCollider.bounds.Contains(playerTr.position))
            {
                SetLightMode();
            }
        }
    }

    /// <summary>
    /// This will wait that the player is entirely in the cave
    /// </summary>
    /// <returns></returns>
    private IEnumerator WaitBeforeEnter()
    {
        // Stops waiting as soon as the player stops moving or its position is inside the box; if
        // the player is standing still it applies at once.
        while (PlayerMovement.Instance.IsMoving)
        {
            if (MyCollider.bounds.Contains(PlayerMovement.Instance.playerTr.position))
            {
                break;
            }
            yield return null;
        }
        SetLightMode();
        yield return null;
    }


    /// <summary>
    /// We set the LightMode (pitchBlack/restore)
    /// </summary>
    private void SetLightMode(bool forceRestoreMode = false)
    {
        //Update the class holded by the manager with this class holder values
        LightManager.Instance.MyCurrentDirectionalClass = LightData.lightClass;

        // A forced restore wins over pitch black.
        if (isRestoreMode || forceRestoreMode)
        {
            RestoreMode();
        }
        else
        {
            // With neither flag set, only the manager's current class is swapped and no ambience
            // changes.
            if (isPitchBlack)
            {
                PitchBlackSetup();
            }
        }
    }

    public void TriggerExited(Collider other)
    {
    }
    #endregion

    #region Ambiances
    /// <summary>
    /// Main method that sets the PitchBlack ambiances
    /// </summary>
    private void PitchBlackSetup()
    {
        //We update the class holder, and not the current class used by the manager (pitchBlack not currently used)
        LightManager.Instance.SetPitchBlack(LightData.lightClass);
        //Now we update the image effect 
        LightManager.Instance.ChangeColorLighting(LightData.lightClass);
    }

    /// <summary>
    /// We restore the LightIntensity and Fog settings 
    /// </summary>
    private void RestoreMode()
    {
        // The fade runs on this component, so StopAllCoroutines here or disabling this object also
        // stops it.
        StartCoroutine(LightManager.Instance.SetLightIntensity(LightData.lightClass, FadeLight.Fade.In));
        LightManager.Instance.ChangeColorLighting(LightData.lightClass);
    }
    #endregion

}
