// Stand-in for UnityEngine.Rendering: the lighting and shadow enums, the splash screen and the
// command buffer of the renderer. Nothing is rendered.
namespace UnityEngine.Rendering
{
    public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }
    public enum DefaultReflectionMode { Skybox = 0, Custom = 1 }
    public enum ShadowCastingMode { Off = 0, On = 1 }

    public static class SplashScreen
    {
        // The stand-in shows no splash screen.
        public static bool isFinished { get { return true; } }
    }

    // A render target: the texture it names.
    public struct RenderTargetIdentifier
    {
        internal Texture texture;
        public RenderTargetIdentifier(Texture tex) { texture = tex; }
        public static implicit operator RenderTargetIdentifier(Texture tex) { return new RenderTargetIdentifier(tex); }
    }

    // Commands run as they are recorded: a blit copies the pixels.
    public class CommandBuffer
    {
        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest)
        {
            if (source.texture != null && dest.texture != null) dest.texture.CopyScaledFrom(source.texture);
        }
    }
}
