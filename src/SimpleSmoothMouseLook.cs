/*
 * Drives a camera that turns while the right mouse button is held and eases back to a stored rest
 * rotation afterwards. Each frame, Update passes a chain of game-state guards and then runs one of
 * three modes. Free look adds smoothed mouse movement to yaw and pitch and may slide the camera's
 * parent over a hole ahead. Item tilt pitches the view toward a fixed angle while the player
 * touches a projectile at a wall or ledge. Recentering returns the view to rest, and flags carry
 * the current mode from frame to frame.
 */
using System.Collections;
using UnityEngine;

public class SimpleSmoothMouseLook : MonoBehaviour
{

#pragma warning disable IDE1006 // Styles d'affectation de noms

    #region Camera move variables	
    /// <summary>
    /// _mouseAbsolute is the yaw (x) and pitch (y) in degrees summed over the current look session.
    /// It is zeroed when a session starts and when recentering ends.
    /// </summary>
    private Vector2 _mouseAbsolute;
    private Vector2 _smoothMouse;

    /// <summary>
    /// Only x is read, as the pitch in degrees that MoveCameraDown eases toward.
    /// </summary>
    [SerializeField]
    private Vector2 clampLookItemDownInDegrees = new Vector2(-7f, 0f);//we can look at the item only if the camera is above the item
    [SerializeField]
    private float cameraTimeToLookatItem = 0.5f;
    [Header("Properties for moving camera if touching an item")]
    [SerializeField]
    private ProjectilePushCollider projectilePushCollider;
    [Header("Properties for moving camera when close to hole")]
    [SerializeField]
    [Tooltip("When facing a hole, we will move the camera forward to see it")]
    private float forwardOffsetTraps = 2.25f;
    [Tooltip("When facing a trap, we will move the camera forward to see the trap hole and the bottom")]
    [SerializeField]
    private float forwardOffsetTrapsHole = 2.75f;
    [SerializeField]
    private float cameraForwardTimeToReachAboveHole = 2f;
    [SerializeField]
    private float cameraTimeToRecenter = 0.5f;
    /// <summary>
    /// Separate SmoothDamp velocities for the forward slide, the slide back and the rotation. They
    /// must persist across frames for the easing to stay continuous.
    /// </summary>
    private Vector3 cameraForwardVelocity = Vector3.zero;
    private Vector3 cameraBackwardVelocity = Vector3.zero;
    private Vector3 cameraAngleVelocity = Vector3.zero;
    /// <summary>
    /// Example with defaults: clampInDegrees (360, 180) starts the forward slide once pitch reaches
    /// -90 (0.5 × 180) while yaw stays within ±144 (0.4 × 360).
    /// </summary>
    [Range(0f, 1f)]
    [SerializeField]
    [Tooltip("Max X Angle in % before the camera moves above the hole based on clampInDegrees values")]
    private float lookAboveHoleAngleInPercentX = 0.4f;
    [SerializeField]
    [Range(0f, 1f)]
    [Tooltip("Max Y Angle in % before the camera moves above the hole based on clampInDegrees values")]
    private float lookAboveHoleAngleInPercentY = 0.5f;

    /// <summary>
    /// Converted with Quaternion.Euler into the base orientation that look and tilt rotations are
    /// built around.
    /// </summary>
    public Vector2 targetDirection;
    public Vector2 targetCharacterDirection;
    [Header("General variables for camera movements")]
    public Vector2 clampInDegrees = new Vector2(360f, 180f);
    public Vector2 sensitivity = new Vector2(2f, 2f);
    /// <summary>
    /// Smoothing both scales the raw delta and sets the lerp factor 1/smoothing, so a value of 1
    /// applies the delta times sensitivity at once.
    /// </summary>
    public Vector2 smoothing = new Vector2(3f, 3f);

