/*
 * Trigger helper that switches GameObjects on and off: OnEnter and OnExit each activate their own
 * itemsToActivate list, then deactivate their itemsToDeactivate list. Because deactivation runs
 * second, an object in both lists ends up inactive. The four boolean flags are public settings
 * only and are not read here.
 */
using System.Collections.Generic;
using UnityEngine;

public class SetItemsActivation : MonoBehaviour
{
    [Header("Used for Automated Nightmare Generation")]
    public bool isEnableOnEnter = false;
    public bool isEnableOnExit = false;
    public bool isDisableOnEnter = false;
    public bool isDisableOnExit = false;

    public OnEnterItems onEnteritems;
    public OnExitItems onExitItems;
    [System.Serializable]
    public class OnEnterItems
    {
        public List<GameObject> itemsToActivate;
        public List<GameObject> itemsToDeactivate;
    }
    [System.Serializable]
    public class OnExitItems
    {
        public List<GameObject> itemsToActivate;
        public List<GameObject> itemsToDeactivate;
    }

    public void OnEnter(Collider other)
    {
        // Both lists of onEnteritems must be assigned, and every entry must be non-null, or the
        // loop fails partway.
        for (var i = 0; i < onEnteritems.itemsToActivate.Count; i++)
        {
            onEnteritems.itemsToActivate[i].SetActive(true);
        }

        for (var i = 0; i < onEnteritems.itemsToDeactivate.Count; i++)
        {
            onEnteritems.itemsToDeactivate[i].SetActive(false);
        }
    }

    public void OnExit(Collider other)
    {
        // Same order as OnEnter: activation runs first, then deactivation, so deactivation decides
        // any object in both lists.
        for (var i = 0; i < onExitItems.itemsToActivate.Count; i++)
        {
            onExitItems.itemsToActivate[i].SetActive(true);
        }

        for (var i = 0; i < onExitItems.itemsToDeactivate.Count; i++)
        {
            onExitItems.itemsToDeactivate[i].SetActive(false);
        }
    }
}
