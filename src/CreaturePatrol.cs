using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class CreaturePatrol : MonoBehaviour
{
    public List<Vector3> patrolList = new List<Vector3>();
    public List<Vector3> patrolListUsed = new List<Vector3>();

    public bool ShouldPatrol { get; set; }

    public Transform patrolGroup;

    public Vector3 CreatureDefaultPatrolPoint { get; set; }


    /// <summary>
    /// The lists are cleared first so that no points remain from a serialized or earlier setup
    /// before the group is rebuilt.
    /// </summary>
    void Start()
    {
        patrolList.Clear();
        patrolListUsed.Clear();

        if (patrolGroup == null)
        {
            RefreshPatrolGroup();
        }
        
        SaveAndUpdatePatrolGroup();
    }

    /// <summary>
    /// Picks the patrol group nearest to the creature, leaving out override groups. If no group
    /// exists, patrolGroup is left as it was.
    /// </summary>
    public void RefreshPatrolGroup()
    {
        patrolList.Clear();
        patrolListUsed.Clear();

        // Every object with the patrol tag must have a PatrolType component, or this filter fails.
        GameObject[] patrolGroups = GameObject.FindGameObjectsWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Patrol)).Where(x => x.GetComponent<PatrolType>().isPatrolOverride == false).ToArray();

        Vector3 nearestArea = Vector3.zero;

        if (patrolGroups.Length > 0)
        {
            patrolGroup = patrolGroups[0].transform;
            nearestArea = patrolGroups[0].transform.position;
        }

        foreach (var patrol in patrolGroups)
        {
            float distanceBetweenCreatureAndCurrPatrolGP = Vector3.Distance(nearestArea,transform.position);
            float distanceBetweenCreatureAndPatrolGP = Vector3.Distance(patrol.transform.position, transform.position);
            
            // The comparison is strict, so when two groups are the same distance away, the one
            // found first is kept.
            if(distanceBetweenCreatureAndCurrPatrolGP > distanceBetweenCreatureAndPatrolGP)
            {
                nearestArea = patrol.transform.position;
                patrolGroup = patrol.transform;
            }
        }
    }


    /// <summary>
    /// Builds the shuffled list of patrol points: each child point plus the tiles around it, with
    /// no duplicates. It then moves points on other floors into the used list.
    /// </summary>
    private void SaveAndUpdatePatrolGroup()
    {
        if (patrolGroup == null)
        {
            RefreshPatrolGroup();
        }

        //Find the parent object that contains the patrol points to add it to the patrol list

        if (patrolGroup == null)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.HighWarning, "patrolGroup is null! Can't find any patrol points for the creatures");
            return;
        }

        var componentsList = patrolGroup.GetComponentsInChildren<Transform>(true)
            .Where(x => x != x.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.EditorOnly))).ToArray();

        List<Vector3> tempSafeList = new List<Vector3>();

        foreach (var item in componentsList)
        {
            // The group's own transform is skipped, so only child points become destinations.
            if (item.transform != patrolGroup)
            {
                if (item.CompareTag((TagsList.ReturnSelectedTag(TagsList.TagsLists.CreatureDefaultPatrolPoint))))
                {
                    CreatureDefaultPatrolPoint = item.position;
                }

                tempSafeList.Add(item.transform.position);

                var aroundOffsets = TileManager.instance.ReturnAllTileAroundPoint(item.transform.position, 1, true);

                foreach (var patrolOffsetPoint in aroundOffsets)
                {
                    if (!tempSafeList.Contains(patrolOffsetPoint))
                    {
                        tempSafeList.Add(patrolOffsetPoint);
                    }
                }
            }
        }

        patrolList.AddRange(tempSafeList);

        //Add randomness
        patrolList = patrolList.OrderBy(x => Random.value).ToList();

        SetAllUnreachablePatrolPointToUsedSection(out bool patrolListIsEmpty);
    }


    /// <summary>
    /// Uses the first point and moves it to the used list. The last remaining point is never
    /// removed; instead the used points are added back, and points on other floors are filtered out
    /// again.
    /// </summary>
    public void SwitchPatrolPointInList()
    {
        if (patrolList.Count > 1)
        {
            patrolListUsed.Add(patrolList[0]);
            patrolList.Remove(patrolList[0]);
        }
        else
        {
            //we put all the unused point into the list (done when the list is empty so it's ok to do it).
            //If we don't put all the patrol points, all the creature in the game will go to the same area all the time
            //which is gameplay wise not something we want
            patrolList.AddRange(patrolListUsed);
            patrolListUsed.Clear();

            SetAllUnreachablePatrolPointToUsedSection(out bool patrolListIsEmpty);
        }
    }

    /// <summary>
    /// Returns null when no reachable point is left. When there is no group at all, it returns the
    /// creature's own rounded position so the creature stays near where it is.
    /// </summary>
    public Vector3? ReturnCurrentPatrolPoint()
    {
        //Updates the patrol list and patrol group in case it became outdated due to the creature moving to another room within this room 
        //(because it has override patrol)
        if (patrolGroup == null)
        {
            RefreshPatrolGroup();
            SaveAndUpdatePatrolGroup();
        }
        
        if (patrolGroup == null)
        {
            Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.Error, "Can't find patrol group! We need to set the creature to move around in a close area!");
            return Utils.RoundPosition(transform.position);
        }

        if (patrolList.Count >= 1)
        {
            return Utils.RoundPosition(patrolList[0]);
        }

        return null;
    }

    public void UpdatePatrolGroup(Transform newPatrolGroup)
    {
        patrolGroup = newPatrolGroup;
        patrolList.Clear();
        patrolListUsed.Clear();
        SaveAndUpdatePatrolGroup();
    }

    public bool ReturnIfPatrolPointsInReach()
    {
        // This check uses a 0.5 height tolerance, which is looser than the 0.25 used when points
        // are filtered out.
        bool checkedUpPatrolPoint = patrolList.Any(x => Mathf.Abs(x.y - transform.position.y) <= 0.5f);
        bool checkedDownPatrolPoint = patrolListUsed.Any(x => Mathf.Abs(x.y - transform.position.y) <= 0.5f);

        return checkedUpPatrolPoint || checkedDownPatrolPoint;
    }

    /// <summary>
    /// Moves every point whose height differs from the creature's by 0.25 or more into the used
    /// list. When forceClean is set, all used points are first put back into the active list so
    /// they can be checked again.
    /// </summary>
    public void SetAllUnreachablePatrolPointToUsedSection(out bool isPatrolListEmpty, bool forceClean = false)
    {
        if (forceClean)
        {
            patrolListUsed.AddRange(patrolList);
            patrolList.Clear();
            patrolList.AddRange(patrolListUsed);
            patrolListUsed.Clear();
        }

        //Transform all the patrol golis that the creature can't reach into used patrol points (because the levels are different)
        List<Vector3> safeList = new List<Vector3>() { transform.position };
        for (int i = 0; i < patrolList.Count; i++)
        {
            if (Mathf.Abs(patrolList[i].y - transform.position.y) >= 0.25f)
            {
                patrolListUsed.Add(patrolList[i]);
                safeList.Add(patrolList[i]);
            }
        }

        // Except also removes duplicates, so each point stays in the active list at most once.
        patrolList = patrolList.Except(safeList).ToList();
        isPatrolListEmpty = patrolList.Count < 1;
    }
}
