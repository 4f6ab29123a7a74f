/*
 * Drives an animated door from its gameplay requirement: each update picks an open or close clip
 * from the door's current state, its open-by-default setting and whether GamePlayController
 * reports the requirement met. With no clip playing, ActivateDoor flips IsDoorOpened, plays the
 * clip and toggles the gate collider that blocks the passage; if a clip is still running,
 * CheckDoorStatus reverses it by replaying a clip at a signed speed. On reload, clips play at
 * speed 10 without sound or VFX, and before the level is ready a clip jumps to its last frame. A
 * DoorSecret on the same object is told whenever Animate finds the requirement met.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;

[ProtoContract]

public class Door : Gameplay
{
    [Header("Audio")]
    [SerializeField] private AudioClip closeDoor;
    [SerializeField] private AudioClip openDoor;
    [SerializeField] private AudioClip endDoor;
    [SerializeField] private AudioSource AudioSource;
    [Tooltip("If FALSE, the audio will not play (useful for underwater scenarios).")]
    [SerializeField] private bool isAudioEnabled = true;

    [Header("VFX")]
    [Tooltip("When the door opens, we trigger some vfx effect (dust, etc.)")]
    [SerializeField] private List<ParticleSystem> vfxEffects = new List<ParticleSystem>();
    [Tooltip("In some case we might not want to play VFX - underwater for example.")]
    [SerializeField] private bool shouldPlayVFX = true;

    [Tooltip("If TRUE, the door will have the ooposite behavior => opened by default instead of closed.")]
    [Header("Door Behavior")]
    [SerializeField] private bool isDoorOpenedByDefault;

    [Header("Custom Variables For Animated Doors")]
    [SerializeField]
    public BoxCollider gateCollider;
    public Animation animationItem;
    public float defaultOpenSpeed = 1f;
    public float defaultCloseSpeed = 3f;
    private const float animationSpeedOnReload = 10f;
    [SerializeField] private string animNameOpen = "Open";
    [SerializeField] private string animNameClose = "Close";


    /// <summary>
    /// IsDoorOpened is the door's actual state, flipped once per ActivateDoor; IsDoorInReverseMode
    /// stays true from a first interruption until an activation runs to its end.
    /// </summary>
    private DoorSecret DoorSecret { get; set; }
    private bool IsDoorOpened { get; set; }
    private bool IsDoorInReverseMode { get; set; }
    private string AnimName { get; set; }
    private string CurrentPlayedAnim { get; set; }

    private bool IsQuickReloadCompleted { get; set; }

    public override void GameplayAfterStart()
    {
        DoorSecret = GetComponent<DoorSecret>();

        base.GameplayAfterStart();

        StartCoroutine(UpdateDoorWalkabilityOnLoad());

        // With the requirement unmet, an open-by-default door plays its open clip at start; in
        // every other case the load audio flag is cleared here.
        if (!GamePlayController.Instance.ConfirmTriggerGameplayRequirement(this) && isDoorOpenedByDefault)
        {
            StartCoroutine(Animate());
        }
        else
        {
            IsFromLoadForAudio = false;
        }
    }

    private void SetAnimationSpeed(float speed)
    {
        foreach (AnimationState animation in animationItem)
        {
            animation.speed = speed;
        }
    }

    /// <summary>
    /// Disables the gate collider at once for an open-by-default door or a door opened on reload,
    /// before any clip runs.
    /// </summary>
    private System.Collections.IEnumerator UpdateDoorWalkabilityOnLoad()
    {
        if (IsGamePlayReadyOnReload || isDoorOpenedByDefault)
        {
            if (IsDoorOpened || isDoorOpenedByDefault)
            {
                DoorIsOpenSetup();
            }
        }

        yield return null;
    }

    public override void EnableGameplayOnReload()
    {
        StartCoroutine(Animate());
    }

    #region Gameplay 
    public override void UpdateGamePlay()
    {
        // Stops a running ActivateDoor before it can finish, leaving reverse mode and the playing
        // clip as they are, so Animate reverses that clip.
        StopAllCoroutines();
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(Animate());
        }
    }

    public override System.Collections.IEnumerator Animate()
    {
        if (isLocked) yield break;

        AnimName = string.Empty;
        bool isGameplayComplete = GamePlayController.Instance.ConfirmTriggerGameplayRequirement(this);
        //If we open a door with a gameplay element that triggers the door, we check if door is a secret door!
        if (isGameplayComplete && DoorSecret != null)
        {
            DoorSecret.SecretIsFound();
        }

        // An empty AnimName means the door is already in the state the requirement asks for.
        SetAnimForDoor(isGameplayComplete);

        if (AnimName == string.Empty)
        {
            yield break;
        }

        if (animationItem.isPlaying)
        {
            StartCoroutine(CheckDoorStatus());
        }
        else
        {
            animationItem[AnimName].speed = ReturnSpeedForAnimation();
            StartCoroutine(ActivateDoor(AnimName));
        }

        yield return null;
    }

    /// <summary>
    /// Met requirement: a closed-by-default door opens if closed, an open-by-default door closes if
    /// open. Unmet: the door returns to its default. Any other combination leaves AnimName empty.
    /// </summary>
    private void SetAnimForDoor(bool isGameplayComplete)
    {
        if (isGameplayComplete)
        {
            if (!IsDoorOpened && !isDoorOpenedByDefault)
            {
                AnimName = animNameOpen;
                CurrentPlayedAnim = AnimName;
            }
            else if(IsDoorOpened && isDoorOpenedByDefault)
            {
                AnimName = animNameClose;
                CurrentPlayedAnim = AnimName;
            }
            
            return;
        }

        if(IsDoorOpened && !isDoorOpenedByDefault)
        {
            AnimName = animNameClose;
            CurrentPlayedAnim = AnimName;
        }
        else if(!IsDoorOpened && isDoorOpenedByDefault)
        {
            AnimName = animNameOpen;
            CurrentPlayedAnim = AnimName;
        }
    }

    /// <summary>
    /// Example: an opening door whose requirement becomes unmet gets Close from SetAnimForDoor; the
    /// first interruption flips it back to Open at speed -3, running the Open clip backward. A
    /// second interruption keeps the name SetAnimForDoor chose, giving Open at 1 or Close at 3.
    /// </summary>
    private System.Collections.IEnumerator CheckDoorStatus()
    {
        int reverse = 1;
        float speedThreshold = 1f;
        if (!IsDoorInReverseMode)
        {
            IsDoorInReverseMode = true;
            CurrentPlayedAnim = CurrentPlayedAnim == animNameOpen ? animNameClose : animNameOpen;
        }
        else
        {
            reverse = -1;
        }

        if (CurrentPlayedAnim == animNameOpen && IsDoorInReverseMode && reverse == 1)
        {
            speedThreshold = -3f;
        }
        else if (CurrentPlayedAnim == animNameOpen && IsDoorInReverseMode && reverse == -1)
        {
            speedThreshold = 1f;

        }
        else if (CurrentPlayedAnim == animNameClose && IsDoorInReverseMode && reverse == 1)
        {
            speedThreshold = -1f;
        }
        else if (CurrentPlayedAnim == animNameClose && IsDoorInReverseMode && reverse == -1)
        {
            speedThreshold = 3f;
        }
        animationItem[CurrentPlayedAnim].speed = speedThreshold;
        StartCoroutine(ActivateDoor(CurrentPlayedAnim));
        yield return null;
    }

    private float ReturnSpeedForAnimation()
    {
        return CurrentPlayedAnim == animNameOpen ? defaultOpenSpeed : defaultCloseSpeed;
    }

    private System.Collections.IEnumerator ActivateDoor(string anim)
    {
        // Closing enables the gate collider immediately, while opening only disables it after the
        // clip ends.
        IsDoorOpened = !IsDoorOpened;
        if (!IsDoorOpened)
        {
            DoorIsClosedSetup();
        }

        if (ReturnIfReloadSetup())
        {
            SetAnimationSpeed(animationSpeedOnReload);
        }

        // Sampling at the clip's length jumps to its final pose; isPlaying stays false, so the
        // wait loop below ends at once.
        if (!LevelManager.Instance.IsLevelReady)
        {
            animationItem[anim].clip.SampleAnimation(animationItem.gameObject, animationItem[anim].length);
        }
        else
        {
            animationItem.Play(anim);
        }

        if (!ReturnIfReloadSetup())
        {
            if (anim == "Open")
            {
                PlayAudio(openDoor);
                if (shouldPlayVFX)
                {
                    PlayVFX();
                }
            }
            else
            {
                PlayAudio(closeDoor);
            }
        }

        while (animationItem.isPlaying)
        { yield return null; }

        if (ReturnIfReloadSetup())
        {
            SetAnimationSpeed(defaultCloseSpeed);
        }

        if (IsDoorOpened)
        {
            DoorIsOpenSetup();
        }

        IsDoorInReverseMode = false;
        if (!ReturnIfReloadSetup())
        {
            PlayAudio(endDoor);
        }
        else
        {
            // Nothing in this class clears IsQuickReloadCompleted, so later activations play
            // normally with sound.
            IsQuickReloadCompleted = true;
            ForceGamePlayReadyOnLoad = false;
            IsFromLoadForAudio = false;
        }

        yield return null;
    }

    private bool ReturnIfReloadSetup()
    {
        // True while the load audio flag is set, or after a reload-ready or forced load until one
        // reload activation has finished.
        return IsFromLoadForAudio || ((IsGamePlayReadyOnReload || ForceGamePlayReadyOnLoad) && !IsQuickReloadCompleted);
    }

    #endregion

    private void PlayVFX()
    {
        if (vfxEffects.Count < 1)
        {
            Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.LowWarning, "No VFX found on the door: " + this.gameObject.name, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            return;
        }

        for (int i = 0; i < vfxEffects.Count; i++)
        {
            vfxEffects[i].Play();
        }
    }

    private void PlayAudio(AudioClip clip)
    {
        // A missing AudioSource or disabled audio silences every door sound without error.
        if (AudioSource == null || !isAudioEnabled)
        {
            return;
        }

        AudioSource.clip = clip;
        AudioSource.Play();
    }

    private void DoorIsOpenSetup()
    {
        gateCollider.gameObject.SetActive(false);
    }

    private void DoorIsClosedSetup()
    {
        gateCollider.gameObject.SetActive(true);
    }
}
