/*
 * Inspector settings for what a critter does at one patrol point: the clip to play, a random start
 * delay, an optional hold with a random duration, and whether the point makes the critter
 * disappear or sets its facing. The two-element lists are ranges sampled by ReturnRandomFloat, and
 * the accessor methods read the fields directly. PlayCrittersAnimation only exposes one such
 * property.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayCrittersAnimation : MonoBehaviour
{
    public CritterAnimationProperty critterAnimationProperty;

    [System.Serializable]
    public class CritterAnimationProperty
    {
        public Critters.AnimationClips animationClip;
        [Tooltip("Will randomly pick a value between the two values to delay the animation.")]
        public List<float> randomStart = new List<float>() { 0, 0.5f };
        [Tooltip("Will randomly pick a value between the two values to set the paused animation if required.")]
        public List<float> holdingPositionTimer = new List<float>() { 1, 5f };
        [Tooltip("If TRUE, it means the critter will disappear")]
        public bool isExitPoint = false;
        [Tooltip("If TRUE, the critter will stop at the patrol point")]
        public bool isHoldPositionBeforeNextAnim = false;
        [ConditionalHide("isHoldPositionBeforeNextAnim", true)]
        [Tooltip("If TRUE, the critter will pause and resume for the next patrol point")]
        public bool isHoldPositionOnTimerBeforeNextAnim = false;
        [Tooltip("if TRUE, the critter will orient the local Z axis of the patrol point before doing the next action")]
        public bool forceOrientCritter = false;
        [Tooltip("This is the transform owning the class - by default it should be the patrol point. Set in the Critters script")]
        [HideInInspector]
        public Transform myTransform;

        public float ReturnStartDelay() { return randomStart.ReturnRandomFloat(); }
        /// <summary>
        /// The delay is sampled even when the flag is false; it is only meaningful when the method
        /// returns true.
        /// </summary>
        public bool ReturnIfPauseTimerBeforResume(out float delay) { delay = holdingPositionTimer.ReturnRandomFloat(); return isHoldPositionOnTimerBeforeNextAnim; }
        public Critters.AnimationClips ReturnAnimationAtPatrolPoint() { return animationClip; }

        public bool ReturnIfExitPoint() { return isExitPoint; }
        public bool ReturnIfHoldAtPatrolPoint() { return isHoldPositionBeforeNextAnim; }
    }

}
