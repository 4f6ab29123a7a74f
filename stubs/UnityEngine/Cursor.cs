// Stand-in for UnityEngine.Cursor: the mouse cursor's visibility, kept as a value; its look is not drawn.
namespace UnityEngine
{
    public enum CursorMode { Auto = 0, ForceSoftware = 1 }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }
}
