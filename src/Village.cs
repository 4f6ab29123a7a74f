/*
 * Village version of the drop location. AfterOnEnable sets the cap from maxNPCCount (8 by default)
 * and requires patrols. A spawned NPC goes to a free patrol point on reload while the player is in
 * the village, to a random patrol point on other reloads, or to a free tile next to the player on
 * a fresh drop. Each spawned transform is kept in npcSpawnTransforms so later reload placements
 * skip points already taken.
 */
using System.Collections.Generic;
using UnityEngine;

public class Village : NPCDropLocation
{
    [SerializeField]
    private GameObject patrols = null;

    [SerializeField]
    private int maxNPCCount = 8;

    /// <summary>
    /// Cleared on enable and on disable, so it only covers NPCs spawned since the last enable.
    /// </summary>
    private List<Transform> npcSpawnTransforms = new List<Transform>();
    
    void OnDisable()
    {
        npcSpawnTransforms.Clear();
    }

    public override void AfterOnEnable()
    {
        base.AfterOnEnable();
        IsFireCamp = false;
        MaxNPC = maxNPCCount;
        npcSpawnTransforms.Clear();

        if (patrols == null)
        {
            // Thrown after base setup and MaxNPC, so _Id is available for the message.
            throw new MissingReferenceException("The field patrols hasn't been set : " + this.name + " " + this._Id);
        }
    }

    public override void SpawnCharacterAtPosition(PlayerManager.Player currentPlayer, bool isFromReload, PlayerLocation.PlayerLocationEnum location)
    {
        Vector3? _position = Vector3.zero;
        if (isFromReload && PlayerManager.Instance.ReturnIfPlayerIsInVillage())
        {
            //free point at the village
            _position = ReturnFreePositionForNewNPC();
        }
        else if (isFromReload==true)
        {
            _position = ReturnRandomPatrolPointPosition();
        }
        else
        {
            _position = ReturnFreePositionAroundPlayer();
        }
        
        // A null position, when every patrol point is taken or near the player, falls back to a
        // random patrol point.
        var go = Instantiate(characterPrefab,_position.HasValue ? _position.Value : ReturnRandomPatrolPointPosition(), Quaternion.identity, transform);
        PlayerNPC playerNPC = go.GetComponent<PlayerNPC>();
        playerNPC.SetCharacter(currentPlayer, transform, location, false);
        // With a null currentPlayer, the player is read back from PlayerNPC after SetCharacter;
        // occupiedPoint is left at 0.
        AssignedNPCRef.Add(new AssignedNPC{player = currentPlayer == null ? playerNPC.CurrentPlayer : currentPlayer, point = go});
        npcSpawnTransforms.Add(go.transform);

        // Reload spawns restore saved placement, so only a fresh drop takes the character out of
        // the party.
        if (!isFromReload)
            RemoveCharacterFromGroup(currentPlayer);
        
        MoveCharacterInScene(go);
        
    }

    Vector3 ReturnRandomPatrolPointPosition()
    {
       // The integer Random.Range excludes its maximum, so the index runs from 0 to childCount -
       // 1.
       return patrols.transform.GetChild(Random.Range(0, patrols.transform.childCount)).transform.position;
    }

    Vector3? ReturnFreePositionForNewNPC()
    {
        for (int i = 0; i < patrols.transform.childCount; i++)
        {
            // Skips points the player is close to, with a distance of 1.
            if (Utils.IsPlayerCloseToDistance(patrols.transform.GetChild(i).transform, 1) == true)
                continue;
            
            //check in the list if free position is returning a free spot for this point.
            // If position spot is free, return it.
            if (ReturnFreePositionFromTransformList(patrols.transform.GetChild(i).transform.position) == true)
                return patrols.transform.GetChild(i).transform.position;

        }

        return null;
    }

    bool ReturnFreePositionFromTransformList(Vector3 patrolPoint)
    {
        for (int i = 0; i < npcSpawnTransforms.Count; i++)
        {
            // A point counts as taken when any NPC spawned here lies within tolerance 1 of it.
            if (Utils.ArePositionsAlmostEqual(patrolPoint, npcSpawnTransforms[i].position,1f))
                return false;
        }

        return true;
    }

    Vector3 ReturnFreePositionAroundPlayer()
    {
        if (IsTileFree(Vector3.forward, out var position))
            return position;
        if (IsTileFree(Vector3.left, out position))
            return position;
        if (IsTileFree(Vector3.right, out position))
            return position;
        if (IsTileFree(Vector3.back, out position))
            return position;

        // If all four tiles are taken a random patrol point is used instead.
        return ReturnRandomPatrolPointPosition();
    }

    bool IsTileFree(Vector3 dir, out Vector3 pos)
    {
        var player = PlayerMovement.Instance.playerTr;
        // Tests 3 units away along the player's local direction, in the order forward, left,
        // right, back.
        pos = player.position + player.TransformDirection(dir) * 3;
        return TileManager.instance.ReturnIfTileIsAvailable(pos);
    }
}
