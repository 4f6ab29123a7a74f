/*
 * Represents one destination button. It labels itself from the destination name, tells the travel
 * menu which destination is chosen on click, and clears that choice when the button is deselected.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class UITravelButtonInstance : MonoBehaviour, IDeselectHandler
{
    [SerializeField]
    private TextMeshProUGUI text;

    public TravelMenuActivation.TravelProperties myTravelProperties;

    public void SetDestinationInformation(TravelMenuActivation.TravelProperties travelButton)
    {
        gameObject.name = travelButton.destinationName;
        // The localization key is "Areas/" plus the raw destination name, which also becomes the
        // object name.
        text.text = I2.Loc.LocalizationManager.GetTranslation("Areas/" + travelButton.destinationName);
        myTravelProperties = travelButton;
    }

    public void OnDeselect(BaseEventData eventData)
    {
        ResetDefaultDestinationOnDeselect();
    }

    public void SetDefaultDestinationOnClick()
    {
        UITravelMenu.Instance.SetDefaultTravelProperty(myTravelProperties);
    }

    private void ResetDefaultDestinationOnDeselect()
    {
        // The menu's setter restarts a delayed coroutine, so a click on another button within that
        // delay cancels this pending null.
        UITravelMenu.Instance.SetDefaultTravelProperty(null);
    }
}
