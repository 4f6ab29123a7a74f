using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class UIResourceUpdate : MonoBehaviour
{
    //This is to get all the ressource in the UI panel
    private readonly Dictionary<string, TextMeshProUGUI> listOfResources = new();

    /// <summary>
    /// Entries are keyed by each direct child's name, so two children with the same name make Add
    /// throw.
    /// </summary>
    private void Start()
    {
        foreach (Transform _panelResource in transform)
        {
            listOfResources.Add(_panelResource.gameObject.name, _panelResource.gameObject.GetComponentInChildren<TextMeshProUGUI>());
        }
    }

    // function that add a number of resources in the UI
    public void ResourceToUpdate(string resourceName, int nb)
    {
        if (listOfResources.ContainsKey(resourceName))
        {
            // The label must hold a plain integer or int.Parse throws. Names not in the dictionary
            // are ignored.
            int _resourceValue = int.Parse(listOfResources[resourceName].text);
            _resourceValue += nb;

            listOfResources[resourceName].text = _resourceValue.ToStringLookup();
        }
    }
}
