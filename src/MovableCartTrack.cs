/*
 * Drives a cart along a track one animation clip at a time and keeps its progress saved under the
 * object's GUID in MovingItemManager. On enable, OnStart waits for the manager and then either
 * deactivates the cart, restores its saved pose, direction and offset, or registers it as new.
 * CartTracker then chooses a clip from MyNextTrackDirection and plays it through MoveCart. When
 * the clip ends, SetCartPosition moves the root by the travel offset and saves again.
 * MovableTrackDirection triggers overwrite the direction, offset, speed and stop flags while a
 * clip plays, so each clip uses the values set by the last trigger passed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MovableCartTrack : MonoBehaviour
{
    /// <summary>
    /// Each member has a fixed ProtoEnum value, so the number saved in MovingItemManager stays the
    /// same if members are reordered. None, Stop and Fall have no clip in ReturnNextClip, so the
    /// cart halts when one of them is next.
    /// </summary>
    [ProtoBuf.ProtoContract(EnumPassthru = true)]
    public enum TrackDirection
    {
        [ProtoBuf.ProtoEnum(Name = "None", Value = 0)]
        None,
        [ProtoBuf.ProtoEnum(Name = "TurnLeft", Value = 1)]
        TurnLeft,
        [ProtoBuf.ProtoEnum(Name = "TurnRight", Value = 2)]
        TurnRight,
        [ProtoBuf.ProtoEnum(Name = "Straight", Value = 3)]
        Straight,
        [ProtoBuf.ProtoEnum(Name = "Stop", Value = 4)]
        Stop,
        [ProtoBuf.ProtoEnum(Name = "JumpStart", Value = 5)]
        JumpStart,
        [ProtoBuf.ProtoEnum(Name = "JumpFly", Value = 6)]
        JumpFly,
        [ProtoBuf.ProtoEnum(Name = "JumpLand", Value = 7)]
        JumpLand,
        [ProtoBuf.ProtoEnum(Name = "Fall", Value = 8)]
        Fall,
        [ProtoBuf.ProtoEnum(Name = "ClimbStart", Value = 9)]
        ClimbStart,
        [ProtoBuf.ProtoEnum(Name = "ClimbLoop", Value = 10)]
        ClimbLoop,
        [ProtoBuf.ProtoEnum(Name = "ClimbEnd", Value = 11)]
        ClimbEnd,
        [ProtoBuf.ProtoEnum(Name = "ClimbHalf", Value = 12)]
        ClimbHalf,
        [ProtoBuf.ProtoEnum(Name = "ClimbDownStart", Value = 13)]
        ClimbDownStart,
        [ProtoBuf.ProtoEnum(Name = "ClimbDownLoop", Value = 14)]
        ClimbDownLoop,
        [ProtoBuf.ProtoEnum(Name = "ClimbDownEnd", Value = 15)]
        ClimbDownEnd,
        [ProtoBuf.ProtoEnum(Name = "ClimbDownHalf", Value = 16)]
        ClimbDownHalf,
    }
    /// <summary>
    /// Set by MovableTrackDirection triggers or restored from saved state. It is read only when a
    /// clip starts, so a change made during a clip takes effect on the next clip.
    /// </summary>
    public TrackDirection MyNextTrackDirection;

    /// <summary>
    /// The default -3 matches the default travelDistanceX in MovableTrackDirection.
    /// </summary>
    public float TravelDistanceX { get; set; } = -3;

    public float TravelDistanceY { get; set; }

    public float TravelDistanceZ { get; set; }

    public float AnimationSpeedModifier { get; set; } = 2;

    public bool ShouldStopCart { get; set; }

    public bool ShouldRemoveCartOnStop { get; set; }

    public bool ShouldHideCreature { get; set; }

    /// <summary>
    /// Holds the GUID of the last trigger that wrote to this cart, so the same trigger is not
    /// applied twice in a row.
    /// </summary>
    public string CurrentTrackId { get; set; } = string.Empty;

    /// <summary>
    /// The offset for the current clip. ReturnNextClip copies it from the three TravelDistance
    /// properties when each clip starts, so later trigger writes do not change a move that is
    /// already running.
    /// </summary>
    [SerializeField] private Vector3 CartPositionEndAnimation;

    [Header("Audio Properties")]
    [SerializeField] private AudioSource movingCartAudioSource;

    [Header("VFXs Properties")]
    [Tooltip("Vfx will play on Start if the Cart is starting on Start.")]
    [SerializeField] private List<ParticleSystem> cartVfxList = new List<ParticleSystem>();
    /// <summary>
    /// The list that SetVfxStates uses. OnStart fills it from cartVfxList, and also takes child
    /// systems when includeAllChildren is set.
    /// </summary>
    private List<ParticleSystem> allCartVfxList = new List<ParticleSystem>();

    [Tooltip("If TRUE, will grab all children particle systems and update them all")]
    [SerializeField] private bool includeAllChildren;

    [Header("Animation Properties")]
    [Tooltip(" If TRUE, the creature will be hidden on start.")]
    [SerializeField] private bool isCreatureHidden;

    [SerializeField] private GameObject[] creatureAssetsToHide;

    [SerializeField] private Animation animatedItem;

    [SerializeField] private AnimationClip moveForward;

    [SerializeField] private AnimationClip turnLeft;

    [SerializeField] private AnimationClip turnRight;

    [SerializeField] private AnimationClip jumpStart;

    [SerializeField] private AnimationClip jumpFly;

    [SerializeField] private AnimationClip jumpLand;

    [SerializeField] private AnimationClip climbStart;

    [SerializeField] private AnimationClip climbLoop;

    [SerializeField] private AnimationClip climbHalf;

    [SerializeField] private AnimationClip climbEnd;

    [SerializeField] private AnimationClip climbDownStart;

    [SerializeField] private AnimationClip climbDownLoop;

    [SerializeField] private AnimationClip climbDownHalf;

    [SerializeField] private AnimationClip climbDownEnd;

    [Header("Custom Variables for the Cart")]
    [SerializeField]
    [Space(8)] private bool startOnLoad;

    [SerializeField] private float moveDelayOnLoad = 1f;

    [Tooltip("If TRUE, the cart effects will start with a delay if the value is > 0.")]
    [ConditionalHide("startOnLoad", true)]
    [SerializeField]
    private float startDelayForVfxsAndAudio;

    [Tooltip("Debug - If we want to make the cart move faster - we add this value to the default track speed.")]
    [SerializeField]
    private float speedOverrideModifier = 1f;

    /// <summary>
    /// Cleared when saved state is restored, so a restored cart skips moveDelayOnLoad.
    /// </summary>
    private bool isFirstTimeLoaded = true;

    [SerializeField] private bool enableLightOnStart;

    [ConditionalHide("enableLightOnStart", true)]
    [SerializeField]
    private EnableLightEffect enableLightEffect;

    private Transform cartTransform;

    private Transform animatedTransform;

    private float NextAnimationSpeed { get; set; }

    private string Id;

    private void OnEnable()
    {
        Id = GetComponent<GUIDGenerator>()._id;

        StartCoroutine(OnStart());
    }


    private void OnDisable()
    {
        movingCartAudioSource.Stop();

        StopAllCoroutines();
    }

    /// <summary>
    /// Yields one frame and then polls each frame until MovingItemManager.Instance exists, because
    /// every branch below reads or writes that manager.
    /// </summary>
    private IEnumerator OnStart()
    {
        yield return new WaitForEndOfFrame();

        while (MovingItemManager.Instance == null)
        {
            yield return new WaitForEndOfFrame();
        }

        cartTransform = transform;

        animatedTransform = animatedItem.transform;

        if (includeAllChildren)
        {
            // GetComponentsInChildren also returns the system on the listed object itself, so each
            // entry adds itself and its children.
            allCartVfxList = cartVfxList.SelectMany(x => x.GetComponentsInChildren<ParticleSystem>()).ToList();
        }
        else
        {
            allCartVfxList = cartVfxList;
        }

        CartPositionEndAnimation = new Vector3(TravelDistanceX, TravelDistanceY, TravelDistanceZ);

        MovingItemManager.MovingItemProperties properties = MovingItemManager.Instance.ReturnMovingItemProperties(Id);

        // The cart was saved as not alive, so it is turned off and does not run.
        if(properties != null && !properties.isAlive)
        {
            gameObject.SetActive(false);

            yield break;
        }
        else if(properties != null && properties.isAlive)
        {
            transform.position = properties.position;

            transform.eulerAngles = properties.eulerAngle;

            // The restored position already includes every move made so far, so the startup delay
            // is skipped.
            isFirstTimeLoaded = false;

            MyNextTrackDirection = properties.nextPlayingTrackAnimation;

            CartPositionEndAnimation = properties.cartPositionEndAnimation;

            TravelDistanceX = CartPositionEndAnimation.x;

            TravelDistanceY = CartPositionEndAnimation.y;

            TravelDistanceZ = CartPositionEndAnimation.z;

            // A stopped cart keeps its restored pose, but its effects are turned off and it does
            // not move.
            if (!properties.isActivated)
            {
                SetCartEffects(false);

                yield break;
            }
        }
        else
        {
            // There is no saved entry yet, so the cart is registered with its scene pose and with
            // startOnLoad in the same argument slot that CartTracker uses to mark a cart as
            // stopped.
            MovingItemManager.Instance.SetMovingItemProperties(Id, transform.position, transform.eulerAngles, true, startOnLoad, MyNextTrackDirection, CartPositionEndAnimation);
        }

        if (isCreatureHidden)
        {
            for (int i = 0; i < creatureAssetsToHide.Length; i++)
            {
                if (creatureAssetsToHide[i] != null)
                {
                    creatureAssetsToHide[i].SetActive(false);
                }
            }
        }

        // A cart that is not started only has its particle loops switched off. Audio and light are
        // left as they are.
        if (startOnLoad || (properties != null && properties.isActivated))
        {
            StartCoroutine(StartMineCartOnLoad());
        }
        else
        {
            SetVfxStates(false);
        }
    }

    public void StartMineCart()
    {
        StartCoroutine(StartMineCartOnLoad());
    }

    /// <summary>
    /// CartTracker starts before the effects delay, so motion begins first. With
    /// startDelayForVfxsAndAudio set to 0.5, the particles, audio and light turn on half a second
    /// after the cart starts moving.
    /// </summary>
    private IEnumerator StartMineCartOnLoad()
    {
        if (isFirstTimeLoaded)
        {
            yield return new WaitForSeconds(moveDelayOnLoad);
        }

        StartCoroutine(CartTracker());

        if (startDelayForVfxsAndAudio > 0f)
        {
            yield return new WaitForSeconds(startDelayForVfxsAndAudio);
        }

        SetCartEffects(true);
    }

    /// <summary>
    /// One clip per recursion: play it and commit the offset, then either stop or start the next
    /// tracker with whatever direction the latest trigger set.
    /// </summary>
    private IEnumerator CartTracker()
    {
        // A null clip, which comes from None, Stop or Fall, ends the chain without moving or
        // saving.
        AnimationClip nextClip = ReturnNextClip();

        if (nextClip == null)
        {
            yield break;
        }

        yield return StartCoroutine(MoveCart(nextClip));

        // The offset is applied only after the clip has finished, so the root moves in one step
        // per clip.
        SetCartPosition(nextClip);

        if (ShouldStopCart)
        {
            if (ShouldRemoveCartOnStop)
            {
                // Saves the final pose with both flags false and then destroys the cart.
                MovingItemManager.Instance.SetMovingItemProperties(Id, transform.position, transform.eulerAngles, false, false, MyNextTrackDirection, new Vector3(TravelDistanceX, TravelDistanceY, TravelDistanceZ));

                Destroy(gameObject);
            }
            else
            {
                // Saves the cart as present but not running, so a reload restores it in place and
                // leaves it stopped.
                MovingItemManager.Instance.SetMovingItemProperties(Id, transform.position, transform.eulerAngles, true, false, MyNextTrackDirection, new Vector3(TravelDistanceX, TravelDistanceY, TravelDistanceZ));

                SetCartEffects(false);

                if (ShouldHideCreature)
                {
                    for (int i = 0; i < creatureAssetsToHide.Length; i++)
                    {
                        if (creatureAssetsToHide[i] != null)
                        {
                            creatureAssetsToHide[i].SetActive(false);
                        }
                    }
                }
            }

            yield break;
        }

        // Starts the next clip as a new coroutine instead of looping here. StopAllCoroutines in
        // OnDisable ends the whole chain.
        StartCoroutine(CartTracker());
    }

    /// <summary>
    /// Playback speed is NextAnimationSpeed times speedOverrideModifier, so the defaults 2 and 1
    /// play the clip at twice its normal rate. The method then waits one frame at a time until the
    /// Animation component stops playing.
    /// </summary>
    private IEnumerator MoveCart(AnimationClip animClip)
    {
        animatedItem[animClip.name].speed = NextAnimationSpeed * speedOverrideModifier;

        animatedItem.Play(animClip.name);

        while (animatedItem.isPlaying)
        {
            yield return null;
        }
    }

    /// <summary>
    /// TransformDirection uses the cart's current rotation. For turns, both moves are made in the
    /// frame from before the turn, and the yaw of -90 or +90 degrees is applied last. For example,
    /// X = -3 on a cart with no rotation moves it to world x - 3, and a right turn then adds 90
    /// degrees of yaw.
    /// </summary>
    private void SetCartPosition(AnimationClip animClip)
    {
        if (animClip == moveForward || animClip == jumpStart || animClip == jumpFly || animClip == jumpLand)
        {
            cartTransform.position += cartTransform.TransformDirection(Vector3.right * CartPositionEndAnimation.x);
        }
        else if (animClip == turnLeft)
        {
            cartTransform.position += cartTransform.TransformDirection(Vector3.forward * CartPositionEndAnimation.z);

            cartTransform.position += cartTransform.TransformDirection(Vector3.right * CartPositionEndAnimation.x);

            cartTransform.eulerAngles += new Vector3(0f, -90f, 0f);
        }
        else if (animClip == turnRight)
        {
            cartTransform.position += cartTransform.TransformDirection(Vector3.forward * CartPositionEndAnimation.z);

            cartTransform.position += cartTransform.TransformDirection(Vector3.right * CartPositionEndAnimation.x);

            cartTransform.eulerAngles += new Vector3(0f, 90f, 0f);
        }
        else if (animClip == climbEnd || animClip == climbHalf || animClip == climbLoop || animClip == climbStart)
        {
            cartTransform.position += cartTransform.TransformDirection(Vector3.right * CartPositionEndAnimation.x);

            cartTransform.position += cartTransform.TransformDirection(Vector3.up * CartPositionEndAnimation.y);
        }
        else
        {
            cartTransform.position += cartTransform.TransformDirection(Vector3.right * CartPositionEndAnimation.x);

            cartTransform.position += cartTransform.TransformDirection(Vector3.up * CartPositionEndAnimation.y);
        }

        // Zeroes the animated child after the root has moved, so the next clip starts from the
        // root's new position.
        animatedTransform.localPosition = Vector3.zero;

        // The offset saved here comes from the current TravelDistance values. These may already
        // hold the next clip's offset if a trigger fired during this clip.
        MovingItemManager.Instance.SetMovingItemProperties(Id, transform.position, transform.eulerAngles, true, true, MyNextTrackDirection, new Vector3(TravelDistanceX, TravelDistanceY, TravelDistanceZ));
    }

    /// <summary>
    /// Also refreshes the offset and the speed, so the values a trigger set during the previous
    /// clip apply from this clip on.
    /// </summary>
    private AnimationClip ReturnNextClip()
    {
        CartPositionEndAnimation = new Vector3(TravelDistanceX, TravelDistanceY, TravelDistanceZ);

        NextAnimationSpeed = AnimationSpeedModifier;

        switch (MyNextTrackDirection)
        {
            case TrackDirection.Straight:
                return moveForward;
            case TrackDirection.TurnLeft:
                return turnLeft;
            case TrackDirection.TurnRight:
                return turnRight;
            case TrackDirection.JumpFly:
                return jumpFly;
            case TrackDirection.JumpLand:
                return jumpLand;
            case TrackDirection.JumpStart:
                return jumpStart;
            case TrackDirection.ClimbEnd:
                return climbEnd;
            case TrackDirection.ClimbLoop:
                return climbLoop;
            case TrackDirection.ClimbHalf:
                return climbHalf;
            case TrackDirection.ClimbStart:
                return climbStart;
            case TrackDirection.ClimbDownEnd:
                return climbDownEnd;
            case TrackDirection.ClimbDownLoop:
                return climbDownLoop;
            case TrackDirection.ClimbDownHalf:
                return climbDownHalf;
            case TrackDirection.ClimbDownStart:
                return climbDownStart;
            default:
                return null;
        }
    }

    private void SetCartEffects(bool areEffectsEnabled)
    {
        SetVfxStates(areEffectsEnabled);

        PlayAudio(areEffectsEnabled);

        if (enableLightOnStart)
        {
            SetLightState(areEffectsEnabled);
        }
    }

    /// <summary>
    /// Does nothing when the AudioSource component is disabled. On an inactive object it always
    /// stops the sound, whatever is requested.
    /// </summary>
    private void PlayAudio(bool isPlaying)
    {
        if (!movingCartAudioSource.enabled)
        {
            return;
        }

        if (!gameObject.activeSelf)
        {
            movingCartAudioSource.Stop();

            return;
        }

        if (isPlaying)
        {
            movingCartAudioSource.Play();
        }
        else
        {
            movingCartAudioSource.Stop();
        }
    }

    private void SetLightState(bool isEnabled)
    {
        // Uses the Unity null check, so the call is skipped when no light effect is assigned.
        if (enableLightEffect)
        {
            enableLightEffect.SetGroupVisible(isEnabled, true, true);
        }
    }

    /// <summary>
    /// Turning off only clears looping, so particles already emitted finish their cycle. Turning on
    /// sets looping and restarts each system.
    /// </summary>
    private void SetVfxStates(bool isEnabled)
    {
        ParticleSystem.MainModule vfxMainModule;

        for (int i = 0; i < allCartVfxList.Count; i++)
        {
            vfxMainModule = allCartVfxList[i].main;

            vfxMainModule.loop = isEnabled;

            if (isEnabled)
            {
                allCartVfxList[i].Play();
            }
        }
    }
}
