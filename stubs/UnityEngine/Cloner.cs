// Stand-in engine internals (not Unity API): Instantiate's copy, following Unity's serialization rules.
// A component's serialized fields (public or [SerializeField], not [NonSerialized]/readonly) are copied:
// values as they are, [Serializable] classes, arrays and List<T> deep, and Object references remapped to the
// clone when they point inside the copied hierarchy. Other fields keep what the new instance's constructor gave.
// FillNulls does what Unity's deserialization does to a new script or asset before Awake: no serialized field
// stays null but Object references, interfaces and abstract types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Assembly s_Engine = typeof(Object).Assembly;
        static readonly HashSet<Type> s_EngineBases = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(ScriptableObject)
        };
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (s_EngineBases.Contains(f.DeclaringType)) return false;
            // the stand-in's own engine types keep their values in private (backing) fields
            if (f.DeclaringType.Assembly == s_Engine) return true;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (s_Fields.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerializedField(f) && IsSerializableType(f.FieldType)) list.Add(f);
            return s_Fields[type] = list.ToArray();
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            // Unlike Unity, which does not serialize nested containers, this accepts an array or
            // List<T> whose element is itself an array or List<T>, such as int[][] or List<int[]>,
            // because it only checks the element type recursively.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericTypeDefinition) return false;
            if (t.Assembly == typeof(object).Assembly) return false; // Dictionary, HashSet, object...
            if (t.IsValueType && t.Assembly == s_Engine) return true;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static object CreateInstance(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
            FillNulls(to, 0);
        }

        // A null string becomes "", a null array or List<T> empty, a null [Serializable] class a new instance,
        // down to Unity's depth limit of 10. The engine's own types set up their fields themselves.
        internal static void FillNulls(object target, int depth)
        {
            foreach (var f in SerializedFields(target.GetType()))
            {
                if (f.DeclaringType.Assembly == s_Engine || Untouched(f.FieldType)) continue;
                var value = f.GetValue(target);
                var filled = Filled(value, f.FieldType, depth);
                if (!ReferenceEquals(filled, value) || f.FieldType.IsValueType) f.SetValue(target, filled);
            }
        }

        static bool Untouched(Type t)
        {
            return t.IsPrimitive || t.IsEnum || t == typeof(decimal) || typeof(Object).IsAssignableFrom(t) || (t.IsValueType && t.Assembly == s_Engine);
        }

        static object Filled(object value, Type t, int depth)
        {
            if (t == typeof(string)) return value ?? "";
            bool isList = t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
            if (t.IsArray || isList)
            {
                var element = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var list = (IList)(value ?? (t.IsArray ? Array.CreateInstance(element, 0) : Activator.CreateInstance(t)));
                if (!Untouched(element))
                    for (int i = 0; i < list.Count; i++)
                    {
                        var e = list[i];
                        var filled = Filled(e, element, depth);
                        if (!ReferenceEquals(filled, e) || element.IsValueType) list[i] = filled;
                    }
                return list;
            }
            if (depth >= 10 || !IsSerializableType(t)) return value;
            if (value == null) value = CreateInstance(t);
            FillNulls(value, depth + 1);
            return value;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            var t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || value is decimal) return value;
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (depth > 10) return null; // Unity's serialization depth limit
            if (value is Array arr)
            {
                var copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)value) list.Add(CopyValue(e, map, depth + 1));
                return list;
            }
            if (t.IsValueType && t.Assembly == s_Engine) return value;
            if (!IsSerializableType(t)) return value;
            var result = CreateInstance(t);
            foreach (var f in SerializedFields(t)) f.SetValue(result, CopyValue(f.GetValue(value), map, depth + 1));
            return result;
        }

        internal static Object Clone(Object original, Transform parent, bool worldStays, SpawnPose? pose)
        {
            if (ReferenceEquals(original, null) || original.m_Destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return CloneGameObject(go, parent, worldStays, pose);
            if (original is Component c)
            {
                CloneGameObject(c.gameObject, parent, worldStays, pose, c, out var mappedComponent);
                return mappedComponent;
            }
            Object clone;
            if (original is ScriptableObject)
            {
                clone = (Object)CreateInstance(original.GetType());
                CopyFields(original, clone, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance) { { original, clone } });
            }
            else clone = original.ShallowCopy();
            clone.name = original.name + "(Clone)";
            Lifecycle.Register(clone);
            if (clone is ScriptableObject so) Lifecycle.ScriptableObjectCreated(so);
            return clone;
        }

        static GameObject CloneGameObject(GameObject original, Transform parent, bool worldStays, SpawnPose? pose)
        {
            return CloneGameObject(original, parent, worldStays, pose, null, out _);
        }

        static GameObject CloneGameObject(GameObject original, Transform parent, bool worldStays, SpawnPose? pose, Component wanted, out Component wantedClone)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            bool asset = parent != null && parent.m_GameObject.m_IsAsset;
            var clone = CopyTree(original, null, asset, map, pairs);
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
            clone.name = original.name + "(Clone)";

            var t = clone.m_Transform;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
                clone.m_Scene = null;
                if (worldStays && !pose.HasValue)
                {
                    t.position = original.m_Transform.position;
                    t.rotation = original.m_Transform.rotation;
                }
            }
            else
            {
                t.position = original.m_Transform.position;
                t.rotation = original.m_Transform.rotation;
            }
            if (pose.HasValue)
            {
                t.position = pose.Value.position;
                t.rotation = pose.Value.rotation;
            }
            wantedClone = wanted == null ? null : (Component)map[wanted];
            if (clone.activeInHierarchy) Lifecycle.HierarchyActiveChanged(clone, true);
            Lifecycle.ChildrenChanged(parent);
            return clone;
        }

        // Creates the GameObjects and blank components of the copy; fields are copied once the map is complete.
        static GameObject CopyTree(GameObject src, Transform parent, bool asset, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var t = (Transform)CreateInstance(src.m_Transform.GetType());
            var go = new GameObject(src.name, t, asset);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            go.hideFlags = src.hideFlags;
            t.CopyLocalFrom(src.m_Transform);
            map[src] = go;
            map[src.m_Transform] = t;
            pairs.Add(new KeyValuePair<Component, Component>(src.m_Transform, t));
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
                go.m_Scene = null;
            }
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var copy = (Component)CreateInstance(c.GetType());
                copy.m_GameObject = go;
                if (c is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
                go.m_Components.Add(copy);
                Lifecycle.Register(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (var child in src.m_Transform.m_Children)
                CopyTree(child.m_GameObject, t, asset, map, pairs);
            return go;
        }
    }
}
