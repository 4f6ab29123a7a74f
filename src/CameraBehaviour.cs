/*
 * Configures the main camera in Awake, and only when the perspective flag is set. It first clears
 * orthographic, then applies the chosen mode. Perspective mode sets field of view 40 and moves the
 * camera to height 60. Orthogonal mode turns orthographic back on and ignores its value of 35.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class CameraBehaviour : MonoBehaviour
{
    public enum CameraMode
    {
        Perspective = 0,
        Orthogonal = 1
    }

    public bool isCamPerspective = false;
    public CameraMode cameraPerspectiveMode;

    private Camera cam;

    // Use this for initialization
    void Awake()
    {            
        cam = Camera.main;      
        if (isCamPerspective)
        {
            cam.orthographic = false; // Default camera is orthogonal for this game for pixel perfect appareance
            SetCameraPerspectiveMode();
        }
    }

    public void SetCameraPerspectiveMode()
    {
        switch (cameraPerspectiveMode)
        {
            case CameraMode.Perspective:
                SetCameraProperties(false, 60);
                break;
            case CameraMode.Orthogonal:
                SetCameraProperties(true, 35);
                break;
        }
    }

    /// <summary>
    /// pos is used only as the camera's y position in the non-orthographic branch, and the field of
    /// view is always 40 there.
    /// </summary>
    private void SetCameraProperties(bool isOrtho, float pos)
    {
        cam.orthographic = isOrtho;
        if (!isOrtho)
        {
            cam.fieldOfView = 40;
            cam.transform.position = new Vector3(cam.transform.position.x, pos, cam.transform.position.z);
        }
    }
}
