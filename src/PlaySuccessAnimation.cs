using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;

[ProtoContract]
public class PlaySuccessAnimation : Gameplay
{
    [SerializeField] private string animName = "Rotate";
    [SerializeField] public List<Animation> animationItems = new List<Animation>();
    [SerializeField] private float defaultSpeed = 1.0f;
    [SerializeField] [ConditionalHide("shouldPlayRandomSpeed", true)] private float minSpeed = 0.85f;
    [SerializeField] [ConditionalHide("shouldPlayRandomSpeed", true)] private float maxSpeed = 1.25f;
    public bool shouldPlayRandomSpeed;

    [SerializeField] private AudioSource myAudioSource;

    [Tooltip("Enable camera shake when animating the object?")]
    [SerializeField] private bool shouldCameraShakeWhileAnimated = false;
    [Tooltip("Do we want an extra \"shake\" when the animation ends.")]
    [SerializeField] private bool shouldCameraShakeEndAnimation = false;

    // Enabling GameObject
    [Tooltip("Do we want to have an item that is enabled (vfx, mesh, etc.) when the animation completes.")]
    [SerializeField] private bool enableGameobjectEndAnimation = false;
    [SerializeField] [ConditionalHide("enableGameobjectEndAnimation", true)] private GameObject enabledObjectOnAnimationEnd;

    /// <summary>
    /// This function is called when the gameplay is triggered for the funcitons (do not change the name)
    /// </summary>
    public override void GameplayAfterStart()
    {
        if (shouldPlayRandomSpeed)
        {
            // Rand
            defaultSpeed = Random.Range(minSpeed, maxSpeed);
        }      
        base.GameplayAfterStart();
    }

    /// <summary>
    /// This function is called when we don't want to animate on/off actions - if an animation has to displayed on reload.
    /// </summary>
    public override void EnableGameplayOnReload()
    {
        // Update GamePlay
        SetGameplayOnReload();
    }

    void SetGameplayOnReload()
    {
        // Update GamePlay
        for (int i = 0; i < animationItems.Count; i++)
        {
            // Items that are already playing are left untouched, so their speed is not changed
            // mid-play.
            if (!animationItems[i].isPlaying)
            {
                // Instant Anim
                if (animationItems[i][animName].wrapMode == WrapMode.Default)
                {
                    // Default wrap mode runs at speed 50 so a one-shot animation snaps to its end
                    // almost instantly.
                    animationItems[i][animName].speed = 50;
                }
                else
                {
                    animationItems[i][animName].speed = defaultSpeed;
                }


                // Depending if we do a gameplay OnReload (not used anymore) - then have to sample it first - at the very end of it.
                if (!LevelManager.Instance.IsLevelReady)
                {
                    // Before the level is ready, the pose is sampled at the clip's last frame
                    // instead of played, which gives the final pose without time passing.
                    animationItems[i][animName].clip.SampleAnimation(animationItems[i].gameObject, animationItems[i][animName].length);
                }
                else
                {
                    animationItems[i].Play(animName);                
                }
            }
        }

        if (enableGameobjectEndAnimation && enabledObjectOnAnimationEnd != null)
        {
            enabledObjectOnAnimationEnd.SetActive(true);
        }

        // Used for doors
        if (notifyItemsOnActionEnd)
        {
            NotifyItemsAnimationHasEnded();
        }
    }
    /// <summary>
    /// This function is called when we want the animation to actually play
    /// </summary>
    public override void UpdateGamePlay()
    {
        // stops coroutine if we are constantly triggering gameEvent
        StopAllCoroutines();

        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(Animate());
        }
    }

    /// <summary>
    /// IENumerator - Trigger event
    /// </summary>
    public override IEnumerator Animate()
    {
        // We don't want to animate 
        if (isLocked)
        {
            yield break;
        }

        // All on / off check
        if (GamePlayController.Instance.ConfirmTriggerGameplayRequirement(new[] { this }))
        {
            SetAnimation(true);
        }
        else
        {
            SetAnimation(false);
        }

        yield return null;
    }

    /// <summary>
    /// This function called when we want to animate the item. 
    /// </summary>
    /// <param name="shouldPlay"></param>
    void SetAnimation(bool shouldPlay)
    {
        // Audio
        if (myAudioSource != null)
        {
            if (shouldPlay && !myAudioSource.isPlaying)
            {
                myAudioSource.Play();
            }
            else if(!shouldPlay && myAudioSource.isPlaying)
            {
                myAudioSource.Stop();
            }
        }

        // Update GamePlay
        for (int i = 0; i < animationItems.Count; i++)
        {
            if (shouldPlay)
            {
                if (!animationItems[i].isPlaying)
                {
                    IsAnimating = true;

                    animationItems[i][animName].speed = defaultSpeed;

                    //Play
                    animationItems[i].Play(animName);

                    // For pillars ONLY
                    if (shouldCameraShakeWhileAnimated || shouldCameraShakeEndAnimation || enableGameobjectEndAnimation)
                    {
                        // One waiter is started per animation, so several items produce several
                        // end shakes and several notifications.
                        StartCoroutine(WaitForAnimationEnd(animationItems[i]));
                    }
                }
            }
            else
            {
                animationItems[i].Stop(animName);
            }            
        }
    }

    /// <summary>
    /// This function is called whenever we want to do a camera shake for every pillars / waiting animation ends
    /// </summary>
    /// <param name="anim"></param>
    /// <returns></returns>
    IEnumerator WaitForAnimationEnd(Animation anim)
    {
        // Should we shake the camera while animated
        if (shouldCameraShakeWhileAnimated)
        {
            SetCustomCameraShake(true);
        }

        while (anim.isPlaying)
        {
            yield return null;
        }

        // Camera Shake
        SetCustomCameraShake(false);

        // Should we shake the camera when the animation ends
        if (shouldCameraShakeEndAnimation)
        {
            PlayCameraShakeEnd();
        }

        // Enable Extra GameObject
        if (enabledObjectOnAnimationEnd != null)
        {
            if (!enabledObjectOnAnimationEnd.activeInHierarchy)
            {
                enabledObjectOnAnimationEnd.SetActive(true);
            }
        }

        // Used for doors
        if (notifyItemsOnActionEnd)
        {
            NotifyItemsAnimationHasEnded();
        }

        IsAnimating = false;
    }

    /// <summary>
    /// This function is called when we execute the gameevent to turn ON/OFF the effect
    /// </summary>
    public override void AnimationHasEnded()
    {
        base.AnimationHasEnded();
        // Stops audio and every animation once the action has ended.
        SetAnimation(false);
    }
}
