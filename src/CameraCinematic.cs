/*
 * Orbits the attached camera on an ellipse around a recorded centre each frame, optionally turning
 * it toward a target transform, and provides a coroutine that eases the camera to a fixed end
 * position or back to its recorded origin. OnEnable records the centre and origin from the current
 * position, hands the camera to the acoustics manager and then marks setup ready.
 * SetCinematicBehavior waits for that flag before recording them again and choosing which radius
 * drives X and which drives Z. ZoomCamera re-centres the orbit where its ease ends, and Update
 * skips orbiting while either zoom flag is set.
 */
using System;
using Microsoft.Acoustics;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraCinematic : MonoBehaviour
{
    [Header("Rotation Parameters")]

    [SerializeField] private Transform centralPoint;
    [Tooltip("Look at the specified transform")]
    [SerializeField] private bool shouldLookAtPoint = false;
    [Tooltip("The look at will have the Camera Y offset added to the look at transform")]
    [ConditionalHide("shouldLookAtPoint",true)]
    [SerializeField] private bool lookAtPointWithCamYOffset = false;

    [Header("Zoom Variable Modifiers")]
    [SerializeField] private float zoomSpeed = 1f ;
    [SerializeField] private Vector3 cameraEndPos = new Vector3(11.5f ,-0.45f,0f);
    /// <summary>
    /// Target of a zoom-out, recorded from the camera position in OnEnable and again in
    /// SetCinematicBehavior.
    /// </summary>
    private Vector3 cameraOrigin =  Vector3.zero;
    [Tooltip("Adds an offset to the Transform used for the look at")]
    [ConditionalHide("lookAtPointWithCamYOffset",true)]
    [SerializeField] private Vector3  LookAtPositionOffset = new Vector3(0f,0f,0f);

    /// <summary>
    /// Centre of the orbit; Update adds the elliptical offset to it every frame.
    /// </summary>
    private Vector3 _centre;
    private float _angle;

    [Header("Rotation Variables")]
    [SerializeField][Range(0f,5f)] float RotateSpeed = 1f;
    [Tooltip("Rotation based on the camera X direction")]
    [Range(0f,5f)] public float RotateRadiusX = 1f;
    [Range(0f,5f)]
    [Tooltip("Rotation based on the camera Y direction")]
    public float RotateRadiusY = 1f;
    [Tooltip("Rotation based on the camera Z direction")]
    [Range(0f,5f)]public float  RotateRadiusZ = 1f ;
    [Tooltip("Debug Tool Only")]
    [SerializeField] private bool Clockwise = true;
    /// <summary>
    /// Working radii that Update uses for X and Z; SetCinematicBehavior may swap them, while
    /// RotateRadiusY is read directly.
    /// </summary>
    public float CurrentRotateRadiusX
    {
        get;
        set;
    }
    public float CurrentRotateRadiusZ
    {
        get;
        set;
    }
    private bool IsSetupRdy { get;  set; }
    private bool IsCameraZooming { get; set; }
    private bool IsCameraZoomed { get; set; }
    private float SinX { get;  set; }
    private float SinY { get;  set; }
    private float SinZ { get;  set; }

    private Camera CinematicCamera { get; set; }

    #region HandleBehavior

    private void Awake()
    {
        if (CinematicCamera == null)
        {
            CinematicCamera = GetComponent<Camera>();
            
        }
    }

    private void OnEnable()
    {
        IsSetupRdy = false;
        if (AcousticsManager.Instance)
        {
            AcousticsManager.Instance.UpdateMainCamera(CinematicCamera);
        }
        CurrentRotateRadiusX = RotateRadiusX;
        CurrentRotateRadiusZ = RotateRadiusZ;
        _centre = transform.position;
        cameraOrigin = transform.position;
        if (centralPoint == null)
        {
            shouldLookAtPoint = false;
            // Throwing here leaves IsSetupRdy false, so a pending SetCinematicBehavior keeps
            // waiting.
            throw new SystemException("No Reference found for centralPoint transform!");
        }
        IsSetupRdy = true;

    }

    private void OnDisable()
    {
        if (AcousticsManager.Instance)
        {
            AcousticsManager.Instance.UpdateMainCamera(null);
        }
    }
    
    /// <summary>
    /// Only the forward direction of the passed transform is read; the camera's own position
    /// becomes the new centre and origin.
    /// </summary>
    public void OverrideCameraPosition(Transform camTransformNewPos)
    {
        StartCoroutine(SetCinematicBehavior(camTransformNewPos));
    }
    IEnumerator SetCinematicBehavior(Transform camTransformNewPos)
    {
        while (!IsSetupRdy)
        {
            yield return null;
        }
        
        _centre = transform.position;
        cameraOrigin = transform.position;

        // When the player faces a different way than the given transform, the X and Z radii trade
        // places so the ellipse's long axis follows the turned view.
        if (PlayerMovement.Instance.playerTr.TransformDirection(Vector3.forward).normalized !=
            camTransformNewPos.TransformDirection(Vector3.forward).normalized)
        {
            CurrentRotateRadiusX = RotateRadiusZ;
            CurrentRotateRadiusZ = RotateRadiusX;
        }
        else
        {
            CurrentRotateRadiusZ =  RotateRadiusZ;
            CurrentRotateRadiusX = RotateRadiusX;
        }

        yield return null;
        
    }
    #endregion
    #region ZoomFunctionality
    /// <summary>
    /// Must be run with StartCoroutine; cameraEndPos is a world position.
    /// </summary>
    public IEnumerator ZoomCamera(bool isZoomIn)
    {
        Vector3 startingPos = transform.position;
        bool _isLerping = true;
        float _timeStartedLerping = Time.time;
        float timeTakenDuringLerp = zoomSpeed;
        
        while(_isLerping)
        {
            float percentageComplete = (Time.time - _timeStartedLerping) / timeTakenDuringLerp;
            // Sine easing decelerates toward the end: with zoomSpeed 1, after 0.5 s the raw
            // fraction 0.5 becomes sin(π/4) ≈ 0.71.
            percentageComplete = Mathf.Sin(percentageComplete * Mathf.PI * 0.5f);
            if (isZoomIn)
            {
                transform.position = Vector3.Lerp(startingPos,cameraEndPos,percentageComplete);
            }
            else
            {
                transform.position = Vector3.Lerp(startingPos,cameraOrigin,percentageComplete);
            }
            if (shouldLookAtPoint)
            {
                if (lookAtPointWithCamYOffset)
                {
                    transform.LookAt(centralPoint.position + LookAtPositionOffset);
                }
                else
                {
                    transform.LookAt(centralPoint);
                }
            }
            // The 0.98 cutoff is reached at a raw fraction of about 0.87, so with zoomSpeed 1 the
            // loop stops after roughly 0.87 s, 98% of the way to the target.
            if (percentageComplete >= 0.98f)
            {
                _isLerping = false;
                // Re-centring on the reached position and zeroing the angle lets the orbit resume
                // from there.
                _centre = transform.position;
                SinX = 0;
                SinY = 0;
                _angle = 0;
            }
            yield return null;
        }
        
        // A finished zoom-in keeps Update from orbiting, and a finished zoom-out lets it orbit
        // again.
        IsCameraZoomed = isZoomIn;
        IsCameraZooming = false;
        
    }
    #endregion
    #region PlayerAttackBehavior
    private void Update()
    {
        if (IsCameraZooming || IsCameraZoomed)
        {
            return;
        }
        
        // The angle advances RotateSpeed radians per second, with its sign set by Clockwise.
        _angle += (Clockwise ? RotateSpeed:-RotateSpeed) * Time.deltaTime; 
        // X follows sine while Y and Z both follow cosine. At angle 0 the offset is (0, RadiusY,
        // RadiusZ), and at π/2 it is (RadiusX, 0, 0), so the path is an ellipse tilted between Y
        // and Z.
        SinX = Mathf.Sin(_angle) *CurrentRotateRadiusX; 
        SinY  = Mathf.Cos(_angle) * RotateRadiusY; 
        SinZ = Mathf.Cos(_angle) * CurrentRotateRadiusZ;

        transform.position = _centre + (new Vector3(SinX,SinY,SinZ));
        
        if (shouldLookAtPoint)
        {
            if (lookAtPointWithCamYOffset)
            {
                transform.LookAt(centralPoint.position + LookAtPositionOffset);
            }
            else
            {
                transform.LookAt(centralPoint);
            }
        }
    }
    private void OnDrawGizmos()
    {
        // Editor-only view of the orbit centre and the line from it to the camera.
        Gizmos.DrawSphere(_centre, 0.1f);
        Gizmos.DrawLine(_centre, transform.position);
    }
    #endregion
}
