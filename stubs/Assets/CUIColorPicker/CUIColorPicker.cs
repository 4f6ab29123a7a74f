// Stand-in for the CUIColorPicker asset: the colour picker panel of the character customization.
// The picking widgets are not drawn; the picker holds the chosen colour, shows it in its result image,
// and the swatch it serves, which reads Color each frame while the picker is shown.
using UnityEngine;
using UnityEngine.UI;

public class CUIColorPicker : MonoBehaviour
{
    [SerializeField]
    private Color color = Color.white;

    /// <summary>The swatch (a UICharacterColorCustomization) that the picker currently edits.</summary>
    public MonoBehaviour UICharacterColorCustomization;

    /// <summary>The image that shows the colour the picker holds.</summary>
    [SerializeField]
    private Image result;

    public Color Color
    {
        get => color;
        set
        {
            color = value;
            result.color = value;
        }
    }
}
