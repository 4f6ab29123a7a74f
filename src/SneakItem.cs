/*
 * Turns a rotating transform between a closed and an opened angle, depending on whether the player
 * who enters its trigger has the required spell buff. TriggerEntered and TriggerExited receive the
 * colliders from a trigger object. An entry without the buff closes it, and leaving the bounds
 * opens it again. If the player is still inside when an exit fires, a coroutine waits for the move
 * to end and checks again. Each state change plays the clip and restarts the rotation coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//Item we want to loot without been seen by another NPC
public class SneakItem : MonoBehaviour
{ 
    public enum RotationOrientation
    {
        AxeX,
        AxeY,
        AxeZ,
    }

    [Tooltip("Default amount of rotation for the item to rotate."), SerializeField]
    private float closedRotationAngle = 0;

 [Tooltip("Default amount of rotation for the item to rotate."), SerializeField]
    private float openedRotationAngle = 90;

    [SerializeField]
    private RotationOrientation rotationOrientation = RotationOrientation.AxeY;

    [Tooltip("Rotation Speed "), SerializeField, Range(0, 2)]
    private float rotationSpeedOpen = 1f;

    [SerializeField]
    private float rotationSpeedClose = 0.2f;

    [Tooltip("If rotation is local, the item will take into account the parent rotation if any."), SerializeField]
    private bool isRotationLocal = false;

    [Tooltip("Only used for items that can rotate to be able to reload the item state"), SerializeField]
    private Transform rotatingPoint = null;

    private List<Collider> MyBounds { get; set; } = new List<Collider>();
    private bool IsTargetInsideBounds { get; set; }

    [Tooltip("This is the spell effect required to lure the \"protector\""), SerializeField]
    ResourcesEnum.SpellType spellTypeRequired = default;

    [SerializeField]
    private AudioSource audioSource = null;

    private void OnEnable()
    {
        // A missing spell is reported but not blocked, so a None requirement is still checked
        // against the team buffs.
        if(spellTypeRequired == ResourcesEnum.SpellType.None)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "No Spell defined for SneakItem item: " +gameObject.name, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative);
        }
    }

    /// <summary>
    /// True means the target is the opened angle and the opening duration, false the closed angle
    /// and the closing duration.
    /// </summary>
    bool isOpeningAccess = false;

    public void TriggerEntered(Collider other)
    {
        // Repeated entries are ignored while the player already counts as inside, so the check
        // runs once per visit.
        if (!TagsList.CompareColliderTagWithPlayer(other) || IsTargetInsideBounds) return;

        IsTargetInsideBounds = true;

        CheckPlayerRequirements();
    }

    public void TriggerExited(Collider other)
    {
        if (!TagsList.CompareColliderTagWithPlayer(other)) return;

        IsTargetInsideBounds = ExtensionMethods.ReturnTargetInsideBounds(MyBounds, PlayerMovement.Instance.playerTr.position);

        if(IsTargetInsideBounds)
        {
            StartCoroutine(ReturnIfPlayerInsideBounds());
        }
        else
        {
            SetProtectionMode(false);
        }
    }

    private void CheckPlayerRequirements()
    {
        // With the buff the item stays as it is, so the protector is not alerted.
        if (SpellsManager.Instance.ReturnIfAnyPlayerInTeamHasBuff(spellTypeRequired))
        {
            return;
        }

        SetProtectionMode(true);
    }

    private void SetProtectionMode(bool isEnabled)
    {
        // Protection on means closing, so the flag is the inverse of isEnabled.
        isOpeningAccess = !isEnabled;
       
        PlayClip();

        // Stopping first lets a new rotation start from the current orientation instead of
        // fighting one still running.
        StopAllCoroutines();
        StartCoroutine(RotateCustomTransform());
    }

    IEnumerator RotateCustomTransform()
    {
        float _timeStartedLerping = Time.time; 
        
        // Despite the names, these values are durations in seconds: with an opening value of 1,
        // the rotation is half done after 0.5 s.
        float timeTakenDuringLerp = isOpeningAccess ? rotationSpeedOpen : rotationSpeedClose;

        // The start rotation is captured once, so each frame interpolates between fixed ends.
        Quaternion startRot = Quaternion.Euler(isRotationLocal ? rotatingPoint.localEulerAngles : rotatingPoint.eulerAngles);

        Quaternion endRot = Quaternion.Euler(isRotationLocal ? ReturnLocalEulerAngle() : ReturnEulerAngle());

        bool isRotating = true;

        while (isRotating)
        {
            float timeSinceStarted = Time.time - _timeStartedLerping;

            float percentageComplete = timeSinceStarted / timeTakenDuringLerp;

            if (isRotationLocal)
            {
                rotatingPoint.transform.localRotation = Quaternion.Slerp(startRot,endRot, percentageComplete);
            }
            else
            {
                rotatingPoint.transform.rotation = Quaternion.Slerp(startRot, endRot, percentageComplete);
            }

            // Slerp clamps the ratio, so the last frame, which may pass 1, lands exactly on the
            // target.
            if (percentageComplete >= 1.0f)
            {
                isRotating = false;
            }

            yield return null;
        }

        yield return null;
    }

    IEnumerator ReturnIfPlayerInsideBounds()
    {
        // Waits until the player finishes moving before testing the bounds again.
        while (PlayerMovement.Instance.IsEndMoving == true)
        {
            yield return null;
        }

        IsTargetInsideBounds = ExtensionMethods.ReturnTargetInsideBounds(MyBounds, PlayerMovement.Instance.playerTr.position);

        if (!IsTargetInsideBounds)
        {
            SetProtectionMode(false);
        }

        yield return null;
    }


    private void PlayClip()
    {
        if(audioSource == null)
        {
            return;
        }

        if (audioSource.clip != null)
        {
            audioSource.Play();
        }
    }

    private Vector3 ReturnEulerAngle()
    {
        // Opening uses the positive opened angle and closing the negated closed angle: opened 90
        // gives +90, while closed 10 gives -10 on the chosen axis.
        int isOpening = isOpeningAccess ? 1 : -1;
        var rotationAngle = isOpeningAccess ? openedRotationAngle : closedRotationAngle;

        switch (rotationOrientation)
        {
            case RotationOrientation.AxeX:
                return new Vector3(rotationAngle * isOpening, rotatingPoint.eulerAngles.y, rotatingPoint.eulerAngles.z);

            case RotationOrientation.AxeY:
                // The other two axes keep their current values, so only the selected axis turns.
                return new Vector3(rotatingPoint.eulerAngles.x, rotationAngle * isOpening, rotatingPoint.eulerAngles.z);

            case RotationOrientation.AxeZ:
                return new Vector3(rotatingPoint.eulerAngles.x, rotatingPoint.eulerAngles.y, rotationAngle * isOpening);

            default:
                return new Vector3(0,0,0);
        }
    }

    private Vector3 ReturnLocalEulerAngle()
    {
        int isOpening = isOpeningAccess ? 1 : -1;
        var rotationAngle = isOpeningAccess ? openedRotationAngle : closedRotationAngle;

        switch (rotationOrientation)
        {
            case RotationOrientation.AxeX:
                return new Vector3(rotationAngle * isOpening, rotatingPoint.localEulerAngles.y, rotatingPoint.localEulerAngles.z);

            case RotationOrientation.AxeY:
                return new Vector3(rotatingPoint.localEulerAngles.x, rotationAngle * isOpening, rotatingPoint.localEulerAngles.z);

            case RotationOrientation.AxeZ:
                return new Vector3(rotatingPoint.localEulerAngles.x, rotatingPoint.localEulerAngles.y, rotationAngle * isOpening);

            default:
                return new Vector3(0, 0, 0);
        }
    }
}
