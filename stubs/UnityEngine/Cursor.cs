// Stand-in for UnityEngine.Cursor: the mouse cursor's look and lock state, kept as values.
namespace UnityEngine
{
    public enum CursorMode { Auto = 0, ForceSoftware = 1 }

    public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
        internal static Texture2D s_Texture;
        internal static Vector2 s_Hotspot;

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            s_Texture = texture;
            s_Hotspot = hotspot;
        }
    }
}
