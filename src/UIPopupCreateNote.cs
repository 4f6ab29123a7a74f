/*
 * A note-creation popup holding two input fields and a toggle group; it focuses the description
 * field on start.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIPopupCreateNote : UIPopup
{
    public TMP_InputField inputFieldLegendIndex;

    public TMP_InputField inputFieldDesc;

    public ToggleGroup toggleGroup;

    void Start()
    {
        inputFieldDesc.GetComponentInChildren<TMP_InputField>().Select();
    }
}
