using ProtoBuf;
using UnityEngine;
using PixelCrushers.DialogueSystem;
using PixelCrushers;

/// <summary>
/// linked to teleport script that requires player to stay a specific amount of time in the bounds 
/// of the trigger in order to start the teleportation events: To move the teleport to multiple marks, etc.
/// NOTE: Only 1 player is required to be in the bounds in order to trigger the move
/// </summary>
[System.Serializable, ProtoContract]
public class TeleportPlayer : Gameplay
{
    /// <summary>
    /// Moving or static teleport whose state follows the gameplay requirements, or
    /// isTeleportEnabled when no gameplay is linked.
    /// </summary>
    [Tooltip("If true, the player will not be teleported")]
    public bool isTeleportIgnorePlayer;

    [Tooltip("If true, the teleport will be silent")]
    public bool isTeleportSilent;

    [PixelCrushers.HelpBox("** WARNING **, The teleport is managed by the switch. isTeleportEnabled should be set only if not linked to a gameplay.", PixelCrushers.HelpBoxMessageType.Warning)]
    [Tooltip("If we assign the teleport to another gameobject (key, lever, etc.) we need to disable the teleport")]
    public bool isTeleportEnabled;

    [Tooltip("Do we want to hide the visual but still teleport the player")]
    public bool isTeleportHidden;

    [Tooltip("Is the teleport moving? If so, we need to set the points")]
    public bool isTeleportMoving;

    [ConditionalHide("isTeleportMoving", true)]
    public TeleportMove teleportMoveScript;

    public GameObject teleportTrigger;

    public GameObject[] teleportEffects;

    public Transform teleportDestination;

    [Tooltip("If false the player will follow the arrow orientation")]
    public bool shouldKeepPlayerOrientation;

    private Transform playerTransform;
    private TeleportTrigger teleportTriggerScript = null;

    public override void GameplayAfterStart()
    {
        // The player and trigger script are cached here, before base init, because
        // SetTeleportState needs them.
        playerTransform = PlayerPositionManager.Player.transform;
        teleportTriggerScript = teleportTrigger.GetComponent<TeleportTrigger>();

        if(isTeleportHidden)
        {
            foreach (var item in teleportEffects)
            {
                item.SetActive(false);
            }

            foreach (var audioSource in GetComponentsInChildren<AudioSource>())
            {
                audioSource.Stop();
            }
        }

        //Initialize Conditions
        base.GameplayAfterStart();

        //In order to decipher that the first reload shouldn't apply the reverseBehaviour.
        if (IsGamePlayReadyOnReload == false)
        {
            IsGamePlayActive = isTeleportEnabled;
            SetTeleportState();
        }
    }

    public override void EnableGameplayOnReload()
    {
        UpdateGamePlay();
    }

    /// <summary>
    /// Funtion that enable/disable each teleport behaviour based on gameplay status requirements
    /// </summary>
    public override void UpdateGamePlay()
    {
        //Validate all conditions
        IsGamePlayActive = GamePlayController.Instance.ConfirmTriggerGameplayRequirement(this);

        SetTeleportState();
    }

    private void SetTeleportState()
    {
        // A static teleport only toggles its trigger object and audio.
        if(!isTeleportMoving)
        {
            UpdateTeleportTriggerScript(IsGamePlayActive);
            return;
        }

        if (!isTeleportEnabled)
        {
            // The order depends on whether the trigger is already active: an active trigger is
            // moved first, an inactive one is switched on before moving starts.
            if (teleportTrigger.activeSelf)
            {
                teleportMoveScript.UpdateGamePlay(IsGamePlayActive);
                UpdateTeleportTriggerScript(IsGamePlayActive);
                return;
            }

            UpdateTeleportTriggerScript(IsGamePlayActive);
            teleportMoveScript.UpdateGamePlay(IsGamePlayActive);
            return;
        }
        // When manually enabled, only the movement follows the gameplay state and the trigger
        // stays as it is.
        teleportMoveScript.UpdateGamePlay(IsGamePlayActive);    
    }

    private void UpdateTeleportTriggerScript(bool isEnabled)
    {
        teleportTrigger.SetActive(isEnabled);
        teleportTriggerScript.EnableTeleportAudioLoopFromGameplay(isEnabled);
    }

    /// <summary>
    /// Function used to teleport player to new location
    /// </summary>
    public void SetTeleportPlayerDestination()
    {
        // The flag is set around the position change and cleared right after, so code reading it
        // during the update sees a teleport in progress.
        PlayerMovement.Instance.IsTeleporting = true;

        playerTransform.position = teleportDestination.position;

        if(!shouldKeepPlayerOrientation) playerTransform.rotation = teleportDestination.rotation;

        // Records the new position after the move.
        PlayerPositionManager.Instance.UpdatePlayerPosition();

        PlayerMovement.Instance.IsTeleporting = false;
    }
}
