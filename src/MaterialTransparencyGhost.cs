using UnityEngine;

/// <summary>
/// Once enabled, fades the materials of the renderers under this object toward a ghostly
/// transparency.
/// </summary>
public class MaterialTransparencyGhost : MonoBehaviour
{
    [SerializeField, Range(0f, 1f)]
    [Tooltip("The alpha the materials fade to")]
    private float ghostAlpha = 0.3f;
    [SerializeField]
    [Tooltip("Alpha lost per second while fading")]
    private float fadeSpeed = 0.5f;

    private void Update()
    {
        foreach (Renderer rend in GetComponentsInChildren<Renderer>())
        {
            Color color = rend.material.color;
            color.a = Mathf.MoveTowards(color.a, ghostAlpha, fadeSpeed * Time.deltaTime);
            rend.material.color = color;
        }
    }
}
