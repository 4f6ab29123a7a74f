/*
 * Adds the rounded positions of every trap-tagged object, unless the creature ignores ground
 * traps, and of every forbidden-tile object to the shared AStar.restrictedFloorTiles table. Start
 * does this once the creature type is known. It runs again whenever SerializationManager reports
 * that this creature changed level. Entries are only added here, never removed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CreatureForbiddenTiles : CreatureBase
{
    private void OnEnable()
    {
        // Removing before adding keeps a single subscription if OnEnable runs more than once.
        SerializationManager.CreatureHasChangedLevel -= CreatureHasChangedLevel;
        SerializationManager.CreatureHasChangedLevel += CreatureHasChangedLevel;
    }
    private void OnDisable()
    {
        SerializationManager.CreatureHasChangedLevel -= CreatureHasChangedLevel;
    }
    void CreatureHasChangedLevel(BehaviorTree behaviorTree)
    {
        if (behaviorTree == BehaviorTree)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.LowWarning,
                "Creature has refreshed his list of forbidden items! The creature crossed a streaming section!",
                Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            StartCoroutine(Start());
        }
    }
    IEnumerator Start()
    {
        // Waits frame by frame until the creature type is set, then one more end-of-frame before
        // the scene search; creatures that ignore all traps add nothing at all, forbidden tiles
        // included.
        while (BehaviorTree.CreatureAbility.MyCreature.creatureType == Creatures.CreatureType.None)
        {
            yield return null;
        }
        // Creatures like flying/ignoreIsles can travel over traps nevertheless
        if (CreatureAbility.MyCreature.ignoreAllTraps)
        {
            yield break;
        }
        yield return new WaitForEndOfFrame();
        GetAllForbiddenTiles(CreatureAbility.MyCreature.ignoreGroundTraps);
        yield return null;
    }
    void GetAllForbiddenTiles(bool ignoreGroundTraps)
    {
        List<GameObject> floorTrapDetection = new List<GameObject>();
        if (!ignoreGroundTraps)
        {
            floorTrapDetection = GameObject.FindGameObjectsWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Trap)).ToList();
            AddTiles(floorTrapDetection);
        }
        // NOTE: We always have a collection of forbidden tiles
        floorTrapDetection.Clear();
        floorTrapDetection = GameObject.FindGameObjectsWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.ForbiddenCreatureTile)).ToList();
        AddTiles(floorTrapDetection);
    }
    void AddTiles(List<GameObject> floorTrapDetection)
    {
        for (int traps = 0; traps < floorTrapDetection.Count; traps++)
        {
            // Positions are rounded before lookup so nearby objects share one key, and an existing
            // key is kept as is.
            if (!AStar.restrictedFloorTiles.ContainsKey(Utils.RoundPosition(floorTrapDetection[traps].transform.position)))
            {
                AStar.restrictedFloorTiles.Add(Utils.RoundPosition(floorTrapDetection[traps].transform.position), true);
            }
        }
    }
}
