/*
 * Moves a critter in reaction to the player's detection radius: ground critters walk between
 * patrol points collected from PlayCrittersAnimation components, and flying critters alternate
 * between take-off and landing. TriggerEnter starts the StartRun coroutine unless IsCritterMoving
 * shows that a leg is already running. StartRun waits a start delay, sets animator bools, may play
 * audio, then hands off to WaitForDestination or Fly. Those coroutines clear IsCritterMoving at
 * the end and may call TriggerEnter again to chain the next leg. CurrentPatrolPoint indexes the
 * list that OnEnable rebuilds, and hasTakenOff holds the flying phase.
 */
using PixelCrushers;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


/// <summary>
/// Takes mostly his properties from the PlayCrittersAnimation class on each critter
/// </summary>
public class Critters : MonoBehaviour
{
    #region Class Properties
    [Header("Class Properties")]
    [SerializeField] private Animator animator;
    [SerializeField] private GameObject critter;
    [SerializeField] private AudioSource critterAudioSource;

    [Header("Audio")]
    [Range(0f, 1f), Tooltip("Percent chance to play the audio clip when the critter is triggered (to avoid audio noises).")]
    [SerializeField] private float percentChanceToPlayClip = .45f;
    public List<AudioClip> critterAudioClips = new List<AudioClip>();
    #endregion



    #region Critters Properties
    [Header("Critters Properties")]
    [Tooltip("If we use a bird type critter, we don't need some options, like stopping, rotating, slowing down and patrols")]
    [Space(6)]
    [SerializeField] private bool isFlying;
    //Take Off
    [ConditionalHide("isFlying", true), SerializeField] private PlayCrittersAnimation.CritterAnimationProperty critterAnimationTakeOff;
    //Land
    [ConditionalHide("isFlying", true), SerializeField] private PlayCrittersAnimation.CritterAnimationProperty critterAnimationLand;

    //Translation
    [ConditionalHide("isFlying", true, true), SerializeField, Space(8), Tooltip("Set the critter default movement speed")] private float translationSpeed = 3f;

    //Patrol Point
    [SerializeField, ConditionalHide("isFlying", true, true)] private Transform patrolGroup;
    [SerializeField, ConditionalHide("isFlying", true, true), Tooltip("How far from the destination we start slowing down")] private float slowDownDistance = 1f;
    [SerializeField, Tooltip("Hard stop distance"), ConditionalHide("isFlying", true, true)] private float minDistanceToStop = .45f;
    [ConditionalHide("isFlying", true, true), Tooltip("Slerp speed modifier to set the critter ROTATION at the patrol point"), SerializeField] private float rotatingSpeed = 2f;


    //Animations Timers & more
    public List<float> startingAnimTiming = new List<float> { 10f, 90f };

    //Run Properties
    private List<PlayCrittersAnimation.CritterAnimationProperty> critterAnimationsPatrolPoint = new List<PlayCrittersAnimation.CritterAnimationProperty>();
    /// <summary>
    /// False while a flying critter is on the ground; Fly flips it after each take-off or landing
    /// finishes.
    /// </summary>
    private bool hasTakenOff = false;

    //Animation Controller
    public enum AnimationClips { Idle, Run, Jump, TakeOff, Land }

    [System.Serializable]
    public class AnimationsBool
    {
        public string animationBoolVariableName;
        public AnimationClips animationClip;
    }

    /// <summary>
    /// Maps each AnimationClips value to the animator bool parameter name that ReturnBoolName looks
    /// up.
    /// </summary>
    public List<AnimationsBool> myAnimationsBool = new List<AnimationsBool>()
    {
        {new AnimationsBool
        {
            animationBoolVariableName = "Idle",
            animationClip = AnimationClips.Idle

        } },
        {new AnimationsBool
        {
            animationBoolVariableName = "Run",
            animationClip = AnimationClips.Run

        } },
        {new AnimationsBool
        {
            animationBoolVariableName = "Jump",
            animationClip = AnimationClips.Jump

        } },
        {new AnimationsBool
        {
            animationBoolVariableName = "Land",
            animationClip = AnimationClips.Land

        } },
        {new AnimationsBool
        {
            animationBoolVariableName = "TakeOff",
            animationClip = AnimationClips.TakeOff

        } },
    };
    #endregion


 
    #region Properties
    private bool IsPlayerInsideRadius { get; set; }
    /// <summary>
    /// True from StartRun until the leg ends; TriggerEnter starts nothing while it is set.
    /// </summary>
    private bool IsCritterMoving { get; set; }
    private int CurrentPatrolPoint { get; set; }
    #endregion

