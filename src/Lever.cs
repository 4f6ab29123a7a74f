using ProtoBuf;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Levers control specific GameplayScripts depending on value that has been set.
/// 
/// Levers also control if any rodtype key can be used to repair an broken lever between the state once the item is assigned to know what to use if any other one is needed.
/// 
/// 
/// </summary>
/// 

[System.Serializable, ProtoContract]
public class Lever : GameplayTrigger
{

    #region LeverVariables
    /*    
     *    
     *    Lever Up => Active
     *    Lever Down => Inactive
     */

    [SerializeField, Header("Audio Clips")]
    public AudioSource AudioSource;

    [SerializeField]
    AudioClip leverDown;

    [SerializeField]
    AudioClip leverUp;

    [SerializeField]
    AudioClip leverSuccess = null;

    [SerializeField]
    AudioClip leverStick = null;

    /// <summary>
    /// Type of Key that is compatible with the lever
    /// </summary>
    [SerializeField, HeaderAttribute("Lever Variables - Lever Up => Active / Lever Down => Inactive")]
    ResourcesEnum.KeyType rodType = ResourcesEnum.KeyType.LeverKey;

    public bool isRodBroken = false;
    /// <summary>
    /// Rod that is introduced as part of the lever
    /// </summary>
    [SerializeField]
    GameObject rod = null;

    public Animation animationItem;

    string downAnimation = "Down";
    string upAnimation = "Up";

    public float animationSpeed = 3f;

    /// <summary>
    /// Used primarily to add callbacks to levers that require a return value in order to proceed
    /// </summary>
    [Header("This is used specially for puzzle sequences")]
    [Tooltip("Used only when a callback is required after a lever is used")]
    public UnityEvent OnLeverUsed;
    #endregion

