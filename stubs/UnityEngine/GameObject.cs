// Stand-in for UnityEngine.GameObject: a named, tagged, layered holder of components with an active state.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;              // a prefab asset: no lifecycle, in no scene, not found by Find*
        internal SceneManagement.SceneData m_Scene; // only meaningful on root objects
        string m_Tag = "Untagged";
        readonly List<Type> m_Adding = new List<Type>(); // types being added, so a [RequireComponent] cycle adds each once

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t);
        }

        internal GameObject(string name, bool asset) : this(name, new Transform(), asset) { }

        internal GameObject(string name, Transform transform, bool asset)
        {
            this.name = name;
            m_IsAsset = asset;
            m_Transform = transform;
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            Lifecycle.Register(this);
            Lifecycle.Register(m_Transform);
            if (!asset) m_Scene = SceneManager.ActiveSceneData();
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }

        public string tag
        {
            get { return m_Tag; }
            // Any tag string is accepted here, with null or empty becoming "Untagged"; Unity
            // throws a UnityException when the tag is not defined in the tag manager.
            set { m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }
        public bool CompareTag(string tag) { return m_Tag == tag; }

        int m_Layer;
        public int layer
        {
            get { return m_Layer; }
            set { if (value < 0 || value > 31) throw new ArgumentException("A game object can only be in one layer. The layer needs to be in the range [0...31]"); m_Layer = value; }
        }

        public Scene scene
        {
            get
            {
                var root = m_Transform.root.gameObject;
                return root.m_Scene == null ? default(Scene) : new Scene(root.m_Scene);
            }
        }

        internal void MoveToScene(SceneManagement.SceneData scene)
        {
            m_Scene = scene;
        }

        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                if (m_IsAsset || m_Destroyed) return false;
                for (var t = m_Transform; IsAlive(t); t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool wasActive = activeInHierarchy;
            m_ActiveSelf = value;
            Lifecycle.StartStateChanged();
            bool nowActive = activeInHierarchy;
            if (wasActive != nowActive) Lifecycle.HierarchyActiveChanged(this, nowActive);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
                throw new ArgumentException("AddComponent asking for invalid type " + componentType);
            if (componentType == typeof(Transform) || componentType.IsSubclassOf(typeof(Transform)))
            {
                if (componentType.IsInstanceOfType(m_Transform)) return componentType == typeof(Transform) ? null : m_Transform;
                return m_Transform.ReplaceWith(componentType); // e.g. a RectTransform takes the Transform's place
            }
            var rules = RulesOf(componentType);
            if (rules.disallowMultiple && GetComponent(componentType) != null)
                return null;
            m_Adding.Add(componentType);
            foreach (var rt in rules.required)
                if (!rt.IsAbstract && GetComponent(rt) == null && !m_Adding.Contains(rt)) AddComponent(rt);
            m_Adding.Remove(componentType);
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            Cloner.FillNulls(c, 0);
            m_Components.Add(c);
            Lifecycle.Register(c);
            Lifecycle.ComponentAdded(c);
            return c;
        }

        // A component type's [DisallowMultipleComponent] and the types its [RequireComponent]s name, in order, read once.
        static readonly Dictionary<Type, (bool disallowMultiple, Type[] required)> s_Rules = new Dictionary<Type, (bool, Type[])>();

        static (bool disallowMultiple, Type[] required) RulesOf(Type componentType)
        {
            if (s_Rules.TryGetValue(componentType, out var rules)) return rules;
            var required = new List<Type>();
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (rt != null) required.Add(rt);
            return s_Rules[componentType] = (Attribute.IsDefined(componentType, typeof(DisallowMultipleComponent), true), required.ToArray());
        }

        internal static bool Matches(Component c, Type type) { return c != null && !c.m_Destroyed && type.IsInstanceOfType(c); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components) if (Matches(c, type)) return c;
            return null;
        }
        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null && !(component is Object o && !o);
        }
        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (var c in m_Components) if (Matches(c, typeof(T))) found.Add((T)(object)c);
            return found.ToArray();
        }

        // The matching components of this object, then of each child's subtree in turn, into the list; an inactive
        // object and what is below it are left out unless includeInactive. Returns true at the first one if first is set.
        // Below an object found active in the hierarchy, a child is active in it when active itself.
        internal bool InChildren(Type type, bool includeInactive, List<Component> into, bool first, bool parentActive = false)
        {
            if (!includeInactive && !(parentActive ? !m_IsAsset && !m_Destroyed && (!IsAlive(m_Transform) || m_ActiveSelf) : activeInHierarchy)) return false;
            foreach (var c in m_Components)
                if (Matches(c, type))
                {
                    into.Add(c);
                    if (first) return true;
                }
            foreach (var child in m_Transform.m_Children)
                if (child.m_GameObject.InChildren(type, includeInactive, into, first, true)) return true;
            return false;
        }
        internal IEnumerable<Component> InParents(Type type, bool includeInactive)
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!includeInactive && !t.m_GameObject.activeInHierarchy) continue;
                foreach (var c in t.m_GameObject.m_Components) if (Matches(c, type)) yield return c;
            }
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        // The object it is called on is searched even when inactive; its children only when active or includeInactive.
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var found = GetComponent(typeof(T));
            if (found != null) return (T)(object)found;
            var list = new List<Component>(1);
            InChildren(typeof(T), includeInactive, list, true);
            return (T)(object)(list.Count > 0 ? list[0] : null);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<Component>();
            InChildren(typeof(T), includeInactive, list, false);
            var found = new T[list.Count];
            for (int i = 0; i < found.Length; i++) found[i] = (T)(object)list[i];
            return found;
        }
        public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }
        public T GetComponentInParent<T>(bool includeInactive) { return (T)(object)InParents(typeof(T), includeInactive).FirstOrDefault(); }

        // ---- messages ----
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool any = false;
            foreach (var t in m_Transform.SelfAndDescendants().ToArray())
                if (t.m_GameObject.activeInHierarchy) any |= Lifecycle.SendMessage(t.m_GameObject, methodName, parameter);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        // A primitive shape: mesh filter, renderer with the default material and the matching collider (nothing is drawn).
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            // The mesh here is a new, empty one named after the shape, while Unity gives the
            // built-in mesh of that shape with its vertices.
            go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = type.ToString() };
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = "Default-Material" };
            switch (type)
            {
                case PrimitiveType.Sphere: go.AddComponent<SphereCollider>(); break;
                case PrimitiveType.Capsule:
                case PrimitiveType.Cylinder: go.AddComponent<CapsuleCollider>(); break;
                case PrimitiveType.Cube: go.AddComponent<BoxCollider>(); break;
            }
            return go;
        }

        // ---- find ----
        static IEnumerable<GameObject> Live()
        {
            var objects = Lifecycle.OfType(typeof(GameObject));
            for (int i = 0; i < objects.Count; i++)
                if (objects[i] is GameObject go && !go.m_Destroyed && !go.m_IsAsset && go.activeInHierarchy) yield return go;
        }

        // Find("name") or a path "a/b/c" (a leading "/" anchors at a root object).
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.Contains("/"))
            {
                bool rooted = name.StartsWith("/");
                var parts = name.Trim('/').Split('/');
                foreach (var go in Live())
                {
                    if (go.name != parts[parts.Length - 1]) continue;
                    var t = go.m_Transform;
                    int i = parts.Length - 1;
                    while (i > 0 && t.m_Parent != null && t.m_Parent.m_GameObject.name == parts[i - 1]) { t = t.m_Parent; i--; }
                    if (i == 0 && (!rooted || t.m_Parent == null)) return go;
                }
                return null;
            }
            return Live().FirstOrDefault(go => go.name == name);
        }
        /// <summary>
        /// A tag that is not defined gives null or an empty array in this stub, unlike Unity, which
        /// throws a UnityException for it.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) { return Live().FirstOrDefault(go => go.m_Tag == tag); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return Live().Where(go => go.m_Tag == tag).ToArray(); }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
