/*
 * Activates one gameplay setup chosen at random each time this object is enabled, together with
 * the debug teleport object at the same index, and deactivates every active setup on disable.
 * Integer Random.Range leaves out its upper bound, so the index stays inside the list; an empty
 * list makes the indexing throw.
 */
using System.Collections.Generic;
using UnityEngine;

public class NightmareLevelActivation : MonoBehaviour
{
    public List<GameObject> rangeOfGameplaySetups = new List<GameObject>();
    public List<GameObject> associatedTeleportDebugSetups = new List<GameObject>();

    public int selectedSetup = 0;

    private void OnEnable()
    {
        selectedSetup = Random.Range(0, rangeOfGameplaySetups.Count);

        rangeOfGameplaySetups[selectedSetup].SetActive(true);
        SetDebugTeleports(true);
    }

    private void OnDisable()
    {
        for (int i = 0; i < rangeOfGameplaySetups.Count; i++)
        {
            if (rangeOfGameplaySetups[i].activeSelf == true)
            {
                rangeOfGameplaySetups[i].SetActive(false);
            }
        }
    }

    private void SetDebugTeleports(bool isEnabled)
    {
        // A non-empty teleport list must have an entry at selectedSetup, so it must be at least as
        // long as the setup list.
        if (associatedTeleportDebugSetups.Count > 0 && associatedTeleportDebugSetups[selectedSetup] != null)
        {
            associatedTeleportDebugSetups[selectedSetup].SetActive(isEnabled);
        }
    }
}
