/*
 * Switches per-environment effect objects on or off for the camera and records which environment
 * is playing. SetCameraVFX maps an enum value to its single object or list and hands each object
 * to Utils.SetVFXEffects. It then records currentVFXPlaying as that type when activating, or None
 * when deactivating. A counter behind IsCameraInTrigger lets several overlapping triggers report
 * entry and exit; the flag stays true while the count is positive. Instance is set by the first
 * component to be enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraVFX : MonoBehaviour
{
    public enum VFXType
    {
        Nightmare,
        Swamp,
        Cemetery,
        Rift,
        Mines,
        Caves,
        BurntLand,
        None,
        Beach07,
        Snow
    }

    public static CameraVFX Instance { get; set; }
    [SerializeField] private List<GameObject> cemeteryEffects = new List<GameObject>();
    [SerializeField] private GameObject nightmareEffects;
    [SerializeField] private GameObject swampEffects;
    [SerializeField] private GameObject mineEffects;
    [SerializeField] private GameObject caveEffects;
    [SerializeField] private GameObject riftEffects;
    [SerializeField] private List<GameObject> burntLandEffects = new List<GameObject>();
    [HideInInspector] public VFXType currentVFXPlaying = VFXType.None;
    [SerializeField] private GameObject Beach07Effects;
    [SerializeField] private GameObject snowEffects;

    private bool isCameraInTrigger;
    private int cameraTriggerCnt;

    public bool IsCameraInTrigger
    {
        get => isCameraInTrigger;
        set
        {
            // Setting the property counts instead of storing a value. Two overlapping triggers
            // entering give 2; one exit gives 1, still true; the second exit gives 0, so false.
            cameraTriggerCnt += value ? 1 : -1;
            isCameraInTrigger = cameraTriggerCnt > 0;
        }
    }

    public void ResetCameraInTrigger()
    {
        // The active effects are switched off before the state is cleared, so no objects stay on
        // after currentVFXPlaying forgets them.
        if (currentVFXPlaying != VFXType.None) SetCameraVFX(currentVFXPlaying, false);

        isCameraInTrigger = false;
        cameraTriggerCnt = 0;
        currentVFXPlaying = VFXType.None;
    }

    private void OnEnable()
    {
        // The first enabled instance wins, and later instances do not replace it.
        if (Instance == null) Instance = this;
    }

    public void SetCameraVFX(VFXType vfxType, bool activate)
    {
        switch (vfxType)
        {
            // Values without a case return here. None reaches its own case and does nothing, so
            // currentVFXPlaying is unchanged in both cases.
            default: return;
            case VFXType.Cemetery:
                SetEffectsOnCamera(cemeteryEffects, activate, VFXType.Cemetery);
                break;
            case VFXType.Nightmare:
                SetEffectsOnCamera(nightmareEffects, activate, VFXType.Nightmare);
                break;
            case VFXType.Swamp:
                SetEffectsOnCamera(swampEffects, activate, VFXType.Swamp);
                break;
            case VFXType.Mines:
                SetEffectsOnCamera(mineEffects, activate, VFXType.Mines);
                break;
            case VFXType.Caves:
                SetEffectsOnCamera(caveEffects, activate, VFXType.Caves);
                break;
            case VFXType.Rift:
                SetEffectsOnCamera(riftEffects, activate, VFXType.Rift);
                break;
            case VFXType.BurntLand:
                SetEffectsOnCamera(burntLandEffects, activate, VFXType.BurntLand);
                break;
            case VFXType.Beach07:
                SetEffectsOnCamera(Beach07Effects, activate, VFXType.Beach07);
                break;
            case VFXType.Snow:
                SetEffectsOnCamera(snowEffects, activate, VFXType.Snow);
                break;
            case VFXType.None:
                break;
        }
    }

    public void PauseCameraVFX()
    {
        // Deactivating sets currentVFXPlaying to None, so a second call does nothing until an
        // effect is activated again.
        SetCameraVFX(currentVFXPlaying, false);
    }

    private void SetEffectsOnCamera(GameObject effect, bool activate, VFXType vFXType)
    {
        // A missing object is reported as an error only when activating; otherwise the object goes
        // to Utils.SetVFXEffects.
        if (effect == null & activate)
            Utils.DebugCustomDisplay(true,null, Utils.DebugCode.Error,
                "No VFX found for the specified environment: " + vFXType);
        else
            Utils.SetVFXEffects(effect, activate, true, true);

        // The type is recorded even when an error was logged.
        currentVFXPlaying = activate ? vFXType : VFXType.None;
    }

    private void SetEffectsOnCamera(List<GameObject> effect, bool activate, VFXType vFXType)
    {
        // A null or empty list is logged whether activating or deactivating, unlike the
        // single-object overload.
        if (effect == null || effect.Count < 1)
        {
            Utils.DebugCustomDisplay(true,null, Utils.DebugCode.Error,
                "No VFX found for the specified environment: " + vFXType);
        }
        else
        {
            // Every listed object is toggled with the same flags.
            for (var i = 0; i < effect.Count; i++) Utils.SetVFXEffects(effect[i], activate, true,true);
        }

        currentVFXPlaying = activate ? vFXType : VFXType.None;
    }
}
