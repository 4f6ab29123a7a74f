/*
 * Stores generated loot lists per id and works out where dropped loot lands. AddLootGenerator lets
 * the first list registered for an id win. The two RaycastLootPosition overloads look for ground
 * under a point. ReturnLootPosition jitters a position so that items do not stack.
 */
using PixelCrushers;
using PixelCrushers.DialogueSystem;
using System.Collections.Generic;
using UnityEngine;

public class LootManager : MonoBehaviour
{

    public static LootManager Instance;

    [Header("Creature Loot Properties")]
    [Tooltip("The default(s) layers the loot to spawn will check for the position.")]
    public LayerMask creatureLootSpawnLayerMask = 256; // By default : Only Ground => 8 using bitshifting only 256




    [Tooltip("What is the maximum distance we want to check when raycasting below")]
    public float raycastToGroundBelowCreature = 30f;
    [SerializeField]
    [Range(0, 0.7f)]
    [Tooltip("Offset in meter (Sideways) to add to the item when falling on ground to avoid cluster of items")]
    private float offsetXOnGround = 0.3f;

    /// <summary>
    /// Keys are generator ids; each value is the list handed over by the first AddLootGenerator
    /// call for that id.
    /// </summary>
    public Dictionary<string, List<LootGenerator.GeneratedLootProperties>> dictOfGeneratedLoot = new Dictionary<string, List<LootGenerator.GeneratedLootProperties>>();


    public List<LootGenerator.GeneratedLootProperties> AddLootGenerator(string _id, List<LootGenerator.GeneratedLootProperties> generatedLootProperties)
    {
        // When the id already exists, TryAdd leaves the stored list in place and the stored list
        // replaces the argument, so every caller for that id gets back the same list.
        if (!dictOfGeneratedLoot.TryAdd(_id, generatedLootProperties))
        {
            dictOfGeneratedLoot.TryGetValue(_id, out generatedLootProperties);
        }
        return generatedLootProperties;
    }

    private void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public Vector3 ReturnLootPosition(Vector3 currentPos)
    {
        // One random value is applied to both x and z, so items spread along a diagonal: a roll of
        // 0.2 moves the item by +0.2 on x and on z, while y stays unchanged.
        float randomOffset = Random.Range(-offsetXOnGround, offsetXOnGround);

        return new Vector3(currentPos.x + randomOffset, currentPos.y, currentPos.z + randomOffset);
    }

    public bool RaycastLootPosition(Transform currentTransformPosition, out RaycastHit hit)
    {
        // The ray starts one unit above the transform along its own up axis and points along its
        // down axis; with the default 30 it reaches 29 units below the transform.
        bool raycastIsTouchingLayer = Physics.Raycast(currentTransformPosition.position + (1 * currentTransformPosition.TransformDirection(Vector3.up)), -currentTransformPosition.TransformDirection(Vector3.up), out hit, raycastToGroundBelowCreature, creatureLootSpawnLayerMask);
        if (!raycastIsTouchingLayer)
        {
            Utils.DebugCustomDisplay(true, currentTransformPosition.gameObject, Utils.DebugCode.Loot, "Loot won't spawn! Didn't find a ground to spawn the item on. (Raycast didn't touch anything)", Utils.DebugCode.Informative, "",
                Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            // On a miss the message is logged and hit keeps its default value, so callers must
            // check the return before reading hit.
            return false;
        }
        return raycastIsTouchingLayer;
    }

    public bool RaycastLootPosition(Vector3 currentTransformPosition, out RaycastHit hit)
    {
        // Same cast as the Transform overload but along world up and down, with no object passed
        // to the log.
        bool raycastIsTouchingLayer = Physics.Raycast(currentTransformPosition + (1 * Vector3.up), -Vector3.up, out hit, raycastToGroundBelowCreature, creatureLootSpawnLayerMask);
        if (!raycastIsTouchingLayer)
        {

            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Loot, "Loot won't spawn! Didn't find a ground to spawn the item on. (Raycast didn't touch anything)", Utils.DebugCode.Informative, "",
                Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            return false;
        }
        return raycastIsTouchingLayer;
    }
}
