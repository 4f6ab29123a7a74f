/*
 * Registers the positions of tagged children as flying floor tiles in TileManager a short delay
 * after the object is enabled, and removes the same positions when it is disabled.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CreatureFlyTiles : MonoBehaviour
{
    [Tooltip ("To make sure we don't register all start sequence at the same time.")]
    public float waitBeforeRegistering = 0.1f;
    [SerializeField] List<Transform> flyingPositions = new List<Transform>();
    private void OnEnable()
    {
        StartCoroutine(RegisterTiles());
    }
    private void OnDisable()
    {
        UnregisterTiles();
    }
    IEnumerator RegisterTiles()
    {
        // The delay spreads registration across objects enabled in the same frame.
        yield return new WaitForSeconds(waitBeforeRegistering);
        GetAllFlyingTiles();
    }
    void UnregisterTiles()
    {
        // Removal uses the list found at registration; if the object is disabled before the delay
        // ends, it is the inspector list.
        UpdateTiles(flyingPositions, false);
    }
    void GetAllFlyingTiles()
    {
        flyingPositions = GetComponentsInChildren<Transform>().Where(x => x == x.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.FlyingTile))).ToList();
        UpdateTiles(flyingPositions, true);
    }
    void UpdateTiles(List<Transform> flyingPositions, bool isAddingTile)
    {
        for (int i = 0; i < flyingPositions.Count; i++)
        {
            TileManager.instance.AddRemoveFlyingFloorTile(flyingPositions[i].position, true, isAddingTile);
        }
    }
}
