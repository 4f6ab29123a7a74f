/*
 * Lets the player push, pull or rotate a grid object. OnMouseDownReady locks player movement and
 * starts RotateItem or MoveItem. IsMovingOrRotating allows only one operation at a time. MoveItem
 * checks the target against movableAreaBounds and TileManager, then moves tile occupancy. It lerps
 * player and object one step together while the camera dollies in, shakes and plays audio.
 * ResetPlayer then records the item with SerializationManager and releases the player. Rejected
 * moves go through ForceShakeAndReset instead, which plays a forbidden sound and shakes the
 * camera.
 */
using EZCameraShake;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
public class Movable : NavigationGameplay
{
    #region VARIABLES
    [SerializeField]
    AudioClip[] pushMovable;
    [SerializeField]
    AudioClip[] rotateMovable;
    /// <summary>
    /// Found in AfterOnEnable, including inactive children. PlayAudio and StopAudio rely on it
    /// being present.
    /// </summary>
    AudioSource AudioSource;

    /// <summary>
    /// Set the distance the camera will move in
    /// </summary>
    [SerializeField, Tooltip("How much of a distance we bring it closer to the pushable item"), Header("Camera")]
    float setCameraDistance = -1.25f;
    /// <summary>
    /// Sets up the Movable Area limits in order to know if the player can move the item
    /// </summary>
    Vector3 MovablePositionForBounds { get; set; }
    Transform camTransform;
    /// <summary>
    /// The camera's local position captured in AssignTransforms. MoveCamera zooms in from it and
    /// returns to it, so the camera always settles here after a move.
    /// </summary>
    Vector3 camLocalPos;
    [SerializeField]
    float cameraSpeed = 4f;

    [Tooltip("The group is set by the Movable Rotation Activator.")]
    public Transform extraRotatingGroup;
    [Tooltip("The VFX effect for the rotation. Is assigned by the Movable Rotator Activator")]
    public GameObject vfxEffectForRotation;

    [SerializeField, Header("Audio")]
    bool shouldPauseWhilePushing = true;

    /// <summary>
    /// Pause after the lerp and shake stop, before the camera pulls back.
    /// </summary>
    [SerializeField]
    float delayBeforeMoveEnd = 0.2f;

    /// <summary>
    /// Pause between the camera starting its dolly and the object starting to move.
    /// </summary>
    [SerializeField]
    float delayBeforeMoveStart = 0.2f;

    [Header("Pushable / Pullable item")]
    public Transform pushableItem;
    public TextMeshPro debugTextInfo;

    /// <summary>
    /// is the player is currently moving or rotating the object
    /// </summary>
    bool IsMovingOrRotating { get; set; }

    [SerializeField]
    bool shakeCamera = true;
    [SerializeField, ConditionalHide("shakeCamera", true)]
    float magniture = 0.15f;
    [SerializeField, ConditionalHide("shakeCamera", true)]
    float roughness = 6f;
    [SerializeField, ConditionalHide("shakeCamera", true)]
    float fadeInShake = 0.5f;


    [ConditionalHide("canRotate", true), Tooltip("When true, the item will not rotate when enabled")]
    public bool disableRotationOnEnable;
    public BoxCollider movableAreaBounds;
    [Tooltip("When true, the item must NOT be placed on a specific tile in order to work")]
    public bool isNotPlaceableItem;

    [ConditionalHide("isNotPlaceableItem", true), Tooltip("When true, the light is directional and has a direction and the movable light must be touching the receptacle")]
    public bool isDirectionLight;

    [HideInInspector]
    public MovableState.MovableStates currentMovableStates;
    /// <summary>
    /// Starts as None, so the first move always counts as a change of direction for the rotating
    /// items.
    /// </summary>
    MovableState.MovableStates lastMovableStates = MovableState.MovableStates.None;

    [Header("Can customize the speed at which the object rotates.")]
    [Range(0f, 1f)]
    public float rotationSpeedModifier = 0.5f;

    Vector3 endPositionPlayer;
    Vector3 checkPositionPushable;
    Vector3 startPosition;