    /// <summary>
    /// Start order matters: audio lookup, then the animation speed, then the rod state from the
    /// save, then the lever position.
    /// </summary>
    public override void GameplayTriggerAfterStart()
    {
        base.GameplayTriggerAfterStart();
        if (AudioSource == null)
        {
            AudioSource = GetComponentInChildren<AudioSource>(true);
        }
        if (AudioSource == null)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "There is no audio source attached to: " + name);
        }

        foreach (AnimationState state in animationItem)
        {
            state.speed = animationSpeed;
        }


        bool isLeverInSave;
        bool lockedLeverInSaveState;

        //Check the save status of rod and update it for this lever
        if (LockedItemManager.Instance.ReturnLockedItemStatus(_Id, out isLeverInSave, out lockedLeverInSaveState))
        {
            // The first saved flag holds whether the rod is broken. If no save entry exists, the
            // current value is registered as the default.
            isRodBroken = isLeverInSave;
        }

        else
        {
            LockedItemManager.Instance.RegisterLockedItemToManager(_Id, isRodBroken);
        }

        rod.SetActive(!isRodBroken);
        //The below check assures that if lever is in a certain movement, it get's updated after having been serialised
        isLeverUp = GamePlayController.Instance.ReturnGameplayLeverPosition(this);

        // Levers saved in the down position are moved down without play. The up pose is assumed to
        // be the scene default.
        if (!isLeverUp)
        {
            AnimateLever(downAnimation);
        }
    }


    /// <summary>
    /// On reload, the current state is set directly from the configured operating state, with no
    /// animation or audio.
    /// </summary>
    public override void EnableGameplayOnReload()
    {
        if (triggerStateToOperate == GameplayTrigger.TriggerStateRequired.On)
        {
            currentTriggerState = GameplayTrigger.TriggerStateCurrent.On;

        }
        else
        {
            currentTriggerState = GameplayTrigger.TriggerStateCurrent.Off;
        }
    }
    /// <summary>
    /// Animates lever depending on up and down
    /// </summary>
    /// <param name="animPosition">Either DOWN OR UP</param>
    void AnimateLever(string animPosition)
    {
        // Before the level is ready, the clip's last frame is sampled so the pose appears
        // immediately without playback.
        if (!LevelManager.Instance.IsLevelReady)
        {
            animationItem[animPosition].clip.SampleAnimation(animationItem.gameObject, animationItem[animPosition].length);
        }
        else
        {
            animationItem.Play(animPosition);
        }

        // Any name other than downAnimation counts as up.
        isLeverUp = animPosition != downAnimation;

        GamePlayController.Instance.UpdateGameplayLeverPosition(this, isLeverUp);
    }
    /// <summary>
    /// Check if the key is compatible with the lever, if so updates the status of rod, and removes the key from the inventory
    /// </summary>
    /// <returns></returns>
    bool CanAddLeverRod()
    {
        
        // A rod can be added only while the rod is broken and an item whose name equals the rod
        // key type is being dragged.
        if (DragHandler.ItemBeingDragged != null && isRodBroken)
        {
            InventoryManager.Item item = DragHandler.ItemBeingDragged.GetComponent<DragHandler>().Item;
            if (item != null)
            {
                if (item.resourcesItem.itemName == rodType.ToString())
                {
                    RodIsAdded();
                    return true;
                }
            }
        }

        return false;
    }


    /// <summary>
    /// Activates rod gameobject, reset the dragged item game object, plays audio
    /// </summary>
    void RodIsAdded()
    {
        UIAudioManager.Instance.DisablePlaySoundOnDestroy = true;
        // The destroy sound is disabled first, so consuming the rod makes no drop or destroy
        // sound.
        Utils.MoveBeforeDestroy(DragHandler.ItemBeingDragged);
        DragHandler.ItemBeingDragged = null;
        isRodBroken = false;

        LockedItemManager.Instance.RegisterLockedItemToManager(_Id, isRodBroken);
        rod.SetActive(true);
        PlayAudio(leverStick);


    }


    /// <summary>
    /// A drop that repairs the rod only repairs it. Pulling the lever needs another use.
    /// </summary>
    public override IEnumerator Animate()
    {   

        if (CanAddLeverRod())
        {
            yield break;
        }
        if (isRodBroken)
        {
            yield break;     
        }
        
        //We avoid adding new cliips to the animation when animation is already playing
        if (IsAnimationPlaying)
        {
            yield break;
        }
        //Since keyhole animations are working along with a script, new animations are not allowed while script
        //with object to animate is still running, a problem if player is using two keys in a row or consuming double key
        if (ReturnIfObjectsToTriggerAreAnimating())
        {
            yield break;
        }

        StartCoroutine(PlayLeverAnimation());

        yield break;
    }


    /// <summary>
    /// As long as no other animations are playing, plays lever animation UP or DOWN
    /// </summary>
    IEnumerator PlayLeverAnimation()
    {
        // The flag is set before the toggle so a second use in the same frame is ignored.
        IsAnimationPlaying = true;
        if (isLeverUp)
        {
            AnimateLever(downAnimation);
            PlayAudio(leverDown);
        }
        else
        {
            AnimateLever(upAnimation);
            PlayAudio(leverUp);
        }

        // Callbacks and the behaviour update fire right away, not when the animation ends.
        OnLeverUsed?.Invoke();
        UpdateBehaviour();

        // This waits for the animation to finish before accepting another lever use.
        while (animationItem.isPlaying)
        {
            yield return null;
        }

        IsAnimationPlaying = false;

        yield return null;
    }

    /// <summary>
    /// Plays audio while doing the lever animation
    /// </summary>
    /// <param name="clip"></param>
    void PlayAudio(AudioClip clip)
    {

        //If audio is multiple controllers and it's the last lever used, it plays success and otherwise errors fail
        if (GamePlayController.Instance.ConfirmTriggerGameplayRequirement(objectToTrigger) && GamePlayController.Instance.ReturnIfMultipleControllers(objectToTrigger))
        {
            AudioSource.clip = leverSuccess;
        }
        else
        {
            AudioSource.clip = clip;
        }
        AudioSource.Play();
    }

}
