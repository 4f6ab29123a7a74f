using UnityEngine;

/// <summary>
/// Switches a world VFX object and, optionally, one camera VFX type as the camera enters or leaves
/// this volume.
/// </summary>
public class VFXTrigger : MonoBehaviour
{
    [SerializeField] private GameObject vfxEffect;
    [Tooltip("If TRUE, the script will switch the current VFX playing state on the player's camera")]
    [SerializeField] private bool shouldDisablePlayerCameraVFXOnEnter = false;
    //The player camera height can cause some issues with trigger positions and generate false OnTriggerExit events
    //This variable will determine if we want to act on camera VFXs on Exit trigger
    [ConditionalHide("shouldDisablePlayerCameraVFXOnEnter", true)]
    [SerializeField] private bool shouldEnablePlayerCameraVFXOnExit = false;
    [ConditionalHide("shouldDisablePlayerCameraVFXOnEnter", true)]
    [SerializeField] private CameraVFX.VFXType vFXType;
    /// <summary>
    /// Will track if the Player's camera is inside a VFXTrigger volume
    /// This allows us to enable only valid VFX effects on the player's camera
    /// Let's increment the camera trigger collider count, if > 0, then the camera is within the trigger
    /// </summary>
    public static bool IsCameraInTrigger
    {
        get { return isCameraInTrigger; }
        set
        {
            // This is a counter shared by all triggers. Two overlapping volumes give a count of 2,
            // and leaving one still reports the camera as inside.
            cameraTriggerCnt += value ? 1 : -1;
            isCameraInTrigger = cameraTriggerCnt > 0;
        }
    }
    private static bool isCameraInTrigger = false;
    private static int cameraTriggerCnt = 0;
    // Number of entries this volume has added to the shared counter and not yet removed
    private int ownTriggerCnt = 0;

    public void TriggerEntered()
    {
        IsCameraInTrigger = true;
        ownTriggerCnt++;

        // The world effect is switched on at every entry, even if it is already playing.
        Utils.SetVFXEffects(vfxEffect, true, true, true);

        //always disable the VFX on trigger-enter
        //must be done to disable VFX if trigger volumes are linked
        if (shouldDisablePlayerCameraVFXOnEnter)
            CameraVFX.Instance.SetCameraVFX(vFXType, false);
    }

    public void TriggerExited()
    {
        //necessary if multiple VFXTriggers are overlapping, to ensure the camera is actually out of all trigger volumes
        ShouldDisableVFX(shouldEnablePlayerCameraVFXOnExit);
    }

    private void OnDisable()
    {
        //force a disable VFX if the parent is disabled,
        //ignoring if the camera is still inside a VFXTrigger
        //(fire-pit and lamp posts)
        ShouldDisableVFX(false);
    }

    private void ShouldDisableVFX(bool shouldResetOnCameraExit)
    {
        // Decrements the shared count first, so the check below sees whether any other volume
        // still holds the camera.
        if (ownTriggerCnt > 0)
        {
            ownTriggerCnt--;
            IsCameraInTrigger = false;
        }

        if (IsCameraInTrigger)
            return;

        // Only reached when no volume holds the camera any more, so overlapping volumes keep their
        // effects running.
        Utils.SetVFXEffects(vfxEffect, false, true, true);
        if(shouldResetOnCameraExit)
            CameraVFX.Instance.SetCameraVFX(vFXType, true);
    }
}
