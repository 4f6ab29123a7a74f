// Stand-in for UnityEngine.SceneManagement.Scene and LoadSceneMode: a handle on a loaded scene.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Scene handles wrap shared SceneData records and compare by handle.
    /// </summary>
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    // The engine-side record of a scene (not Unity API).
    internal sealed class SceneData
    {
        static int s_NextHandle;
        public readonly int handle = ++s_NextHandle;
        public string name;
    }

    public struct Scene
    {
        internal readonly SceneData m_Data;
        internal Scene(SceneData data) { m_Data = data; }

        public int handle { get { return m_Data == null ? 0 : m_Data.handle; } }
        public string name { get { return m_Data == null ? null : m_Data.name; } }
        /// <summary>
        /// The path is built from the name under a fixed folder, whereas Unity returns the scene's
        /// real asset path.
        /// </summary>
        public string path { get { return m_Data == null ? "" : "Assets/Scenes/" + m_Data.name + ".unity"; } }

        internal IEnumerable<GameObject> Roots()
        {
            var data = m_Data;
            if (data == null) return Enumerable.Empty<GameObject>();
            return Lifecycle.OfType(typeof(GameObject)).Cast<GameObject>()
                .Where(go => !go.m_Destroyed && !go.m_DestroyPending && go.m_Transform.m_Parent == null && go.m_Scene == data);
        }

        public GameObject[] GetRootGameObjects() { return Roots().ToArray(); }

        public static bool operator ==(Scene a, Scene b) { return a.handle == b.handle; }
        public static bool operator !=(Scene a, Scene b) { return a.handle != b.handle; }
        public override bool Equals(object other) { return other is Scene s && s.handle == handle; }
        public override int GetHashCode() { return handle; }
    }
}
