/*
 * Shows or hides a list of GameObjects, either by inverting each one's own active state or by
 * setting all of them to the same state.
 */
using System.Collections.Generic;
using UnityEngine;

public class ToggleArtAssetsInPrefab : MonoBehaviour
{
    [SerializeField] public List<GameObject> goToSwitchVisibility = new List<GameObject>();

    /// <summary>
    /// Each object flips independently, so a list with mixed states stays mixed, only inverted.
    /// </summary>
    public void SetGameObjectActiveState()
    {
        for (var i = 0; i < goToSwitchVisibility.Count; i++)
        {
            goToSwitchVisibility[i].SetActive(!goToSwitchVisibility[i].activeSelf);   
        }
    }

    public void SetGameObjectActiveState(bool isVisible)
    {
        for (var i = 0; i < goToSwitchVisibility.Count; i++)
        {
            goToSwitchVisibility[i].SetActive(isVisible);
        }
    }
}
