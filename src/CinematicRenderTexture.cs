using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using UnityEngine.Video;

public class CinematicRenderTexture : MonoBehaviour
{
    [SerializeField]
    private RawImage rawImage; // Reference to the RawImage

    [SerializeField]
    private VideoPlayer videoPlayer; // Reference to the Video Player

    [SerializeField]
    private RenderTextureFormat renderTextureFormat;

    [SerializeField]
    private RenderTextureReadWrite renderTextureReadWrite = RenderTextureReadWrite.sRGB;

    private void OnEnable()
    {
        // Create a new RenderTexture with the same dimensions as the RawImage
        rawImage.texture = new RenderTexture(rawImage.texture.width, rawImage.texture.height, 24, renderTextureFormat, renderTextureReadWrite);
        // Normalizes the tint so its average channel becomes 1; for example (0.5, 0.5, 0.5) is
        // scaled by 2 to white. A black tint divides by zero.
        float intensity = (rawImage.color.r + rawImage.color.g + rawImage.color.b) / 3;
        float factor = 1f / intensity;
        rawImage.color = new Color(rawImage.color.r * factor, rawImage.color.g * factor, rawImage.color.b * factor, rawImage.color.a);
        // Assign the RenderTexture to the Video Player's target texture
        videoPlayer.targetTexture = (RenderTexture)rawImage.texture;
    }

}
