/*
 * Polls debug keys every frame: 0 toggles cursor visibility, H the main UI canvas, F11 a debug
 * object, and F12 swaps the player camera for a free camera object.
 */
using UnityEngine;

public class UIDebugActivation : MonoBehaviour
{
    [SerializeField] GameObject UIDebugToDisable;

    [SerializeField] GameObject CameraToEnable;


    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Alpha0))
        {
            Cursor.visible = !Cursor.visible;
        }
        if (Input.GetKeyDown(KeyCode.H))
        {
            UICanvasManager.instance.GetComponent<Canvas>().enabled = !UICanvasManager.instance.GetComponent<Canvas>().enabled;
        }

        if (Input.GetKeyDown(KeyCode.F11))
        {
            UIDebugToDisable.SetActive(!UIDebugToDisable.activeSelf);
        }


        if (Input.GetKeyDown(KeyCode.F12))
        {
            // The free camera's new active state drives the rest: the player camera is disabled
            // while it is on, and the player teleporting and team invisibility flags follow it.
            CameraToEnable.SetActive(!CameraToEnable.activeSelf);
            PlayerMovement.Instance.cameraTr.GetComponent<Camera>().enabled = !CameraToEnable.activeSelf;
            PlayerMovement.Instance.IsTeleporting = CameraToEnable.activeSelf;
            CombatManager.Instance.IsTeamInvisible = CameraToEnable.activeSelf;
            // Pose and camera settings are copied from the player camera on every F12 press, on or
            // off, so the free camera starts from the player's view.
            CameraToEnable.transform.position = PlayerMovement.Instance.cameraTr.position;
            CameraToEnable.transform.rotation = PlayerMovement.Instance.cameraTr.rotation;

            CameraToEnable.GetComponent<Camera>().clearFlags = PlayerMovement.Instance.cameraTr.GetComponent<Camera>().clearFlags;
            CameraToEnable.GetComponent<Camera>().backgroundColor = PlayerMovement.Instance.cameraTr.GetComponent<Camera>().backgroundColor;
            CameraToEnable.GetComponent<Camera>().fieldOfView = PlayerMovement.Instance.cameraTr.GetComponent<Camera>().fieldOfView;
            CameraToEnable.GetComponent<Camera>().farClipPlane = PlayerMovement.Instance.cameraTr.GetComponent<Camera>().farClipPlane;
        }
    }



}
