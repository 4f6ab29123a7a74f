/*
 * Rotates an object when its gameplay trigger fires, either by slerping rotatingPoint
 * defaultRotationAngle degrees around one axis or by playing customAnimation at a signed speed.
 * Calls act as a toggle: one call starts the rotation and the next call clears isRotating, which
 * ends the loop that holds the object in place and plays the stop sound. The direction comes from
 * IsGamePlayActive on trigger updates, or from the isReverse argument in SetRotateItem.
 */
using System.Collections;
using UnityEngine;

public class RotateGameplayItem : GameplayTrigger
{
    [SerializeField] [Tooltip("If FALSE, we use the animation clips")] [Space(12)] bool isNonAnimatedRotation = true;

    [Tooltip("Default amount of rotation for the item to rotate.")]
    [SerializeField] [ConditionalHideAttribute("isNonAnimatedRotation", true)] float defaultRotationAngle = 90;
    [SerializeField] [ConditionalHideAttribute("isNonAnimatedRotation", true)] RotationOrientation rotationOrientation = RotationOrientation.AxeY;

    [SerializeField] [ConditionalHideAttribute("isNonAnimatedRotation", true, true)] Animation customAnimation;
    [SerializeField] [ConditionalHideAttribute("isNonAnimatedRotation", true, true)] bool isReverseAnimation = false;

    [Tooltip("If rotation is local, the item will take into account the parent rotation if any.")]
    [SerializeField] [ConditionalHideAttribute("isNonAnimatedRotation", true)] bool isRotationLocal = false;
    [Tooltip("Rotation Speed for Animated and Non Animated sequence.")]
    [SerializeField] float rotationSpeed;

    [Tooltip("Audio Clips for rotation feeback")]
    [Header("If no Audio Source or No Audio Clip -> Audio is ignored.")]
    [SerializeField] AudioClip platformStop;
    [SerializeField] AudioClip platformMove;
    [SerializeField] AudioSource audioSource;

    /// <summary>
    /// Shared flag: Rotate sets it, and the next SetRotateItem or StartRotation call clears it to
    /// finish the running rotation.
    /// </summary>
    bool isRotating = false;
    bool isRotatingForward = true;

