/*
 * Registers per-creature path weights between pairs of tiles with the AStarManager singleton and
 * removes them again on disable. On enable a coroutine waits frame by frame until
 * AStarManager.Instance exists, then rounds each pair's endpoint positions and adds the pair with
 * its weight; OnDisable removes the same entries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CreatureTilesWeight : MonoBehaviour
{
    [SerializeField]
    private List<TileWeight> weightTilesOverride = new List<TileWeight>();

    [System.Serializable]
    public class TileWeight
    {
        public int weight;
        public Transform tileFrom;
        public Transform tileTo;

        [HideInInspector]
        public Vector3 tileFromPos;
        [HideInInspector]
        public Vector3 tileToPos;

        /// <summary>
        /// Equality uses only the stored rounded positions, not the weight or the Transforms, so
        /// entries for the same from/to pair compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is TileWeight))
            {
                return false;
            }

            return ((TileWeight)obj).tileFromPos == tileFromPos && ((TileWeight)obj).tileToPos == tileToPos;
        }

        public override int GetHashCode()
        {
            // Hashes the sum of both positions: a swapped pair gets the same hash, but Equals
            // still tells the two apart.
            return (tileFromPos + tileToPos).GetHashCode();
        }
    }

    //////////////////////////////////////////////////////////////////////////////////////////////////////

    private void OnEnable()
    {
        StartCoroutine(AddWeightTiles());
    }

    //////////////////////////////////////////////////////////////////////////////////////////////////////

    private void OnDisable()
    {
        // With no manager there is nothing to remove from.
        if (AStarManager.Instance == null)
        {
            return;
        }

        for (int i = 0; i < weightTilesOverride.Count; i++)
        {
            AStarManager.Instance.RemoveTilesToDictionary(weightTilesOverride[i]);
        }
    }

    //////////////////////////////////////////////////////////////////////////////////////////////////////

    private IEnumerator AddWeightTiles()
    {

        while (AStarManager.Instance == null)
        {
            yield return null;
        }

        for (int i = 0; i < weightTilesOverride.Count; i++)
        {
            // Rounded positions must be stored before the add call, because Equals and GetHashCode
            // read these fields rather than the Transforms.
            weightTilesOverride[i].tileFromPos = Utils.RoundPosition(weightTilesOverride[i].tileFrom.position);
            weightTilesOverride[i].tileToPos = Utils.RoundPosition(weightTilesOverride[i].tileTo.position);
            AStarManager.Instance.AddTilesToDictionary(weightTilesOverride[i], weightTilesOverride[i].weight);
        }
    }

}
