// HOST SIDE, not Unity API: the one entry through which the host program (the example start, the tests)
// drives the stand-in engine. It runs frames, sets input, creates and registers prefabs, registers scene
// builders, sets the save path, sends messages such as OnMouseDown, and resets the engine between tests.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        // ---- frames and time ----
        /// <summary>Runs one frame: input, scene loads, Start, FixedUpdate and the physics step (trigger contacts), the mouse's hover (OnMouseEnter/Over/Exit), Update (the event system's pointer enter/exit and a mouse button's down/up/click), Invoke, coroutines, the animation step (clip events), LateUpdate, the UI layout, camera renders, OnGUI, end of frame, destroys.</summary>
        public static void RunFrame() { Lifecycle.RunFrame(); }

        /// <summary>Runs frames until the condition holds (checked before each frame); false if maxFrames ran out first.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                RunFrame();
            }
            return condition();
        }

        /// <summary>Exceptions thrown by script callbacks since the last Reset (logged, as Unity does, and kept here).</summary>
        public static IReadOnlyList<Exception> Exceptions { get { return Lifecycle.Exceptions; } }

        /// <summary>Destroys every object and clears scenes, scene builders, prefabs, input, time and settings.</summary>
        public static void Reset()
        {
            Lifecycle.Reset();
            SceneManager.Reset();
            Resources.Reset();
            Input.Reset();
            Time.Reset();
            Application.Reset();
            Screen.Reset();
            Cursor.visible = true;
        }

        // ---- paths ----
        /// <summary>Application.persistentDataPath (created when read). Null goes back to the default.</summary>
        public static string PersistentDataPath
        {
            get { return Application.persistentDataPath; }
            set { Application.s_PersistentDataPath = value; }
        }

        // ---- prefabs and scenes ----
        /// <summary>A new, empty prefab asset: no lifecycle runs on it or on what is added or parented under it,
        /// it is in no scene and Find* does not see it. Instantiate gives live copies.</summary>
        public static GameObject CreatePrefab(string name)
        {
            return new GameObject(name, true);
        }

        /// <summary>Makes the GameObject a prefab asset (if it is not one yet) and lets Resources.Load find it by path.</summary>
        public static void RegisterPrefab(string path, GameObject prefab)
        {
            if (prefab == null) throw new ArgumentNullException(nameof(prefab));
            if (prefab.transform.parent != null) prefab.transform.SetParent(null, false);
            Lifecycle.MakeAsset(prefab);
            Resources.s_Prefabs[Resources.Normalize(path)] = prefab;
        }

        /// <summary>Registers a scene by name. When the scene loads,
        /// build creates its objects; their Awake/OnEnable run once build returns.</summary>
        public static void RegisterScene(string name, Action<Scene> build)
        {
            int i = SceneManager.s_Builders.FindIndex(b => b.Key == name);
            var entry = new KeyValuePair<string, Action<Scene>>(name, build);
            if (i >= 0) SceneManager.s_Builders[i] = entry;
            else SceneManager.s_Builders.Add(entry);
        }

        // ---- input (read by Input in the next frame) ----
        public static void SetKey(KeyCode key, bool down)
        {
            if (down) Input.s_Host.Add(key);
            else Input.s_Host.Remove(key);
        }

        public static void SetMousePosition(Vector3 position) { Input.s_HostMouse = position; }
        /// <summary>Scroll movement for the next frame only.</summary>
        public static void SetMouseScrollDelta(Vector2 delta) { Input.s_HostScroll = delta; }
        /// <summary>Characters typed in the next frame only (Input.inputString; '\b' a backspace).</summary>
        public static void TypeText(string text) { Input.s_HostTyped = text ?? string.Empty; }
        public static void ClearInput()
        {
            Input.s_Host.Clear();
            Input.s_HostScroll = Vector2.zero;
            Input.s_HostTyped = string.Empty;
        }

        // ---- messages and platform events ----
        /// <summary>Calls the named method (private ones too) on every script of the object, as the engine does
        /// for OnMouseDown, etc. Returns whether any script had it.</summary>
        public static bool SendMessage(GameObject target, string method, object arg = null)
        {
            if (!target) return false;
            return Lifecycle.SendMessage(target, method, arg);
        }

        /// <summary>Adds a persistent listener, as the inspector sets one: the target's method (taking the event's
        /// argument, the given static bool, or none) by name. Instantiate keeps it, pointing at the copy's target.</summary>
        public static void AddPersistentListener(Events.UnityEventBase unityEvent, Object target, string methodName, bool? argument = null)
        {
            unityEvent.AddPersistentCall(target, methodName, argument);
        }

        /// <summary>Window focus: sets Application.isFocused and sends OnApplicationFocus to running scripts.</summary>
        public static void SetFocus(bool focused)
        {
            if (Application.s_IsFocused == focused) return;
            Application.s_IsFocused = focused;
            foreach (var o in new List<Object>(Lifecycle.AllObjects()))
                if (o is MonoBehaviour mb && mb.isActiveAndEnabled) Lifecycle.Call(mb, "OnApplicationFocus", focused, true);
        }
    }
}