    /// <summary>
    /// Add here any items that will animate depending on the movement of rotating the item
    /// </summary>
    public List<RotateGameplayItem> myRotatingAnimatedItems = new List<RotateGameplayItem>();
    /// <summary>
    /// Cleared after the first RotateAnimatedItems call. Only the first use can set the initial
    /// animation frame.
    /// </summary>
    bool isFirstTimeUse = true;


    #endregion

    #region ROTATION CHECKS
    /// <summary>
    /// This areas haveto be checked with movable objects tehre is
    /// </summary>
    [Header("Section to delimit the movable area + if the item is \"rotatable\"")]
    public bool canRotate = true;

    [ConditionalHide("canRotate", true)]
    public bool canPush = true;
    [ConditionalHide("canRotate", true)]
    public bool canPull = true;
    #endregion


    #region ONENABLE
    public override void AfterOnEnable()
    {
        base.AfterOnEnable();

        // The item's save Id comes from its GUIDGenerator, which must be on the same object.
        _Id = GetComponent<GUIDGenerator>()._id;

        AudioSource = GetComponentInChildren<AudioSource>(true);
    }
    #endregion


    #region START

    /// <summary>
    /// Adds the movable item to the list and Saves the orientation
    /// 
    /// integrated with <seealso cref="MovableState.MovableStates"/>
    /// </summary>
    /// <returns></returns>
    public override IEnumerator AssignTransforms()
    {
        base.AssignTransforms();
        // Registers this item with the save system. ResetPlayer later reports each finished move
        // or rotation through ItemMoved.
        SerializationManager.Instance.AddItemToMovableList(this);

        if(isDirectionLight && !GetComponent<MovableLight>())
        {
            Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.Error, "No MovableLight component is available for the setup!");
        }
        //Sets movement to false for Light objects that are not placeable
        if (isNotPlaceableItem && GetComponent<MovableLight>() == null)
        {
            // A non-placeable item without a MovableLight loses its BoxCollider.
            GetComponent<BoxCollider>().enabled = false;

        }

