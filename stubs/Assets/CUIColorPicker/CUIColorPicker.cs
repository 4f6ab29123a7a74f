// Stand-in for the CUIColorPicker asset: the colour picker panel of the character customization.
// The picking widgets are not drawn; the picker holds the chosen colour and the swatch it serves,
// which reads Color each frame while the picker is shown.
using UnityEngine;

public class CUIColorPicker : MonoBehaviour
{
    [SerializeField]
    private Color color = Color.white;

    /// <summary>The swatch (a UICharacterColorCustomization) that the picker currently edits.</summary>
    public MonoBehaviour UICharacterColorCustomization;

    public Color Color
    {
        get => color;
        set => color = value;
    }
}
