/*
 * Rebuilds the destination buttons on every call. It destroys the previous call's buttons, then
 * creates one template instance for each available destination and gives it that destination's
 * settings.
 */
using System.Collections.Generic;
using UnityEngine;

public class UITravelButtonList : MonoBehaviour
{
    private List<GameObject> myTravelButtons = new List<GameObject>();

    [SerializeField]
    private GameObject buttonListTemplate;

    public void GenerateTravelListButtons(List<TravelMenuActivation.TravelProperties> travelProperties)
    {
        DestroyButtons();

        for (int i = 0; i < travelProperties.Count; i++)
        {
            if (travelProperties[i].isAvailable)
            {
                GameObject BSGO = Instantiate(buttonListTemplate, transform);
                // The template must carry a UITravelButtonInstance on itself or on a child.
                BSGO.GetComponentInChildren<UITravelButtonInstance>().SetDestinationInformation(travelProperties[i]);

                myTravelButtons.Add(BSGO);
            }
        }
    }

    private void DestroyButtons()
    {
        for (int i = 0; i < myTravelButtons.Count; i++)
        {
            // Destroy takes effect at the end of the frame, so old buttons briefly coexist with
            // the new ones, while the list is emptied at once.
            Destroy(myTravelButtons[i]);
        }

        myTravelButtons.Clear();
    }
}
