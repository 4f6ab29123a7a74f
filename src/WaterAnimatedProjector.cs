/*
 * Animates a caustics projector by cycling a texture sequence. While enabled, a repeating invoke
 * sets the next frame as the material's _ShadowTex.
 */
using UnityEngine;

[RequireComponent(typeof(Projector))]
public class WaterAnimatedProjector : MonoBehaviour
{
    public float fps = 30f;
    public Texture2D[] frames;
    private int frameIndex;
    [SerializeField] private Projector projector;

    private void OnEnable()
    { 
        // fps is read only here, so a change takes effect on the next enable.
        InvokeRepeating("StartCausticEffect", 0, 1f / fps);
    }

    private void OnDisable()
    {
        CancelInvoke("StartCausticEffect");
    }

    void StartCausticEffect()
    {
        projector.material.SetTexture("_ShadowTex", frames[frameIndex]);
        // Wraps around; with 4 frames the index runs 0, 1, 2, 3, 0.
        frameIndex = (frameIndex + 1) % frames.Length;
    }
}
