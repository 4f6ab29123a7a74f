/*
 * Registers this door area's positions as forbidden for campfires in the current scene and keeps
 * PlayerPositionManager's inside-door flag in step with the player entering and leaving, the same
 * flag DoorOpenAccess sets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IsPlayerInsideDoorArea : MonoBehaviour
{
    [SerializeField]
    private List<Transform> forbiddenPositionsInsideDoorArea = new List<Transform>();
  
    private IEnumerator Start()
    {
        // Wait until TileManager.instance is not null
        while (TileManager.instance == null)
        {
            yield return null; // Wait for the next frame
        }

        // Sets are keyed by scene name and created on first use; positions are rounded to whole
        // units, and the HashSet drops duplicates from several areas.
        string levelName = gameObject.scene.name;
        if (!TileManager.instance.ForbiddenPositionsForCampFire.ContainsKey(levelName))
        {
            TileManager.instance.ForbiddenPositionsForCampFire[levelName] = new HashSet<Vector3>();
        }

        foreach (Transform pos in forbiddenPositionsInsideDoorArea)
        {
            TileManager.instance.ForbiddenPositionsForCampFire[levelName].Add(Utils.RoundPositionInt(pos.position));
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (TagsList.CompareColliderTagWithPlayer(other))
        {
            PlayerIsInsideDoorArea(true);
        }

    }

    private void OnTriggerExit(Collider other)
    {
        if (TagsList.CompareColliderTagWithPlayer(other))
        {
            PlayerIsInsideDoorArea(false);

        }
    }

    private void PlayerIsInsideDoorArea (bool isInside)
    {
        PlayerPositionManager.Instance.IsPlayerInsideDoorArea = isInside;
    }
}
