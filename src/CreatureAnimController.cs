using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Creatures;

public class CreatureAnimController : MonoBehaviour
{

    public enum AnimationLayer //The layer the animation is going to play. Used also as a global reference to the index of the layer.
    {
        Base = 0,
        Hit = 1,
        Death = 2
    }

    /// <summary>
    /// ReturnRandomAnimationType relies on ToString of these names to match clip names, so renaming
    /// a value breaks the lookup.
    /// </summary>
    public enum AnimationType //Note: These names MUST be the same name used in each animation clips!
    {
        Idle,
        AttackPhysicalShort,
        AttackPhysicalShortSting,
        AttackPhysicalShortClaw,
        AttackPhysicalLong,
        AttackPhysicalPush,
        AttackRange,
        AttackRangeSpit,
        TurnRight,
        TurnLeft,
        Death,
        Hit,
        Walk, //Added for Ai scripts
        Jump, //Used for the Cricket NPC
        SprintIn, //Used for the Cricket
        SprintLeft,
        SprintRight,
        SprintOutLeft,
        SprintOutRight,
        ChargeIn,
        ChargeOut,
        ChargeLoop,
        ChargeAltLoop, //Used for the Cricket
        ChargeBreak,
        ClimbUp,
        DigIn,
        DigOut,
        CeilingOut3m,
        CeilingOut6m,
        SpellGroundMulti,
        SpellGroundSequence,
        Multiply,
        StatueIdle,
        StatueSpawn,
        SpawnClone,
        StunIn,
        StunLoop,
        StunOut,
        Spin,
        Pounce
    }
    [SerializeField] private BoxCollider creatureCollider;

    [HideInInspector]
    public CreatureComponents creatureComponents;
    private Vector3 DefaultColliderCenterPosition { get; set; }
    private Transform RootJointTr { get; set; }
    private Animator Animator { get; set; }
    private CreatureSecondaryEffects CreatureSecondaryEffects { get; set; }



    private Dictionary<string, float> ClipsInfo = new Dictionary<string, float>();



