// Stand-in for UnityEngine.SceneManagement.Scene and LoadSceneMode: a handle on a loaded scene.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    // The engine-side record of a scene (not Unity API).
    internal sealed class SceneData
    {
        static int s_NextHandle;
        public readonly int handle = ++s_NextHandle;
        public string name;
        public int buildIndex = -1;
        public bool isLoaded;
    }

    public struct Scene
    {
        internal readonly SceneData m_Data;
        internal Scene(SceneData data) { m_Data = data; }

        public int handle { get { return m_Data == null ? 0 : m_Data.handle; } }
        public string name { get { return m_Data == null ? null : m_Data.name; } }
        public string path { get { return m_Data == null ? "" : "Assets/Scenes/" + m_Data.name + ".unity"; } }
        public int buildIndex { get { return m_Data == null ? -1 : m_Data.buildIndex; } }
        public bool isLoaded { get { return m_Data != null && m_Data.isLoaded; } }
        public bool IsValid() { return m_Data != null; }
        public int rootCount { get { return Roots().Count(); } }

        internal IEnumerable<GameObject> Roots()
        {
            var data = m_Data;
            if (data == null) return Enumerable.Empty<GameObject>();
            return Lifecycle.AllObjects().OfType<GameObject>()
                .Where(go => !go.m_DestroyPending && go.m_Transform.m_Parent == null && go.m_Scene == data);
        }

        public GameObject[] GetRootGameObjects() { return Roots().ToArray(); }
        public void GetRootGameObjects(List<GameObject> rootGameObjects) { rootGameObjects.Clear(); rootGameObjects.AddRange(Roots()); }

        public static bool operator ==(Scene a, Scene b) { return a.handle == b.handle; }
        public static bool operator !=(Scene a, Scene b) { return a.handle != b.handle; }
        public override bool Equals(object other) { return other is Scene s && s.handle == handle; }
        public override int GetHashCode() { return handle; }
    }
}
