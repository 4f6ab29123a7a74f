/*
 * Base component for interactive level objects that protobuf-net saves through this class. Awake
 * takes the id from GUIDGenerator and rejects a locked object that has no key. Start waits for the
 * end of the frame, asks GamePlayController whether its requirements are met, and lets subclasses
 * restore their reload state through GameplayAfterStart and EnableGameplayOnReload. OnMouseDown
 * filters clicks by level readiness, combat, cursor over UI, distance and trigger-once state
 * before starting the subclass's Animate coroutine.
 */
using EZCameraShake;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ProtoBuf;

/// <summary>
/// Subtype tags 1 to 32 and member tags 100 and 101 must stay distinct and unchanged, or saved data
/// will not map back to these types.
/// </summary>
[System.Serializable]
[ProtoContract]
[ProtoInclude(1, typeof(Door))]
[ProtoInclude(2, typeof(MovableReceptacle))]
[ProtoInclude(3, typeof(ProjectileSingleHole))]
[ProtoInclude(4, typeof(ProjectileMultiHole))]
[ProtoInclude(5, typeof(ProjectileHole))]
[ProtoInclude(6, typeof(Lever))]
[ProtoInclude(7, typeof(Brasero))]
[ProtoInclude(8, typeof(TorchWall))]
[ProtoInclude(9, typeof(PressurePlate))]
[ProtoInclude(10, typeof(KeyHole))]
[ProtoInclude(11, typeof(TrapSpikes))]
[ProtoInclude(12, typeof(TrapSpikesMulti))]
[ProtoInclude(13, typeof(TrapGrinder))]
[ProtoInclude(14, typeof(CreatureTriggerGameplay))]
[ProtoInclude(15, typeof(CreatureGenerator))]
[ProtoInclude(16, typeof(TeleportPlayer))]
[ProtoInclude(17, typeof(TrapHoleSingle))]
[ProtoInclude(18, typeof(TrapHoleMulti))]
[ProtoInclude(19, typeof(GameplayTrigger))]
[ProtoInclude(20, typeof(ChestBox))]
[ProtoInclude(21, typeof(SpellReceptacle))]
[ProtoInclude(22, typeof(IllusionaryWall))]
[ProtoInclude(23, typeof(VolumeTrigger))]
[ProtoInclude(24, typeof(NakedChallenge))]
[ProtoInclude(25, typeof(PlaySuccessAnimation))]
[ProtoInclude(26, typeof(RotatingPlatform))]
[ProtoInclude(27, typeof(MovingPlatform))]
[ProtoInclude(28, typeof(ItemActivation))]
[ProtoInclude(29, typeof(TrapGeneric))]
[ProtoInclude(30, typeof(CreatureArenas))]
[ProtoInclude(31, typeof(CreatureTrigger))]
[ProtoInclude(32, typeof(DoorStateActivator))]
public class Gameplay : MonoBehaviour
{
    [Header("Do we block the interaction when the player is in Combat?")]
    [SerializeField]
    bool isDisabledDuringCombat = false;

    [Space(8), Tooltip("Only used for the levers to be able to reload the lever position at the start of the gameplay")]
    public bool isLeverUp = true;
    [Header("Specific Values to save or set"), Space(8)]
    [Tooltip("Only used for items that can rotate to be able to reload the item state")]
    public Transform rotatingPoint;

    public float maxInteractionDistance = 2.5f;
    /// <summary>
    /// Saved as member 100. Awake fills it from the GUIDGenerator on the same object.
    /// </summary>
    [ProtoMember(100)]
    public string _Id 
    { 
        get; 
        set; 

    }

    [Space(8)]
    [Header("if TRUE, when an animation finished, a notifaction can be sent to a list of Gameplay Items (to stop their animation, or do something else."), Space(8)]
    public bool notifyItemsOnActionEnd;

    [Space(4)]
    public List<Gameplay> listOfNotifiedItemsOnActionEnd = new List<Gameplay>();

    /// <summary>
    /// isLocked is saved as member 101, so an unlock survives a reload. Awake throws when it is
    /// true and keyNeeded is None.
    /// </summary>
    [Header("Lock section - Does it need a key?")]
    [Tooltip("Is the mechanism locked and requiring a key to use it? (Not For PP, Doors, Etc.)")]
    [ProtoMember(101)]
    public bool isLocked;
    [Tooltip("Required Key to unlock the mechanism")]
    public ResourcesEnum.KeyType keyNeeded;
    [Tooltip("If TRUE, we check which NPC is the \"key\" to unlock it")]
    [ConditionalHide("isLocked", true)]
    public bool requireNPCToUnlock;
    [ConditionalHide("requireNPCToUnlock", true)]
    public NPCsSO nPCsSO;
    [Tooltip("If TRUE, we remove the \"key\" from the player's mouse")]
    [ConditionalHide("isLocked", true)]
    public bool consumeKey = true;


    /// <summary>
    /// Once IsTriggered is true, OnMouseDown refuses every further click on a trigger-once object.
    /// </summary>
    [Header("ATTENTION - If TRUE will only trigger once in its full life"), Tooltip("If true, activating the Gameplay Trigger (PP / Lever) will release the gameplay, and won't work anymore after that point.")]
    public bool isTriggerOnce;

    [ConditionalHide("isTriggerOnce", true)]
    public bool shouldDisplayTriggerOnceMsg;
    [ConditionalHide("shouldDisplayTriggerOnceMsg", true)]
    public UIMessageManager.GenericMsg myTriggerOnceMessage = UIMessageManager.GenericMsg.CantInteractTriggerOnce;

