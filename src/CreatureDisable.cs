/*
 * On disable, removes the creature from combat and, for nightmare creatures, records it as dead
 * once and may destroy it. When an unloaded creature is disabled or destroyed, it frees the tiles
 * at its next and last known move positions and snaps the creature to one of them.
 */
using UnityEngine;

public class CreatureDisable : CreatureBase
{
    CreatureMove MyCreatureMove { get; set; }
    private void OnEnable()
    {
        if (!MyCreatureMove)
        {
            MyCreatureMove = GetComponent<CreatureMove>();
        }
    }
    private void UnregisterTiles()
    {
        // Tile cleanup applies only to unloaded creatures, and the position snap prefers the next
        // position over the last known one.
        if (!IsUnloaded) return;

        if (transform == null) return;
        if (TileManager.instance == null) return;

        Vector3? nextPosition = MyCreatureMove.GetCreatureNextPosition();
        Vector3? lastKnownPosition = MyCreatureMove.GetCreatureLastKnownPosition();

        if (nextPosition.HasValue) DisableCreatureTiles(nextPosition);
        if (lastKnownPosition.HasValue) DisableCreatureTiles(lastKnownPosition);

        if (gameObject.activeSelf)
        {
            if (nextPosition.HasValue)
                transform.position = nextPosition.Value;
            else if (lastKnownPosition.HasValue)
                transform.position = lastKnownPosition.Value;
        }
    }

    private void OnDestroy()
    {
        UnregisterTiles();
    }

    private void OnDisable()
    {
        UnregisterCreature();
    }
    private void UnregisterCreature()
    {
        if (BehaviorTree != null && !string.IsNullOrEmpty(BehaviorTree._Id))
            CombatManager.Instance.SetCreatureToCombat(false, BehaviorTree._Id);

        if (BehaviorTree != null && CreatureAbility.MyCreature.isCreatureInNightmare && !IsUnloadedNightmare)
        {
            // The flag makes this nightmare branch run once, even if the object is disabled again.
            IsUnloadedNightmare = true;
            CombatManager.Instance.SetCreatureToCombat(false, BehaviorTree._Id);
            SerializationManager.Instance.SetCreatureDead(BehaviorTree, true, true);

            UnregisterTiles();

            if (NightmareManager.Instance.IsPlayerInNightmareMode)
            {
                Destroy(gameObject);
            }
        }
        else
        {
            UnregisterTiles();
        }
    }
}
