/*
 * Spawns a projectile prefab in front of the player on key input unless the cursor is over UI: P
 * spawns the physical prefab, and Left Shift with S spawns the magic one. The spawn point is the
 * player position raised 1.5 units and pushed offsetPrefabZ units along the player's facing, with
 * the player's rotation.
 */
using UnityEngine;

public class CombatProjectile : MonoBehaviour
{
#pragma warning disable IDE1006 // Styles d'affectation de noms
    [Header("Will spawn the prefab at this distance in front of the player")]
    public float offsetPrefabZ = 1;
    float offsetPrefabY = 1.5f;
    Vector3 offsetPos = Vector3.zero;

    public GameObject projectilePhysicPrefab;
    public GameObject projectileMagicPrefab;
    Transform playerT;
    void Start()
    {
        // The player transform is cached once, so the player must exist when Start runs.
        playerT = PlayerPositionManager.Player.transform;
        offsetPos = Vector3.up * offsetPrefabY;
    }
    void Update()
    {
        if (UIUtils.IsCursorOverUserInterface())
            return;

        if (Input.GetKeyDown(KeyCode.P))
        {
            // Example with defaults: a player at the origin facing +Z gets the prefab at (0, 1.5,
            // 1). Renaming drops Unity's "(Clone)" suffix.
            GameObject prefab = Instantiate(projectilePhysicPrefab, playerT.position + offsetPos + playerT.TransformDirection(Vector3.forward) * offsetPrefabZ, playerT.rotation);
            prefab.name = projectilePhysicPrefab.name;
        }
        else if (Input.GetKeyDown(KeyCode.S) && Input.GetKey(KeyCode.LeftShift))
        {
            GameObject prefab = Instantiate(projectileMagicPrefab, playerT.position + offsetPos + playerT.TransformDirection(Vector3.forward) * offsetPrefabZ, playerT.rotation);
            prefab.name = projectileMagicPrefab.name;
        }
    }
#pragma warning restore IDE1006 // Styles d'affectation de noms
}
