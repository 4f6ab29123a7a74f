using UnityEngine;

using System.Collections;
using System.Collections.Generic;

/// <summary>
/// This scripts handles the logic of the Rotating Platform button logic (Mine track area for example).
/// </summary>
public class RotatingPlatform : Gameplay
{
    [Header("Rotating Platform Variables")]

    [Tooltip("Do we want the platform to move (back & forth) each time we interact with a button / lever type.")]
    [SerializeField] private bool isPlatformPingPong;
    [Tooltip("Do we want the platform to always move / rotate in the same direction (for example the rotating bridge).")]
    [SerializeField] private bool isPlatformAlwaysRotating;

    [Tooltip("The default rotation angle.")]
    [SerializeField] private float defaultRotationAngle = 90f;

    [Tooltip("Used only when the platform needs to update the Tile for walkability.\n Not used for decoration items like mine tracks (no impact on walkability).")]
    [SerializeField] [Space(8f)] private Transform[] platformPositions;

    [SerializeField] private float rotationSpeed;
    [SerializeField] private AudioClip platformStop;
    [SerializeField] private AudioClip platformMove;
    [SerializeField] private AudioSource audioSource;

    [Header("Linked Loot items in case the player drops them")]
    [Tooltip("Link the LootAutoParenting prefab so the loot items can be updated and saved")]
    [SerializeField] [Space(6f)] private LootAutoParenting lootAutoParenting;

    [Tooltip("Extra items to rotate IN-SYNC with the platform. Will start and stop at the same time as the moving plaftorm.")]
    [Header("Extra Moving Items")]
    [SerializeField] [Space(6f)] private List<Gameplay> rotateGameplayItems;

    //used for pingpong effect
    private Quaternion StartRotationPingPong;
    private Quaternion EndRotationPingPong;

    /// <summary>
    /// Method to set the rotation and the tiles walkability after the Gameplay script has started.
    /// </summary>
    public override void GameplayAfterStart()
    {
        Vector3 rotatingPlatformSavedRotation = GamePlayController.Instance.ReturnGameplayRotation(this);

        //Remove the Tiles from the dictionnary before rotating the item (so there's not issues on walkability) 
        UpdateTilePositions(false);
        // Tiles under the platform are taken out before the saved rotation is applied and added
        // back after, so the dictionary never keeps positions the platform no longer covers.
        rotatingPoint.eulerAngles = rotatingPlatformSavedRotation;

        //Update the Tiles positions after.
        UpdateTilePositions(true);

        SetRotationPingPong();
    }

    /// <summary>
    /// Sets the start and end rotations used by the ping-pong movement.
    /// </summary>
    private void SetRotationPingPong()
    {
        // When every linked trigger is on, the first ping-pong swing goes back by the default
        // angle. Otherwise it goes forward by it. With 90 and a saved Y of 0, that means 0 to -90
        // or 0 to 90.
        bool isAllGameplayTriggered = GamePlayController.Instance.ConfirmTriggerGameplayRequirement(this);
        if (isAllGameplayTriggered == true)
        {
            StartRotationPingPong = Quaternion.Euler(rotatingPoint.eulerAngles);
            EndRotationPingPong = Quaternion.Euler(new Vector3(rotatingPoint.eulerAngles.x, rotatingPoint.eulerAngles.y - defaultRotationAngle, rotatingPoint.eulerAngles.z));
        }
        else
        {
            StartRotationPingPong = Quaternion.Euler(rotatingPoint.eulerAngles);
            EndRotationPingPong = Quaternion.Euler(new Vector3(rotatingPoint.eulerAngles.x, rotatingPoint.eulerAngles.y + defaultRotationAngle, rotatingPoint.eulerAngles.z));
        }
    }

    /// <summary>
    /// Override from the Gameplay class
    /// </summary>
    public override void UpdateGamePlay()
    {
        // An interaction while the platform is still turning is ignored; otherwise any other
        // coroutine is stopped so two rotations never run at once.
        if (IsAnimating)
        {
            return;
        }
        StopAllCoroutines();

        if (this.gameObject.activeInHierarchy)
        {
            StartCoroutine(Animate());
        }
    }

    // Disabling the object stops the rotation, so a later interaction is taken again.
    public override void GameplayAfterOnDisable()
    {
        base.GameplayAfterOnDisable();
        IsAnimating = false;
    }

