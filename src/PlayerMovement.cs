/*
 * Turns keyboard input into one grid step or a quarter turn at a time for the player rig, and runs
 * the camera effects that go with those steps. Each frame Update picks a direction, and
 * IsTeamDoingSomething refuses input while any busy flag is set. ValidatePath then checks doors,
 * navigation objects, ledges, blockers and the target tile. An accepted step goes through SetMove
 * and Move, and a refused one plays a wall bump through CameraShake. Moves, falls, shakes and the
 * chest-view return all end in ResetPlayerBehaviour, which snaps the rig to the grid, clears the
 * busy flags and raises PlayerMoved, so each started coroutine must reach it before input is
 * accepted again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(PlayerAudio))]
[RequireComponent(typeof(PlayerFall))]
public class PlayerMovement : NavigationBase
{
    /// <summary>
    /// Divisor that turns the percentage penalties into the speed fraction stored in
    /// currentPercentBonus.
    /// </summary>
    private const float fullPercentBonus = 100f;

    /// <summary>
    /// Update picks the direction, and ResetPlayerBehaviour sets it back to Idle after every move,
    /// so a value other than Idle means a step or turn is under way.
    /// </summary>
    public enum PlayerDirection
    {
        Idle = 0,
        Up = 1,
        Down = 2,
        Left = 3,
        Right = 4,
        RotateRight = 5,
        RotateLeft = 6,
        ClimbUp = 7,
        ClimbDown = 8,
    }

    #region Positions & Vectors

    //Variables
    [HideInInspector]
    public PlayerDirection playerDirection = PlayerDirection.Idle;
    /// <summary>
    /// Extra offset added to the end point of the next Move only; Move clears it back to zero after
    /// reading it.
    /// </summary>
    public Vector3 ElevationOffset { get; set; } = Vector3.zero;
    /// <summary>
    /// Set by the first instance that reaches AfterOnEnable; later instances leave it unchanged.
    /// </summary>
    public static PlayerMovement Instance;

    //Getters & Setters
    public bool CanTeamBarks { get; set; } = true;

    #endregion

    #region Boolean Conditions

    public bool IsTeamFrozen { get; set; }

    /// <summary>
    /// Derived from teamStunnedCnt, so it can't be set directly.
    /// </summary>
    private bool isTeamStunned;

    public bool IsTeamStunned
    {
        get
        {
            return isTeamStunned;
        }
        // Each true adds one and each false removes one, with the count held at zero or above. If
        // two sources stun the team (count 2) and one releases it (count 1), the team stays
        // stunned until the second false arrives.
        set
        {
            //Simply counting every time we set the stunned condition so that we eliminate false positives
            teamStunnedCnt = Mathf.Max(0, teamStunnedCnt + (value ? 1 : -1));

            isTeamStunned = teamStunnedCnt > 0;
        }
    }

    /// <summary>
    /// Number of stun sources still active; ResetCharacter zeroes it.
    /// </summary>
    private int teamStunnedCnt;

    /// <summary>
    /// Whole-unit height added to the tile lookup in ValidatePath; null counts as zero.
    /// </summary>
    public int? PlayerElevationOffset { get; set; }
    public bool IsMoving { get; set; }
    public bool IsEndMoving { get; set; }
    public bool IsRotating { get; set; }
    public bool IsFalling { get; set; } = false;
    public bool IsUsingRope { get; set; } = false;
    public bool IsTeleporting { get; set; } = false;
    public bool IsInNoteCreation { get; set; }
    public bool IsInChestView { get; set; } = false;
    public bool IsChestCameraAnimating { get; set; } = false;
    public bool IsTeamDead { get; set; } = false;
    public bool IsLockedForQuest { get; set; } = false;
    public bool IsTeamUsingSpecialNavigation { get; set; } = false;
    public bool IsTeamNightMare { get; set; } = false;

    private bool isTeamResting;

    /// <summary>
    /// The setter raises PlayerIsHappeningSomething on every assignment, even when the value does
    /// not change.
    /// </summary>
    public bool IsTeamResting
    {
        get { return isTeamResting; }
        set
        {
            isTeamResting = value;

            PlayerIsHappeningSomething?.Invoke(value);
        }
    }
    public bool IsTeamDigging { get; set; } = false;
    public bool IsLoadingScreen { get; set; }
    public bool IgnoreTiles { get; set; }
    public bool IsFadeCompleteForStreaming { get; set; }
    public bool StreamLevelWithFade { get; set; }
    public bool StreamLevelNoFade { get; set; }

    /// <summary>
    /// When set, Update wraps its body in a profiler marker.
    /// </summary>
    public bool EnableProfilerMarker { get; set; }

    #endregion

    #region Events

    public delegate void OnPlayerMoved();
    /// <summary>
    /// Raised at the end of ResetPlayerBehaviour, once a step, turn, fall, shake or chest-view
    /// return has finished.
    /// </summary>
    public static event OnPlayerMoved PlayerMoved;

    public delegate void OnPlayerStartMoving();
    /// <summary>
    /// Raised at the start of SetMove, before any climb or walk animation begins.
    /// </summary>
    public static event OnPlayerStartMoving PlayerIsMoving;

    public delegate void OnPlayerIsHappening(bool isTeamResting);
    /// <summary>
    /// Static, so subscribers hear resting changes from whichever instance assigns IsTeamResting.
    /// </summary>
    public static event OnPlayerIsHappening PlayerIsHappeningSomething;
    #endregion

    #region Objects Reference
    /// <summary>
    /// Told about each finished move by ResetPlayerBehaviour, and its isCameraMovingBack flag stops
    /// Update from reading movement keys.
    /// </summary>
    [SerializeField]
    [Space(12)]
    private SimpleSmoothMouseLook simpleSmoothMouseLook = null;

    /// <summary>
    /// Layers holding navigation objects such as ladders, which ValidatePath raycasts against.
    /// </summary>
    [SerializeField]
    private LayerMask navigationLayerMask;
    
	/// <summary>
	/// Floor layers for the downward ledge probe in ReturnIsPlayerCanFallFromLedge.
	/// </summary>
	public LayerMask groundLayerMask;
	/// <summary>
	/// Layers for door colliders; a door within 3 units in the step direction refuses the step.
	/// </summary>
	[SerializeField]
    private LayerMask doorLayerMask;

    /// <summary>
    /// Optional; when it is assigned, a wall bump also plays the underwater bubble effect.
    /// </summary>
    [SerializeField]
    [Header("Water Effect")]
    private WaterVfx waterVfx;

    /// <summary>
    /// Cached in AfterOnEnable; the RequireComponent attribute makes sure the component exists.
    /// </summary>
    private PlayerFall PlayerFall { get; set; }

    /// <summary>
    /// Saved by AnimateChestCamera and restored after chest view ends.
    /// </summary>
    private Vector3 DefaultCamPosition { get; set; }

    private Quaternion DefaultCamRotation { get; set; }

    #endregion

    #region Shake Camera Variables

    /// <summary>
    /// Pitch amplitude, in degrees, of the head bob during a normal walk.
    /// </summary>
    [HideInInspector]
    public float amount = 0.75f;

    /// <summary>
    /// Multiplies the camera's travelled distance to give the head-bob phase.
    /// </summary>
    [HideInInspector]
    public float speed = 1.0f;

    /// <summary>
    /// Multiplier applied to the shake amplitude after each full cycle: 0.2 keeps 20 percent, so
    /// 0.025 drops to 0.005.
    /// </summary>
    [Header("Regular Shake Properties")]
    [SerializeField]
    private float decreasePercentage = 0.2f;

    /// <summary>
    /// Multiplies elapsed seconds to give the shake phase; a cycle ends when the phase passes 2π,
    /// about 0.16 s at 40.
    /// </summary>
    [SerializeField]
    private float shakeSpeed = 40;

    /// <summary>
    /// CameraShake loops while its counter stays at zero or above, so a value of 1 runs two cycles.
    /// </summary>
    [SerializeField]
    private float numberOfShakes = 1;

    /// <summary>
    /// Only scales the fall shake when the player is in water; on dry land the fall shake uses a
    /// factor of 1.
    /// </summary>
    [Header("Underwater Shake Overrides")]
    [SerializeField, Tooltip("% Modifier when falling so we modify the shake distance on the Y")]
    private float fallShakeDistanceModifierUnderwater = 0.25f;

    /// <summary>
    /// Replaces startingShakeDistance when WaterManager reports the player in water.
    /// </summary>
    [SerializeField]
    private float startingShakeDistanceUnderwater = 0.0025f;

    [SerializeField]
    private float decreasePercentageUnderwater = 0.55f;

    [SerializeField]
    private float shakeSpeedUnderwater = 30;

    /// <summary>
    /// Added before rounding in Move (yaw) and CameraShake (axis choice), so values near a boundary
    /// round the intended way.
    /// </summary>
    private const float offset = 0.1f;

    /// <summary>
    /// Amplitude of the first shake cycle on dry land, in local camera units added per frame.
    /// </summary>
    private const float startingShakeDistance = 0.025f;

    #endregion

    /// <summary>
    /// Distance the camera slides along its forward axis when it moves into chest view.
    /// </summary>
    [Header("Camera Movement for Chest Loot")]
    [SerializeField]
    private float camMoveForChestX = 3.75f;

    /// <summary>
    /// Pitch, in degrees, that the camera takes in chest view.
    /// </summary>
    [SerializeField]
    private float camAngleForChest = 45.0f;

    [SerializeField]
    private float camMoveForChestY = 0.5f;

    /// <summary>
    /// Seconds the eased chest-camera moves take to reach t = 1.
    /// </summary>
    [SerializeField]
    private float defaultLerpTime = 1.0f;

    //I find onEnable too early so we continue execution elsewhere.
    public override void AfterOnEnable()
    {
        // Instance and PlayerFall are set up here, so any code that needs them must run after this
        // call.
        base.AfterOnEnable();

        if (Instance == null)
        {
            Instance = this;
        }

        if (PlayerFall == null)
        {
            PlayerFall = GetComponent<PlayerFall>();
        }
    }

    /// <summary>
    /// Reset() of this script because Player has reset everything so we put it back to original state.
    /// </summary>
    public void ResetCharacter()
    {
        // The flags cleared below are the ones that block input in IsTeamDoingSomething, so after
        // this call the player can move again.
        IsLoadingScreen = false;
        IsTeamResting = false;
        IsMoving = false;
        IsRotating = false;
        IsFalling = false;
        IsUsingRope = false;
        IsTeleporting = false;
        IsInNoteCreation = false;
        IsTeamFrozen = false;
        IsTeamDigging = false;
        IsTeamDead = false;

        // The counter is zeroed first so the false assignment below, which would subtract one, is
        // held at zero and leaves the team unstunned.
        teamStunnedCnt = 0;
        IsTeamStunned = false;

        IsTeamNightMare = false;
        IsTeamUsingSpecialNavigation = false;
        CanTeamBarks = true; //This is what we want to do.!
        IsLockedForQuest = false;

        // The camera is snapped straight back only when it has left its default place, because
        // DefaultCamPosition is written only by AnimateChestCamera.
        if (IsChestCameraAnimating || IsInChestView)
        {
            ResetCameraTransform();
        }
    }

    //Small cooldown to avoid spamming this message.
    private float currentTimeLockedMsg;
    /// <summary>
    /// Shows the locked-movement message at most once per second, however many frames a key is
    /// held.
    /// </summary>
    private void SendLockedMessageFeedback()
    {
        if (Time.time - currentTimeLockedMsg > 1.0f)
        {
            currentTimeLockedMsg = Time.time;

            UIMessageManager.Instance.SpawnMessage(UIMessageManager.GenericMsg.LockedMvtDuringRecital);
        }
    }

    /// <summary>
    /// Climb keys; they take effect only while IgnoreTiles is set and are checked before every
    /// other movement key.
    /// </summary>
    private readonly KeyCode moveUpKey = KeyCode.R;

    private readonly KeyCode moveDownKey = KeyCode.T;

    /// <summary>
    /// Runs only while the team is idle. Earlier branches take priority, so holding forward and
    /// strafe together gives Up. Turn keys also set IsRotating, which Move reads every frame to
    /// choose rotation over translation.
    /// </summary>
    private void Update()
    {
        if (EnableProfilerMarker) Utils.StartProfilerMarker(UtilsProfiler.PlayerMovement_Update_SubSection);

        // The console check and the busy check come before any key reading, so typing or an
        // ongoing action never starts a step.
        if (ConsoleCommandUI.IsConsoleCommandOpened)
        {
            return; //Don't move if we are typing in cheat console
        }

        if (IsTeamDoingSomething())
        {
            return;
        }

        // Movement keys are ignored while the right mouse button is held or the mouse look is
        // easing the camera back.
        if (!Input.GetKey(KeyCode.Mouse1) && !simpleSmoothMouseLook.isCameraMovingBack)
        {
            if (Input.GetKey(moveUpKey) && IgnoreTiles)
            {
                playerDirection = PlayerDirection.ClimbUp;
            }
            else if (Input.GetKey(moveDownKey) && IgnoreTiles)
            {
                playerDirection = PlayerDirection.ClimbDown;
            }
            else if (Input.GetKey(InputsList.kbInputMoveForward))
            {
                playerDirection = PlayerDirection.Up;
            }
            else if (Input.GetKey(InputsList.kbInputMoveBackward))
            {
                playerDirection = PlayerDirection.Down;
            }
            else if (Input.GetKey(InputsList.kbInputStrafeLeft))
            {
                playerDirection = PlayerDirection.Left;
            }
            else if (Input.GetKey(InputsList.kbInputStrafeRight))
            {
                playerDirection = PlayerDirection.Right;
            }
            else if (Input.GetKey(InputsList.kbInputTurnRight))
            {
                IsRotating = true;
                playerDirection = PlayerDirection.RotateRight;
            }
            else if (Input.GetKey(InputsList.kbInputTurnLeft))
            {
                IsRotating = true;
                playerDirection = PlayerDirection.RotateLeft;
            }

            // Nothing was pressed and no direction is pending.
            if (playerDirection == PlayerDirection.Idle)
            {
                if (EnableProfilerMarker) Utils.StopProfilerMarker(UtilsProfiler.PlayerMovement_Update_SubSection);

                return;
            }

            #region Is Team Not Allowed to Move

            // A locked quest refuses the input, shows the throttled message and clears the
            // direction, so the next frame starts from Idle.
            if (IsLockedForQuest)
            {
                SendLockedMessageFeedback();

                IsRotating = false;
                playerDirection = PlayerDirection.Idle;

                if (EnableProfilerMarker) Utils.StopProfilerMarker(UtilsProfiler.PlayerMovement_Update_SubSection);

                return;
            }

            #endregion

            #region Is Team Allowed to Move

            // Any movement key pressed in chest view only returns the camera. IsMoving blocks
            // input until ResetCameraPosition ends in ResetPlayerBehaviour.
            if (IsInChestView)
            {
                IsMoving = true;
                StartCoroutine(ResetCameraPosition());
            }
            else
            {
                IsMoving = true;

                // With IgnoreTiles set, path checks are skipped and SetMove gets no navigation
                // object, so it runs a plain Move.
                if (IgnoreTiles)
                {
                    StartCoroutine(SetMove(null));
                } else
                {
                    // ValidatePath returns the navigation object it hit, or null, for SetMove.
                    GameObject goHit;

                    //Wall in front of us
                    if (!ValidatePath(out goHit))
                    {
                        //If we are falling we don't play any hit wall sfx.
                        if (IsFalling)
                        {
                            // ValidatePath can start a ledge fall, and that coroutine sets
                            // IsFalling before its first yield, so a fall reads as a refused step
                            // here and no bump is played. Its own ResetPlayerBehaviour clears
                            // IsMoving later.
                            return;
                        }
                        else
                        {
                            PlayerAudio.Instance.PlayHitWall();

                            if (waterVfx)
                            {
                                waterVfx.PlayUnderwaterBubbleEffect();
                            }

                            // CameraShake ends in ResetPlayerBehaviour, which clears the IsMoving
                            // set above.
                            StartCoroutine(CameraShake());
                        }
                    }
                    else
                    {
                        if (!IsFalling)
                        {
                            StartCoroutine(SetMove(goHit));
                        }
                    }
                }
                
            }

            #endregion
        }

        if (EnableProfilerMarker) Utils.StopProfilerMarker(UtilsProfiler.PlayerMovement_Update_SubSection);
    }

    /// <summary>
    /// Can you move actually?
    /// </summary>
    public bool IsTeamDoingSomething()
    {
        //If nightmare is playing, Player is not allowed to do anything.
        if (NightmareManager.Instance.NightmareIntroIsPlaying)
        {
            return true;
        }

        if (IsTeamDead)
        {
            return true;
        }

        // IsInChestView is not in this list on purpose: input must get through in chest view so
        // that Update can start the camera return.
        if (IsUsingRope || IsTeamDigging || IsEndMoving || IsLoadingScreen || IsTeamResting || IsMoving || IsRotating || IsFalling ||
            IsTeleporting || IsInNoteCreation || IsChestCameraAnimating || IsTeamFrozen || PauseGame.GameIsPaused || IsTeamStunned)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Plain setter for IsTeamUsingSpecialNavigation.
    /// </summary>
    public void IsTeamUsingNavGameplay(bool isUsing)
    {
        IsTeamUsingSpecialNavigation = isUsing;
    }


    #region Chest Camera Animation

    /// <summary>
    /// Chest view lasts until a movement key or ResetCharacter ends it.
    /// </summary>
    public void StartChestView()
    {
        StartCoroutine(AnimateChestCamera());
    }

    /// <summary>
    /// Moves the camera to a raised point in front of it with an eased slide and tilt.
    /// IsInChestView stays true after the move, so the next movement input returns the camera.
    /// </summary>
    IEnumerator AnimateChestCamera()
    {
        // These saved values are the only source for the later return, so they must be captured
        // before the camera moves.
        DefaultCamPosition = cameraTr.position;
        DefaultCamRotation = cameraTr.localRotation;

        Vector3 camPos = cameraTr.position;
        // The target is camMoveForChestX along the camera's forward axis plus camMoveForChestY
        // straight up: 3.75 ahead and 0.5 up with the defaults.
        Vector3 camEndPos = cameraTr.TransformDirection(Vector3.forward) * camMoveForChestX + camPos + Vector3.up * camMoveForChestY;

        Quaternion quaternionCam = cameraTr.localRotation;

        Vector3 currentRotation = new Vector3(camAngleForChest, Vector3.Angle(transform.forward, Vector3.forward), 0);
        Quaternion quaternionCamEnd = new Quaternion();
        // The target local rotation keeps only the pitch camAngleForChest, with zero yaw and roll.
        quaternionCamEnd.eulerAngles = new Vector3(currentRotation.x, 0, currentRotation.z);

        // IsChestCameraAnimating blocks input through IsTeamDoingSomething until the slide ends.
        IsInChestView = true;
        IsChestCameraAnimating = true;

        float currentLerpTime = 0;

        // t reaches 1 once defaultLerpTime has passed, which puts the camera exactly on the target
        // and ends the loop.
        while (Vector3.Distance(camEndPos, cameraTr.position) > 0.01f)
        {
            currentLerpTime += Time.deltaTime;

            if (currentLerpTime > defaultLerpTime)
            {
                currentLerpTime = defaultLerpTime;
            }

            float t = currentLerpTime / defaultLerpTime;
            // Sine ease-out: halfway through the time, t is sin(π/4) ≈ 0.71, so the camera slows
            // as it arrives.
            t = Mathf.Sin(t * Mathf.PI * 0.5f);

            cameraTr.position = Vector3.Lerp(camPos, camEndPos, t);
            cameraTr.localRotation = Quaternion.Slerp(quaternionCam, quaternionCamEnd, t);

            yield return null;
        }

        IsChestCameraAnimating = false;

        yield return null;
    }

    /// <summary>
    /// Same eased motion as AnimateChestCamera, run in reverse toward the saved default position
    /// and rotation.
    /// </summary>
    IEnumerator ResetCameraPosition()
    {
        Vector3 camPos = cameraTr.position;
        Vector3 camEndPos = DefaultCamPosition;

        Quaternion quaternionCamEnd = DefaultCamRotation;
        Quaternion quaternionCam = cameraTr.localRotation;

        float currentLerpTime = 0;

        // Blocks input during the return; ResetCameraTransform clears it.
        IsChestCameraAnimating = true;

        while (Vector3.Distance(camEndPos, cameraTr.position) > 0.01f)
        {
            currentLerpTime += Time.deltaTime;

            if (currentLerpTime > defaultLerpTime)
            {
                currentLerpTime = defaultLerpTime;
            }

            float t = currentLerpTime / defaultLerpTime;
            t = Mathf.Sin(t * Mathf.PI * 0.5f);

            cameraTr.position = Vector3.Lerp(camPos, camEndPos, t);
            cameraTr.localRotation = Quaternion.Slerp(quaternionCam, quaternionCamEnd, t);

            yield return null;
        }

        // Snaps the camera exactly to its defaults, clears both chest flags, then releases the
        // IsMoving that Update set.
        ResetCameraTransform();
        ResetPlayerBehaviour();

        yield return null;
    }

    /// <summary>
    /// Instant return used by ResetCharacter and at the end of ResetCameraPosition.
    /// </summary>
    void ResetCameraTransform()
    {
        cameraTr.position = DefaultCamPosition;
        cameraTr.localRotation = DefaultCamRotation;

        IsInChestView = false;
        IsChestCameraAnimating = false;
    }

    #endregion


    //Used to DOOR
    private bool ReturnPlayerFacingDoor()
    {
        // Casts 3 units from raycast height in the step direction against doorLayerMask. Turns,
        // climbs and Idle never count as facing a door.
        switch (playerDirection)
        {
            case PlayerDirection.Up:
                if (Physics.Raycast(playerTr.position + Vector3.up * rayCastHeigth, playerTr.TransformDirection(Vector3.forward), 3, doorLayerMask))
                {
                    return true;;
                }
                break;
            case PlayerDirection.Down:
                if (Physics.Raycast(playerTr.position + Vector3.up * rayCastHeigth, playerTr.TransformDirection(-Vector3.forward), 3, doorLayerMask))
                {
                    return true;
                }
                break;
            case PlayerDirection.Right:
                if (Physics.Raycast(playerTr.position + Vector3.up * rayCastHeigth, playerTr.TransformDirection(Vector3.right), 3, doorLayerMask))
                {
                    return true;
                }
                break;
            case PlayerDirection.Left:
                if (Physics.Raycast(playerTr.position + Vector3.up * rayCastHeigth, playerTr.TransformDirection(-Vector3.right), 3, doorLayerMask))
                {
                    return true;
                }
                break;
        }

        return false;
    }

    /// <summary>
    /// Returns true if there is a wall or a ladder right in front of the player.
    /// </summary>
    public bool IsCharacterInFrontOfWall()
    {
        // Always casts along the player's forward axis, whatever the current direction, up to
        // maxFrontColliderDistance; any Environment or Ladder hit counts.
        RaycastHit[] raycastHits = Physics.RaycastAll(playerTr.position + Vector3.up * rayCastHeigth, playerTr.forward, maxFrontColliderDistance);

        foreach (RaycastHit raycastHit in raycastHits)
        {
            if (raycastHit.transform.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Environment)) ||
                raycastHit.transform.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Ladder)))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// This function determines what happens when we move
    /// </summary>
    private bool ValidatePath(out GameObject goHit)
    {
        // Height change that a navigation object adds to the target tile; zero unless a navigation
        // object is hit.
        var navGridDistance = Vector3.zero;

        goHit = null;

        //DOOR
        if (ReturnPlayerFacingDoor())
        {
            // A door in the way refuses the step before any other check.
            return false;
        } 

        // The world-space direction of the step; it is zero for turns, so turn checks use the
        // player's own position.
        Vector3 directionVector = GetPlayerOrientationVector();
         
        #region Navigation Check

        NavigationGameplay navGameplay = null;
        // Navigation objects are looked for only while a special navigation mode is active and the
        // input is not a turn.
        if (NavigationManager.instance.CurrentNavigation != NavigationManager.NavigationType.None && !IsRotating)
		{
            // A hit here is passed back through goHit even if it carries no NavigationGameplay.
            if (Physics.Raycast(playerTr.position + Vector3.up * rayCastHeigth, directionVector, out RaycastHit hitInfo, 3f, navigationLayerMask))
            {
                goHit = hitInfo.transform.gameObject;
                navGameplay = goHit.GetComponentInChildren<NavigationGameplay>();

                // On ladders only forward movement may use an up-down navigation object; sideways
                // or backward steps into it are refused. Without a NavigationGameplay the step goes
                // on to SetMove, which logs the error and resets the move.
                if (navGameplay != null && directionVector != playerTr.TransformDirection(Vector3.forward))
                {
                    if (navGameplay.direction == NavigationGameplay.DirectionNav.UpDown 
                        && NavigationManager.instance.CurrentNavigation == NavigationManager.NavigationType.Ladders)
                    {
                        return false;
                    }
                }

                // A broken up-down object refuses even forward steps while on ladders.
                if (navGameplay != null && navGameplay.isBroken)
                {
                    if (navGameplay.direction == NavigationGameplay.DirectionNav.UpDown 
                        && NavigationManager.instance.CurrentNavigation == NavigationManager.NavigationType.Ladders)
                    {
                        return false;
                    }
                }

                // ClimbLevel moves the tile lookup below to the level the climb will end on.
                navGridDistance = navGameplay != null ? navGameplay.ClimbLevel : Vector3.zero;
            }
        }

        #endregion

        //We don't check falling ledge when taking the elevator.
        if (NavigationManager.instance.CurrentNavigation != NavigationManager.NavigationType.Elevator)
        {
            #region Is Ledge in Front of Us

            // The fall check runs only when nothing solid lies within 4 units ahead; a fall starts
            // its own coroutine and refuses the normal step.
            if (!ReturnIfValidDetection())
            {
                if (ReturnIsPlayerCanFallFromLedge(out int resultDistance, out bool hasTrapOpenedBelow, out float trapDepth))
                {
                    StartCoroutine(StartFallFromLedge(resultDistance, hasTrapOpenedBelow, trapDepth));

                    return false;
                }
            }

            #endregion

            #region Will We Bump Into Sthing

            // Set for any up-down object on ladders, which skips the obstacle scan. Non-forward
            // steps into such objects were already refused above.
            bool isMovingBackwardsOnLadder = false;

            if (navGameplay != null)
            {
                if (navGameplay.direction == NavigationGameplay.DirectionNav.UpDown 
                    && NavigationManager.instance.CurrentNavigation == NavigationManager.NavigationType.Ladders)
                {
                    //Bypass this check if it is a lader.
                    isMovingBackwardsOnLadder = true;
                }
            }

            if (!isMovingBackwardsOnLadder)
            {
                bool isValidLoS = true;

                //Check if we have something blocking us in front.
                RaycastHit[] raycastHits = Physics.RaycastAll(playerTr.position + Vector3.up * rayCastHeigth, directionVector, maxFrontColliderDistance);

                // Environment, NPC collision and enemies whose name contains "boss" in any case
                // block the step. Other enemies and untagged colliders do not.
                foreach (RaycastHit raycastHit in raycastHits)
                {
                    // A slope hit with a PlayerHeightDirection ends the scan and accepts the step,
                    // even if an earlier entry in the hit array was a blocker. RaycastAll does not
                    // sort its hits by distance.
                    if (raycastHit.transform.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.HeightModifier))) //If we have a weird slope
                    {
                        PlayerHeightDirection playerHeightDirection = raycastHit.collider.GetComponent<PlayerHeightDirection>();

                        if (playerHeightDirection != null)
                        {
                            playerHeightDirection.ReturnOrientationAndOffset();
                            isValidLoS = true;
                            break;
                        }
                    }
                    else if (raycastHit.transform.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Environment)) ||
                        raycastHit.transform.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.NPCCollision)) ||
                        (raycastHit.transform.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Enemy)) && raycastHit.transform.name.Contains("boss", System.StringComparison.InvariantCultureIgnoreCase)))
                    {
                        isValidLoS = false;
                    }
                }

                if (!isValidLoS)
                {
                    return false;
                }
            }

            #endregion
        }

        // Target is one grid step in the move direction plus any climb offset.
        Vector3 potentialPlayerPosition = playerTr.position + directionVector * gridSize + navGridDistance;

        //If this is rotation we should accept to rotate even if there is dmged tiles.
        var isValidTile = IsRotating ? true : TileManager.instance.ReturnIfTileIsAvailable(potentialPlayerPosition + ReturnPlayerOffsetPositionOnInclinedPlan());

        // True means the step may go ahead; for a navigation move goHit also carries the object
        // SetMove will use.
        return isValidTile;
    }

    /// <summary>
    /// This function returns if the player can fall.
    /// </summary>
    public bool ReturnIsPlayerCanFallFromLedge(out int resultDistance, out bool hasTrapOpenedBelow, out float trapDepth, bool isFromCameraCheck = false)
    {
        // The camera check probes one extra grid step forward along the player's facing.
        var camPlanOffset = isFromCameraCheck ? playerTr.forward * gridSize : Vector3.zero;
        // The probe starts one step ahead, at raycast height; for Idle or a turn the direction is
        // zero, so it probes under the player.
        var potentialPlayerPosition = playerTr.position + GetPlayerOrientationVector() * gridSize + Vector3.up * rayCastHeigth + camPlanOffset;
        var direction = playerTr.TransformDirection(Vector3.down);

        resultDistance = 0;

        hasTrapOpenedBelow = false;
        trapDepth = 0.0f;

        // No floor within maxDetectionFallDistance means no fall is reported.
        if (Physics.Raycast(potentialPlayerPosition, direction, out RaycastHit raycastHit1, maxDetectionFallDistance, groundLayerMask))
        {
            // Uses the distance from the hit point to the player's own position, horizontal offset
            // included, truncated to whole grid steps. With a 3-unit grid, a floor 6 below and 3
            // ahead is √45 ≈ 6.7 away: 6.7/3 = 2.24 truncates to 2, so resultDistance becomes −6.
            double tempRoundUp = System.Math.Truncate((double)(Vector3.Distance(raycastHit1.point, playerTr.transform.position) / gridSize));
            resultDistance = Mathf.RoundToInt((float)tempRoundUp * gridSize) * -1;

            // Counts as a ledge only if the floor is more than one grid step plus 0.1 below the
            // probe start.
            if (raycastHit1.distance > gridSize + offset)
            {
                // A trap below reports whether it is open and its vertical offset, which
                // StartFallFromLedge adds to the fall.
                if (raycastHit1.collider.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Trap)))
                {
                    TrapHoleSingle probablyTrapGameplay1 = raycastHit1.transform.GetComponent<TrapHoleSingle>();
                    hasTrapOpenedBelow = probablyTrapGameplay1.IsTrapOpened;
                    trapDepth = raycastHit1.transform.GetComponent<NavigationGameplay>().offsetVertical;
                }

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Converts the nullable elevation to a vertical vector; null gives no offset.
    /// </summary>
    public Vector3 ReturnPlayerOffsetPositionOnInclinedPlan()
    {
        return Vector3.up * (PlayerElevationOffset.HasValue ? PlayerElevationOffset.Value : 0);
    }

    /// <summary>
    /// Return false if there if the detection hits something else than what we have in raycastTagsToIgnore list.
    /// </summary>
    private bool ReturnIfValidDetection()
    {
        // Casts 4 units from raycast height in the step direction, then counts only the hits whose
        // tag is not in raycastTagsToIgnore.
        List<RaycastHit> raycastList = Physics.RaycastAll(playerTr.position + Vector3.up * rayCastHeigth, GetPlayerOrientationVector(), 4f).ToList();
  
        int raycastCount = raycastList.Count;

        for (int i = 0; i < raycastList.Count; i++)
        {
            if (raycastTagsToIgnore.Contains(raycastList[i].collider.tag)) //Just look for the ones not contained in this array.
            {
                raycastCount--;
            }
        }

        // False means only ignored triggers, or nothing, lie ahead, which is what lets
        // ValidatePath test for a ledge.
        if (raycastCount <= 0) //all good
        {
            return false;
        }

        return true;
    }

	/// <summary>
	/// FallCoroutine
	/// </summary>
	public IEnumerator StartFallFromLedge(float negativeDistance, bool hasTrapOpenedBelow = false, float trapDepth = 0f)
	{
        // Multiplier for how far ahead the camera looks while falling: 1.25 with the default
        // offsetLandFront.
        float PlayerFrontOffset = 1.0f + offsetLandFront;
        float CalculateFallingDistance;

        // Falls up to twice this distance deal no damage, and any landing is held to at most this
        // depth below the start.
        float noDmgMaxFallDistance = PlayerFormulas.ReturnNoDmgMaxFallDistance();

        // Example with a no-damage distance of 6: a drop of −9 is within 12, so the damaging
        // distance is 0 and StartFall gets the no-damage flag.
        if (Mathf.Abs(negativeDistance) <= noDmgMaxFallDistance * 2)
        {
            CalculateFallingDistance = 0;
        }
		else
		{
			CalculateFallingDistance = negativeDistance + noDmgMaxFallDistance;
		}

		// An open trap or a long drop uses trapDepth + drop + no-damage distance. With a distance
		// of 6, a −15 drop and no trap this gives −9.
		if(hasTrapOpenedBelow || Mathf.Abs(negativeDistance) > noDmgMaxFallDistance * 2)
		{
			CalculateFallingDistance = trapDepth + negativeDistance + noDmgMaxFallDistance;
		}

		// When the damaging distance is larger than the no-damage distance, the landing depth is
		// held to minus that distance: −9 with a distance of 6 holds the −15 drop to −6.
		if (Mathf.Abs(CalculateFallingDistance) > noDmgMaxFallDistance)
		{
			negativeDistance = -(int)noDmgMaxFallDistance;
		}
		
		// Set before the first yield, so the caller sees the fall at once and no other input
		// starts.
		IsFalling = true;

		Vector3 playerOrientation = GetPlayerOrientationVector();

        // The double negation cancels: the look point is orientation × 3 × PlayerFrontOffset
        // ahead, 3.75 units with the defaults.
        Vector3 addFwd = new Vector3(playerOrientation.x * (-3 * PlayerFrontOffset) * -1, 0, playerOrientation.z * (-3 * PlayerFrontOffset) * -1);
        Vector3 subBck = new Vector3(playerOrientation.x * -3 * -1, 0, playerOrientation.z * -3 * -1);

        Vector3 startPos = playerTr.position;
        Vector3 charViewTilePos = playerTr.position + addFwd;

        // Lands one 3-unit step ahead horizontally, down by the possibly held distance.
        Vector3 endPosition = new Vector3(playerTr.position.x + subBck.x, playerTr.position.y + negativeDistance,
            playerTr.position.z + subBck.z);

		// The target position is published before the fall animation starts.
		PlayerPositionManager.Instance.MyPlayer.PlayerMoveToPosition = endPosition;

		#region Lerp

		// Waits for the whole fall. The damage argument is the damaging distance plus the
		// no-damage distance, in grid steps, times damage per tile, cast to an int.
		yield return StartCoroutine(PlayerFall.StartFall(CalculateFallingDistance == 0, true, startPos, charViewTilePos, endPosition,
            CalculateFallingDistance, new Vector3(0, CalculateFallingDistance, 0),
            (int)((CalculateFallingDistance + noDmgMaxFallDistance) / gridSize * PlayerFormulas.ReturnFallDmgPerTile())));

		#endregion

		// Rounds the landing onto the grid and clears IsFalling and IsMoving so input resumes.
		ResetPlayerBehaviour();

		yield return null;
	}

	/// <summary>
	/// Sets the direction without running any checks or movement.
	/// </summary>
	public void UpdatePlayerPosition(PlayerDirection direction)
	{
		playerDirection = direction;
	}

    /// <summary>
    /// Moves the player along an arc from startPos to endPos. It leaves every flag alone and
    /// doesn't call ResetPlayerBehaviour.
    /// </summary>
    public IEnumerator PushBackPlayer(Vector3 startPos, Vector3 endPos, float pushedBackspeed = 5.0f, float elevationAmount = 0.0f)
    {
        float t = 0;

        // t grows by deltaTime × speed, so the default speed of 5 finishes in about 0.2 s.
        while (t < 1)
        {
            t += Time.deltaTime * pushedBackspeed;

            Vector3 pos = Vector3.Lerp(startPos, endPos, t);
            float sinusAmount = Mathf.Sin(t * Mathf.PI);
            // The height follows a straight lerp plus a sine bump that peaks at t = 0.5 with
            // elevationAmount.
            pos.y = Mathf.Lerp(startPos.y, endPos.y, t) + (sinusAmount * elevationAmount);
  
            playerTr.position = pos;

            yield return null;
        }

		yield return null;
    }

    #region Manage Pushback

    /// <summary>
    /// Casts from the last known logical position rather than the transform, distance + gridSize
    /// long; any collider that TagsList rejects refuses the push, and no hits means yes.
    /// </summary>
    public bool ReturnIfPlayerCanBePushed(Vector3 pushDirection, float distance)
    {
        // The extra grid step also checks the tile the push would end on.
        var rayCastHits = Physics.RaycastAll(PlayerPositionManager.Instance.MyPlayer.PlayerLastKnownPosition + Vector3.up * rayCastHeigth, pushDirection, distance + gridSize);

        foreach (RaycastHit hit in rayCastHits)
        {
            if (!TagsList.ReturnIfPlayerCanBePushed(hit.collider))
            {
                return false;
            }
        }

        return true;
    }

    #endregion

    #region Shake Camera Variables

    /// <summary>
    /// Shake du joueur
    /// </summary>
    public IEnumerator CameraShake()
    {
        // Captures the starting local position once so it can be restored exactly after the shake.
        float hitTime = Time.time;
        Vector3 cameraPosition = cameraTr.localPosition;
        float originalPositionX = cameraTr.localPosition.x;
        float originalPositionY = cameraTr.localPosition.y;
        float originalPositionZ = cameraTr.localPosition.z;

        // The loops run while this stays at zero or above, so the count of cycles is one more than
        // numberOfShakes.
        float shake = numberOfShakes;

        //This is "shake amplitude"
        float shakeDistance = startingShakeDistance;

        //This is "frenquency"
        float currentShakeSpeed = shakeSpeed;

        //This the decay
        float currentDecreasePercentage = decreasePercentage;

        // A missing WaterManager counts as dry land.
        bool isCameraUnderwater = WaterManager.Instance != null && WaterManager.Instance.IsPlayerInWater;

        if (isCameraUnderwater)
        {
            currentShakeSpeed = shakeSpeedUnderwater;
            currentDecreasePercentage = decreasePercentageUnderwater;
            shakeDistance = startingShakeDistanceUnderwater;
        }

        // Chooses the shake axis: Left or Right have |x| = 1, and round(1.1) = 1 selects X; Up,
        // Down and others give round(0.1) = 0, which selects Z.
        var orientation = Mathf.Round(Mathf.Abs(ReturnShakeOrientation().x) + offset);

        // Back and Left have a negative sum of components, so the shake starts in the opposite
        // sign.
        bool isBackwards = Vector3.Dot(ReturnShakeOrientation(), Vector3.one) < 0.0f;

        shakeDistance = shakeDistance * (isBackwards ? -1 : 1);

        #region    Shake loops

        // A fall takes priority over the direction and shakes on local Y at 1.25 times the
        // amplitude.
        if (IsFalling)
        {
            shakeDistance = shakeDistance * (isCameraUnderwater ? fallShakeDistanceModifierUnderwater : 1.0f);

            // Each frame adds sin(phase) × amplitude to a running position, so the camera sways
            // and comes back near its start over one cycle. Pausing stops the loop at once.
            while (shake >= 0 && !PauseGame.GameIsPaused)
            {
                float time = (Time.time - hitTime) * currentShakeSpeed;
                originalPositionY += Mathf.Sin(time) * shakeDistance * 1.25f;

                cameraTr.localPosition = new Vector3(cameraTr.localPosition.x, originalPositionY, cameraTr.localPosition.z);

                // When the phase passes 2π a cycle ends: the clock restarts, the amplitude shrinks
                // by the decay factor and one shake is used up.
                if (time > Mathf.PI * 2)
                {
                    hitTime = Time.time;
                    shakeDistance = shakeDistance * currentDecreasePercentage;
                    shake = shake - 1;
                }

                yield return null;
            }
        }
        else if (orientation == 1)
        {
            // Same cycle logic on local X for side bumps.
            while (shake >= 0 && !PauseGame.GameIsPaused)
            {
                float time = (Time.time - hitTime) * currentShakeSpeed;
                originalPositionX += Mathf.Sin(time) * shakeDistance;

                cameraTr.localPosition = new Vector3(originalPositionX, cameraTr.localPosition.y, cameraTr.localPosition.z);

                if (time > Mathf.PI * 2)
                {
                    hitTime = Time.time;
                    shakeDistance = shakeDistance * currentDecreasePercentage;
                    shake = shake - 1;
                }

                yield return null;
            }
        }
        else
        {
            // Same cycle logic on local Z for forward and backward bumps.
            while (shake >= 0 && !PauseGame.GameIsPaused)
            {
                float time = (Time.time - hitTime) * currentShakeSpeed;
                originalPositionZ += Mathf.Sin(time) * shakeDistance;

                cameraTr.localPosition = new Vector3(cameraTr.localPosition.x, cameraTr.localPosition.y, originalPositionZ);

                if (time > Mathf.PI * 2)
                {
                    hitTime = Time.time;
                    shakeDistance = shakeDistance * currentDecreasePercentage;
                    shake = shake - 1;
                }

                yield return null;
            }
        }

        #endregion

        //Loop is finished so we reset to original position.
        cameraTr.localPosition = cameraPosition;
        // Clears IsMoving, set by Update before the bump, so input resumes.
        ResetPlayerBehaviour();
    }

    #endregion

    #region Set Initial Move

    /// <summary>
    /// Starts the step chosen by Update. Given a navigation object while a special navigation mode
    /// is active, it runs that object's climb first and then a special Move; given null, it runs a
    /// plain Move.
    /// </summary>
    IEnumerator SetMove(GameObject goHit)
    {
        // Raised before anything moves, even if the step is then stopped for a missing component.
        PlayerIsMoving?.Invoke();

        // ValidatePath passes an object only in this same case, so a turn always arrives with
        // null.
        if (NavigationManager.instance.CurrentNavigation != NavigationManager.NavigationType.None && !IsRotating)
        {
            if (goHit != null)
            {
                NavigationGameplay navGameplay = goHit.GetComponentInChildren<NavigationGameplay>();

                if (navGameplay == null)
                {
                    Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "No NavigationGameplay component found!", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
                    ResetPlayerBehaviour();
                    yield break;
                }

                // The flag is false for the whole climb and turns true once the climb coroutine
                // has finished.
                navGameplay.HasPlayerReachedDestination = false;

                yield return StartCoroutine(navGameplay.Climb(true));

                navGameplay.HasPlayerReachedDestination = true;

                //Going upstairs or downstairs
                if (navGameplay.direction == NavigationGameplay.DirectionNav.Up ||
                    (navGameplay.direction == NavigationGameplay.DirectionNav.Down && NavigationManager.instance.CurrentNavigation != NavigationManager.NavigationType.Ladders) ||
                    navGameplay.direction == NavigationGameplay.DirectionNav.UpDown ||
                    (navGameplay.direction == NavigationGameplay.DirectionNav.Front || navGameplay.direction == NavigationGameplay.DirectionNav.Back))
                {
                    // Corridor navigation walks at normal speed to a normal end point; the other
                    // special modes go to the ladder end point.
                    StartCoroutine(Move(true, NavigationManager.instance.CurrentNavigation == NavigationManager.NavigationType.Corridor));
                }
            }
        }

        // A plain step or turn; a turn keeps the player in place, because the orientation vector
        // of a turn is zero.
        if (goHit == null)
        {
            StartCoroutine(Move(false, false));
        }

        yield return null;
    }

    #endregion

    #region Normal Move

    /// <summary>
    /// Lerps the player to the target (or rotates by 90°) at a speed set by load penalties and
    /// water, bobs the camera on normal walks, waits for streaming fades on special moves, then
    /// holds input for moveDelay through IsEndMoving.
    /// </summary>
    IEnumerator Move(bool isSpecialNav, bool isCorridor)
    {
        var current = 0f;
        float currentSpeedModifier = 1.0f;
        // Three units along the step direction plus the one-move ElevationOffset.
        Vector3 endPosition = SetPlayerPosition() + ElevationOffset;

        // Ladder-type navigation replaces the target with the ladder end point and doubles the
        // speed.
        if (isSpecialNav && !isCorridor)
        {
            endPosition = SetPlayerEndLadderPosition();
            currentSpeedModifier *= 2.0f; //Two times faster
        }

		// Publishes the target before the animation runs.
		PlayerPositionManager.Instance.MyPlayer.PlayerMoveToPosition = endPosition + ElevationOffset;

        // The offset is used by one move only.
        ElevationOffset = Vector3.zero;

        // The camera distance travelled feeds the head-bob phase below.
        Vector3 camLastPos = cameraTr.position;
        Vector3 camRot = cameraTr.localEulerAngles;
        float camDist = 0.0f;

        var startPosition = playerTr.position;

        // Current yaw rounded to a whole degree after adding offset: 269.45 becomes 269.55, which
        // rounds to 270, so the turn starts from a clean angle.
        var startRotation = System.Convert.ToSingle(System.Math.Round(playerTr.eulerAngles.y + offset, 0));
        var endRotation = startRotation + SetPlayerRotationFloat();

		// Penalties are percentages scaled by the per-character modifiers. If it reports 1 and 1
		// with both modifiers at 10, the bonus is (100 − 20) / 100 = 0.8, so the step takes 25%
		// longer.
		PlayerFormulas.ReturnTotalMovePenalties(out float calculatedModification, out float totalWeightLoad);
        totalWeightLoad *= modifierHeavyLoad;
        calculatedModification *= modifierDeadCharacter;
        currentPercentBonus = (fullPercentBonus - (totalWeightLoad + calculatedModification)) / fullPercentBonus;

        if (!isSpecialNav)
        {
            //Basic footsteps for classic walk.
            PlayerAudio.Instance.PlayFootSteps();
        }
		
        // The progress rate per second; current reaches 1 after 1/currentSpeed seconds.
        var currentSpeed = (moveSpeedChange / gridSize) * factor * currentPercentBonus * currentSpeedModifier;

        if (WaterManager.Instance.HazardType == WaterManager.HazardEnumType.Water)
        {
            currentSpeed *= WaterManager.Instance.UnderwaterWalkModifier;
        }

        // IsRotating is read every frame, which makes the same loop a turn when a turn key started
        // the move.
        while (current < 1)
        {
            if (!IsRotating)
            {
                current += Time.deltaTime * currentSpeed;

                playerTr.position = Vector3.Lerp(startPosition, endPosition, current);

                if (!isSpecialNav)
                {
                    // Head bob: pitch follows sin(distance × speed) × amount, and the Slerp factor
                    // grows with progress, so the tilt settles as the step ends.
                    camDist = camDist + (cameraTr.position - camLastPos).magnitude;
                    camLastPos = cameraTr.position;

                    camRot.x = Mathf.Sin(camDist * speed) * amount;

                    cameraTr.localRotation = Quaternion.Slerp(cameraTr.localRotation, Quaternion.Euler(camRot), current);
                }
            }
            else
            {
                // Turns run rotationSpeed times faster than steps and level the camera's yaw back
                // to zero.
                current += Time.deltaTime * currentSpeed * rotationSpeed;

                playerTr.rotation = Quaternion.Slerp(Quaternion.AngleAxis(startRotation, Vector3.up), Quaternion.AngleAxis(endRotation, Vector3.up), current);
                cameraTr.localRotation = Quaternion.Slerp(cameraTr.localRotation, Quaternion.AngleAxis(0, Vector3.up), current);
            }

            yield return null;
        }

        // After a special move the footsteps play late, once the player is in place.
        if (isSpecialNav)
        {
            //We play this last because it takes more time to load the bundle, so we wait for the player to be in position before playing.
            PlayerAudio.Instance.PlayFootSteps();

            #region   This is for Streaming Volumes that are pretty long. It fades the camera to avoid pop ins.

            // With a streaming volume active, the move asks for a fade and waits until
            // IsFadeCompleteForStreaming is set by other code, so the level can stream while the
            // screen is hidden.
            if (StreamingManager.Instance.CurrentStreamingVolume)
            {
                StreamLevelWithFade = true;
                RoundCameraRotation();

                while (!IsFadeCompleteForStreaming)
                {
                    yield return null;
                }

                StreamLevelWithFade = false;
            }

            #endregion

        }

        // Keeps input blocked through IsTeamDoingSomething after ResetPlayerBehaviour clears
        // IsMoving, until moveDelay has passed.
        IsEndMoving = true;

        RoundCameraRotation();
        ResetPlayerBehaviour();

        // For normal moves StreamLevelNoFade is true only during the delay window.
        SetStreamingLevelStatus(true, isSpecialNav);
        yield return new WaitForSeconds(moveDelay);
        SetStreamingLevelStatus(false, isSpecialNav);

        IsEndMoving = false;
    }

    /// <summary>
    /// Not applicable if there is a fade out.
    /// </summary>
    private void SetStreamingLevelStatus(bool allowStreaming, bool isSpecialNav)
    {
        // The net effect: normal moves set StreamLevelNoFade to allowStreaming, and special moves
        // leave it untouched.
        if (StreamingManager.Instance.CurrentStreamingVolume)
        {
            if (!StreamingManager.Instance.CurrentStreamingVolume.shouldWaitForStreamingActivation)
            {
                if (!isSpecialNav)
                {
                    StreamLevelNoFade = allowStreaming;
                }
            }
        }

        if (!isSpecialNav)
        {
            StreamLevelNoFade = allowStreaming;
        }
    }

    #endregion

    #region Player Rotation

    /// <summary>
    /// Common end for every step, turn, fall, shake and chest return. Position rounding is skipped
    /// in an elevator, and the PlayerMoved event fires last, after all flags are cleared.
    /// </summary>
    public void ResetPlayerBehaviour()
    {
        if(NavigationManager.instance.CurrentNavigation != NavigationManager.NavigationType.Elevator)
        {
            playerTr.position = Utils.RoundPosition(playerTr.position);
        } 

        // Snaps yaw to the nearest 90° and zeroes pitch and roll, so small Slerp errors do not add
        // up over many turns.
        RoundPlayerRotation();
        playerDirection = PlayerDirection.Idle;
        // Tells the mouse look a move finished before input is freed.
        simpleSmoothMouseLook.PlayerHasMoved();
        IsMoving = false;
        IsRotating = false;
        IsFalling = false;

        PlayerMoved?.Invoke();
    }

    /// <summary>
    /// One step of 3 units along the current direction; zero offset for turns and Idle.
    /// </summary>
    private Vector3 SetPlayerPosition()
    {
        Vector3 directionVector = GetPlayerOrientationVector();
        return playerTr.position + (directionVector * 3);
    }

    /// <summary>
    /// Step of endMoveClimbLadder along the current direction, used for ladder-type navigation.
    /// </summary>
    private Vector3 SetPlayerEndLadderPosition()
    {
        Vector3 directionVector = GetPlayerOrientationVector();
        return playerTr.position + (directionVector * endMoveClimbLadder);
    }

    /// <summary>
    /// Yaw change for the current direction: +90 right, −90 left, 0 for all others.
    /// </summary>
    private float SetPlayerRotationFloat()
    {
        switch (playerDirection)
        {
            case PlayerDirection.RotateRight:
                return 90;
            case PlayerDirection.RotateLeft:
                return -90;
            default:
                return 0;
        }
    }

    /// <summary>
    /// World axes, not player-relative; CameraShake uses them for the bump axis and sign, and
    /// turns, climbs and Idle give zero.
    /// </summary>
    private Vector3 ReturnShakeOrientation()
    {
        switch (playerDirection)
        {
            case PlayerDirection.Up:
                return Vector3.forward;
            case PlayerDirection.Down:
                return Vector3.back;
            case PlayerDirection.Left:
                return Vector3.left;
            case PlayerDirection.Right:
                return Vector3.right;
        }

        return Vector3.zero;
    }

    /// <summary>
    /// Used mainly for navigation to determine what is its direction
    /// </summary>
    public Vector3 GetPlayerOrientationVector()
    {
        // Player-relative directions; ClimbUp and ClimbDown use the player's local up and down,
        // and turns and Idle give zero.
        switch (playerDirection)
        {
            case PlayerDirection.Up:
                return playerTr.TransformDirection(Vector3.forward);
            case PlayerDirection.Down:
                return playerTr.TransformDirection(Vector3.back);
            case PlayerDirection.Left:
                return playerTr.TransformDirection(Vector3.left);
            case PlayerDirection.Right:
                return playerTr.TransformDirection(Vector3.right);
            case PlayerDirection.ClimbUp:
                return playerTr.TransformDirection(Vector3.up);
            case PlayerDirection.ClimbDown:
                return playerTr.TransformDirection(Vector3.down);
            default:
                return Vector3.zero;
        }
    }

    #endregion

    #region Rotations

    /// <summary>
    /// Helper to round the rotation per 90 degrees. Needed with smooth mouse look.
    /// </summary>
    private void RoundCameraRotation()
    {
        // Each camera Euler angle snaps to a multiple of 90: a pitch of 3.2 becomes 0 and 358
        // becomes 360, so mouse-look drift is removed after a move.
        Vector3 rotation = cameraTr.localEulerAngles;

        rotation.x = Mathf.Round(rotation.x / 90) * 90;
        rotation.y = Mathf.Round(rotation.y / 90) * 90;
        rotation.z = Mathf.Round(rotation.z / 90) * 90;

        cameraTr.localEulerAngles = rotation;
    }

    /// <summary>
    /// Helper to round the rotation per 90 degrees
    /// </summary>
    private void RoundPlayerRotation()
    {
        // Reads the yaw from this object's transform and writes it to playerTr.
        Vector3 rotation = transform.eulerAngles;

        rotation.x = 0;
        rotation.y = Mathf.Round(rotation.y / 90) * 90;
        rotation.z = 0;

        playerTr.transform.eulerAngles = rotation;
    }

    #endregion

    #region DrawHelper

    /// <summary>
    /// Draws the object's current local axes at length 2 beside the world axes at length 1 in a
    /// darker shade, so rotation drift is visible in the editor.
    /// </summary>
    private void OnDrawGizmos()
    {
        Color color;
        
        //green
        color = Color.green;
        // Green has its green channel lowered from 1 to 0.5 for the world-axis line.
        DrawHelperAtCenter(transform.up, color, 2);
        //debug original direction
        color.g -= 0.5f;
        DrawHelperAtCenter(Vector3.up, color, 1);


        //blue
        color = Color.blue;
        DrawHelperAtCenter(transform.forward, color, 2);
        //debug original direction
        color.b -= 0.5f;
        DrawHelperAtCenter(Vector3.forward, color, 1);


        //red
        color = Color.red;
        DrawHelperAtCenter(transform.right, color, 2);
        //debug original direction
        color.r -= 0.5f;
        DrawHelperAtCenter(Vector3.right, color, 1);
    }

    /// <summary>
    /// Draws a line from the object's position along direction × scale.
    /// </summary>
    private void DrawHelperAtCenter(Vector3 direction, Color color, float scale)
    {
        Gizmos.color = color;
        Vector3 destination = transform.position + direction * scale;
        Gizmos.DrawLine(transform.position, destination);
    }

    #endregion

    #region Variables

    /// <summary>
    /// Starts at 100 but Move overwrites it with a 0–1 fraction of full speed.
    /// </summary>
    [HideInInspector]
    public float currentPercentBonus = fullPercentBonus;

    /// <summary>
    /// Percent of speed lost per overloaded character, applied to the weight figure in Move.
    /// </summary>
    [SerializeField, Header("Movement Penalties in %"), Tooltip("Modifier when a character is overloaded (applicable per character)")]
    private float modifierHeavyLoad = 10f;

    /// <summary>
    /// Percent of speed lost per dead character, applied to the penalty figure in Move.
    /// </summary>
    [SerializeField, Tooltip("Modifier when a character is dead (applicable per character)")]
    private float modifierDeadCharacter = 10f;

    /// <summary>
    /// Enum names that must match scene tag strings exactly. Hits with these tags do not count as
    /// something ahead in ReturnIfValidDetection.
    /// </summary>
    private List<string> raycastTagsToIgnore = new List<string>
        {
            TagsList.TagsLists.AreaLocation.ToString(),
            TagsList.TagsLists.StreamingVolume.ToString(),
            TagsList.TagsLists.Ambiances.ToString(),
            TagsList.TagsLists.AudioSetGroundTile.ToString(),
            TagsList.TagsLists.SceneContainer.ToString(),
            TagsList.TagsLists.SceneContainerCollider.ToString(), 
            TagsList.TagsLists.PlayerWaterTrigger.ToString()
        };

    /// <summary>
    /// Range of the forward wall scans in IsCharacterInFrontOfWall and ValidatePath.
    /// </summary>
    [SerializeField, Tooltip("Max distance to detect a wall")]
    private float maxFrontColliderDistance = 3f;

    [Tooltip("Offset added to prevent small assets to simulate a false distance")]
    public float offsetDetectionJump = 0.5f;

    [Tooltip("Speed to climb the ladder")]
	public float climbLadderSpeed = 2f;

    [Tooltip("Speed Modifier for using Stairs. Value under 1 will slow down the player's speed.")]
    public float stairsSpeedModifier = 0.85f;

    [Tooltip("Speed Modifier for using long corridors (to allow proper streaming). Value under 1 will slow down the player's speed.")]
    public float corridorSpeedModifier = 0.85f;

    /// <summary>
    /// Used by StartFallFromLedge to push the look point ahead of the landing tile.
    /// </summary>
    [Range(0f, 1f)]
    [Tooltip("% Added to Fron position to allow nice curve when falling")]
    public float offsetLandFront = 0.25f;

    /// <summary>
    /// Floors deeper than this below the ledge probe are not found, so no fall is reported.
    /// </summary>
    [Tooltip("Maximum distance for the raycast to check if there is another floor below the ledge")]
    public float maxDetectionFallDistance = 33f;

    #endregion
}
