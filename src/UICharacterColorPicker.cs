/*
 * Button that, after the base click handling, loads a color into the required CUIColorPicker. It
 * uses the reference Image's current color, or without one, the color its first active Image had
 * at Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICharacterColorPicker : UIButtonBase
{
    [SerializeField]
    private CUIColorPicker cUIColorPicker = null;

    [SerializeField]
    private Image imageColorReference = null;

    private Color MyColor { get; set; }

    private void Awake()
    {
        if (cUIColorPicker == null) throw new MissingComponentException("cUIColorPicker script is not assigned");
        if (imageColorReference == null) MyColor = GetComponentInChildren<Image>().color;
    }

    public override void ButtonClicked()
    {
        base.ButtonClicked();
        cUIColorPicker.Color = imageColorReference == null ? MyColor : imageColorReference.color;
    }
}
