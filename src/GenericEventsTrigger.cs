/*
 * Switches two inspector-set lists of game objects on and off. SetEnableAndDisable enables first
 * and disables second, so an object in both lists ends up inactive.
 */
using UnityEngine;
using System.Collections.Generic;


public class GenericEventsTrigger : MonoBehaviour
{
    [SerializeField]
    public List<GameObject> gameObjectsToEnable = new List<GameObject>();

    [SerializeField]
    public List<GameObject> gameObjectsToDisable = new List<GameObject>();


    public void SetEnableAndDisable() {

        EnableGameObjects();
        DisableGameObjects();
    }

    public void EnableGameObjects()
    {
		for (int i = 0; i < gameObjectsToEnable.Count; i++)
		{
            gameObjectsToEnable[i].SetActive(true);

        }
    }

    public void DisableGameObjects()
    {
        // Objects are switched in list order; an empty list does nothing.
        for (int i = 0; i < gameObjectsToDisable.Count; i++)
        {
            gameObjectsToDisable[i].SetActive(false);

        }
    }
}
