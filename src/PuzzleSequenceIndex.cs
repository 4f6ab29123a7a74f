/*
 * A single puzzle input (a button, lever, or pressure plate) that reports its indexOrder through
 * OnMouseClick. The parent sequence pushes distance, audio, and animation settings in through
 * UpdateProperties, and this must happen before a button click plays its sound. Buttons animate a
 * push and pull before reporting, while levers and plates report from animation callbacks. Every
 * interaction first passes the CanPlayerClickOnButton checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class PuzzleSequenceIndex : MonoBehaviour
{
    [Serializable]
    public class ButtonSequenceEvent : UnityEvent<int>
    {
    }

    public enum PuzzleType
    {
        None,
        Button,
        Lever,
        PressurePlate
    }
    /// <summary>
    /// Only Button starts the push animation on mouse down. Levers and plates report through
    /// LeverIsAnimated and PressurePlateIsAnimated.
    /// </summary>
    public PuzzleType myPuzzleType = PuzzleType.Button;
    
    [SerializeField]
    [Tooltip("If TRUE, the player has to be close to the button to be able to interact with it. The distance is set in the PuzzleSequence Class")]
    private bool isMaxPlayerDistanceRequired = true;

    public ButtonSequenceEvent OnMouseClick = new ButtonSequenceEvent();
    
    [Tooltip("Trrigger custom event (effect) on mouse enter")]
    [SerializeField]
    public UnityEvent SetEventOnMouseEnter = new UnityEvent();
    [Tooltip("Trigger custom event (effect) on mouse exit")]
    [SerializeField]
    public UnityEvent SetEventOnMouseExit = new UnityEvent();
    
    [Tooltip("When the sequence fails, we reset the sequence.")]
    [SerializeField]
    public UnityEvent OnResetSequence = new UnityEvent();

    [SerializeField]
    private bool isDisabledDuringCombat;

    /// <summary>
    /// The value sent with OnMouseClick, which the sequence compares against its expected order.
    /// </summary>
    [SerializeField]
    private int indexOrder;

    /// <summary>
    /// This also gates SetButtonCollider. When it is false, reset calls leave the collider and
    /// enabled state unchanged.
    /// </summary>
    [Tooltip("If TRUE, the button will be disabled after the first click. And if part of the puzzle sequence will be re-enabled on failed sequence.")]
    [SerializeField]
    private bool disableButtonOnClick;
    
    
    #region Button Properties

    public AudioSource buttonPress { get; set; }
    public float maxInteractionDistance { get; set; }
    public float buttonSpeed { get; set; }
    public float endPosOffset { get; set; }
    
    private Vector3 startingPos { get; set; }
    private Vector3 endPos { get; set; }
    private Transform button { get; set; }
    private bool IsAnimationPlaying { get; set; }

    //Will turn off/on when restarting the sequence (on failure)
    private bool IsButtonEnabled { get; set; } = true;

    #endregion
    
    /// <summary>
    /// The rest position is cached on every enable, and both animations lerp to and from it.
    /// </summary>
    private void OnEnable()
    {
        button = transform;
        startingPos = button.localPosition;
    }

    //When the behavior is change, we update the properties
    public void UpdateProperties(float maxDist, AudioSource source, float speed, float endOffset)
    {
        maxInteractionDistance = maxDist;
        buttonSpeed = speed;
        endPosOffset = endOffset;
        buttonPress = source;
    }

    /// <summary>
    /// Only acts on buttons that disable on click. It toggles the BoxCollider and the flag that
    /// CanPlayerClickOnButton checks.
    /// </summary>
    public void SetButtonCollider(bool isEnable)
    {
        if (disableButtonOnClick)
        {
            GetComponent<BoxCollider>().enabled = isEnable;
            IsButtonEnabled = isEnable;
        }
    }

    public void SendEventOnRestartSequence()
    {
        OnResetSequence?.Invoke();
    }
    #region Player Interaction

    //Start coroutine
    private void OnMouseDown()
    {
        if (CanPlayerClickOnButton() && myPuzzleType == PuzzleType.Button)
        {
            StartCoroutine(StartButtonAnimation());
        }
    }
    
    //We see if we can click on the button or not.
    bool CanPlayerClickOnButton()
    {
        // Checks run in order: disabled button, combat lock (only when a CombatManager exists),
        // cursor over UI, then distance when required.
        if (!IsButtonEnabled)
            return false;
        
        //If the puzzle is disabled on combat.
        if (isDisabledDuringCombat && CombatManager.Instance != null && CombatManager.Instance.IsTeamInCombat)
            return false;
        
        //If the player is over a UI elemnet
        if(UIUtils.IsCursorOverUserInterface())
            return false;
        
        // if the player is too far, we stop the potential click
        if (isMaxPlayerDistanceRequired && !Utils.IsPlayerCloseToDistance(transform, maxInteractionDistance))
            return false;

        return true;
    }

    private void OnMouseEnter()
    {
        if (CanPlayerClickOnButton())
        {
            SetEventOnMouseEnter?.Invoke();
        }
    }

    private void OnMouseExit()
    {
        if (CanPlayerClickOnButton())
        {
            SetEventOnMouseExit?.Invoke();
        }
    }

    //This is called by the Animation controller on the lever
    public void LeverIsAnimated()
    {
        if (CanPlayerClickOnButton())
        {
            OnMouseClick?.Invoke(indexOrder);
        }
    }

    //This is called by the Animation controller on the pressure plate
    public void PressurePlateIsAnimated()
    {
        if (CanPlayerClickOnButton())
        {
            OnMouseClick?.Invoke(indexOrder);
        }
    }

    #endregion

    #region Animation
    //Animation only happening on the buttons
    IEnumerator StartButtonAnimation()
    {
        if (IsAnimationPlaying)
            yield break;

        // The flag blocks a second animation from overlapping this one.
        IsAnimationPlaying = true;
        
        buttonPress.Play();

        // Disabling during the animation also suppresses hover events and lever or plate reports
        // until the button is re-enabled.
        IsButtonEnabled = false;
        
        yield return StartCoroutine(PushButton());
        
        yield return StartCoroutine(PullButton());

        // One-shot buttons stay disabled until the sequence resets them, while other buttons
        // accept clicks again.
        if (disableButtonOnClick)
        {
            SetButtonCollider(false);
        }
        else
        {
            IsButtonEnabled = true;
        }
        
        // The index is reported only after the full push and pull completes.
        OnMouseClick?.Invoke(indexOrder);

        IsAnimationPlaying = false;
        yield return null;
    }

    IEnumerator PushButton()
    {
        float t = 0f;
        // The travel direction comes from the player's facing, not the button's own axis. With
        // endPosOffset -0.25 the button moves 0.25 units along the player's forward.
        endPos = button.localPosition - PlayerMovement.Instance.playerTr.TransformDirection(Vector3.forward) * endPosOffset;

        while (t < 1f)
        {
            // t grows by deltaTime times buttonSpeed. At speed 5 each half of the press takes
            // about 0.2 seconds, and Lerp clamps any overshoot past 1.
            t += Time.deltaTime * buttonSpeed;
            button.localPosition = Vector3.Lerp(startingPos, endPos, t);
            yield return null;
        }
    }
    
    IEnumerator PullButton()
    {
        float t = 0f;

        while (t < 1f)
        {
            t += Time.deltaTime * buttonSpeed;
            button.localPosition = Vector3.Lerp(endPos, startingPos, t);
            yield return null;
        }
    }
    #endregion
}
