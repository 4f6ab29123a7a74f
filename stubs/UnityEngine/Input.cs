// Stand-in for UnityEngine.Input: reads the key, mouse, axis and typed text state that the host sets through
// PlayerLoop (SetKey, SetMousePosition, SetMouseScrollDelta, TypeText). Down/Up and the typed text hold only in the
// frame of the change.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Input
    {
        // host-side state, and the state as seen by this frame and the previous one
        internal static readonly HashSet<KeyCode> s_Host = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_Now = new HashSet<KeyCode>(), s_Before = new HashSet<KeyCode>();
        internal static Vector3 s_HostMouse;
        internal static Vector2 s_HostScroll;
        internal static string s_HostTyped = string.Empty;
        static string s_Typed = string.Empty;
        static Vector3 s_Mouse, s_MouseBefore;
        static Vector2 s_Scroll;

        internal static void BeginFrame()
        {
            s_Before = s_Now;
            s_Now = new HashSet<KeyCode>(s_Host);
            s_MouseBefore = s_Mouse;
            s_Mouse = s_HostMouse;
            s_Scroll = s_HostScroll;
            s_HostScroll = Vector2.zero; // a scroll is one frame's movement
            s_Typed = s_HostTyped;
            s_HostTyped = string.Empty; // so is a typed text
        }

        internal static void Reset()
        {
            s_Host.Clear(); s_Now.Clear(); s_Before.Clear();
            s_HostMouse = s_Mouse = s_MouseBefore = Vector3.zero;
            s_HostScroll = s_Scroll = Vector2.zero;
            s_HostTyped = s_Typed = string.Empty;
        }

        public static bool GetKey(KeyCode key) { return s_Now.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Now.Contains(key) && !s_Before.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !s_Now.Contains(key) && s_Before.Contains(key); }

        static KeyCode Mouse(int button) { return KeyCode.Mouse0 + button; }
        public static bool GetMouseButton(int button) { return GetKey(Mouse(button)); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(Mouse(button)); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(Mouse(button)); }

        public static bool anyKey { get { return s_Now.Count > 0; } }
        public static bool anyKeyDown { get { return KeysDown().Any(); } }
        internal static IEnumerable<KeyCode> KeysDown() { return s_Now.Where(k => !s_Before.Contains(k)); }

        public static Vector3 mousePosition { get { return s_Mouse; } }
        public static Vector2 mouseScrollDelta { get { return s_Scroll; } }
        /// <summary>The characters typed this frame ('\b' a backspace).</summary>
        internal static string inputString { get { return s_Typed; } }

        // The default Input Manager axes that the scripts read, from the mouse.
        public static float GetAxisRaw(string axisName)
        {
            switch (axisName)
            {
                case "Mouse X": return (s_Mouse.x - s_MouseBefore.x) * 0.1f;
                case "Mouse Y": return (s_Mouse.y - s_MouseBefore.y) * 0.1f;
                case "Mouse ScrollWheel": return s_Scroll.y * 0.1f;
            }
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }
        public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }
    }
}
