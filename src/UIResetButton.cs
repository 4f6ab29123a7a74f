using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


/// <summary>
/// Purpose is to disable the UI button when on the menu this will remove the mouse glitch when button touching
/// the settings. Just restart the gameobject to fix the UI weird glitch.
/// </summary>
public class UIResetButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    RectTransform RectTransform { get; set; }

    /// <summary>
    /// Switching interactable off and on makes the Button re-evaluate its visual state, then the
    /// layout is rebuilt. The same pair runs on enable and on pointer enter and exit.
    /// </summary>
    private void Start()
    {
        GetComponent<Button>().interactable = false;
        GetComponent<Button>().interactable = true;
        LayoutRebuilder.ForceRebuildLayoutImmediate(RectTransform);
    }

    private void OnEnable()
    {
        // OnEnable runs before Start, so the cached RectTransform is already set when Start uses
        // it.
        if (RectTransform == null)
        {
            RectTransform = GetComponent<RectTransform>();
        }

        GetComponent<Button>().interactable = false;
        GetComponent<Button>().interactable = true;
        LayoutRebuilder.ForceRebuildLayoutImmediate(RectTransform);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        GetComponent<Button>().interactable = false;
        GetComponent<Button>().interactable = true;
        LayoutRebuilder.ForceRebuildLayoutImmediate(RectTransform);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        GetComponent<Button>().interactable = false;
        GetComponent<Button>().interactable = true;
        LayoutRebuilder.ForceRebuildLayoutImmediate(RectTransform);
    }
}
