/*
 * Owns the travel menu. It receives a destination list, rebuilds the buttons from it when shown,
 * clears it when closed or disabled, and fades its panel in or out. A button's selection is
 * applied only after a short delay by a coroutine, which also keeps the travel button clickable
 * only while a destination is selected.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UITravelMenu : MonoBehaviour
{
    public static UITravelMenu Instance { get; set; }

    [SerializeField]
    private UIFade travelMenuUIFade;

    [SerializeField]
    private UITravelButtonList uITravelButtonList;

    [SerializeField]
    private Button travelButton;

    [SerializeField]
    private float delayBetweenButtons = 0.2f;

    /// <summary>
    /// SetTravelProperties replaces this reference, so clearing it empties the list the caller
    /// passed in.
    /// </summary>
    private List<TravelMenuActivation.TravelProperties> CurrentTravelProperties = new List<TravelMenuActivation.TravelProperties>();

    private TravelMenuActivation.TravelProperties CurrentSelectedTravelProperty;

    void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    private void OnDisable()
    {
        ClearTravelPropertiesOnCloseEvent();
    }

    public void SetTravelMenuVisibility(bool isVisible)
    {
        // Only showing switches the panel object on; hiding leaves the panel to the fade call.
        if (!travelMenuUIFade.gameObject.activeInHierarchy && isVisible)
        {
            travelMenuUIFade.gameObject.SetActive(true);
        }

        if (isVisible)
        {
            // Buttons are rebuilt from the most recently set list, and an empty list produces no
            // buttons.
            uITravelButtonList.GenerateTravelListButtons(CurrentTravelProperties);
        }
        else
        {
            //Need to launch only when the menu is closed, otherwise on the selectable button, the validation button is not going to be initialized
            ClearTravelPropertiesOnCloseEvent();
        }

        travelMenuUIFade.Fade(isVisible, travelMenuUIFade.gameObject);
    }

    public void ClearTravelPropertiesOnCloseEvent()
    {
        CurrentTravelProperties.Clear();
    }

    public List<TravelMenuActivation.TravelProperties> ReturnTravelProperties()
    {
        return CurrentTravelProperties;
    }

    public TravelMenuActivation.TravelProperties ReturnDefaultTravelProperty()
    {
        return CurrentSelectedTravelProperty;
    }

    public void SetTravelProperties(List<TravelMenuActivation.TravelProperties> currentTravelProperties)
    {
        CurrentTravelProperties = currentTravelProperties;
    }

    public void SetDefaultTravelProperty(TravelMenuActivation.TravelProperties currentSelectedTravelProperty)
    {
        // Cancels any pending selection so that only the latest call takes effect. For example, a
        // deselect queuing null followed by a click queuing a destination leaves that destination
        // selected after 0.2 seconds.
        StopAllCoroutines();
        StartCoroutine(WaitForValidation(currentSelectedTravelProperty));
    }

    private IEnumerator WaitForValidation(TravelMenuActivation.TravelProperties currentSelectedTravelProperty)
    {
        yield return new WaitForSeconds(delayBetweenButtons);
        CurrentSelectedTravelProperty = currentSelectedTravelProperty;
        // The travel button is interactable exactly when a destination is selected.
        travelButton.interactable = CurrentSelectedTravelProperty != null;
    }
}
