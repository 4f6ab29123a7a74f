/*
 * Test harness that, on enable, records the starting position and loops either a fixed series of
 * animations with pauses or a walk test. In the walk test, StartWalk raises IsPlaying and waits.
 * Update then lerps the object toward a point ahead and clears IsPlaying on arrival, after which
 * StartWalk returns to Idle, pauses and starts again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static CreatureAnimController;

[RequireComponent(typeof(CreatureDeath))]
public class CreatureAnimationDebug : MonoBehaviour
{
    [SerializeField] private bool startOnEnable = false;
    [SerializeField] private bool walkOnly = false;

    [SerializeField] private float delayBetweenAnimation = 1;


    private CreatureAnimController CreatureAnimController { get; set; }
    private Animator Animator { get; set; }
    private Vector3 DefaultPosition { get; set; }
    private bool IsPlaying { get; set; }

    private void OnEnable()
    {
        CreatureAnimController = GetComponentInChildren<CreatureAnimController>();
        Animator = CreatureAnimController.GetComponentInChildren<Animator>();
        DefaultPosition = this.transform.position;

        // The behavior tree is switched off only when startOnEnable is set; the test below starts
        // either way.
        if (startOnEnable)
        {
            var bt = gameObject.GetComponentInChildren<BehaviorTree>();
            if (bt)
            {
                bt.enabled = false;
            }
        }

        _startingPos = DefaultPosition;
        // Walk target: three units along this object's forward direction in world space, measured
        // from the captured start.
        tempNode = DefaultPosition + this.transform.TransformDirection(Vector3.forward) * 3;
        if (!walkOnly)
        {
            StartCoroutine(Test());
        }
        else
        {
            StartCoroutine(StartWalk());
        }
    }

    private IEnumerator Test()
    {
        yield return new WaitForSeconds(delayBetweenAnimation);
        yield return CreatureAnimController.PlayAnimation(AnimationType.Walk, true);
        yield return new WaitForSeconds(delayBetweenAnimation);
        yield return CreatureAnimController.PlayAnimation(AnimationType.AttackPhysicalShort, true);
        yield return new WaitForSeconds(delayBetweenAnimation);
        yield return CreatureAnimController.PlayAnimation(AnimationType.AttackRange, true);
        yield return new WaitForSeconds(delayBetweenAnimation);
        yield return CreatureAnimController.PlayAnimation(AnimationType.TurnLeft, true);
        yield return new WaitForSeconds(delayBetweenAnimation);
        yield return CreatureAnimController.PlayAnimation(AnimationType.TurnRight, true);
        yield return new WaitForSeconds(delayBetweenAnimation);
        yield return CreatureAnimController.PlayAnimation(AnimationType.Hit, true);

        // Each pass starts a fresh copy of itself, so the sequence repeats without end.
        StartCoroutine(Test());
    }

    private IEnumerator StartWalk()
    {
        // The move lasts one Walk clip length, so a single clip plays while the object travels to
        // the target.
        timeTakenDuringLerp = CreatureAnimController.ReturnAnimationLength(AnimationType.Walk);
        Animator.SetBool("Idle", false);
        Animator.SetBool("Walk", true);

        currentLerpTime = 0f;
        // Each pass snaps back to the start before moving again.
        this.transform.position = DefaultPosition;
        IsPlaying = true;

        // This wait ends once Update clears IsPlaying when the lerp reaches the target.
        while (IsPlaying)
        {
            yield return null;
        }

        Animator.SetBool("Idle", true);
        Animator.SetBool("Walk", false);
        yield return new WaitForSeconds(delayBetweenAnimation);


        StartCoroutine(StartWalk());
    }




    private float timeTakenDuringLerp = 0;
    private Vector3 _startingPos;
    private Vector3 tempNode;
    private float currentLerpTime = 0;
    private void Update()
    {
        if (!IsPlaying)
        {
            return;
        }

        //lerp!
        currentLerpTime += Time.deltaTime;
        // Clamping keeps perc at most 1. With a 1.2 s clip, at 0.6 s the object is halfway, 1.5
        // units out, and past 1.2 s it rests on the target.
        if (currentLerpTime > timeTakenDuringLerp)
        {
            currentLerpTime = timeTakenDuringLerp;
            IsPlaying = false;
        }

        float perc = currentLerpTime / timeTakenDuringLerp;
        this.transform.position = Vector3.Lerp(_startingPos, tempNode, perc);
    }

}
