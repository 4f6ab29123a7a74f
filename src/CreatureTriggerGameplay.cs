/*
 * Controls when a placed creature appears and starts acting, as a GameplayTrigger that is also a
 * protobuf contract. GameplayTriggerAfterStart caches sibling components, then either goes to
 * SetCreatureState or, when shouldPlayOnSpawn is set, takes the spawn path: wait for the
 * creature's tile to be free, optionally face the player and play an intro animation or VFX, then
 * start the behaviour tree and audio. SetCreatureState checks the trigger requirement and either
 * keeps the creature hidden (collider off, tile walkable, audio stopped) or activates it.
 * IsCreatureAlreadyStarted lets a re-enable replay the start sequence.
 */
using System.Collections;
using UnityEngine;
using ProtoBuf;

[System.Serializable]
[ProtoContract]
public class CreatureTriggerGameplay : GameplayTrigger
{
    [Tooltip("Force Hidden Creature - Linked to a specific gameplay to hide them for a trap.")]
    [Header("------- Custom variables for Creature Gameplay -------")]
    [Space(6)]
    public bool forceHiddenCreature;

    [Tooltip("Doesn the creature has an idle animation that is playing in the level before spawning?")]
    [Space(6)]
    public bool hasCustomPreIntroAnimation;

    [SerializeField]
    [Tooltip("If the tile is already occupied, we wait / loop until it is free")]
    [ConditionalHide("playCustomAnimation", true)]
    private float checkTileDelay = 0.1f;

    [SerializeField]
    [ConditionalHide("hasCustomPreIntroAnimation", true)]
    private CreatureAnimController.AnimationType preIntroAnimationType;

    [Tooltip("Is playing custom Intro Animation (spawn setup) before attacking the player?")]
    [Space(6)]
    public bool playCustomAnimation;

    [ConditionalHide("playCustomAnimation", true)]
    [Tooltip("Should we play the animation or a vfx on spawn?")]
    public bool shouldPlayOnSpawn;

    [ConditionalHide("playCustomAnimation", true)]
    [Tooltip("Do we want a custom VFX to play? (if creatureSpawnIntroduction is null, the VFX will still play without the custom animation setup")]
    [SerializeField]
    private GameObject vfxSpawnWithAnimation;

    [SerializeField]
    [ConditionalHide("playCustomAnimation", true)]
    private CreatureAnimController.AnimationType animationType;

    [Tooltip("If creatureSpawnIntroduction is empty, the custom animation won't play and the rest will continue as usual")]
    [SerializeField]
    [ConditionalHide("playCustomAnimation", true)]
    private CreatureSpawnIntroduction creatureSpawnIntroduction;
    [SerializeField]
    [ConditionalHide("playCustomAnimation", true)]
    private bool shouldOrientCreatureTowardPlayer;

    private BehaviorTree MyBehaviorTree
    {
        get;
        set;
    }

    private HideChildrenOnAwake HideChildrenOnAwake
    {
        get;
        set;
    }

    private AudioRandom AudioRandom
    {
        get;
        set;
    }
    private AudioFadeMultiple AudioFadeMultiple
    {
        get;
        set;
    }
    private Collider CreatureCollider
    {
        get;
        set;
    }

    /// <summary>
    /// Set after the first start; GameplayAfterOnEnable reads it so a re-enabled creature runs
    /// GameplayTriggerAfterStart again.
    /// </summary>
    private bool IsCreatureAlreadyStarted
    {
        get;
        set;
    }

    //////////////////////////////////////////////////////////////////////////////////////////////////////

    public override void GameplayAfterOnEnable()
    {
        base.GameplayAfterOnEnable();

        if (IsCreatureAlreadyStarted)
        {
            GameplayTriggerAfterStart();
        }
    }

    //////////////////////////////////////////////////////////////////////////////////////////////////////

    public override void GameplayTriggerAfterStart()
    {
        base.GameplayTriggerAfterStart();

        // Must run before either branch, since both read the cached components.
        SetComponents();

        if (shouldPlayOnSpawn)
        {
            // On the spawn path, visibility and behaviour are driven by CheckIfPositionFree and
            // the intro coroutine, not by the requirement check in SetCreatureState.
            StartCoroutine(WairForSpawn());
        }
        else
        {
            SetCreatureState();
        }

        IsCreatureAlreadyStarted = true;
    }