    /// <summary>
    /// _cameraReturnToCenter marks a look or tilt in progress, so the first frame without one
    /// starts recentering. saveCurrentCamPosition is true when the next right-click frame opens a
    /// new session.
    /// </summary>
    private bool _cameraReturnToCenter;
    private bool saveCurrentCamPosition = true;
    private GameObject playerCam;
    /// <summary>
    /// Rest rotation captured by PlayerHasMoved. Recentering eases back to it.
    /// </summary>
    private Quaternion camRotation;
    public bool inversedYAxis;
    /// <summary>
    /// Set when recentering begins and cleared when it completes.
    /// </summary>
    [HideInInspector]
    public bool isCameraMovingBack;
    [SerializeField]
    private bool disableFreeLookOnShake = true;
    [Tooltip("This option should only be set to false when in the Main Menu!")]
    [SerializeField]
    private bool isCameraOnCharacter = true;
    [SerializeField]
    [Tooltip("What is the min delay before the player can use the cam when the game is loaded")]
    private float minDelayBeforeCamActivation = 1f;
    #region Public variables
    private bool IsPlayerCloseToHole { get; set; } = false;
    private bool IsPlayerCloseToTrapHole { get; set; } = false;
    private bool IsCameraLookingDownForItems { get; set; } = false;
    private bool ShouldMoveCameraLookingDownForItems { get; set; } = false;
    /// <summary>
    /// Falls back to this object while the field is unset, so reads before Start completes still
    /// find a transform.
    /// </summary>
    private GameObject PlayerCam
    {
        get
        {
            if (playerCam == null)
                return this.gameObject;
            else
                return playerCam;
        }
        set => playerCam = value;
    }
    /// <summary>
    /// The setter copies the value to the shaker so both hold the same free-look state.
    /// </summary>
    public bool IsCameraInMouseLookAround
    {
        get => isCameraInMouseLookAround;
        set
        {
            isCameraInMouseLookAround = value;
            CameraShaker.IsCameraInMouseLookAround = value;
        }
    }
    bool isCameraInMouseLookAround;
    /// <summary>
    /// True while the camera eases back to rest. Right-click look is refused during that time, and
    /// the flag clears once the rotation is within 0.1 degrees.
    /// </summary>
    public bool IfCameraReturnToCenterIgnoreMouseClick
    {
        get => ifCameraReturnToCenterIgnoreMouseClick;
        set
        {
            ifCameraReturnToCenterIgnoreMouseClick = value;
            CameraShaker.IfCameraReturnToCenterIgnoreMouseClick = value;
        }
    }
    bool ifCameraReturnToCenterIgnoreMouseClick;
    [SerializeField]
    private EZCameraShake.CameraShaker CameraShaker;
    #endregion
    /// <summary>
    /// Update does nothing until Time.time passes this value.
    /// </summary>
    float timeBeforeActivation;
    #endregion

