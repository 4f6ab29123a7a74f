/*
 * Provides NPC animation helpers through a singleton. It hands out fire-camp animations and start
 * delays to groups of NPCs, switches held props and audio through child components, inspects the
 * current Animator clip on layer 0, and drives the Idle, Walk and Action parameters. Fire-camp
 * picks are drawn without replacement from a shuffled copy of animationTypes and from a four-entry
 * delay list. ResetAnimations rebuilds both on enable and again when npcIndex reaches nbOfNPCs -
 * 1.
 */
using UnityEngine;

using System;
using System.Linq;
using System.Collections.Generic;

public class AnimationManager : MonoBehaviour
{
    [Serializable]
    public class CustomFireCampAnimations {
        public AnimationType animationType;
        public bool playInGroupOnly;
        public bool isDisableWithHelmet;
    }
    
    public enum AnimationType {
        None,
        Chop,
        Dig,
        Fear,
        Fish,
        HammerTable,
        HammerWall,
        IdleProp,
        Kneel,
        LayDown,
        Pray,
        Saw,
        ScratchHead,
        Sickle,
        SitDrink,
        SitEat,
        SitTalk,
        Spear,
        Wave,
        WallIdle,
        PrisonDoorHold,
        PrisonDoorWave,
        SitIdle,
        SitRead,
        SitPotion,
        PrisonChain,
        HammerTableMetal,
        HammerWallMetal
    }

    #region Properties
    public static AnimationManager Instance { get; set; }
    #endregion

    #region Methods

    private void OnEnable () {

        // Runs before the singleton check, so randomStartAnimations is filled even on instances
        // that do not become Instance.
        ResetAnimations();
        
        if (Instance == null) {
            Instance = this;
        }
    }

    public float ReturnAnimationClipDuration(string clipName)
    {
        // An unknown clip name yields a duration of 0 rather than an error.
        if (ClipsInfo.TryGetValue(clipName, out AnimationClip animation))
            return animation.length;

        return 0;
    }

    public AnimationType ReturnAnimationToPlay (int nbOfNPCs, int npcIndex, bool hasHelmet, out float delay) {
        int i = 0;
        // Draws and removes one remaining delay, so NPCs in a group get distinct delays. After a
        // reset only four delays exist, so at most four NPCs can be served before the next reset.
        int rnd = UnityEngine.Random.Range (0, randomStartAnimations.Count);

        delay = randomStartAnimations[rnd];

        randomStartAnimations.RemoveAt (rnd);

        AnimationType anim = AnimationType.SitIdle;

        // Takes the first entry in shuffled order that fits. Group-only entries need at least two
        // NPCs, and helmet-disabled entries need an NPC without a helmet. If nothing fits, SitIdle
        // is returned and index 0 is still removed.
        for (int index = 0; index < selectedAnimations.Count; index++) {
            
            if (!selectedAnimations[index].playInGroupOnly || nbOfNPCs >= 2) {
                if (!selectedAnimations [index].isDisableWithHelmet || !hasHelmet) {
                    
                    i = index;
                    anim = selectedAnimations[index].animationType;
                    break;
                }
            }
        }

        selectedAnimations.RemoveAt (i);

        // Example: with nbOfNPCs 3, the calls with npcIndex 0 and 1 each consume entries; npcIndex
        // 2 consumes one more and then refills both lists for the next group.
        if (npcIndex + 1 >= nbOfNPCs) {
            ResetAnimations ();
        }

        return anim;
    }

    private void ResetAnimations () {

        // Shuffling before copying makes selectedAnimations follow the new random order.
        // animationTypes itself is replaced by the shuffled result.
        animationTypes = Utils.ShuffleList (animationTypes);
        randomStartAnimations = new List<float> (defaultRandomStartAnimations); //Reset default random values
        selectedAnimations = new (animationTypes);
    }

    /// <summary>
    /// This will enable or disable the prop display. Depending on the parameter isEnable
    /// </summary>
    public void SetItemToUse (Animator animator, bool isEnable, PlayCustomAnimation.CustomAnimationProperty customAnimation, bool isStoppingAnimation = false) {
        
        NPCItemsController npcItemController = animator.GetComponentInChildren<NPCItemsController>();
        
        if (npcItemController != null) {

            // A null customAnimation always clears the hand, which also keeps the
            // customAnimation.animationType read below from running on null. keepItemInHand
            // overrides a requested disable.
            if (customAnimation == null) {
                isEnable = false;
            } else {
                isEnable = customAnimation.keepItemInHand ? true : isEnable;
            }

            npcItemController.SetItemInHands((isEnable ? customAnimation.animationType : AnimationType.None));
        }

        if (isStoppingAnimation) {
            // Audio is stopped whether or not an item controller was found.
            AudioNPCAnimation audioNpcAnimation = animator.GetComponentInChildren<AudioNPCAnimation>();
            if (audioNpcAnimation) {
                audioNpcAnimation.StopAudio();
            }
        }

    }