    /// <summary>
    /// Animates the Y rotation of the platform
    /// </summary>
    /// <returns></returns>
    public override IEnumerator Animate()
    {

        bool isAllGameplayTriggered = GamePlayController.Instance.ConfirmTriggerGameplayRequirement(this);
        // A one-way platform only turns once all of its triggers are on. Ping-pong and
        // always-rotating platforms turn on every interaction.
        if (isAllGameplayTriggered == false && !isPlatformPingPong && !isPlatformAlwaysRotating)
        {
            yield break;
        }

        // This waits a single frame and then carries on. It does not wait for a running animation
        // to finish.
        if (IsAnimating)
        {
            yield return null;
        }
        IsAnimating = true;

        //Remove the Terrain positions to avoid conflict with movements of the platform
        UpdateTilePositions(false);

        float _timeStartedLerping = Time.time;
        // rotationSpeed is the duration in seconds, not a rate. With 2, the slerp goes from 0 to 1
        // over two seconds.
        float timeTakenDuringLerp = rotationSpeed;

        Quaternion startRot = Quaternion.Euler(rotatingPoint.eulerAngles);
        // By default each move adds defaultRotationAngle to Y, so an always-rotating platform
        // keeps turning the same way.
        Quaternion endRot = Quaternion.Euler(new Vector3(rotatingPoint.eulerAngles.x, rotatingPoint.eulerAngles.y + defaultRotationAngle, rotatingPoint.eulerAngles.z));

        audioSource.clip = platformMove;
        audioSource.Play();

        //Rotate items in sync
        RotateExtraItemsInSync();

        if (isPlatformPingPong)
        {
            startRot = StartRotationPingPong;
            endRot = EndRotationPingPong;
        }

        while (IsAnimating)
        {
            float rotationLerpCompletion = (Time.time - _timeStartedLerping) / timeTakenDuringLerp;
            // The completion can go past 1 on the last frame. Quaternion.Slerp clamps it, so the
            // platform stops exactly at endRot.
            rotatingPoint.transform.rotation = Quaternion.Slerp(startRot, endRot, rotationLerpCompletion);

            if (rotationLerpCompletion >= 1f)
            {
                IsAnimating = false;
            }

            yield return null;
        }

        RotateExtraItemsInSync();

        if (isPlatformPingPong)
        {
            // The ends are swapped so the next interaction swings back to where this one began.
            EndRotationPingPong = StartRotationPingPong;
            StartRotationPingPong = Quaternion.Euler(rotatingPoint.eulerAngles);
        }

        audioSource.clip = platformStop;
        audioSource.Play();

        //Update the rotation of the platform in the dictionnary for future saving
        GamePlayController.Instance.UpdateGameplayRotation(this, rotatingPoint.eulerAngles);

        //Lastly update the Terrain positions 
        UpdateTilePositions(true);

        //If there are loot items linked to the gameplay item, update their positon (using Parenting in this case)
        if (lootAutoParenting)
        {
            lootAutoParenting.UpdateLootPositionOnEndMovement();
        }
    }

    /// <summary>
    /// Method to rotate other items in the stage
    /// </summary>
    private void RotateExtraItemsInSync()
    {
        // A null list skips the extra items. An empty list gives the same result.
        if (rotateGameplayItems == null)
            return;

        for (int cnt = 0; cnt < rotateGameplayItems.Count; cnt++)
        {
            rotateGameplayItems[cnt].UpdateGamePlay();
        }
    }


    /// <summary>
    /// Update and add/remove the tile location to account for the platform rotation.
    /// </summary>
    private void UpdateTilePositions(bool isEnabled)
    {
        if (platformPositions == null)
            return;

        // Each transform stands for one walkable tile, read at its world position after rotating.
        // Removing a tile also sends out a walk-state change, and adding one does not.
        foreach (Transform platformPos in platformPositions)
        {
            if (isEnabled == false)
            {
                TileManager.instance.RemoveTileFromDictionary(platformPos.position);
                TileManager.instance.InvokeTileWalkStateHasChanged(platformPos.position);
            }
            else
                TileManager.instance.AddTilesToDictionary(platformPos.position);

        }
    }
}
