/*
 * Can clear the slot's runtime content: when clearOnStart is set, it waits until the end of the
 * first frame, then destroys every direct child not listed in requiredGoInHierarchy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UICraftingForceClearIngredientSlot : MonoBehaviour
{

    [Tooltip("These are the required gameobjects that won't be deleted on reload")]
    public List<GameObject> requiredGoInHierarchy = new List<GameObject>();

    public bool clearOnStart;

    IEnumerator Start()
    {
        if (!clearOnStart)
        {
            yield break;
        }
        yield return new WaitForEndOfFrame();
        foreach (Transform child in transform)
        {
            if (!requiredGoInHierarchy.Contains(child.gameObject))
            {
                // Unity defers Destroy until later in the frame, so removing children inside this
                // foreach leaves the enumeration intact.
                Destroy(child.gameObject);
            }
        }


    }
}
