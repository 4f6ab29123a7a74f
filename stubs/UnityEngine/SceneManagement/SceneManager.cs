// Stand-in for UnityEngine.SceneManagement.SceneManager: keeps the loaded scenes by name. Engine scene files
// don't exist: a scene's objects come from the builder the host registered for its name
// (PlayerLoop.RegisterScene). As in Unity, LoadScene takes effect at the start of the next frame and
// LoadSceneAsync/UnloadSceneAsync complete over the following frames.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly List<SceneData> s_Loaded = new List<SceneData>();
        static SceneData s_Active, s_DontDestroy, s_Building;
        internal static readonly List<KeyValuePair<string, Action<Scene>>> s_Builders = new List<KeyValuePair<string, Action<Scene>>>();
        static readonly List<PendingOp> s_Pending = new List<PendingOp>();

        class PendingOp
        {
            public AsyncOperation op;
            public string name;
            public LoadSceneMode mode;
            public SceneData unload;
            public int frames;
        }

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        // The scene new GameObjects join: the scene being built, else the active one (an untitled scene at first).
        internal static SceneData ActiveSceneData()
        {
            if (s_Building != null) return s_Building;
            if (s_Active == null)
            {
                s_Active = new SceneData { name = "" };
                s_Loaded.Add(s_Active);
            }
            return s_Active;
        }

        internal static SceneData DontDestroyOnLoadScene()
        {
            if (s_DontDestroy == null) s_DontDestroy = new SceneData { name = "DontDestroyOnLoad" };
            return s_DontDestroy;
        }

        public static int sceneCount { get { ActiveSceneData(); return s_Loaded.Count; } }

        public static Scene GetActiveScene() { return new Scene(ActiveSceneData()); }
        public static Scene GetSceneAt(int index)
        {
            ActiveSceneData();
            if (index < 0 || index >= s_Loaded.Count) throw new ArgumentException("Invalid scene index: " + index);
            return new Scene(s_Loaded[index]);
        }
        public static Scene GetSceneByName(string name) { return new Scene(s_Loaded.FirstOrDefault(s => s.name == name)); }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (go == null || scene.m_Data == null) throw new ArgumentException("Invalid GameObject or Scene");
            if (go.transform.parent != null) throw new ArgumentException("Gameobject is not a root in a scene");
            go.MoveToScene(scene.m_Data);
        }

        public static void LoadScene(string sceneName) { Queue(sceneName, LoadSceneMode.Single, 0); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Queue(sceneName, mode, 2); }

        static AsyncOperation Queue(string sceneName, LoadSceneMode mode, int frames)
        {
            if (!s_Builders.Any(b => b.Key == sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var p = new PendingOp { op = new AsyncOperation(), name = sceneName, mode = mode, frames = frames };
            s_Pending.Add(p);
            return p.op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) { return Unload(s_Loaded.FirstOrDefault(s => s.name == sceneName)); }

        static AsyncOperation Unload(SceneData data)
        {
            if (data == null || !s_Loaded.Contains(data) || s_Loaded.Count == 1) return null;
            var p = new PendingOp { op = new AsyncOperation(), unload = data, frames = 1 };
            s_Pending.Add(p);
            return p.op;
        }

        // Called by the frame loop: pending operations progress and the due ones take effect.
        internal static void Tick()
        {
            foreach (var p in s_Pending.ToArray())
            {
                if (p.frames > 0)
                {
                    p.frames--;
                    // Progress moves in fixed steps, so a LoadSceneAsync (frames 2) reads 0.45
                    // after one Tick and 0.9 after two, then loads and completes on the third. An
                    // unload (frames 1) completes on the second Tick. In Unity a load takes as
                    // many frames as the loading needs, and its progress follows the work done.
                    p.op.m_Progress = Math.Min(0.9f, p.op.m_Progress + 0.45f);
                    continue;
                }
                s_Pending.Remove(p);
                if (p.unload != null) UnloadNow(p.unload);
                else LoadNow(p.name, p.mode);
                p.op.Complete();
            }
        }

        static void UnloadNow(SceneData data)
        {
            if (!s_Loaded.Contains(data)) return;
            foreach (var go in new Scene(data).GetRootGameObjects()) Lifecycle.DestroyNow(go);
            s_Loaded.Remove(data);
            if (s_Active == data) s_Active = s_Loaded.FirstOrDefault();
        }

        static void LoadNow(string name, LoadSceneMode mode)
        {
            int index = s_Builders.FindIndex(b => b.Key == name);
            if (mode == LoadSceneMode.Single)
                foreach (var s in s_Loaded.ToArray())
                {
                    foreach (var go in new Scene(s).GetRootGameObjects()) Lifecycle.DestroyNow(go);
                    s_Loaded.Remove(s);
                }
            var data = new SceneData { name = name };
            s_Loaded.Add(data);
            var scene = new Scene(data);
            // The builder's objects are created first; Awake/OnEnable run once the scene is complete,
            // and what they create joins this scene too.
            var previousBuilding = s_Building;
            s_Building = data;
            Lifecycle.Suspend();
            try
            {
                s_Builders[index].Value?.Invoke(scene);
            }
            catch (Exception e)
            {
                Lifecycle.Report(e);
            }
            finally
            {
                Lifecycle.Resume(scene.Roots());
                s_Building = previousBuilding;
            }
            if (mode == LoadSceneMode.Single) s_Active = data;
            // A handler's exception is logged and the other handlers still run, as in Unity.
            foreach (var handler in sceneLoaded?.GetInvocationList() ?? Array.Empty<Delegate>())
            {
                try { ((UnityAction<Scene, LoadSceneMode>)handler)(scene, mode); }
                catch (Exception e) { Lifecycle.Report(e); }
            }
        }

        internal static void Reset()
        {
            s_Loaded.Clear();
            s_Active = s_DontDestroy = s_Building = null;
            s_Builders.Clear();
            s_Pending.Clear();
            sceneLoaded = null;
        }
    }
}
