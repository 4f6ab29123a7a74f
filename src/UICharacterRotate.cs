/*
 * Lets the player rotate a preview pivot by holding the left mouse button while the cursor is over
 * this object's collider. This works only in customization mode or when the debug override is set.
 * Mouse movement adds up in two angles, which are clamped and applied on top of a stored base
 * rotation. As a result the pivot turns relative to where it started instead of drifting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UICharacterRotate : MonoBehaviour
{
    /* VARIABLES */
    #region VARIABLES
    [SerializeField] float _rotationSensitivity = 15f;
    /// <summary>
    /// The defaults allow a full turn either way around the vertical axis but only 30 degrees of
    /// tilt.
    /// </summary>
    [SerializeField] float _minRotationX = -360;
    [SerializeField] float _maxRotationX = 360;
    [SerializeField] float _minRotationY = -30;
    [SerializeField] float _maxRotationY = 30;
    
    float _rotationX = 0.0f;
    float _rotationY = 0.0f;
    Quaternion _originalRotation;

    public Transform _pivot;

    bool doSnapRotation = false;

    bool IsMouseInsideVolume { get; set; }
    public bool IsUsingUIDebugOverride { get; set; }
    #endregion
    /* UNITY FUNCTIONS */
    #region UNITY FUNCTIONS
    private void OnEnable()
    {
        // The coroutine waits one frame at a time until a pivot is assigned, then records its base
        // rotation.
        StartCoroutine(SetOriginalRotation());
    }

    IEnumerator SetOriginalRotation()
    {
        while (_pivot == null)
            yield return null;

        _originalRotation = _pivot.localRotation;

        // Clearing the angles and the snap flag makes the next drag start from this base rotation.
        doSnapRotation = false;
        _rotationX = 0.0f;
        _rotationY = 0.0f;
    }

    public void ResetPivot()
    {
        _pivot.localRotation = _originalRotation;
    }

    private void Update()
    {
        if (!IsMouseInsideVolume)
            return;

        if (!UIMainMenuNewGame.Instance.IsPlayerInCustomizationMode && !IsUsingUIDebugOverride)
            return;

        if (InputsList.ReturnPlayerInputLeftMouseButtonHold())
        {
            RotatePivot(_pivot);
        }
    }

    private void OnMouseEnter()
    {
        IsMouseInsideVolume = true;
    }

    private void OnMouseExit()
    {
        IsMouseInsideVolume = false;
    }

    private void OnMouseDown()
    {
        // Captures the base rotation only on the first press after enable, so later presses don't
        // rebase it.
        if (!doSnapRotation)
        {
            _originalRotation = _pivot.localRotation;
            doSnapRotation = true;
        }
    }
    #endregion
    /* CUSTOM FUNCTIONS */
    #region CUSTOM FUNCTIONS
    private void RotatePivot(Transform pivot)
    {
        // Moving the mouse right lowers the yaw angle, and moving it up raises the tilt.
        _rotationX -= Input.GetAxis("Mouse X") * _rotationSensitivity;
        _rotationY += Input.GetAxis("Mouse Y") * _rotationSensitivity;

        _rotationX = ClampAngle(_rotationX, _minRotationX, _maxRotationX);
        _rotationY = ClampAngle(_rotationY, _minRotationY, _maxRotationY);

        Quaternion newRotationX = Quaternion.AngleAxis(_rotationX, Vector2.up);
        Quaternion newRotationY = Quaternion.AngleAxis(_rotationY, Vector2.left);

        // Yaw is applied before tilt, both relative to the base rotation in the pivot's local
        // space.
        pivot.localRotation = _originalRotation * newRotationX * newRotationY;
    }


    private float ClampAngle(float angle, float min, float max)
    {
        // Wraps at most one turn past ±360 before clamping; -370 becomes -10, and with the default
        // limits a tilt of 45 clamps to 30.
        if (angle > 360)
            angle -= 360;

        if (angle < -360)
            angle += 360;

        return Mathf.Clamp(angle, min, max);
    }
    #endregion
}