    #region GameplayTrigger
    public override void EnableGameplayOnReload()
    {
        Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Animation,
            $"Rotating Item is reloaded and enabled: {gameObject.name}",
            Utils.DebugCode.Informative, "",
            Utils.DebugCode.Informative, "",
            Utils.DebugCode.Informative, "");
    }

    public void SetInitialAnimationRotationFrame()
    {
        // Sets every clip to its last frame; the clip speeds are not changed here.
        SetAnimationStartingPositionToEnd();
    }

    public void SetRotateItem(bool isReverse, bool isStarting)
    {
        // A call during a rotation only stops it and starts nothing new.
        if (isRotating)
        {
            isRotating = false;
            return;
        }

        if (isStarting)
        {
            // isStarting false keeps the previous direction.
            isRotatingForward = isReverse;
        }

        StartCoroutine(Rotate());
    }

    public override void UpdateGamePlay()
    {
        if (gameObject.activeInHierarchy)
        {
            StartRotation();
        }
    }
    #endregion

    void StartRotation()
    {
        if (isRotating)
        {
            isRotating = false;
            return;
        }

        // The base call runs before the direction is read, so the direction follows
        // IsGamePlayActive as the base leaves it.
        base.UpdateGamePlay();

        isRotatingForward = IsGamePlayActive;

        StartCoroutine(Rotate());
    }

    IEnumerator Rotate()
    {
        // Play Move Sounds
        PlayClip(platformMove);

        // Set is Rotating
        isRotating = true;

        // Animation / Transform Rotation
        if (isNonAnimatedRotation)
        {
            yield return StartCoroutine(RotateCustomTransform());
        }
        else
        {
            yield return StartCoroutine(AnimateObject());
        }

        // Play Stop Sounds
        PlayClip(platformStop);
    }

    IEnumerator AnimateObject()
    {
        SetAnimationState();

        customAnimation.Play();

        // The clip keeps playing until the next call clears isRotating, then all clip speeds are
        // set to 0 to freeze it on the current frame.
        while (isRotating)
        {
            yield return null;
        }

        // Pause at the end of the animation loop
        PauseAnimation();

        yield return null;
    }

    void PauseAnimation()
    {
        foreach (AnimationState animationState in customAnimation)
        {
            animationState.speed = 0;
        }
    }

    void SetAnimationState()
    {
        int reverse = isReverseAnimation ? -1 : 1;

        foreach (AnimationState customClipState in customAnimation)
        {
            // Example: rotating backward with isReverseAnimation true and rotationSpeed 2 gives
            // (-1)(-1)(2) = 2, so the clip plays forward at double speed.
            customClipState.speed = (isRotatingForward ? 1 : -1) * reverse * rotationSpeed;
        }
    }

    void SetAnimationStartingPositionToEnd()
    {
        foreach (AnimationState animationState in customAnimation)
        {
            animationState.time = animationState.length;
        }
    }

    IEnumerator RotateCustomTransform()
    {
        float _timeStartedLerping = Time.time;
        float timeTakenDuringLerp = rotationSpeed;

        // The start and end are read once, so the target stays fixed for this rotation even while
        // rotatingPoint moves.
        Quaternion startRot = Quaternion.Euler(isRotationLocal ? rotatingPoint.localEulerAngles : rotatingPoint.eulerAngles);
        Quaternion endRot = Quaternion.Euler(isRotationLocal ? ReturnLocalEulerAngle() : ReturnEulerAngle());

        while (isRotating)
        {
            float timeSinceStarted = Time.time - _timeStartedLerping;
            // Example: rotationSpeed 2 and 1 second elapsed give 0.5, halfway. Past 2 seconds the
            // value exceeds 1, and Quaternion.Slerp clamps it, so the object holds at endRot until
            // isRotating is cleared.
            float percentageComplete = timeSinceStarted / timeTakenDuringLerp;

            if (isRotationLocal)
            {
                rotatingPoint.transform.localRotation = Quaternion.Slerp(startRot, endRot, percentageComplete);
            }
            else
            {
                rotatingPoint.transform.rotation = Quaternion.Slerp(startRot, endRot, percentageComplete);
            }

            yield return null;
        }

        yield return null;
    }

    void PlayClip(AudioClip audioClip)
    {
        if (audioSource == null) return;

        // Assigned even when null, so a missing clip leaves the source without a clip and nothing
        // plays.
        audioSource.clip = audioClip;

        if (audioSource.clip != null)
        {
            audioSource.Play();
        }
    }

    Vector3 ReturnEulerAngle()
    {
        // Example: defaultRotationAngle 90 and world y 30 give a target y of 120 going forward and
        // -60 going backward.
        int clipReverse = isRotatingForward ? 1 : -1;

        switch (rotationOrientation)
        {
            case RotationOrientation.AxeX:
                return new Vector3(rotatingPoint.eulerAngles.x + (defaultRotationAngle * clipReverse), rotatingPoint.eulerAngles.y, rotatingPoint.eulerAngles.z);
            case RotationOrientation.AxeY:
                return new Vector3(rotatingPoint.eulerAngles.x, rotatingPoint.eulerAngles.y + (defaultRotationAngle * clipReverse), rotatingPoint.eulerAngles.z);
            case RotationOrientation.AxeZ:
                return new Vector3(rotatingPoint.eulerAngles.x, rotatingPoint.eulerAngles.y, rotatingPoint.eulerAngles.z + (defaultRotationAngle * clipReverse));
            default:
                // Falls back to zero rotation for an unknown orientation value.
                return Vector3.zero;
        }
    }

    /// <summary>
    /// Same as ReturnEulerAngle, but uses local angles so the parent's rotation is not included.
    /// </summary>
    Vector3 ReturnLocalEulerAngle()
    {
        int clipReverse = isRotatingForward ? 1 : -1;

        switch (rotationOrientation)
        {
            case RotationOrientation.AxeX:
                return new Vector3(rotatingPoint.localEulerAngles.x + (defaultRotationAngle * clipReverse), rotatingPoint.localEulerAngles.y, rotatingPoint.localEulerAngles.z);
            case RotationOrientation.AxeY:
                return new Vector3(rotatingPoint.localEulerAngles.x, rotatingPoint.localEulerAngles.y + (defaultRotationAngle * clipReverse), rotatingPoint.localEulerAngles.z);
            case RotationOrientation.AxeZ:
                return new Vector3(rotatingPoint.localEulerAngles.x, rotatingPoint.localEulerAngles.y, rotatingPoint.localEulerAngles.z + (defaultRotationAngle * clipReverse));
            default:
                return Vector3.zero;
        }
    }

    public enum RotationOrientation
    {
        AxeX, AxeY, AxeZ
    }
}