    #region Init Functions
    /// <summary>
    /// As a coroutine, when on the character it waits frame by frame for the player position to be
    /// set. It then records the rest rotation and opens input minDelayBeforeCamActivation seconds
    /// later.
    /// </summary>
    IEnumerator Start()
    {
        // The extra 10 seconds keeps Update idle during the wait. Update also rechecks
        // isPlayerPositionSet itself.
        timeBeforeActivation = minDelayBeforeCamActivation + Time.time + 10;
        if (isCameraOnCharacter)
            while (!PlayerPositionManager.Instance.isPlayerPositionSet)
                yield return null;

        PlayerCam = this.gameObject;
        PlayerHasMoved();

        timeBeforeActivation = minDelayBeforeCamActivation + Time.time;
    }
    /// <summary>
    /// Rebases the rest rotation on the camera's current rotation and refreshes
    /// ShouldMoveCameraLookingDownForItems.
    /// </summary>
    public void PlayerHasMoved()
    {
        camRotation = PlayerCam.transform.rotation;
        ShouldMoveCameraDown();
    }
    #endregion
    void Update()
    {
        //Check if we can use the cam...
        if (timeBeforeActivation > Time.time)
            return;

        //Check if Player Exist
        if (PlayerPositionManager.Instance == null)
            return;

        if (!PlayerPositionManager.Instance.isPlayerPositionSet)
            return;

        if (PlayerMovement.Instance == null)
            return;

        if (PlayerMovement.Instance != null)
            if (PlayerMovement.Instance.IsTeamDoingSomething() || PlayerMovement.Instance.IsInChestView || PlayerMovement.Instance.IsLoadingScreen || PauseGame.GameIsPaused)
                return;

        if (LevelManager.Instance == null)
            return;

        if (!LevelManager.Instance.IsLevelReady || !LevelManager.Instance.IsLevelReadyForInteraction)
            return;

        //We don't want to start looking in circle if the cursor is over an UI element or if we are leaving mouse look
        if (UIUtils.IsCursorOverUserInterface() && !IfCameraReturnToCenterIgnoreMouseClick && !_cameraReturnToCenter && !ShouldMoveCameraLookingDownForItems)
            return;

        // With disableFreeLookOnShake set, any active shake suspends all camera handling,
        // recentering included.
        if (CameraShaker.ShakeInstances.Count > 0 && disableFreeLookOnShake)
            return;

        bool isMapOpened = false;
        // Only the in-game camera reads the world map. Elsewhere the map counts as closed.
        if (isCameraOnCharacter)
            isMapOpened = WorldMapDisplay.instance.IsMapOpened;

        bool isRightClickPressed = Input.GetKey(KeyCode.Mouse1);
        bool canMoveCamera = !IfCameraReturnToCenterIgnoreMouseClick && !isMapOpened;
        // With the cursor over UI during an item tilt, right-click is ignored so the tilt goes on.
        bool shouldntMoveCamera = UIUtils.IsCursorOverUserInterface() && IsCameraLookingDownForItems;

        if (isRightClickPressed && canMoveCamera && !shouldntMoveCamera)
        {
            // First frame of a look session: stop running coroutines, probe once for a hole ahead,
            // and restart the summed angles from zero.
            if (saveCurrentCamPosition)
            {
                StopAllCoroutines();
                saveCurrentCamPosition = false;
                IsCameraLookingDownForItems = false;
                IsPlayerCloseToHole = ReturnIfPlayerHitsHole(out bool isTrapHole);
                IsPlayerCloseToTrapHole = isTrapHole;
                IsCameraInMouseLookAround = true;
                _mouseAbsolute = Vector2.zero;
            }

            _cameraReturnToCenter = true;

            Quaternion targetOrientation = Quaternion.Euler(targetDirection);

            Vector2 mouseDelta;
            if (inversedYAxis)
                mouseDelta = new Vector2(Input.GetAxisRaw("Mouse X"), -Input.GetAxisRaw("Mouse Y"));
            else
                mouseDelta = new Vector2(Input.GetAxisRaw("Mouse X"), Input.GetAxisRaw("Mouse Y"));

            // Example with defaults: a raw Mouse X of 1 becomes 6 after scaling by 2 × 3. The lerp
            // by 1/3 from 0 makes the first step 2 degrees, and a steady input approaches 6
            // degrees per frame.
            mouseDelta = Vector2.Scale(mouseDelta, new Vector2(sensitivity.x * smoothing.x, sensitivity.y * smoothing.y));

            _smoothMouse.x = Mathf.Lerp(_smoothMouse.x, mouseDelta.x, 1f / smoothing.x);
            _smoothMouse.y = Mathf.Lerp(_smoothMouse.y, mouseDelta.y, 1f / smoothing.y);
            _mouseAbsolute += _smoothMouse;

            if (clampInDegrees.x < 360)
                _mouseAbsolute.x = Mathf.Clamp(_mouseAbsolute.x, -clampInDegrees.x, clampInDegrees.x);

            // Pitch is built from the summed y before its clamp below, so that clamp bounds the
            // value carried into later frames.
            var xRotation = Quaternion.AngleAxis(-_mouseAbsolute.y, targetOrientation * Vector3.right);
            transform.localRotation = xRotation;

            if (clampInDegrees.y < 360)
                _mouseAbsolute.y = Mathf.Clamp(_mouseAbsolute.y, -clampInDegrees.y, clampInDegrees.y);

            // The result is pitch about the base orientation's right axis, then the base
            // orientation, then yaw about world up expressed in local space.
            transform.localRotation *= targetOrientation;

            var yRotation = Quaternion.AngleAxis(_mouseAbsolute.x, transform.InverseTransformDirection(Vector3.up));
            transform.localRotation *= yRotation;

            // During special navigation the camera still turns, but its parent is never slid
            // toward a hole.
            if (PlayerMovement.Instance.IsTeamUsingSpecialNavigation)
                return;

            // Looking far enough down toward a detected hole slides the parent forward to the
            // trap-hole or plain-hole offset. Any other angle eases it back to its origin.
            if (IsPlayerCloseToHole && _mouseAbsolute.y <= -clampInDegrees.y * lookAboveHoleAngleInPercentY && Mathf.Abs(_mouseAbsolute.x) <= Mathf.Abs(clampInDegrees.x) * lookAboveHoleAngleInPercentX)
                transform.parent.localPosition = Vector3.SmoothDamp(transform.parent.localPosition, new Vector3(0, 0, IsPlayerCloseToTrapHole ? forwardOffsetTrapsHole : forwardOffsetTraps), ref cameraForwardVelocity, cameraForwardTimeToReachAboveHole);
            else if (IsPlayerCloseToHole)
                transform.parent.localPosition = Vector3.SmoothDamp(transform.parent.localPosition, Vector3.zero, ref cameraBackwardVelocity, cameraForwardTimeToReachAboveHole);

            // Keeps the shaker's stored camera position in step with the parent.
            CameraShaker.CurrentCameraLocalPosition = transform.parent.localPosition;
        }
        else
        {
            // Item tilt runs only outside free look and recentering. Setting _cameraReturnToCenter
            // makes the camera recenter once the condition stops holding.
            if (!IsCameraInMouseLookAround && !IfCameraReturnToCenterIgnoreMouseClick && ShouldMoveCameraDown() && !isMapOpened)
            {
                _cameraReturnToCenter = true;
                saveCurrentCamPosition = true;
                IsCameraLookingDownForItems = true;
                MoveCameraDown();
            }
            else if (IfCameraReturnToCenterIgnoreMouseClick)
            {
                // Recentering moves the parent to its origin and the rotation toward camRotation,
                // both over cameraTimeToRecenter.
                transform.parent.localPosition = Vector3.SmoothDamp(transform.parent.localPosition, Vector3.zero, ref cameraBackwardVelocity, cameraTimeToRecenter);
                CameraShaker.CurrentCameraLocalPosition = transform.parent.localPosition;
                transform.rotation = Utils.SmoothDampQuaternion(PlayerCam.transform.rotation, camRotation, ref cameraAngleVelocity, cameraTimeToRecenter);

                //se fini
                if (Quaternion.Angle(PlayerCam.transform.rotation, camRotation) <= 0.1f)
                {
                    // Within 0.1 degrees, the camera snaps exactly to rest and the session state
                    // resets, which re-enables right-click look.
                    transform.parent.localPosition = Vector3.zero;
                    CameraShaker.CurrentCameraLocalPosition = Vector3.zero;
                    transform.rotation = camRotation;
                    _mouseAbsolute = Vector2.zero;
                    isCameraMovingBack = false;
                    saveCurrentCamPosition = true;
                    IsPlayerCloseToHole = false;
                    IfCameraReturnToCenterIgnoreMouseClick = false;
                }
            }
            else if (_cameraReturnToCenter)
            {
                // First frame after a look or tilt ends: only flags change here, and the easing
                // back begins next frame in the recentering branch.
                isCameraMovingBack = true;
                IfCameraReturnToCenterIgnoreMouseClick = true;
                _cameraReturnToCenter = false;
                IsCameraInMouseLookAround = false;
                IsCameraLookingDownForItems = false;
            }
        }
    }