    /// <summary>
    /// Gives the take-off settings while grounded and the landing settings while airborne, so Fly
    /// waits on the animation of the phase in progress.
    /// </summary>
    public PlayCrittersAnimation.CritterAnimationProperty CritterAnimationProperty
    {
        get
        {
            if (!hasTakenOff)
                return critterAnimationTakeOff;
            else
                return critterAnimationLand;
        }
    }

    private void OnEnable()
    {
        // The run flags are reset but CurrentPatrolPoint is not, so a re-enabled ground critter
        // resumes from its last patrol index.
        IsPlayerInsideRadius = false;
        IsCritterMoving = false;
        hasTakenOff = false;

        // Uses the enum name as the state name, so the controller needs a state called Idle.
        animator.Play(AnimationClips.Idle.ToString());
        AnimationManager.Instance.SetRandomStartAnimation(animator, Random.Range(startingAnimTiming[0], startingAnimTiming[1]));

        // Flying critters stop here, so patrolGroup is only read for ground critters.
        if (isFlying)
            return;

        critterAnimationsPatrolPoint.Clear();
        for (int i = 0; i < patrolGroup.childCount; i++)
        {
            Transform myTrans = patrolGroup.GetChild(i);

            if (!myTrans.gameObject.activeSelf)
                continue;

            var myPatrolPoints = myTrans.GetComponentsInChildren<PlayCrittersAnimation>().ToList();
            for (int j = 0; j < myPatrolPoints.Count; j++)
            {
                if (myPatrolPoints[j] == null)
                    continue;

                if (!myPatrolPoints[j].gameObject.activeSelf)
                    continue;

                critterAnimationsPatrolPoint.Add(myPatrolPoints[j].critterAnimationProperty);
                // Assigning a member through the list indexer only compiles for a class, so this
                // writes myTransform onto the object the PlayCrittersAnimation component also
                // holds; list order follows child order and sets the patrol sequence.
                critterAnimationsPatrolPoint[critterAnimationsPatrolPoint.Count - 1].myTransform = myPatrolPoints[j].transform;
            }
        }
    }

    #region Critter's pause state
    /// <summary>
    /// For a flying critter, leaving calls TriggerEnter(false), which starts the landing leg if
    /// nothing is running; a running Fly reads the flag when it finishes.
    /// </summary>
    public void TriggerExited()
    {
        IsPlayerInsideRadius = false;

        if (isFlying)
            TriggerEnter(IsPlayerInsideRadius);
    }

    public void TriggerEnter(bool isPlayerInsideRadius)
    {
        // A flying critter already flagged as inside ignores repeated enters, so staying in the
        // radius does not retrigger take-off.
        if (isFlying && IsPlayerInsideRadius == true)
            return;

        IsPlayerInsideRadius = isPlayerInsideRadius;

        // While a leg runs only the flag is recorded; WaitForDestination and Fly read it when they
        // finish.
        if (IsCritterMoving)
            return;

        StartCoroutine(StartRun());
    }
    #endregion

    #region Start Run
    private IEnumerator StartRun()
    {
        IsCritterMoving = true;

        // Ground critters wait the start delay of the point they are heading to; flying critters
        // only delay the take-off, so landing starts at once.
        if (!isFlying)
        {
            yield return new WaitForSeconds(critterAnimationsPatrolPoint[CurrentPatrolPoint].ReturnStartDelay());
        }
        else if (!hasTakenOff)
        {
            yield return new WaitForSeconds(critterAnimationTakeOff.ReturnStartDelay());
        }

        if (!isFlying)
            StartCoroutine(RotateTowardTarget(critterAnimationsPatrolPoint[CurrentPatrolPoint].myTransform.position));

        SetAnimatorBools();
        PlayAudio();

        if (!isFlying)
            StartCoroutine(WaitForDestination());
        else
            StartCoroutine(Fly());
    }

