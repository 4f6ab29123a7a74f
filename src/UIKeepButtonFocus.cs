using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// ----------------------------------------------------->
/// 
/// This script manages the injection of focus on the Ui buttons if we had the mouse hover before using input manager
/// 
/// <summary/>
/// ----------------------------------------------------->
/// </summary/>
public class UIKeepButtonFocus : MonoBehaviour
{

    private GameObject lastselect;

    void Start()
    {
        // Creates an empty scene object as the first fallback, so the selection is never cleared
        // to nothing.
        lastselect = new GameObject();
    }


    void Update()
    {
        // When a click on empty space clears the selection, the last selected object is selected
        // again so keyboard or pad navigation keeps working.
        if (EventSystem.current.currentSelectedGameObject == null)
        {

            EventSystem.current.SetSelectedGameObject(lastselect);
        }
        else
        {
            lastselect = EventSystem.current.currentSelectedGameObject;
        }
    }
}