    private void Awake()
    {
        Animator = creatureComponents.animator;
        CreatureSecondaryEffects = creatureComponents.creatureSecondaryEffects;
        ClipsInfo.Clear();
        RootJointTr = creatureComponents.rootJointTr;
        creatureCollider = GetComponent<BoxCollider>();
        DefaultColliderCenterPosition = creatureCollider.center;

        if (Animator)
        {
            // Clip lengths are keyed by clip name; only the first clip with a given name is kept.
            foreach (var clip in Animator.runtimeAnimatorController.animationClips)
            {
                if (ClipsInfo.ContainsKey(clip.name))
                {
                    Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Animation,
                    "A key is already contained in the dictionary, resulting of a duplicated state in the animation controller! Duplicated Key : " + clip.name);
                    continue;
                }

                ClipsInfo.Add(clip.name, clip.length);
            }
        }
    }

    /// <summary>
    /// Return the length of a clip
    /// </summary>
    /// <param name="anim">The name of the clip (case sensitive) </param>
    /// <returns></returns>
    public float ReturnAnimationLength(AnimationType anim)
    {
        // Looks up the exact enum name and throws KeyNotFoundException when no clip has that name,
        // even if numbered variants exist.
        return ClipsInfo[anim.ToString()];
    }

    /// <summary>
    /// Stop all coroutine, then for each animation contained in Animator.parameters, set the value "false" (animation ends).
    /// </summary>
    public void StopAllAnimations()
    {
        //Stop all coroutine
        StopAllCoroutines();
        StopAllAnimationTriggers();
    }

    /// <summary>
    /// Play a random Death animation.
    /// </summary>
    /// <param name="currentPlayedAnim"></param>
    /// <returns></returns>
    public IEnumerator PlayDeathAnimation(AnimationType currentPlayedAnim)
    {
        //We return a randomized animation between range
        string returnAnimationType = ReturnRandomAnimationType(currentPlayedAnim.ToString());
        Animator.SetBool(returnAnimationType, true);
        if (ClipsInfo.ContainsKey(returnAnimationType))
        {
            yield return new WaitForSeconds(ClipsInfo[returnAnimationType]);
        }


        yield return null;
    }

    /// <summary>
    /// Trigger an animation sequence (summary: toggle an animation trigger for X seconds, if set to "true" then adds the Idle value)
    /// </summary>
    /// <param name="currentPlayedAnim">The animation to play; a random variant of it is picked.</param>
    /// <param name="returnsToIdle">If set to "true", upon ending the anim, this trigger will add the Idle value to the trigger</param>
    /// <returns></returns>
    public IEnumerator PlayAnimation(AnimationType currentPlayedAnim, bool returnsToIdle)
    {
        //We return a randomized animation between range
        string returnAnimationType = ReturnRandomAnimationType(currentPlayedAnim.ToString());
        UpdateAllAnimationTriggers(returnAnimationType);

        yield return StartCoroutine(StartAnimation(returnAnimationType, returnsToIdle, currentPlayedAnim));
        yield return null;
    }

    /// <summary>
    /// Trigger an animation sequence for the Hit reaction. Does not check the transitions. Only toggle's the animation to true based on a value in the string "Hit"
    /// </summary>
    /// <returns></returns>
    public IEnumerator PlayHitReaction()
    {
        // Runs independently of the caller, which returns without waiting for the hit reaction to
        // finish.
        StartCoroutine(SetHitReactionAnimationTrigger(AnimationType.Hit.ToString()));
        yield return null;
    }

    /// <summary>
    /// Wait until the return of the Idle state
    /// </summary>
    /// <returns></returns>
    public IEnumerator WaitForIdle()
    {
        // Waits only when the base layer is already in Idle, until the loop is within 5% of a
        // cycle boundary, so a new animation starts near the loop point.
        AnimatorStateInfo stateInfo = Animator.GetCurrentAnimatorStateInfo(0);
        if (stateInfo.IsName(AnimationType.Idle.ToString()))
        {
            bool currentState = true;
            while (currentState)
            {
                stateInfo = Animator.GetCurrentAnimatorStateInfo(0);
                float currentAnimRate = stateInfo.normalizedTime % 1f;
                if (currentAnimRate <= 0.05f || currentAnimRate >= 0.95f)
                {
                    currentState = false;
                }
                yield return null;
            }
        }
        yield return null;
    }

    /// <summary>
    /// Start animation sequence
    /// </summary>
    /// <param name="animationToPlay"></param>
    /// <param name="returnsToIdle"></param>
    /// <param name="currentPlayedAnim"></param>
    /// <returns></returns>
    private IEnumerator StartAnimation(string animationToPlay, bool returnsToIdle, AnimationType currentPlayedAnim)
    {
        float currentTime = 0f;
        // Standing animations keep the collider where it is; the others have their collider pushed
        // forward along with the root joint.
        bool isAnimationStanding = IsAnimationStanding(currentPlayedAnim);
        if (ClipsInfo.ContainsKey(animationToPlay))
        {
            //get max value from the dict
            float delay = ClipsInfo[animationToPlay];
            while (currentTime < delay)
            {
                // While frozen the timer does not advance, so a freeze extends the animation by
                // its own length.
                if (CreatureSecondaryEffects.IsCreatureFrozen)
                {
                    yield return null;
                    continue;
                }
                currentTime += Time.deltaTime;

                if (!isAnimationStanding)
                {
                    // Only z follows the root joint, offset from the collider's original center; x
                    // and y stay unchanged.
                    creatureCollider.center = new Vector3(creatureCollider.center.x, creatureCollider.center.y, DefaultColliderCenterPosition.z + RootJointTr.localPosition.z);
                }

                yield return null;
            }
        }
        else
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Animation,
                "ERROR: the animation key (animationToPlay) doesn't exist: " + animationToPlay + ". Skipping animation.");
        }
        //We want that at the end on any animation, it normally returns to Idle.
        if (returnsToIdle)
        {
            // Setting Idle also clears every other bool, which ends the animation that just
            // played.
            UpdateAllAnimationTriggers(AnimationType.Idle.ToString());
        }

        yield return null;
    }

    public void ResetCollider()
    {
        creatureCollider.center = DefaultColliderCenterPosition;
    }



    private bool IsAnimationStanding(AnimationType currentPlayedAnim)
    {
        switch (currentPlayedAnim)
        {
            case AnimationType.Idle:
            case AnimationType.TurnRight:
            case AnimationType.TurnLeft:
            case AnimationType.Death:
            case AnimationType.Hit:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// If there are multiple animations with the same name, with an added integer at the end of the name (ex.: Idle0, Idle1, ..., etc.),
    /// then this function will take the input name and returns a valid animation clip from the key list, picked randomly.
    /// </summary>
    /// <param name="animationToPlay"></param>
    /// <returns></returns>
    private string ReturnRandomAnimationType(string animationToPlay)
    {
        List<string> dictContainKey = new List<string>();
        foreach (KeyValuePair<string, float> info in ClipsInfo)
        {
            // Matching is by exact name or the name followed only by digits, so
            // AttackPhysicalShort does not pick up its Sting and Claw variants.
            if (info.Key.StartsWith(animationToPlay, System.StringComparison.Ordinal) && info.Key.Substring(animationToPlay.Length).All(char.IsDigit))
            {
                dictContainKey.Add(info.Key);
            }
        }

        if (dictContainKey.Count < 1)
        {
            // An empty result makes UpdateAllAnimationTriggers fall back to Idle, and
            // StartAnimation logs an error and skips.
            return string.Empty;
        }
        return dictContainKey[UnityEngine.Random.Range(0, dictContainKey.Count)];
    }

    /// <summary>
    /// Update all animation triggers based on a string to find in the animation triggers.
    /// </summary>
    /// <param name="animationToPlay"></param>
    private void UpdateAllAnimationTriggers(string animationToPlay)
    {
        if (animationToPlay == string.Empty)
        {
            animationToPlay = AnimationType.Idle.ToString();
        }
        // Exactly one bool is set to true at a time; the others are cleared, so bool states in the
        // animator stay mutually exclusive.
        foreach (AnimatorControllerParameter parameters in Animator.parameters)
        {
            if (parameters.type == AnimatorControllerParameterType.Bool)
            {
                if (animationToPlay == parameters.name)
                {
                    Animator.SetBool(parameters.name, true);
                }
                else
                {
                    Animator.SetBool(parameters.name, false);
                }
            }
        }
    }

    /// <summary>
    /// Specific function to play all of the animations that are NOT state machine animations. This function will toggle one animation in Animator.parameters based on the string animationToPlay set in parameter.
    /// </summary>
    /// <param name="animationToPlay"></param>
    /// <returns></returns>
    private IEnumerator SetHitReactionAnimationTrigger(string animationToPlay)
    {
        bool isTriggered = false;
        if (Animator == null)
        {
            yield break;
        }
        foreach (AnimatorControllerParameter parameters in Animator.parameters)
        {
            if (parameters.type == AnimatorControllerParameterType.Bool)
            {
                if (animationToPlay == parameters.name)
                {
                    Animator.SetBool(parameters.name, true);
                    isTriggered = true;
                }
            }
        }

        if (!isTriggered)
        {
            yield break;
        }

        if (ClipsInfo.ContainsKey(animationToPlay))
        {
            yield return new WaitForSeconds(ClipsInfo[animationToPlay]);
        }
        // Clears only the Hit bool after the clip length, leaving any state-machine bools as they
        // were.
        Animator.SetBool(animationToPlay, false);
        yield return null;
    }


    /// <summary>
    /// This function set all values to "false" (end animation) in the animator.
    /// </summary>
    private void StopAllAnimationTriggers()
    {
        foreach (AnimatorControllerParameter parameters in Animator.parameters)
        {
            if (parameters.type == AnimatorControllerParameterType.Bool)
            {
                Animator.SetBool(parameters.name, false);
            }
        }
    }
}
