/*
 * Drives a custom action animation on an NPC Animator through the parameter names held by
 * AnimationManager. StartAnimation(animator, out) is the entry point: it cancels every running
 * coroutine and starts a loop in which PlayAnimation fires the action, waits through the In and
 * Loop clips, may play several idle breakers, and then SetIdlePause may switch to an idle pose
 * with the item and restart PlayAnimation. Unless isStandByInfinite is set, WaitAtPatrolPointTimer
 * ends the loop after patrolPointStandByDuration, lets a running idle breaker finish, runs
 * StopAnimation and only then sets AnimationHasEnded. A null MyAnimator ends the whole sequence
 * through ReturnIfCurrentNPCAnimatorIsValid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayCustomAnimation : MonoBehaviour
{
    [Tooltip("If true, we trigger a custom animation on the NPC on start")]
    public bool shouldPlayAnimationOnStart = false;
    public CustomAnimationProperty customAnimation;
    [SerializeField]
    private Animator MyAnimator;

    /// <summary>
    /// Handles are kept so the timer and StopAnimation can stop individual coroutines; each holds
    /// the most recent instance, because SetIdlePause replaces playAnimationCoroutine.
    /// </summary>
    private IEnumerator idleCoroutine, idleBreakerCoroutine, playAnimationCoroutine;

    /// <summary>
    /// Reset to false by StartAnimation and set to true only after the timed stop completes, so it
    /// stays false when isStandByInfinite is set.
    /// </summary>
    public bool AnimationHasEnded { get; set; }

    private void OnEnable()
    {
        StartCoroutine(StartAnimationOnEnable());
    }

    private IEnumerator StartAnimationOnEnable()
    {
        // The flag and the Animator are checked one frame end after enabling.
        yield return new WaitForEndOfFrame();
        if (!shouldPlayAnimationOnStart) { yield break; }

        if (MyAnimator == null) { MyAnimator = GetComponentInChildren<Animator>(); }
        if (MyAnimator != null)
        {
            // The fixed-position result is not needed here.
            StartAnimation(MyAnimator, out bool isPositionFixed);
        }
        else { Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "No MyAnimator found!"); }
    }

    private void OnDisable()
    {
        // Disabling ends the sequence without StopAnimation, so the Animator keeps its current
        // parameters and AnimationHasEnded stays false.
        StopAllCoroutines();
    }

    public void StartAnimation(Animator animator, out bool isPositionFixed)
    {
        // Reports whether the animation holds forever, which is exactly the isStandByInfinite
        // setting.
        isPositionFixed = customAnimation.isStandByInfinite;
        AnimationHasEnded = false;
        MyAnimator = animator;
        AnimationManager.Instance.SetItemToUse(MyAnimator, true, customAnimation, false);
        // Restarting cancels any earlier sequence and its timer; otherwise two loops would drive
        // the same Animator.
        StopAllCoroutines();
        StartCoroutine(StartAnimation());
    }

    private IEnumerator StartAnimation()
    {
        // The quick-action bool is set for an instant play and cleared in PlayAnimation after the
        // In and Loop waits.
        if (customAnimation.isInstantAnimationPlay) { MyAnimator.SetBool(AnimationManager.Instance.animationBoolQuickActionSet, true); }
        playAnimationCoroutine = PlayAnimation();
        StartCoroutine(playAnimationCoroutine);

        // For an infinite stand-by no timer runs, so only disabling, a new StartAnimation or an
        // outside StopAnimation call ends the loop.
        if (!customAnimation.isStandByInfinite)
        {
            yield return StartCoroutine(WaitAtPatrolPointTimer());
            AnimationHasEnded = true;
        }

        yield return null;
    }

    private IEnumerator PlayAnimation()
    {
        MyAnimator.SetInteger(AnimationManager.Instance.animationActionName, (int)customAnimation.animationType);
        MyAnimator.SetBool(AnimationManager.Instance.animationBoolIdleItem, false);
        MyAnimator.SetTrigger(AnimationManager.Instance.animationTriggerActionName);
        if (customAnimation.isStandByInfinite && customAnimation.listOfAnimatorsToSync != null)
        {
            // The synced animators only get the same action trigger when the stand-by is infinite
            // and the list exists.
            customAnimation.listOfAnimatorsToSync.ForEach(anim => { anim.SetTrigger(AnimationManager.Instance.animationTriggerActionName); });
        }

        if (DebugPrintManager.Instance.enableAnimationDebug) { Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Animation, "Myanimator Set Trigger: " + Time.time); }
        // Durations are looked up by the enum member name plus "In" or "Loop"; with a 1.2 s In
        // clip and a 2 s Loop clip, the idle phase starts about 3.2 s after the trigger.
        yield return new WaitForSeconds(AnimationManager.Instance.ReturnAnimationClipDuration(customAnimation.animationType + "In"));
        yield return new WaitForSeconds(AnimationManager.Instance.ReturnAnimationClipDuration(customAnimation.animationType + "Loop"));
        if (customAnimation.isInstantAnimationPlay) { MyAnimator.SetBool(AnimationManager.Instance.animationBoolQuickActionSet, false); }
        if (DebugPrintManager.Instance.enableAnimationDebug) { Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Animation, "After waiting for In and Loop time animation" + Time.time); }

        if (customAnimation.hasIdleBreaker)
        {
            idleBreakerCoroutine = LoopIdleBreaker();
            // Awaited, so the idle pause only starts after every breaker and its pause are done.
            yield return StartCoroutine(idleBreakerCoroutine);
        }

        idleCoroutine = SetIdlePause();
        // Not awaited; PlayAnimation ends right after starting it.
        StartCoroutine(idleCoroutine);

        yield return null;
    }

    private IEnumerator LoopIdleBreaker()
    {
        // The loop runs count times with a random pause after each breaker, the last one included;
        // for a count of 3 that is three breakers and three pauses.
        int count = Utils.ReturnRandomInt(customAnimation.minNbOfIdleBreaker, customAnimation.maxNbOfIdleBreaker);
        for (; count > 0; count--)
        {
            yield return StartCoroutine(PlayIdleBreaker());
            yield return new WaitForSeconds(Utils.ReturnRandomFloat(customAnimation.minPauseBetweenIdleBreaker, customAnimation.maxPauseBetweenIdleBreaker));
        }
    }

    private IEnumerator WaitAtPatrolPointTimer()
    {
        // Timed from StartAnimation, so it spans all action, breaker and idle cycles; the default
        // is 5 seconds.
        yield return new WaitForSeconds(customAnimation.patrolPointStandByDuration);
        //Stop all animation triggered events
        if (playAnimationCoroutine != null) { StopCoroutine(playAnimationCoroutine); }
        if (idleBreakerCoroutine != null) { StopCoroutine(idleBreakerCoroutine); }
        if (idleCoroutine != null) { StopCoroutine(idleCoroutine); }
        if (!ReturnIfCurrentNPCAnimatorIsValid()) { yield break; }

        // Waiting for the breaker bool to clear keeps StopAnimation from cutting a breaker short;
        // the loop also ends if the Animator is destroyed.
        if (MyAnimator.GetBool(AnimationManager.Instance.animationBoolIdleBreaker))
        {
            while (MyAnimator != null && MyAnimator.GetBool(AnimationManager.Instance.animationBoolIdleBreaker))
            {
                yield return null;
            }
        }

        yield return StartCoroutine(StopAnimation(MyAnimator));
    }

    private IEnumerator SetIdlePause()
    {
        // Without an idle clip this coroutine ends at once and the Animator keeps looping the
        // action until the timer or a stop ends it.
        if (customAnimation.hasItemIdleClip)
        {
            if (DebugPrintManager.Instance.enableAnimationDebug) { Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Animation, "Start Idle Pause Delay: " + Time.time); }
            yield return new WaitForSeconds(customAnimation.randomDelayBeforeIdleAnimation.ReturnRandomFloat());
            if (!ReturnIfCurrentNPCAnimatorIsValid()) { yield break; }

            //Transition to idle item animation, we need to stop the animation we are currently doing to resume it after the idle item is gone
            yield return StartCoroutine(StopAnimation(MyAnimator, false, false));

            MyAnimator.SetInteger(AnimationManager.Instance.animationActionName, (int)customAnimation.animationType);
            MyAnimator.SetBool(AnimationManager.Instance.animationBoolIdleItem, true);
            MyAnimator.SetTrigger(AnimationManager.Instance.animationTriggerActionName);

            // After the idle time the action is triggered again and PlayAnimation restarts, giving
            // the cycle: action, breakers, idle, action.
            yield return new WaitForSeconds(customAnimation.idlePauseAnimationDuration.ReturnRandomFloat());
            if (!ReturnIfCurrentNPCAnimatorIsValid()) { yield break; }
            MyAnimator.SetBool(AnimationManager.Instance.animationBoolIdleItem, false);
            MyAnimator.SetTrigger(AnimationManager.Instance.animationTriggerActionName);

            playAnimationCoroutine = PlayAnimation();
            StartCoroutine(playAnimationCoroutine);
        }
    }

    private IEnumerator PlayIdleBreaker()
    {
        MyAnimator.SetInteger(AnimationManager.Instance.animationActionName, (int)customAnimation.animationType);
        MyAnimator.SetBool(AnimationManager.Instance.animationBoolIdleBreaker, true);
        // The idle breaker's parameter name also serves as the state name waited on, entered and
        // then left.
        yield return StartCoroutine(WaitForEndAnimation(AnimationManager.Instance.animationBoolIdleBreaker));
        if (!ReturnIfCurrentNPCAnimatorIsValid()) { yield break; }
        MyAnimator.SetInteger(AnimationManager.Instance.animationActionName, (int)customAnimation.animationType);
        MyAnimator.SetBool(AnimationManager.Instance.animationBoolIdleBreaker, false);
        yield return null;
    }

    public IEnumerator StopAnimation(Animator animator, bool shouldHideItem = true, bool shouldResetActionValue = true)
    {
        if (!ReturnIfCurrentNPCAnimatorIsValid()) { yield break; }

        MyAnimator = animator;
        // Nothing changes, not even the item, unless AnimationManager reports that the Animator is
        // in a custom state.
        if (AnimationManager.Instance.ReturnIfCustomState(MyAnimator))
        {
            if (customAnimation.hasIdleBreaker && idleBreakerCoroutine != null) { StopCoroutine(idleBreakerCoroutine); }
            MyAnimator.SetInteger(AnimationManager.Instance.animationActionName, (int)customAnimation.animationType);
            MyAnimator.SetBool(AnimationManager.Instance.animationBoolStopName, true);

            // With an Out clip the wait covers the Out state; otherwise it covers leaving the Loop
            // state.
            yield return StartCoroutine(WaitForEndAnimation(customAnimation.hasOutClip ? "Out" : "Loop"));
            if (!ReturnIfCurrentNPCAnimatorIsValid()) { yield break; }
            if (shouldResetActionValue) { MyAnimator.SetInteger(AnimationManager.Instance.animationActionName, 0); }
            MyAnimator.SetBool(AnimationManager.Instance.animationBoolStopName, false);

            // The item stays in hand when keepItemInHand is set or when the caller asked not to
            // hide it; the last argument is true here and false at StartAnimation.
            AnimationManager.Instance.SetItemToUse(MyAnimator, customAnimation.keepItemInHand || !shouldHideItem, customAnimation, true);
        }
        yield return null;
    }

    /// <summary>
    /// Returns only after the named state has been entered and then left, or once the Animator
    /// becomes null.
    /// </summary>
    private IEnumerator WaitForEndAnimation(string clipName)
    {
        while (MyAnimator != null)
        {
            if (MyAnimator.GetCurrentAnimatorStateInfo(0).IsName(clipName)) { break; }

            yield return null;
        }

        while (MyAnimator != null && MyAnimator.GetCurrentAnimatorStateInfo(0).IsName(clipName))
        {
            yield return null;
        }
    }

    /// <summary>
    /// On a null Animator this logs an error and stops every coroutine on the component, the caller
    /// included, which ends the whole sequence.
    /// </summary>
    private bool ReturnIfCurrentNPCAnimatorIsValid()
    {
        if (MyAnimator == null)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "animator is null, did the npc return with the player's group?");
            StopAllCoroutines();
            return false;
        }
        else { return true; }
    }

    [Serializable]
    public class CustomAnimationProperty
    {
        /// <summary>
        /// Cast to int for the action parameter, and its member name is used to look up the In and
        /// Loop clip durations.
        /// </summary>
        public AnimationManager.AnimationType animationType;
        [Tooltip("If TRUE, the NPC will always play the current animation and will never do something else")]
        public bool isStandByInfinite = false;
        [Tooltip("if TRUE, we will skip all idle - require isStandByInfinite to work properly")]
        [ConditionalHide("isStandByInfinite", true)]
        public bool isInstantAnimationPlay = false;
        [Tooltip("Does the animation have a \"Out\" Clip")]
        public bool hasOutClip = false;
        [Header("Idle Animation Properties")]
        [Tooltip("does the NPC keep the item in the hand when going to idle OR Use the extra synced animations.")]
        public bool keepItemInHand = false;
        [Tooltip("Does the animation have an \"Idle\" Clip")]
        public bool hasItemIdleClip = false;
        [Header("Idle Breaker Animation Properties")]
        [Tooltip("Does the animation have an \"Idle Breaker\" Clip")]
        public bool hasIdleBreaker = false;

        [ConditionalHide("isStandByInfinite", true)]
        [Tooltip("List of optional animations to play with the current animation")]
        public List<Animator> listOfAnimatorsToSync = new List<Animator>();
        [Tooltip("If the animation is longer, the NPC will stay for the length of the animation")]
        [ConditionalHide("isStandByInfinite", true, true)]
        public float patrolPointStandByDuration = 5f;
        public bool shouldUpdateRotation = true;
        public bool shouldUpdatePosition = true;
        [Tooltip("How much time do we wait before transitionning to the idle with the item in hand.")]
        public float[] randomDelayBeforeIdleAnimation = new float[] { 3, 6 };
        [Tooltip("How much time do we stay in the idle animation before restarting the custom animation.")]
        public float[] idlePauseAnimationDuration = new float[] { 3, 6 };
        [ConditionalHide("hasIdleBreaker", true)]
        public int minNbOfIdleBreaker = 3, maxNbOfIdleBreaker = 5;
        [ConditionalHide("hasIdleBreaker", true)]
        public float minPauseBetweenIdleBreaker = 1, maxPauseBetweenIdleBreaker = 3;
    }
}
