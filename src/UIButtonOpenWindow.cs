/*
 * Each click toggles the assigned window between shown and hidden.
 */
using I2.Loc;
using UnityEngine;

public class UIButtonOpenWindow : UIButtonBase
{
    [SerializeField] GameObject customWindow;

    public override void ButtonClicked()
    {
        base.ButtonClicked();

        customWindow.SetActive(!customWindow.activeSelf);
    }
}
