using System;
using UnityEngine;
using static Creatures;

// THIS MONOBEHAVIOR MUST LAY UNDER AN ANIMATOR. AnimationEvent are tied to animation clips. Nothing to do at the root of the gameobject.

// This class is called by AnimationEvents (when animation reach the point allowing an "action" such as attack or similar or camera shake effects. )
public class CreatureAttackEvent : MonoBehaviour
{
    public delegate void OnCreatureAttackPhysical(AnimationEvent animationEvent, GameObject CreatureGo, bool canPoison, bool isLongRange);
    public delegate void OnCreatureAttackCharge(AnimationEvent animationEvent, GameObject CreatureGo);
    public delegate void OnCreatureAttackPush(AnimationEvent animationEvent, GameObject CreatureGo);

    public static event OnCreatureAttackPhysical CreatureAttackPhysical;
    public static event OnCreatureAttackCharge CreatureAttackCharge;
    public static event OnCreatureAttackPush CreatureAttackPush;

    [Tooltip("Need to respect the capitals. If the string parameter is the same as the string, then the useSpellEffect resistance is triggered.")]
    [SerializeField] private string useSpellEffect = "useSpellEffect";
    [Tooltip("Max distance in nb of Tiles the shake effect can play.")]
    [SerializeField] [Range(1, 5)] private int maxDistanceShakeEffect = 5;
    /// <summary>
    /// Only an exact match of the string parameter marks the attack as long range; this is checked
    /// separately from the useSpellEffect string, so one event cannot set both.
    /// </summary>
    [SerializeField][Tooltip("Basically, we need to add a string value in the Animation Event if the \"Physical Attack is longer than 3m\" as we use a raycast to check the distance")] private string specialPhysicalLongRangeAttack = "isLongRange";
    [Header("Start and Ends the sequence for a spin attack")]
    [SerializeField]
    [Tooltip("We check while the spin is happening if the creature special collider touches the player and we apply a push where the player is.")]
    private string specialPhysicalCloseAttackStart360 = "start"; // This variable helps Distinguising the "Start" and "End" animation parameters.
    [SerializeField] private CreatureSpinDetection myCreatureSpinDetection;
    private GameObject CreatureGo { get; set; }
    [HideInInspector]
    public bool IsCreatureDead { get; set; }



    private void Start()
    {
        // The events carry the tagged Enemy ancestor, because this component sits under the
        // animator rather than at the creature's root.
        CreatureGo = Utils.FindParentWithTag(this.gameObject, TagsList.ReturnSelectedTag(TagsList.TagsLists.Enemy));
    }

    /// <summary>
    /// Melee Attack Trigger for anims (combined script to set action done inside anim, based on the string value)
    /// </summary>
    /// <param name="animationEvent">Determine the type of basic attack launched by the animation</param>
    public void CreatureAttackCloseRange(AnimationEvent animationEvent)
    {
        if (IsCreatureDead)
        {
            return;
        }
        bool isLongRange = animationEvent.stringParameter == specialPhysicalLongRangeAttack;
        CreatureAttackPhysical?.Invoke(animationEvent, CreatureGo, animationEvent.stringParameter == useSpellEffect, isLongRange);
    }

    public void CreatureAttackChargeRange(AnimationEvent animationEvent)
    {
        if (IsCreatureDead)
        {
            return;
        }
        CreatureAttackCharge?.Invoke(animationEvent, CreatureGo);
    }

    /// <summary>
    /// Melee Attack Trigger for anims
    /// </summary>
    /// <param name="animationEvent">Determine the type of basic attack launched by the animation</param>
    public void CreatureAttackClosePush(AnimationEvent animationEvent)
    {
        if (IsCreatureDead)
        {
            return;
        }

        CreatureAttackPush?.Invoke(animationEvent, CreatureGo);
    }

    /// <summary>
    /// Melee Attack Trigger for anims (combined script to set action done inside anim, based on the string value)
    /// </summary>
    /// <param name="animationEvent">Determine the type of basic attack launched by the animation</param>
    public void CreatureAttackClose360(AnimationEvent animationEvent)
    {
        if (IsCreatureDead)
        {
            return;
        }

        if (myCreatureSpinDetection != null)
        {
            // The format is "start|end[,bool]". Any first token other than the start string ends
            // detection, and a second token that fails to parse counts as false.
            var animParameters = animationEvent.stringParameter.ReturnTextToList(',');
            bool isLongDistanceAttack = false;
            if (animParameters.Count > 1)
            {
                bool.TryParse(animParameters[1], out isLongDistanceAttack);
            }
            myCreatureSpinDetection.SetDetectionMode(animParameters[0] == specialPhysicalCloseAttackStart360, isLongDistanceAttack);
        }
    }

    /// <summary>
    /// Melee Attack Trigger for anims (using the pounce)
    /// </summary>
    /// <param name="animationEvent">Determine the type of basic attack launched by the animation</param>
    public void CreatureAttackPounce(AnimationEvent animationEvent)
    {
        if (IsCreatureDead)
        {
            return;
        }
        BossFightManager.Instance.TriggerColumnEvent();
    }

    /// <summary>
    /// Camera shake based on distance of the player.
    /// Provides a punch effect depending on the distance between the player and the model at the moment the spell is being casted (beyond the max distance => no shake ; 1 tile => strong shake )
    /// </summary>
    /// <param name="animationEvent">Determine the type of basic attack launched by the animation</param>
    public void CreatureCameraShake(AnimationEvent animationEvent)
    {
        if (IsCreatureDead)
        {
            return;
        }

        // The range is given in tiles and converted to world units. Example: 5 tiles with a grid
        // size of 3 means there is no shake beyond 15 units.
        if (maxDistanceShakeEffect * PlayerMovement.Instance.gridSize < Vector3.Distance(this.transform.position, PlayerMovement.Instance.playerTr.position))
        {
            return;
        }
        float shakeStrength = 0.1f; // Default value only if invalid input 
        // floatParameter takes priority over intParameter; 0.1 is used when neither is positive.
        if (animationEvent.floatParameter > 0f)
        {
            shakeStrength = animationEvent.floatParameter;
        }
        else if (animationEvent.intParameter > 0)
        {
            shakeStrength = animationEvent.intParameter;
        }

        // Strength is divided by the distance in tiles. Example: 1 at 2 tiles gives 0.5. A player
        // closer than one tile gets more than full strength, and a distance of zero gives
        // infinity.
        float distanceCalculation = shakeStrength / (Vector3.Distance(this.transform.position, PlayerMovement.Instance.playerTr.position) / PlayerMovement.Instance.gridSize);
        if (distanceCalculation > 0)
        {
            EZCameraShake.CameraShaker.Instance.StartStunShake(distanceCalculation, 10f, .75f, .75f);
        }
    }
}
