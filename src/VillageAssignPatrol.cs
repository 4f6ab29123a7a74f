/*
 * Hands one set of patrol points to NPCs that enter this trigger. On Awake it destroys every child
 * of patrols whose position lies outside this object's collider bounds, and sets patrols to null
 * when no child is left. Trigger entries tagged NPCCollision pass patrols to
 * NPCAssignPatrol.AssignPatrol; when that component is missing, a low warning is logged.
 */
using System.Collections.Generic;
using UnityEngine;

public class VillageAssignPatrol : MonoBehaviour
{
    [SerializeField]
    private GameObject patrols;

    private void Awake()
    {
        ValidatePatrols();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.NPCCollision))) { return; }
        NPCAssignPatrol npc = other.gameObject.GetComponentInChildren<NPCAssignPatrol>(true);
        if (npc != null)
        {
            npc.AssignPatrol(patrols);
        }
        else { Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.LowWarning, "NPCAssignPatrol script was not found! Is it a quest giver?"); }
    }

    private void ValidatePatrols()
    {
        Collider col = GetComponent<Collider>();
        List<GameObject> toDestroy = new List<GameObject>();
        // Collider.bounds is an axis-aligned box, so a point in a box corner outside a rounded
        // collider still counts as inside.
        for (int i = 0; i < patrols.transform.childCount; i++)
        {
            if (!col.bounds.Contains(patrols.transform.GetChild(i).position))
            {
                toDestroy.Add(patrols.transform.GetChild(i).gameObject);
            }
        }

        // Children are collected first and destroyed afterwards, since destroying inside the index
        // loop would shift the remaining child indices.
        for (int i = 0; i < toDestroy.Count; i++)
        {
            Utils.DebugCustomDisplay(true, null, Utils.DebugCode.HighWarning, "Patrol points have been destroyed as they are outside of the collider limit: " + toDestroy[i].name);
            // DestroyImmediate removes the child at once, so the childCount check below already
            // reflects the removals.
            DestroyImmediate(toDestroy[i]);
        }

        //Last few elements might be inside the cylinder which would force the GO to use it (if nullified)
        if (patrols.transform.childCount < 1) { patrols = null; }
    }
}
