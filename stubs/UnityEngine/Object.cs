// Stand-in for UnityEngine.Object: the base of every engine object, with Unity's "destroyed equals null" rule.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        int m_InstanceId = --s_NextId;
        string m_Name = "";
        internal bool m_Destroyed;      // set once the destruction has taken effect
        internal bool m_DestroyPending; // Destroy was called; takes effect at the end of the frame

        public string name { get { return GetName(); } set { SetName(value); } }
        internal virtual string GetName() { return m_Name; }
        internal virtual void SetName(string value) { m_Name = value ?? ""; }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() { return m_InstanceId; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override int GetHashCode() { return m_InstanceId; }
        public override bool Equals(object other)
        {
            if (other == null) return !IsAlive(this);
            return other is Object o && this == o;
        }

        internal Object ShallowCopy()
        {
            var o = (Object)MemberwiseClone();
            o.m_InstanceId = --s_NextId;
            o.m_DestroyPending = false;
            return o;
        }

        internal static bool IsAlive(Object o) { return !ReferenceEquals(o, null) && !o.m_Destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aliveA = IsAlive(a), aliveB = IsAlive(b);
            // Two different destroyed objects compare equal here. When neither reference is null,
            // Unity compares them by instance ID, so it gives false.
            if (!aliveA && !aliveB) return true;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return IsAlive(o); }

        // ---- Instantiate ----
        public static Object Instantiate(Object original) { return Cloner.Clone(original, null, false, null); }
        public static Object Instantiate(Object original, Transform parent) { return Cloner.Clone(original, parent, false, null); }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Cloner.Clone(original, parent, instantiateInWorldSpace, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, null, false, new SpawnPose(position, rotation)); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Cloner.Clone(original, parent, false, new SpawnPose(position, rotation)); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }

        // ---- Destroy ----
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj)) return;
            if (t > 0f) Lifecycle.ScheduleDestroy(obj, Time.time + t);
            else Lifecycle.MarkForDestroy(obj);
        }
        public static void DestroyImmediate(Object obj)
        {
            if (IsAlive(obj)) Lifecycle.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component c) go = c.gameObject;
            if (go == null || go.m_IsAsset) return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.MoveToScene(SceneManagement.SceneManager.DontDestroyOnLoadScene());
        }

        // ---- Find ----
        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            var objects = Lifecycle.OfType(type);
            for (int i = 0; i < objects.Count; i++)
            {
                var o = objects[i];
                if (o.m_Destroyed) continue;
                if (o is GameObject go)
                {
                    if (go.m_IsAsset || (!includeInactive && !go.activeInHierarchy)) continue;
                }
                else if (o is Component c)
                {
                    if (c.m_GameObject == null || c.m_GameObject.m_IsAsset) continue;
                    if (!includeInactive && !c.m_GameObject.activeInHierarchy) continue;
                }
                yield return o;
            }
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindAll(typeof(T), false).FirstOrDefault(); }
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object { return (T)FindAll(typeof(T), includeInactive).FirstOrDefault(); }
        public static Object FindObjectOfType(Type type) { return FindAll(type, false).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindAll(typeof(T), false).Cast<T>().ToArray(); }
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object { return FindAll(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public static T FindAnyObjectByType<T>() where T : Object { return FindObjectOfType<T>(false); }
        public static T FindAnyObjectByType<T>(FindObjectsInactive findObjectsInactive) where T : Object { return FindObjectOfType<T>(findObjectsInactive == FindObjectsInactive.Include); }
        public static Object FindAnyObjectByType(Type type) { return FindObjectOfType(type); }
        /// <summary>
        /// The sort mode is ignored; objects come in the order Lifecycle.OfType holds them, even
        /// where Unity would sort by instance ID.
        /// </summary>
        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object { return FindObjectsOfType<T>(false); }
        public static T[] FindObjectsByType<T>(FindObjectsInactive findObjectsInactive, FindObjectsSortMode sortMode) where T : Object { return FindObjectsOfType<T>(findObjectsInactive == FindObjectsInactive.Include); }
    }

    internal struct SpawnPose
    {
        public Vector3 position;
        public Quaternion rotation;
        public SpawnPose(Vector3 p, Quaternion r) { position = p; rotation = r; }
    }
}