    /// <summary>
    /// True when the player touches a projectile and faces a wall or can fall from a ledge, outside
    /// special navigation. The result is also stored for the UI guard in Update, and the ledge
    /// check's out values are discarded.
    /// </summary>
    private bool ShouldMoveCameraDown()
    {
        ShouldMoveCameraLookingDownForItems = projectilePushCollider.IsPlayerTouchingProjectile() && (PlayerMovement.Instance.IsCharacterInFrontOfWall() || PlayerMovement.Instance.ReturnIsPlayerCanFallFromLedge(out int playerDirectionIndex, out bool isRayCastBlocked, out float distance, true)) && !PlayerMovement.Instance.IsTeamUsingSpecialNavigation;
        return ShouldMoveCameraLookingDownForItems;
    }

    /// <summary>
    /// Each call eases the local rotation toward a target holding only a pitch of
    /// clampLookItemDownInDegrees.x about the base orientation's right axis. Update calls it on
    /// every frame the tilt condition holds.
    /// </summary>
    private void MoveCameraDown()
    {
        Quaternion targetOrientation = Quaternion.Euler(targetDirection);
        var xRotation = Quaternion.AngleAxis(clampLookItemDownInDegrees.x, targetOrientation * Vector3.right);
        transform.localRotation = Utils.SmoothDampQuaternion(PlayerCam.transform.localRotation, xRotation, ref cameraAngleVelocity, cameraTimeToLookatItem);
    }
    /// <summary>
    /// A forward ray of 4 units from the player at ray height lets any object it hits decide the
    /// result. With no hit, a downward ray from one grid cell ahead on the ground mask reports a
    /// hole when ground lies more than 3 units below, or when an opened trap is hit. No ground hit
    /// means no hole.
    /// </summary>
    private bool ReturnIfPlayerHitsHole(out bool isTrapHole)
    {
        PlayerMovement playerMovement = PlayerMovement.Instance;
        Vector3 playerForward = playerMovement.playerTr.TransformDirection(Vector3.forward);
        Vector3 pos = playerMovement.playerTr.position + playerForward * playerMovement.gridSize + Vector3.up * playerMovement.rayCastHeigth;
        Vector3 playerDown = playerMovement.playerTr.TransformDirection(Vector3.down);
        isTrapHole = false;
        if (Physics.Raycast(playerMovement.playerTr.position + Vector3.up * playerMovement.rayCastHeigth, playerMovement.playerTr.TransformDirection(Vector3.forward), out RaycastHit hitForward, 4))
        {
            return IsNavigationElement(hitForward.transform.gameObject, playerMovement.playerTr.position + playerForward * playerMovement.gridSize);
        }
        else
        {
            if (Physics.Raycast(pos, playerDown, out RaycastHit hit, playerMovement.maxDetectionFallDistance, playerMovement.groundLayerMask))
            {
                if (hit.distance > 3)
                    return true;
                else if (hit.transform.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Trap)))
                {
                    // A Trap-tagged hit without TrapHoleSingle, or with a closed trap, counts as
                    // solid ground.
                    TrapHoleSingle trap = hit.transform.GetComponent<TrapHoleSingle>();
                    if (trap == null || !trap.IsTrapOpened)
                        return false;

                    isTrapHole = true;
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// A forward hit means no hole unless it carries NavigationGameplay. An elevator then counts as
    /// a hole when the tile one cell ahead is unavailable, and any other navigation element counts
    /// when its direction is Down.
    /// </summary>
    private bool IsNavigationElement(GameObject goHit, Vector3 forwardPos)
    {
        NavigationGameplay nav = goHit.GetComponent<NavigationGameplay>();
        if (nav != null)
        {
            if (goHit.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Elevator)))
            {
                if (TileManager.instance.ReturnIfTileIsAvailable(forwardPos))
                    return false;
                else
                    return true;
            }
            else if (nav.direction == NavigationGameplay.DirectionNav.Down)
                return true;
        }
        return false;
    }
#pragma warning restore IDE1006 // Styles d'affectation de noms
}