        if (movableAreaBounds == null)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "Box collider Bounding not found for movable items");
        }

        // Caches the main camera. MoveCamera moves this transform's local position.
        camTransform = Camera.main.transform;
        camLocalPos = camTransform.localPosition;


        yield return null;
    }

    #region TRANSFORM SETUP + DEBUG INFO
    /// <summary>
    /// Used mostly when a serialized mechanism is used and after puzzles update the movable item to a new position
    /// Check any of the save mechanism such as <see cref="MantelpieceSaveMechanism"/>, <see cref="JarPiecesSave"/>
    /// </summary>
    public void UpdatePositionOnReload(Vector3 positionOnReload, Quaternion rotationOnReload)
    {
        // Uses the same true/false pattern as MoveItem for the tile being left and the tile being
        // entered. The tile updates run before the transform moves, so transform.position is still
        // the old cell.
        TileManager.instance.UpdateTileStateInDictionary(transform.position, true);
        TileManager.instance.UpdateTileStateInDictionary(positionOnReload, false);
        transform.position = positionOnReload;
        transform.rotation = rotationOnReload;
    }
    /// <summary>
    /// Updates the text in the movable object, for visualization only
    /// </summary>
    public void UpdateIconText()
    {
        if (debugTextInfo == null)
        {
            return;
        }
        // Rotate shows empty text when rotation is disabled. Any other state leaves the text
        // unchanged.
        switch (currentMovableStates)
        {
            case MovableState.MovableStates.Push:
                debugTextInfo.text = "Push";
                break;

            case MovableState.MovableStates.Pull:
                debugTextInfo.text = "Pull";
                break;

            case MovableState.MovableStates.Rotate:
                if (canRotate)
                {
                    debugTextInfo.text = "Rotate";
                }
                else
                {
                    debugTextInfo.text = "";
                }
                break;
            default:
                break;
        }
    }

    #endregion

    #endregion
    #region MOVEMENTS STATES
    /// <summary>
    /// From <seealso cref="PlayerMovement"/>
    /// </summary>
    /// <param name="movableStates"></param>
    public void OnMouseDownReady(MovableState.MovableStates movableStates)
    {
        // Player input stays blocked until ResetPlayer or ForceShakeAndReset sets IsMoving back to
        // false.
        PlayerMovement.Instance.IsMoving = true;
        if (movableStates == MovableState.MovableStates.Rotate)
            StartCoroutine(RotateItem());
        else
            StartCoroutine(MoveItem(movableStates));
    }
    IEnumerator RotateItem()
    {
        if (IsMovingOrRotating)
            yield break;

        // A non-rotatable item still resets the player, so the click does not leave movement
        // locked.
        if (!canRotate)
        {
            ResetPlayer();
            yield break;
        }

        IsMovingOrRotating = true;


        float t = 0;

        // The target adds 90 degrees to the current yaw. Each rotation turns the object a quarter
        // turn.
        Quaternion newrotation = Quaternion.Euler(transform.rotation.eulerAngles.x,
            transform.rotation.eulerAngles.y + 90f, transform.rotation.eulerAngles.z);

        PlayAudio(false);

        if (vfxEffectForRotation != null)
        {

            Utils.SetVFXEffects(vfxEffectForRotation, true);
        }
        while (t < 1f)
        {

            // With (moveSpeedChange / gridSize) * factor equal to 2 and a modifier of 0.5, t grows
            // by Time.deltaTime each frame and reaches 1 in about one second.
            t += Time.deltaTime * (moveSpeedChange / gridSize) * factor * rotationSpeedModifier;

            // Slerp starts from the current rotation rather than a fixed start, so each frame
            // covers a growing share of what is left. The 1-degree check ends the loop early once
            // the object is close.
            transform.rotation = Quaternion.Slerp(transform.rotation, newrotation, t);

            if (extraRotatingGroup != null)
            {
                extraRotatingGroup.rotation = Quaternion.Slerp(extraRotatingGroup.rotation, newrotation, t);
            }

            if (Quaternion.Angle(transform.rotation, newrotation) <= 1)
                t = 1;

            yield return null;
        }

        StopAudio();

        // Snaps to the exact target so no small leftover angle builds up over many turns.
        transform.rotation = newrotation;

        if (extraRotatingGroup != null)
        {
            extraRotatingGroup.rotation = newrotation;
        }

        // ResetPlayer runs before the busy flag clears, so a new click cannot start until the save
        // and player release are done.
        ResetPlayer();
        IsMovingOrRotating = false;

        yield return null;
    }
    /// <summary>
    /// Well, Move it, move it...! 
    /// The pushableItem moves and the player follows it in the direction of the movement.
    /// The MovableState doesn'work for rotation. Is a separate thing, for more custom effects
    /// </summary>
    /// <param name="movableStates"></param>
    /// <returns></returns>
    IEnumerator MoveItem(MovableState.MovableStates movableStates)
    {
        if (IsMovingOrRotating)
            yield break;

        IsMovingOrRotating = true;

        currentMovableStates = movableStates;

        if (currentMovableStates == MovableState.MovableStates.Push)
        {
            // With the player at the origin facing +z, the player ends at (0,0,3) where the object
            // stood. The tile checked is (0,0,6), where the object will land.
            endPositionPlayer = playerTr.position + playerTr.TransformDirection(Vector3.forward) * 3f;
            checkPositionPushable = playerTr.position + playerTr.TransformDirection(Vector3.forward) * 6f;
            MovablePositionForBounds = checkPositionPushable;
        }
        else if (currentMovableStates == MovableState.MovableStates.Pull)
        {
            // The player steps back from the origin to (0,0,-3), and that tile must be free. The
            // object moves from (0,0,3) to the player's current spot, so the bounds test uses
            // playerTr.position.
            endPositionPlayer = playerTr.position - playerTr.TransformDirection(Vector3.forward) * 3f;
            checkPositionPushable = endPositionPlayer;
            MovablePositionForBounds = playerTr.position;
        }

        // Both the bounds test and the tile test must pass before any tile state changes. A
        // rejection leaves occupancy untouched.
        startPosition = playerTr.position;

        if (!movableAreaBounds.bounds.Contains(MovablePositionForBounds))
        {
            yield return StartCoroutine(ForceShakeAndReset());
            yield break;
        }

        if (!TileManager.instance.ReturnIfTileIsAvailable(checkPositionPushable))
        {
            yield return StartCoroutine(ForceShakeAndReset());
            yield break;

        }

        // Frees the object's current tile, then marks its destination as taken. For a pull the
        // destination is the player's current position. InvokeTileWalkStateHasChanged notifies
        // listeners of the new walk state.
        TileManager.instance.UpdateTileStateInDictionary(transform.position, true);

        if (currentMovableStates == MovableState.MovableStates.Push)
        {
            TileManager.instance.UpdateTileStateInDictionary(checkPositionPushable, false);
            TileManager.instance.InvokeTileWalkStateHasChanged(checkPositionPushable);
        }
        else if (currentMovableStates == MovableState.MovableStates.Pull)
        {
            TileManager.instance.UpdateTileStateInDictionary(playerTr.position, false);
            TileManager.instance.InvokeTileWalkStateHasChanged(playerTr.position);
        }

        float t = 0;
        int incPause = 0;

        // The camera dolly runs alongside the move and is not awaited.
        StartCoroutine(MoveCamera(true));

        yield return new WaitForSeconds(delayBeforeMoveStart);

        PlayAudio(true);

        if (shakeCamera)
            StartCoroutine(ShakeCamera());

        // isStarting is true only when this move's direction differs from the previous one.
        RotateAnimatedItems(currentMovableStates == MovableState.MovableStates.Push, lastMovableStates != currentMovableStates);

        lastMovableStates = currentMovableStates;
        //Lerping between points the object and between the player and object
        while (t < 1f)
        {


            // Uses the same speed formula as rotation but without rotationSpeedModifier.
            t += Time.deltaTime * (moveSpeedChange / gridSize) * factor;

            playerTr.position = Vector3.Lerp(startPosition, endPositionPlayer, t);
            // The object is placed 3 units in front of the player each frame. Pushing or pulling,
            // it stays directly ahead of the player.
            transform.position = playerTr.position + playerTr.TransformDirection(Vector3.forward) * 3f;

            if (shouldPauseWhilePushing)
            {
                // When shouldPauseWhilePushing is set, the push clip replays once at t >= 0.33 and
                // once at t >= 0.66. Each replay is followed by a 0.25 s pause. incPause keeps
                // them in order and one time each, which adds about 0.5 s to the move.
                if (t >= 0.33f && incPause == 0)
                {
                    PlayAudio(true);

                    incPause = 1;
                    yield return new WaitForSeconds(0.25f);
                }
                else
                if (t >= 0.66f && incPause == 1)
                {
                    PlayAudio(true);
                    incPause = 2;
                    yield return new WaitForSeconds(0.25f);
                }
            }

            yield return null;
        }

        // Passing false for isStarting tells the rotating items the move has ended.
        RotateAnimatedItems(currentMovableStates == MovableState.MovableStates.Push, false);

        StopAudio();

        if (shakeCamera)
            StopShake();

        yield return new WaitForSeconds(delayBeforeMoveEnd);

        // Waits for the camera to return before the player is released.
        yield return StartCoroutine(MoveCamera(false));

        ResetPlayer();
        IsMovingOrRotating = false;

        yield return null;
    }
    /// <summary>
    /// Calls the <see cref="AnimatedGameplayItems"/> or <see cref="RotateGameplayItem"/>.
    /// 
    /// Updates initial frame if it's the first time it triggers
    /// </summary>
    /// <param name="isRotatingForward"></param>
    /// <param name="isStarting"></param>
    void RotateAnimatedItems(bool isRotatingForward, bool isStarting)
    {
        for (int i = 0; i < myRotatingAnimatedItems.Count; i++)
        {
            // Only a first use that rotates backward, such as a pull, sets each item's initial
            // animation frame.
            if (isFirstTimeUse && !isRotatingForward)
                myRotatingAnimatedItems[i].SetInitialAnimationRotationFrame();

            myRotatingAnimatedItems[i].SetRotateItem(isRotatingForward, isStarting);
        }

        isFirstTimeUse = false;
    }

    /// <summary>
    /// Moves the camera in or out
    /// </summary>
    /// <param name="isIn"></param>
    /// <returns></returns>
    IEnumerator MoveCamera(bool isIn)
    {

        // Zooming in goes from camLocalPos to camLocalPos minus forward times setCameraDistance.
        // With -1.25 that is 1.25 units along local +z. Zooming out goes from wherever the camera
        // is back to camLocalPos.
        Vector3 camStartPos = isIn ? camLocalPos : camTransform.localPosition;
        Vector3 camEndPos = isIn ? camLocalPos - Vector3.forward * setCameraDistance : camLocalPos;

        float t = 0;

        while (t <= 1)
        {
            // With cameraSpeed 4 the lerp lasts about 0.25 s. Vector3.Lerp clamps t, so the last
            // frame lands exactly on the end position.
            t += Time.deltaTime * cameraSpeed;

            camTransform.localPosition = Vector3.Lerp(camStartPos, camEndPos, t);

            yield return null;
        }
        yield return null;
    }
    #endregion


    #region AUDIO

    void PlayAudio(bool isPushing)
    {
        if (isPushing)
        {
            // Picks a random clip. The int overload of Random.Range excludes its upper bound, so
            // any index is valid, but each array needs at least one clip.
            AudioSource.clip = pushMovable[UnityEngine.Random.Range(0, pushMovable.Length)];
        }
        else
        {
            AudioSource.clip = rotateMovable[UnityEngine.Random.Range(0, rotateMovable.Length)];
        }

        AudioSource.Play();
    }

    void StopAudio()
    {        
        AudioSource.Stop();     
    }

    #endregion


    #region MISC

    /// <summary>
    /// This creates the forbidden movement shake
    /// </summary>
    /// <returns></returns>
    IEnumerator ForceShakeAndReset()
    {
        // A rejected pull calls UpdatePlayerPosition with Down. A rejected push or any other state
        // uses Up.
        if (currentMovableStates == MovableState.MovableStates.Pull)
        {
            PlayerMovement.Instance.UpdatePlayerPosition(PlayerMovement.PlayerDirection.Down);
        }
        else
        {
            PlayerMovement.Instance.UpdatePlayerPosition(PlayerMovement.PlayerDirection.Up);
        }

        UIAudioManager.Instance.PlayForbiddenItem();
        // The player stays locked until the camera shake finishes.
        yield return StartCoroutine(PlayerMovement.Instance.CameraShake());

        // This path releases the player directly rather than through ResetPlayer, so no ItemMoved
        // save or position update happens for a move that did not take place.
        PlayerMovement.Instance.IsMoving = false;
        IsMovingOrRotating = false;
        yield return null;
    }

    /// <summary>
    /// starts the shake
    /// </summary>
    /// <returns></returns>
    IEnumerator ShakeCamera()
    {
        // Starts a sustained shake with the serialized magnitude, roughness and fade-in. StopShake
        // ends it after the move loop.
        CameraShaker.Instance.StartCustomShake(magniture, roughness, fadeInShake);
        yield return null;
    }

    /// <summary>
    /// Stops the shake
    /// </summary>
    void StopShake()
    {
        CameraShaker.Instance.StopCustomShake();
    }
    /// <summary>
    /// Active the PlayerMovement Thing
    /// </summary>
    void ResetPlayer()
    {
        // Runs after both moves and rotations, so the saved state always reflects the latest
        // transform.
        SerializationManager.Instance.ItemMoved(this);
        PlayerMovement.Instance.IsMoving = false;
        PlayerPositionManager.Instance.UpdatePlayerPosition();
    }
    #endregion
}
