/*
 * Button that, after the base click handling, copies the reference Image's current color onto the
 * target Image. Both Images must be assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICharacterColorPickerAssignColor : UIButtonBase
{
    [SerializeField]
    private Image myImageColorReference = null;

    [SerializeField]
    private Image myImageColorToSave = null;

    public override void ButtonClicked()
    {
        base.ButtonClicked();
        myImageColorToSave.color = myImageColorReference.color;
    }
}