    private void SetAnimatorBools()
    {
        if (isFlying)
        {
            animator.SetBool(ReturnBoolName(AnimationClips.Idle), false);
            animator.SetBool(ReturnBoolName(AnimationClips.TakeOff), !hasTakenOff);
            animator.SetBool(ReturnBoolName(AnimationClips.Land), hasTakenOff);
        }
        else
        {
            animator.SetBool(ReturnBoolName(AnimationClips.Idle), false);
            animator.SetBool(ReturnBoolName(AnimationClips.Run), true);
        }
    }

    private string ReturnBoolName(AnimationClips animationClip)
    {
        // FirstOrDefault gives null for a clip with no entry in myAnimationsBool, and reading the
        // name then throws, so each clip set here must be mapped.
        return myAnimationsBool.Where(x => x.animationClip == animationClip).FirstOrDefault().animationBoolVariableName;
    }

    private IEnumerator Fly()
    {
        yield return new WaitForEndOfFrame();
        // Waits the length of the current phase's clip, found through ReturnClipDuration, plus the
        // phase's optional pause.
        yield return new WaitForSeconds(ReturnClipDuration(CritterAnimationProperty));

        if (CritterAnimationProperty.ReturnIfPauseTimerBeforResume(out float timerDuration))
            yield return new WaitForSeconds(timerDuration);

        // Flipping here makes CritterAnimationProperty switch to the other phase for the next leg.
        hasTakenOff = !hasTakenOff;
        IsCritterMoving = false;

        // Player gone after a take-off: land. Player inside after a landing: take off again.
        // Landed with nobody near: idle. Airborne with the player still inside: nothing is
        // scheduled until TriggerExited.
        if (!IsPlayerInsideRadius && hasTakenOff)
        {
            TriggerExited();
        }
        else if (IsPlayerInsideRadius && !hasTakenOff)
        {
            StartCoroutine(StartRun());
        }
        else if (!hasTakenOff)
        {
            animator.SetBool(ReturnBoolName(AnimationClips.Idle), true);
            animator.SetBool(ReturnBoolName(AnimationClips.Land), false);
        }
        yield return null;
    }

    private void PlayAudio()
    {
        if (!critterAudioSource)
            return;

        if (critterAudioSource.isPlaying)
            return;

        // With the default .45, a roll of .6 skips the audio and a roll of .3 plays it.
        if (Random.Range(0f, 1f) > percentChanceToPlayClip)
            return;

        // With an empty list the source plays whichever clip it already holds.
        if (critterAudioClips.Count > 0)
        {
            critterAudioSource.clip = critterAudioClips[Random.Range(0, critterAudioClips.Count)];
        }

        critterAudioSource.pitch = AudioPitchModifier.Instance.ReturnRandomPitchValue(AudioPitchModifier.PitchCategory.Critters, true);
        critterAudioSource.Play();
    }

    /// <summary>
    /// t grows by rotatingSpeed * deltaTime each frame: with 2 and 0.02 s frames it goes .04, .08,
    /// ... and the loop ends at .96 after 24 frames; because each Slerp starts from the current
    /// rotation, the turn closes in faster than linearly and ends near the target rather than
    /// exactly on it.
    /// </summary>
    private IEnumerator RotateTowardTarget(Vector3 target)
    {
        Quaternion targetRotation = Quaternion.LookRotation(target - critter.transform.position);
        float currentDelta = 0;

        while (currentDelta < .95f)
        {
            currentDelta += rotatingSpeed * Time.deltaTime;
            critter.transform.rotation = Quaternion.Slerp(critter.transform.rotation, targetRotation, currentDelta);
            yield return null;
        }
        yield return null;
    }
    #endregion

