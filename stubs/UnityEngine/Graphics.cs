// Stand-in for Unity's drawing and display APIs (Graphics, GL, Gizmos, Projector, Display, SystemInfo,
// GUIUtility, Event): values are kept, blits copy pixels between textures, nothing reaches a screen.
namespace UnityEngine
{
    public enum EventType { KeyDown = 4, KeyUp = 5, Repaint = 7 }

    public static class Graphics
    {
        // The shader is not run: the source pixels are copied, scaled to the destination.
        public static void Blit(Texture source, RenderTexture dest)
        {
            if (dest != null) dest.CopyScaledFrom(source);
        }
    }

    // Immediate-mode drawing: nothing is drawn.
    public static class GL
    {
        public const int QUADS = 7;
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void TexCoord2(float x, float y) { }
        public static void Vertex3(float x, float y, float z) { }
    }

    // Editor scene-view drawing: nothing is drawn.
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public class Projector : Behaviour
    {
        public Material material { get; set; }
    }

    public class Display
    {
        // The stand-in has one display, the screen.
        public static Display[] displays { get; } = { new Display() };
        // Its one display is always active.
        public void Activate() { }
    }

    public static class SystemInfo
    {
        // Textures are kept as plain pixel arrays, which hold any format.
        public static bool SupportsTextureFormat(TextureFormat format) { return true; }
    }

    public static class GUIUtility
    {
        // The id of the immediate-mode control being held; none when no IMGUI runs.
        public static int hotControl { get; set; }
    }

    // The immediate-mode GUI event being handled: the frame sets current for each OnGUI call.
    public class Event
    {
        public static Event current { get; set; }
        public EventType type { get; set; }
        public KeyCode keyCode { get; set; }
        public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }
    }
}
