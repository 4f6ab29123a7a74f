/*
 * Knocks the player back from a source, with a stun and optional damage. PushBackPlayer shows the
 * stun effect, applies damage, then starts Push. Push picks the direction away from the source and
 * checks tiles along it, falling back to four fixed directions. It moves the player only if the
 * end tile is free, then waits out the stun before clearing it. IsPushingPlayer blocks overlapping
 * pushes, and OnDisable lifts the stun if the coroutine is cut short.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PushPlayer : MonoBehaviour
{
    [SerializeField]
    private int dmgsOnPushSuccess = 50;

    [SerializeField]
    private float stunDuration = 1.5f;

    [Tooltip("Is set to true if the boss is doing damages when pushing the player")]
    public bool isDoingDamages;

    [SerializeField]
    private float pushBackElevation = 0.5f;

    /// <summary>
    /// Number of tiles the player travels, each one gridSize long.
    /// </summary>
    [SerializeField]
    private int nbOfPushedBackTiles = 1;
    [SerializeField]
    private float pushedBackspeed = 2.5f;

    [Tooltip("If pushed away, but nothing is actually on the tile, we should reset the tile, otherwise (if a column for example) we shouldn't reset the tile.")]
    [SerializeField]
    private bool shouldResetPlayerTileWalkability = true;


    bool IsPushingPlayer
    {
        get;
        set;
    }

    private void OnDisable()
    {
        // Disabling stops the push coroutine before its end, so its stun and camera effect are
        // lifted here.
        if (IsPushingPlayer)
        {
            CameraEffects.Instance.TriggerStunEffect(false);
            PlayerMovement.Instance.IsTeamStunned = false;
        }
        IsPushingPlayer = false;
    }

    /// <summary>
    /// The stun effect and damage come before Push's guard, so they apply even while a push is
    /// already running.
    /// </summary>
    public void PushBackPlayer(Transform pushSource)
    {
        StunPlayer();
        if (isDoingDamages)
        {
            DamagePlayer();
        }
        StartCoroutine(Push(pushSource));
    }

    System.Collections.IEnumerator Push(Transform pushSource)
    {
        if (IsPushingPlayer)
        {
            yield break;
        }
        IsPushingPlayer = true;

        // The height difference is dropped so the push stays flat. Example: player at (2,0,0) and
        // source at (0,1,0) give (2,-1,0), then (2,0,0), then (1,0,0); with 1 tile and gridSize 2,
        // newPos is (4,0,0) and distance is 2.
        Vector3 dir = PlayerPositionManager.Instance.MyPlayer.PlayerLastKnownPosition - pushSource.position;
        dir.y = 0;
        dir.Normalize();
        Vector3 newPos = PlayerPositionManager.Instance.MyPlayer.PlayerLastKnownPosition + dir * nbOfPushedBackTiles * PlayerMovement.Instance.gridSize;
        // This distance is reused unchanged for the fallback directions.
        float distance = Vector3.Distance(PlayerPositionManager.Instance.MyPlayer.PlayerLastKnownPosition, newPos);

        bool isAbleToBePushed = PlayerMovement.Instance.ReturnIfPlayerCanBePushed(dir, distance);     

        // IsPathCleared walks a direction local to the player, so the push direction is turned into the
        // player's space first.
        if (!IsPathCleared(PlayerMovement.Instance.playerTr.InverseTransformDirection(dir), out newPos) || !isAbleToBePushed)
        {
            // Across the four corners, find the first cleared path and push the player in that path!
            List<Vector3> playerAroundDirection = new List<Vector3>() { Vector3.back, Vector3.right, Vector3.left, Vector3.forward };            
            // Tries back, right, left, then forward, and the first accepted one wins. If none is
            // accepted, the player stays put but is still stunned.
            for(int i = 0; i < playerAroundDirection.Count; i++)
            {
                bool pathCleared = IsPathCleared(PlayerMovement.Instance.playerTr.InverseTransformDirection(playerAroundDirection[i]), out newPos);
                isAbleToBePushed = PlayerMovement.Instance.ReturnIfPlayerCanBePushed(playerAroundDirection[i], distance) && pathCleared;
                if (isAbleToBePushed)
                {
                    // If true, stop the loop. If not, repeat until there's no more corners.
                    break;
                }
            }                       
        }

        // Set whether or not the push happens; ResetPlayerBehaviour afterwards undoes the movement
        // state.
        PlayerMovement.Instance.IsMoving = true;
        PlayerMovement.Instance.IsTeamStunned = true;
        PlayerAudio.Instance.PlayHitWall();
        if (isAbleToBePushed && TileManager.instance.ReturnIfTileIsAvailable(newPos))
        {
            PlayerPositionManager.Instance.MyPlayer.PlayerMoveToPosition = newPos;
            if (shouldResetPlayerTileWalkability)
            {
                // The tile just left is freed only when the flag is set, so a tile under a column
                // stays blocked.
                TileManager.instance.UpdateTileStateInDictionary(PlayerPositionManager.Instance.MyPlayer.PlayerLastKnownPosition, true);
            }
            // The target tile is marked unwalkable during the move, then marked walkable once the
            // movement coroutine ends.
            TileManager.instance.UpdateTileStateInDictionary(newPos, false);
            yield return StartCoroutine(PlayerMovement.Instance.PushBackPlayer(PlayerPositionManager.Instance.MyPlayer.PlayerLastKnownPosition, newPos, pushedBackspeed, pushBackElevation));
            TileManager.instance.UpdateTileStateInDictionary(newPos, true);
        }

        PlayerMovement.Instance.ResetPlayerBehaviour();

        // The stun lasts this long after the movement, in addition to it.
        yield return new WaitForSeconds(stunDuration);

        CameraEffects.Instance.TriggerStunEffect(false);
        PlayerMovement.Instance.IsTeamStunned = false;
        IsPushingPlayer = false;        
    }

    private bool IsPathCleared(Vector3 direction, out Vector3 playerEndPosition)
    {
        // With nbOfPushedBackTiles at 0 or less the loop is skipped, and the method returns true
        // with Vector3.zero.
        playerEndPosition = Vector3.zero;
        // Check for Tile availability for the given row based on direction.
        for (int i = 0; i < nbOfPushedBackTiles; i++)
        {
            // i = 0, 1, 2, ...
            Vector3 tempEndPosition =  PlayerPositionManager.Instance.MyPlayer.PlayerLastKnownPosition + ((float)i + 1) * PlayerMovement.Instance.gridSize  * (PlayerMovement.Instance.playerTr.TransformDirection(direction));

            // Example: 2 tiles and gridSize 1 check position + 1·dir, then position + 2·dir. On
            // failure this holds the blocked tile; on success it holds the farthest tile.
            playerEndPosition = tempEndPosition;
            if (!TileManager.instance.ReturnIfTileIsAvailable(tempEndPosition))
            {               
                return false;
            }
        }        
        return true;
    }

    private void DamagePlayer()
    {
        PlayerFormulas.UpdateAllPlayersHealth(dmgsOnPushSuccess, false, false);
    }

    private void StunPlayer()
    {
        CameraEffects.Instance.TriggerStunEffect(true);
    }

}
