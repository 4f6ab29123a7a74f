// Stand-in for UnityEngine.Transform: position, rotation and scale in a parent/child tree (world values composed
// as they are read, kept until the transform or one above it changes).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        Vector3 m_LocalPosition;
        Quaternion m_LocalRotation = Quaternion.identity;
        Vector3 m_LocalScale = Vector3.one;

        protected internal Transform() { }


        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { if (!Same(m_LocalPosition, value)) Changed(); m_LocalPosition = value; }
        }
        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { value = value.Normalized(); if (!Same(m_LocalRotation, value)) Changed(); m_LocalRotation = value; }
        }
        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { if (!Same(m_LocalScale, value)) Changed(); m_LocalScale = value; }
        }

        public Vector3 position
        {
            get { UpdateWorld(); return m_WorldPosition; }
            set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { UpdateWorld(); return m_WorldRotation; }
            set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }
        public Vector3 lossyScale
        {
            get { UpdateWorld(); return m_WorldScale; }
        }

        // ---- world values: composed from the parent's as they are read, and kept until this transform or one above
        // it changes (local values, parent, destroyed) ----
        static int s_Epoch = 1;   // a new epoch forgets every transform's world values (ForgetAll)
        static int s_Composed;    // counts the compositions, each numbered (m_WorldId)
        int m_WorldEpoch;         // s_Epoch when the world values below were composed; 0 once they are forgotten
        internal int m_WorldId;
        Vector3 m_WorldPosition, m_WorldScale;
        Quaternion m_WorldRotation;

        internal static void ForgetAll() { s_Epoch++; }

        // Forgets the world values of this transform and of those below it. None below a transform whose values are
        // not known is known either: a child's are composed from its parent's, made known first.
        internal void Changed()
        {
            if (m_WorldEpoch != s_Epoch) return;
            m_WorldEpoch = 0;
            foreach (var child in m_Children) child.Changed();
        }

        internal void UpdateWorld()
        {
            if (m_WorldEpoch == s_Epoch) return;
            if (m_Parent == null)
            {
                m_WorldPosition = m_LocalPosition;
                m_WorldRotation = m_LocalRotation;
                m_WorldScale = m_LocalScale;
            }
            else
            {
                m_WorldPosition = m_Parent.TransformPoint(m_LocalPosition);
                m_WorldRotation = m_Parent.rotation * m_LocalRotation;
                // World scale is multiplied per axis, and points go through one rotation and one
                // scale (TransformPoint), so there is never skew. A child turned 45° under a
                // parent scaled (2, 1, 1) gets its local scale times (2, 1, 1) as lossyScale.
                // Unity's matrix composition skews that child and reports only an approximate
                // lossyScale.
                m_WorldScale = Vector3.Scale(m_Parent.lossyScale, m_LocalScale);
            }
            m_WorldEpoch = s_Epoch;
            m_WorldId = ++s_Composed;
        }

        // The same bits: a value set again changes nothing.
        static bool Same(float a, float b) { return BitConverter.SingleToInt32Bits(a) == BitConverter.SingleToInt32Bits(b); }
        internal static bool Same(Vector3 a, Vector3 b) { return Same(a.x, b.x) && Same(a.y, b.y) && Same(a.z, b.z); }
        static bool Same(Quaternion a, Quaternion b) { return Same(a.x, b.x) && Same(a.y, b.y) && Same(a.z, b.z) && Same(a.w, b.w); }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
        public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }


        static Vector3 Divide(Vector3 v, Vector3 s)
        {
            return new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);
        }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p) { return Divide(Quaternion.Inverse(rotation) * (p - position), lossyScale); }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.World ? translation : TransformDirection(translation);
        }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }

        public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = m_LocalRotation * q;
            else rotation = q * rotation;
        }
        public void Rotate(Vector3 axis, float angle) { localRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis); }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var dir = worldPosition - position;
            if (dir.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(dir, worldUp);
        }

        // ---- hierarchy ----
        public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
        public Transform root { get { var t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
        public int childCount { get { return m_Children.Count; } }
        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_Children.Count) throw new UnityException("Transform child out of bounds");
            return m_Children[index];
        }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_Parent) return;
            for (var t = p; t != null; t = t.m_Parent)
                if (t == this) { Debug.LogError("Cannot set the parent of a Transform to itself or a child of it."); return; }
            Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
            bool wasActive = m_GameObject.activeInHierarchy;
            var scene = root.m_GameObject.m_Scene; // a child detached to the root stays in its scene
            var old = m_Parent;
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            m_Parent = p;
            Changed();
            Lifecycle.StartStateChanged();
            if (p != null)
            {
                m_GameObject.m_Scene = null;
                p.m_Children.Add(this);
                if (p.m_GameObject.m_IsAsset) Lifecycle.MakeAsset(m_GameObject);
            }
            else if (!m_GameObject.m_IsAsset) m_GameObject.m_Scene = scene ?? SceneManagement.SceneManager.ActiveSceneData();
            if (worldPositionStays)
            {
                localScale = p == null ? ws : Divide(ws, p.lossyScale);
                rotation = wr;
                position = wp;
            }
            bool nowActive = m_GameObject.activeInHierarchy;
            if (wasActive != nowActive) Lifecycle.HierarchyActiveChanged(m_GameObject, nowActive);
            Lifecycle.ChildrenChanged(old);
            Lifecycle.ChildrenChanged(p);
        }

        List<Transform> Siblings { get { return m_Parent != null ? m_Parent.m_Children : null; } }
        public int GetSiblingIndex()
        {
            if (m_Parent != null) return m_Parent.m_Children.IndexOf(this);
            return Lifecycle.RootIndex(this);
        }
        public void SetSiblingIndex(int index)
        {
            var s = Siblings;
            // For a root transform this does nothing, although GetSiblingIndex reports a root's
            // index. Unity reorders root objects within their scene.
            if (s == null) return;
            s.Remove(this);
            s.Insert(Math.Max(0, Math.Min(index, s.Count)), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (var c in m_Children.ToArray())
                foreach (var d in c.SelfAndDescendants()) yield return d;
        }

        // A transform just made takes another's local values (it has no world values composed yet to forget).
        internal void CopyLocalFrom(Transform other)
        {
            m_LocalPosition = other.m_LocalPosition;
            m_LocalRotation = other.m_LocalRotation;
            m_LocalScale = other.m_LocalScale;
        }

        // AddComponent of a Transform subclass (RectTransform): a new instance takes this one's place.
        internal Transform ReplaceWith(Type type)
        {
            var go = m_GameObject;
            var t = (Transform)Activator.CreateInstance(type, true);
            t.m_GameObject = go;
            t.CopyLocalFrom(this);
            t.m_Parent = m_Parent;
            if (m_Parent != null) m_Parent.m_Children[m_Parent.m_Children.IndexOf(this)] = t;
            foreach (var c in m_Children) { c.m_Parent = t; c.Changed(); t.m_Children.Add(c); }
            m_Children.Clear();
            m_Parent = null;
            Changed();
            go.m_Components[go.m_Components.IndexOf(this)] = t;
            go.m_Transform = t;
            m_Destroyed = true;
            Lifecycle.Register(t);
            return t;
        }
    }
}
