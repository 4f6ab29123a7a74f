/*
 * Holds groups of child objects. RandomizeElements lists each group's children, asks
 * Utils.RandomizeListOfElements to pick visible ones using the group's count, hide-all flag and
 * chance, and can then apply a random rotation from rotationRange. SetAllElementsVisibility shows
 * or hides every group and its listed children at once. Each entry needs groupOfItems set, or both
 * methods fail on it.
 */
using System;
using System.Collections.Generic;
using PixelCrushers;
using UnityEngine;

public class RandomizeChild : MonoBehaviour
{
    [Tooltip("Will randomize the elements from the list.")]
    public List<GameObjectVisibilityProperties> listOfItems = new List<GameObjectVisibilityProperties>();

    [Serializable]
    public class GameObjectVisibilityProperties
    {
        public GameObject groupOfItems;
        public int nbOfVisibleItems;
        [Tooltip("If TRUE, there is a possibility that the group is hidden.")]
        public bool canSetAllHidden;
        public bool randomRotation;
        public float percentChanceToHideAll = 0.2f;
        [Tooltip("Min Vector & Max Vector for Rotation (2 indices only)")]
        public Vector3[] rotationRange = { new Vector3(0, 0, 0), new Vector3(0, 360, 0) };
    }

    [HelpBox("The position of the item by default must be 0,0,0", HelpBoxMessageType.Info)]
    public List<GameObject> elevationList = new List<GameObject>();
    public float[] randElevationY = { -0.5f, 0f };

    public void RandomizeElements()
    {
        for (int i=0; i < listOfItems.Count; i++)
        {
            List<GameObject> tempList = Utils.ReturnAllDirectGameObjectChildren(listOfItems[i].groupOfItems.transform);
            
            Utils.RandomizeListOfElements(tempList, listOfItems[i].nbOfVisibleItems, listOfItems[i].canSetAllHidden, listOfItems[i].percentChanceToHideAll);

            // The rotation is applied to every listed child, whether or not it was left visible.
            if (listOfItems[i].randomRotation)
            {
                for (int j=0; j < tempList.Count; j++)
                {
                    tempList[j].transform.SetRandomRotation(listOfItems[i].rotationRange);
                }
            }
        }
    }

    public void SetAllElementsVisibility(bool isVisible)
    {
        for (int i = 0; i < listOfItems.Count; i++)
        {
            // The group itself is toggled too, because its children show only while their parent
            // is active.
            listOfItems[i].groupOfItems.SetActive(isVisible);

            List<GameObject> tempList = Utils.ReturnAllDirectGameObjectChildren(listOfItems[i].groupOfItems.transform);

            for (int j = 0; j < tempList.Count; j++)
            {
                tempList[j].gameObject.SetActive(isVisible);
            }
        }
    }
}