    public AnimationType ReturnAnimationTypeFromItem (Animator animator) {

        NPCItemsController npcItemController = animator.GetComponentInChildren<NPCItemsController>();
        
        if (npcItemController != null) {
            return npcItemController.ReturnCurrentItemAnimationType();
        }
        
        return AnimationType.None;
    }

    public bool ReturnIfCustomState (Animator animator) {

        // Compares the first layer-0 clip with listOfDefaultStates by full, case-insensitive name.
        // With no clip playing, or with an empty list, the state counts as custom and true is
        // returned.
        var currentClip = animator.GetCurrentAnimatorClipInfo (0);

        for (int i = 0; i < listOfDefaultStates.Count; i++) {

            if (currentClip.Length != 0 && currentClip[0].clip.name.ToLower() == listOfDefaultStates[i].ToLower()) {
                return false;
            }
        }

        return true;
    }

    public bool ReturnIfWalkState (Animator animator) {

        var currentClip = animator.GetCurrentAnimatorClipInfo (0);

        // Unlike the default-state check this is a substring match, so a clip named Walk_Slow
        // counts as walking. No clip means false.
        if (currentClip.Length != 0 && currentClip[0].clip.name.Contains(walkState, StringComparison.OrdinalIgnoreCase)) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Cannot force position to Awake animation, due to animation order 
    /// if the idle breaker comes before the walk animation
    /// </summary>
    public bool SetRandomStartAnimation (Animator animator, float startTimeInPercent) {

        var currentClip = animator.GetCurrentAnimatorClipInfo (0);
        var stateInfo = animator.GetCurrentAnimatorStateInfo(0);

        if (currentClip.Length != 0) {
            // The time argument is the clip length times startTimeInPercent / 100; for example, a
            // 2 s clip at 50 gives 1.0. The current state is replayed by its own hash on layer 0,
            // and false is returned when no clip is playing.
            animator.Play (stateInfo.fullPathHash, 0, currentClip[0].clip.length * startTimeInPercent / 100.0f);
            return true;
        }

        return false;
    }

    public void SetIdleState (Animator Animator, bool isWalking = false) 
    {
        // isWalking false sets IdleItem and clears Idle, and true does the reverse. The bool names
        // here are literals, while the action int and the trigger use the configurable name
        // fields.
        Animator.SetBool("IdleItem", !isWalking);
        Animator.SetBool("Idle", isWalking);

        Animator.SetBool("IdleBreaker", false);
        Animator.SetBool("Walk", false);

        // The action int is zeroed before the trigger fires, so the trigger is sent with no custom
        // action selected.
        Animator.SetInteger(animationActionName, 0);
        Animator.SetTrigger(animationTriggerActionName);
    }

    public void SetWalkAnimationState(Animator Animator) 
    {
        // Walk is set and the other three state bools are cleared, so only Walk is true when the
        // trigger fires.
        Animator.SetBool("Walk", true);

        Animator.SetBool("IdleBreaker", false);
        Animator.SetBool("Idle", false);
        Animator.SetBool("IdleItem", false);

        Animator.SetInteger(animationActionName, 0);
        Animator.SetTrigger(animationTriggerActionName);
    }
    
    #endregion

    #region Editor Variables
    //These are the clip names from the npc prefab, edit them to add/remove the label to it
    [Header("Animation Properties")]
    [SerializeField] public GenericDictionary<string, AnimationClip> ClipsInfo = new();
    
    [Tooltip ("List of default states to check if the NPC is walking or not. We compare the string for equality. We don't check if a part of it is in the name.")]
    [SerializeField] private List<string> listOfDefaultStates    = new List<string> () { "idle", "walk", "run" };

    /// <summary>
    /// ReturnIfWalkState matches this as a substring, not by equality as with listOfDefaultStates.
    /// </summary>
    private string walkState = "walk";

    [Header("Fire Camp Properties")]
    [Space(8)]
    public List<CustomFireCampAnimations> animationTypes = new List<CustomFireCampAnimations> ();
    /// <summary>
    /// Working copy consumed by ReturnAnimationToPlay; one entry is removed per NPC and
    /// ResetAnimations restores the full set.
    /// </summary>
    private List<CustomFireCampAnimations> selectedAnimations = new ();

    private List<float> defaultRandomStartAnimations = new List<float> () { 0.25f, 1.5f, 1f, 2.25f }; //In seconds
    /// <summary>
    /// Stays null until the first ResetAnimations call in OnEnable. Each reset makes a fresh copy,
    /// so removals never touch defaultRandomStartAnimations.
    /// </summary>
    private List<float> randomStartAnimations;

    //animation Properties -> We place their names here so we can use them on all different scripts from here
    
    [Tooltip("This is the name of the action to set as a int to trigger a custom animation. Directly related to the enum value (int)")]
    [Space(8)]
    public string animationActionName = "Action";
    public string animationBoolIdleItem = "IdleItem";
    public string animationBoolIdle = "Idle";
    public string animationTriggerActionName = "TriggerAnimation";
    public string animationBoolStopName  = "Stop";
    public string animationBoolIdleBreaker = "IdleBreaker";
    public string animationBoolQuickActionSet = "QuickActionSet";

    #endregion
}
