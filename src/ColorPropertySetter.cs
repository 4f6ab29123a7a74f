using UnityEngine;

/// <summary>
/// Pushes a material colour and an emission colour to the renderers under this object through a
/// property block, so objects sharing a material can each show their own colour.
/// </summary>
public class ColorPropertySetter : MonoBehaviour
{
    [Tooltip("The base colour of the material")]
    public Color MaterialColor = Color.white;
    [Tooltip("The emission colour of the material")]
    public Color EmissionColor = Color.black;
    [Tooltip("Multiplies the emission colour (HDR intensity)")]
    public float EmissionIntensity = 1f;
    [Tooltip("If TRUE, the colours are applied to the renderers through a property block")]
    public bool enableBlockAttributes;

    private MaterialPropertyBlock propertyBlock;

    private void Start()
    {
        SetPropertiesFromScript();
    }

    /// <summary>
    /// Applies the current colours; nothing is applied while the block attributes are disabled.
    /// </summary>
    public void SetPropertiesFromScript()
    {
        if (!enableBlockAttributes)
        {
            return;
        }

        if (propertyBlock == null)
        {
            propertyBlock = new MaterialPropertyBlock();
        }

        foreach (Renderer rend in GetComponentsInChildren<Renderer>())
        {
            rend.GetPropertyBlock(propertyBlock);
            propertyBlock.SetColor("_Color", MaterialColor);
            propertyBlock.SetColor("_EmissionColor", EmissionColor * EmissionIntensity);
            rend.SetPropertyBlock(propertyBlock);
        }
    }
}
