/*
 * Button that, on each click, writes to the target Image the color its own first active Image had
 * at Awake. Later changes to that Image are not picked up.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICharacterColorPickerSaveColor : UIButtonBase
{
    [SerializeField]
    private Image myImageColorToSave = null;

    private Color MyColor { get; set; }

    private void Awake()
    {
        MyColor = GetComponentInChildren<Image>().color;
    }

    public override void ButtonClicked()
    {
        base.ButtonClicked();
        myImageColorToSave.color = MyColor;
    }
}