    /// <summary>
    /// The default UpdateGamePlay flips this on each call.
    /// </summary>
    public bool IsGamePlayActive
    {
        get;
        set;
    }
    /// <summary>
    /// Set in Start from GamePlayController's requirement check. When true, the default
    /// GameplayAfterStart calls EnableGameplayOnReload.
    /// </summary>
    public bool IsGamePlayReadyOnReload
    {
        get;
        set;
    }
    public bool ForceGamePlayReadyOnLoad
    {
        get;
        set;
    }
    public bool IsAnimating
    {
        get;
        set;
    }
    public bool IsTriggered
    {
        get;
        set;
    }

    /// <summary>
    /// Set to true by the base GameplayAfterAwake. An override that skips the base call leaves it
    /// false.
    /// </summary>
    protected bool IsFromLoadForAudio
    {
        get;
        set;
    }

    /// <summary>
    /// The throw comes before GameplayAfterAwake, so a lock with no key also skips subclass setup.
    /// </summary>
    void Awake()
    {
        _Id = GetComponent<GUIDGenerator>()._id;

        if(keyNeeded == ResourcesEnum.KeyType.None && isLocked)
        {
            throw new UnassignedReferenceException("The key is not assigned but is required!");
        }

        GameplayAfterAwake();

    }

    private void OnEnable()
    {
        GameplayAfterOnEnable();
    }

    private void OnDisable()
    {
        GameplayAfterOnDisable();
    }
    public virtual void GameplayAfterOnEnable()
    {

    }

    public virtual void GameplayAfterOnDisable()
    {

    }

    public virtual void GameplayAfterAwake()
    {
        IsFromLoadForAudio = true;
    }

    /// <summary>
    /// Waits for the end of the frame, after the Start calls of that frame, before checking
    /// requirements.
    /// </summary>
    IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();

        IsGamePlayReadyOnReload = GamePlayController.Instance.ConfirmTriggerGameplayRequirement(new Gameplay[] { this });

        GameplayAfterStart();

    }

    /// <summary>
    /// Overrides that skip the base call also skip EnableGameplayOnReload.
    /// </summary>
    public virtual void GameplayAfterStart()
    {
        if(IsGamePlayReadyOnReload)
        {
            EnableGameplayOnReload();
        }

    }

    /// <summary>
    /// Checks run in order: level ready, combat block, cursor over UI, then distance. Each failing
    /// check returns before any animation starts.
    /// </summary>
    public void OnMouseDown()
    {
        if(!LevelManager.Instance.IsLevelReadyForInteraction)
        {
            return;
        }


        // The combat message appears only for objects marked isDisabledDuringCombat.
        if (CombatManager.Instance.IsTeamInCombat && isDisabledDuringCombat)
        {
            UIMessageManager.Instance.SpawnMessage(UIMessageManager.GenericMsg.CantInteractDuringCombat, true, -1f, false, "", 1);

            return;
        }

        if (UIUtils.IsCursorOverUserInterface())
        {
            return;
        }

        if (Utils.IsPlayerCloseToDistance(transform, maxInteractionDistance))
        {
            // The trigger-once message appears only when shouldDisplayTriggerOnceMsg is set.
            if(isTriggerOnce && IsTriggered)
            {
                if (shouldDisplayTriggerOnceMsg)
                {
                    UIMessageManager.Instance.SpawnMessage(myTriggerOnceMessage, false, -1f, false, "", 1);
                }

                return;
            }

            StartCoroutine(Animate());
        }
    }

    public virtual IEnumerator Animate()
    {
        yield return null;
    }

    public virtual void UpdateGamePlay()
    {
        IsGamePlayActive = !IsGamePlayActive;
    }

    public virtual void OverrideGamePlay()
    {
    }

    public virtual IEnumerator DelayAllGameplay()
    {
        yield return null;
    }

    public virtual void EnableGameplayOnReload()
    { 
    
    }
    /// <summary>
    /// Returns false when the team is null, when requireNPCToUnlock is off, or when no member
    /// matches.
    /// </summary>
    protected bool ReturnIfNPCCanUnlockGameplay()
    {
        List<PlayerManager.Player> p = PlayerManager.Instance.ReturnAllCharacterInTeam();

        if (p == null)
        {
            return false;
        }


        // True only when an NPC team member (not a player character) has the same name as nPCsSO.
        if (requireNPCToUnlock && p.Any(x => !x.attributes.isCharacterPlayer && x.attributes.name == nPCsSO.name))
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Calls AnimationHasEnded on every listed item, whether or not notifyItemsOnActionEnd is set.
    /// </summary>
    public void NotifyItemsAnimationHasEnded()
    {
        for (int i = 0; i < listOfNotifiedItemsOnActionEnd.Count; i++)
        {
            listOfNotifiedItemsOnActionEnd[i].AnimationHasEnded();
        }
    }

    public virtual void AnimationHasEnded()
    {
    }

    /// <summary>
    /// Does nothing when no CameraShaker instance exists.
    /// </summary>
    public void SetCustomCameraShake(bool isStarting)
    {
        if(!CameraShaker.Instance)
        {
            return;
        }

        if(isStarting)
        {
            CameraShaker.Instance.StartCustomShake();
        }
        else
        {
            CameraShaker.Instance.StopCustomShake();
        }
    }

    public void PlayCameraShakeEnd()
    {
        if (!CameraShaker.Instance)
        {
            return;
        }

        CameraShaker.Instance.StartStunShake();
    }
}