    //////////////////////////////////////////////////////////////////////////////////////////////////////

    private IEnumerator WairForSpawn()
    {
        // Hides the children only when forceHiddenCreature is set; WaitForUnhide shows them again
        // during the intro.
        if (HideChildrenOnAwake != null && forceHiddenCreature)
        {
            HideChildrenOnAwake.HideAll(true);
        }
        StartCoroutine(CheckIfPositionFree());
        yield return null;
    }

    //////////////////////////////////////////////////////////////////////////////////////////////////////

    private void SetComponents()
    {
        MyBehaviorTree = GetComponent<BehaviorTree>();
        HideChildrenOnAwake = GetComponent<HideChildrenOnAwake>();
        AudioRandom = GetComponentInChildren<AudioRandom>(true);
        AudioFadeMultiple = GetComponent<AudioFadeMultiple>();
        CreatureCollider = GetComponent<Collider>();


        if (!AudioRandom)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "No AudioRandom found!");
        }

        if (!AudioFadeMultiple)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "No AudioFadeMultiple found!");
        }

        if (!HideChildrenOnAwake)
        {
             Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "No HideChildrenOnAwake found!");
        }

        if (!MyBehaviorTree)
        {
             Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "No MyBehaviorTree found!");
        }

        // Warns only when playCustomAnimation is set and neither an introduction script nor a VFX
        // is assigned; either one alone is enough.
        if (playCustomAnimation && !creatureSpawnIntroduction && !vfxSpawnWithAnimation)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "No creatureSpawnIntroduction / vfxSpawnWithAnimation script / vfx attached!");
        }
    }

    //////////////////////////////////////////////////////////////////////////////////////////////////////

    private void SetCreatureState()
    {

        bool hasTriggerGameplayRequirement;
        // With a validator its completion decides; otherwise GamePlayController checks this single
        // gameplay.
        if (isUsingGameplayValidator)
        {
            hasTriggerGameplayRequirement = IsGameplayValidatorFullyComplete();
        }
        else
        {
            hasTriggerGameplayRequirement = GamePlayController.Instance.ConfirmTriggerGameplayRequirement(new Gameplay[] { this });
        }


        if (!hasTriggerGameplayRequirement)
        {
            // An unmet requirement hides the creature only when it is forced hidden or has a
            // pre-intro animation; otherwise it falls through to the behaviour tree check below.
            if (forceHiddenCreature || hasCustomPreIntroAnimation)
            {
                if (HideChildrenOnAwake != null && forceHiddenCreature)
                {
                    HideChildrenOnAwake.HideAll(true);
                }

                // Hidden state: behaviour stopped, its ground tile marked walkable, audio stopped
                // and flagged hidden, collider off.
                MyBehaviorTree.StopAllRunningCoroutines();
                MyBehaviorTree.SetWalkableGroundTile(true);
                AudioRandom.StopAllRunningCoroutines();
                AudioRandom.IsCreatureHiddenOnStart = true;
                UpdateCreatureVisibility(true);

                if (hasCustomPreIntroAnimation)
                {
                    // Expects creatureSpawnIntroduction to be assigned whenever
                    // hasCustomPreIntroAnimation is set.
                    StartCoroutine(creatureSpawnIntroduction.PlayPreIntroAnimation(preIntroAnimationType));
                }

                return;
            }
        }


        //if the behaviour tree is active...
        if (MyBehaviorTree.enabled)
        {
            //if Hide Children On Awake is hiding the creature...
            if (forceHiddenCreature)
            {
                // The unhide waits for end of frame, so the children reappear after this frame's
                // activation steps.
                StartCoroutine(WaitForUnhide());
            }

            AudioFadeMultiple.FadeAudio(false);
            // The tile is marked not walkable before Behavior starts.
            MyBehaviorTree.SetWalkableGroundTile(false);
            MyBehaviorTree.Behavior();
            AudioRandom.StartAudio();
            UpdateCreatureVisibility(false);
            return;
        }

        //if the behaviour tree is not active...
        MyBehaviorTree.StopAllRunningCoroutines();
        // Same hidden state as the unmet-requirement branch, reached when the behaviour tree
        // component is disabled.
        MyBehaviorTree.SetWalkableGroundTile(true);
        AudioRandom.StopAllRunningCoroutines();
        AudioRandom.IsCreatureHiddenOnStart = true;
        UpdateCreatureVisibility(true);
    }

    //////////////////////////////////////////////////////////////////////////////////////////////////////

    private void UpdateCreatureVisibility(bool isHidden)
    {
        // Reaches the creature through MyBehaviorTree.CreatureAbility, so SetComponents must have
        // found the behaviour tree first; the collider follows the hidden flag.
        MyBehaviorTree.CreatureAbility.MyCreature.IscreatureHidden = isHidden;
        CreatureCollider.enabled = !isHidden;
    }

    //////////////////////////////////////////////////////////////////////////////////////////////////////

    public override void UpdateGamePlay() // Post Trigger gameplay - when the codition is updated
    {
        // A null tree means SetComponents has not run yet, so an update arriving before the first
        // start does nothing.
        if (MyBehaviorTree == null)
        {
            return;
        }

        // Runs the spawn path whatever shouldPlayOnSpawn holds.
        StartCoroutine(CheckIfPositionFree());
    }

    //////////////////////////////////////////////////////////////////////////////////////////////////////

    private IEnumerator CheckIfPositionFree()
    {

        // A free tile is claimed at once; an occupied one is polled every checkTileDelay seconds
        // plus a frame, so with 0.1 it is checked about ten times a second until free.
        if (TileManager.instance.ReturnIfTileIsAvailable(transform.position))
        {
            //allow the creature to use its tile
            MyBehaviorTree.SetWalkableGroundTile(false);
        }
        else
        {
            //if the tile is not available...
            while (!TileManager.instance.ReturnIfTileIsAvailable(transform.position))
            {
                yield return new WaitForSeconds(checkTileDelay);

                yield return null;
            }
        }

        // Custom Animation Intro Optional  - This Corroutine will be played
        StartCoroutine(PlayOptionalCustomIntroAnimation());
    }

    //////////////////////////////////////////////////////////////////////////////////////////////////////

    private IEnumerator PlayOptionalCustomIntroAnimation()
    {

        if (shouldOrientCreatureTowardPlayer)
        {
            Vector3? creatureOrientation = MyBehaviorTree.CreatureAbility.MyCreature.ReturnCreatureOrientationFacingPlayer();
            // A null orientation keeps the current Euler angles.
            transform.rotation = Quaternion.Euler(creatureOrientation ?? transform.eulerAngles);
        }

        // Started before the intro, so the children are shown at the end of this frame while the
        // animation plays.
        StartCoroutine(WaitForUnhide());

        if (MyBehaviorTree.enabled)
        {
            AudioFadeMultiple.FadeAudio(false);
        }

        if (playCustomAnimation)
        {
            if (vfxSpawnWithAnimation)
            {
                vfxSpawnWithAnimation.SetActive(true);
            }

            if (creatureSpawnIntroduction != null)
            {
                // Yielding on the intro delays behaviour and audio until it finishes.
                yield return StartCoroutine(creatureSpawnIntroduction.PlayCustomIntroAnimation(animationType));
            }
        }

        // Behaviour and audio start only with the tree component enabled, but visibility is
        // restored either way.
        if (MyBehaviorTree.enabled)
        {
            MyBehaviorTree.SetWalkableGroundTile(false);
            MyBehaviorTree.Behavior();
            AudioRandom.StartAudio();
        }

        UpdateCreatureVisibility(false);

        yield return null;
    }

    //////////////////////////////////////////////////////////////////////////////////////////////////////

    private IEnumerator WaitForUnhide()
    {
        yield return new WaitForEndOfFrame();

        if (HideChildrenOnAwake != null)
        {
            HideChildrenOnAwake.HideAll(false);
        }
    }

    //////////////////////////////////////////////////////////////////////////////////////////////////////

    public void CreatureIsDead()
    {
        // Delegates to the inherited UpdateBehaviour.
        UpdateBehaviour();
    }

}
