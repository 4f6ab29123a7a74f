// Stand-in for UnityEngine.Input: reads the key, mouse and axis state that the host sets through
// PlayerLoop (SetKey, SetMouseButton, SetMousePosition, SetAxis...). Down/Up hold only in the frame of the change.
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
        internal static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        internal static Vector3 s_HostMouse;
        internal static Vector2 s_HostScroll;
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
        }

        internal static void Reset()
        {
            s_Host.Clear(); s_Now.Clear(); s_Before.Clear(); s_Axes.Clear();
            s_HostMouse = s_Mouse = s_MouseBefore = Vector3.zero;
            s_HostScroll = s_Scroll = Vector2.zero;
        }

        public static bool GetKey(KeyCode key) { return s_Now.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Now.Contains(key) && !s_Before.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !s_Now.Contains(key) && s_Before.Contains(key); }
        public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(KeyFromName(name)); }

        static KeyCode KeyFromName(string name)
        {
            foreach (KeyCode k in Enum.GetValues(typeof(KeyCode)))
                if (string.Equals(k.ToString(), name.Replace(" ", ""), StringComparison.OrdinalIgnoreCase)) return k;
            if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        static KeyCode Mouse(int button) { return KeyCode.Mouse0 + button; }
        public static bool GetMouseButton(int button) { return GetKey(Mouse(button)); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(Mouse(button)); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(Mouse(button)); }

        public static bool anyKey { get { return s_Now.Count > 0; } }
        public static bool anyKeyDown { get { return s_Now.Any(k => !s_Before.Contains(k)); } }

        public static Vector3 mousePosition { get { return s_Mouse; } }
        public static Vector2 mouseScrollDelta { get { return s_Scroll; } }
        public static bool mousePresent { get { return true; } }

        // An axis the host set wins; otherwise the default Input Manager axes are read from keys and mouse.
        public static float GetAxisRaw(string axisName)
        {
            if (s_Axes.TryGetValue(axisName, out float v)) return v;
            switch (axisName)
            {
                case "Horizontal": return Pair(KeyCode.D, KeyCode.RightArrow, KeyCode.A, KeyCode.LeftArrow);
                case "Vertical": return Pair(KeyCode.W, KeyCode.UpArrow, KeyCode.S, KeyCode.DownArrow);
                case "Mouse X": return (s_Mouse.x - s_MouseBefore.x) * 0.1f;
                case "Mouse Y": return (s_Mouse.y - s_MouseBefore.y) * 0.1f;
                case "Mouse ScrollWheel": return s_Scroll.y * 0.1f;
                case "Fire1": return GetKey(KeyCode.LeftControl) || GetKey(KeyCode.Mouse0) ? 1f : 0f;
                case "Fire2": return GetKey(KeyCode.LeftAlt) || GetKey(KeyCode.Mouse1) ? 1f : 0f;
                case "Fire3": return GetKey(KeyCode.LeftShift) || GetKey(KeyCode.Mouse2) ? 1f : 0f;
                case "Jump": return GetKey(KeyCode.Space) ? 1f : 0f;
                case "Submit": return GetKey(KeyCode.Return) || GetKey(KeyCode.KeypadEnter) ? 1f : 0f;
                case "Cancel": return GetKey(KeyCode.Escape) ? 1f : 0f;
            }
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }
        public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }

        static float Pair(KeyCode pos, KeyCode pos2, KeyCode neg, KeyCode neg2)
        {
            return (GetKey(pos) || GetKey(pos2) ? 1f : 0f) - (GetKey(neg) || GetKey(neg2) ? 1f : 0f);
        }

        public static bool GetButton(string buttonName) { return GetAxisRaw(buttonName) != 0f; }
    }
}