    #region Patrol Point
    private IEnumerator MoveToPatrolPoint(Vector3 _endPos)
    {
        bool _isLerping = true;

        while (_isLerping)
        {
            if (critter == null)
                continue;

            float distance = Vector3.Distance(critter.transform.position, _endPos);
            // Dividing by distance makes the Lerp move translationSpeed * deltaTime units: with
            // speed 3, 0.02 s frames and distance 6, step is .01 and the critter moves .06 units.
            float step = translationSpeed * Time.deltaTime / distance;

            // Inside slowDownDistance the step scales by distance over that range: at .5 of 1, the
            // move drops to .03 units per frame.
            if (distance < slowDownDistance)
            {
                float speed = distance / slowDownDistance;
                step *= speed;
            }

            critter.transform.position = Vector3.Lerp(critter.transform.position, _endPos, step);

            // Tested against the distance measured before this frame's move, so the critter halts
            // within minDistanceToStop of the point, not on it.
            if (distance <= minDistanceToStop)
            {
                _isLerping = false;
            }
            yield return null;
        }
        yield return null;
    }

    /// <summary>
    /// Ground leg: move, swap Run for the point's animation, optionally face the point, then either
    /// hide at an exit point or advance and choose the next action.
    /// </summary>
    private IEnumerator WaitForDestination()
    {
        yield return StartCoroutine(MoveToPatrolPoint(critterAnimationsPatrolPoint[CurrentPatrolPoint].myTransform.position));
        PlayCrittersAnimation.CritterAnimationProperty animPatrolPoint;
        animPatrolPoint = critterAnimationsPatrolPoint[CurrentPatrolPoint];

        animator.SetBool(ReturnBoolName(AnimationClips.Run), false);
        animator.SetBool(ReturnBoolName(animPatrolPoint.ReturnAnimationAtPatrolPoint()), true);

        if (critterAnimationsPatrolPoint[CurrentPatrolPoint].forceOrientCritter)
            StartCoroutine(RotateTowardTarget(critterAnimationsPatrolPoint[CurrentPatrolPoint].myTransform.position));

        if (!animPatrolPoint.ReturnIfExitPoint())
        {
            // Jump plays once: Idle is off for the clip's length, then Jump is turned off; other
            // point animations stay on.
            if (animPatrolPoint.ReturnAnimationAtPatrolPoint() == AnimationClips.Jump)
            {
                animator.SetBool(ReturnBoolName(AnimationClips.Idle), false);
                yield return new WaitForSeconds(ReturnClipDuration(animPatrolPoint));
                animator.SetBool(ReturnBoolName(AnimationClips.Jump), false);
            }
        }
        else
        {
            // An exit point hides the critter and returns without advancing or clearing
            // IsCritterMoving, so later triggers start no new leg.
            yield return new WaitForSeconds(ReturnClipDuration(animPatrolPoint));
            HideCritter();
            yield break;
        }
        SetNextPatrolPoint();
        SetNextAction(animPatrolPoint);
    }

    /// <summary>
    /// Goes straight on to the next point when the player is still inside or the point does not
    /// hold; otherwise idles until the next TriggerEnter.
    /// </summary>
    private void SetNextAction(PlayCrittersAnimation.CritterAnimationProperty animPatrolPoint)
    {
        IsCritterMoving = false;

        if (IsPlayerInsideRadius || !animPatrolPoint.ReturnIfHoldAtPatrolPoint())
        {
            TriggerEnter(IsPlayerInsideRadius);
        }
        else
        {
            animator.SetBool(ReturnBoolName(AnimationClips.Idle), true);
        }
    }

    /// <summary>
    /// Finds the controller clip whose name equals the point animation's enum name, falling back to
    /// 1 second when none matches.
    /// </summary>
    private float ReturnClipDuration(PlayCrittersAnimation.CritterAnimationProperty animPatrolPoint)
    {
        var returnClip = animator.runtimeAnimatorController.animationClips.Where(x => x.name == animPatrolPoint.ReturnAnimationAtPatrolPoint().ToString()).FirstOrDefault();
        if (returnClip != null)
        {
            return returnClip.length;
        }
        else
            return 1f;
    }

    /// <summary>
    /// Wraps at the end: with three points the index goes 0, 1, 2, 0.
    /// </summary>
    private void SetNextPatrolPoint()
    {
        if (CurrentPatrolPoint + 1 < critterAnimationsPatrolPoint.Count)
        {
            CurrentPatrolPoint++;
        }
        else
        {
            CurrentPatrolPoint = 0;
        }
    }

    private void HideCritter()
    {
        critter.SetActive(false);
    }
    #endregion
}
