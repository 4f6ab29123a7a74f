/*
 * Exposes a read-only spawn probability between 0 and 1, set in the Inspector.
 */
using UnityEngine;

public class SpawnPercentage : MonoBehaviour
{
    [SerializeField, Range(0, 1), Tooltip("% chance to spawn / replace the prefab when selected")]
    private float percentChanceToSpawn = .85f;

    public float PercentChanceToSpawn
    {
        get { return percentChanceToSpawn; }
    }
}
