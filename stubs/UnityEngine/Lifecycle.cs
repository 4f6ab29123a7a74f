// Stand-in engine internals (not Unity API): the object registry and the script lifecycle that Unity runs
// (Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, the mouse's hover, OnPreRender/OnPostRender, OnGUI, OnDisable, OnDestroy),
// called by reflection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        static readonly List<Object> s_All = new List<Object>();
        static readonly List<MonoBehaviour> s_Unstarted = new List<MonoBehaviour>();
        static readonly List<Object> s_PendingDestroy = new List<Object>();
        static readonly List<KeyValuePair<Object, float>> s_TimedDestroy = new List<KeyValuePair<Object, float>>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly HashSet<MonoBehaviour> Invokers = new HashSet<MonoBehaviour>();
        internal static readonly List<Exception> Exceptions = new List<Exception>();
        static int s_Suspended; // > 0 while a scene is being built: Awake/OnEnable wait for its end
        // What the end of the frame has to clear from the lists: an object destroyed, a script started, a coroutine ended.
        static bool s_AnyDestroyed, s_AnyStarted;
        internal static bool s_AnyCoroutineEnded;

        // Counts what can make a script ready to start: a script registered or awoken, a script enabled, an object
        // activated, a parent changed (a destroy only makes scripts not ready). A pass of RunStarts that found none
        // ready is not done again until one of them happens.
        static int s_StartChanges, s_NoneToStartAt = -1;
        internal static void StartStateChanged() { s_StartChanges++; }

        internal static void Register(Object o)
        {
            s_StartChanges++;
            s_All.Add(o);
            foreach (var list in ListsOf(o.GetType())) list.Add(o);
            if (o is MonoBehaviour mb)
            {
                s_Unstarted.Add(mb);
                mb.m_FrameMessages = FrameMessages(mb.GetType());
                for (int i = (int)FrameMessage.FixedUpdate; i < s_WithMessage.Length; i++)
                    if (mb.m_FrameMessages[i] != null) s_WithMessage[i].Add(mb);
            }
        }

        // ---- look-ups by type: Find*, the physics queries, the scenes' roots and the cameras read the objects of a
        // type from a list kept for each type asked for (in registration order), not from every object ----
        static readonly Dictionary<Type, List<Object>> s_ByType = new Dictionary<Type, List<Object>>();
        static readonly Dictionary<Type, List<List<Object>>> s_ListsOf = new Dictionary<Type, List<List<Object>>>();

        internal static List<Object> OfType(Type type)
        {
            if (s_ByType.TryGetValue(type, out var list)) return list;
            list = new List<Object>();
            foreach (var o in s_All)
                if (!o.m_Destroyed && type.IsInstanceOfType(o)) list.Add(o);
            s_ByType[type] = list;
            foreach (var joined in s_ListsOf)
                if (type.IsAssignableFrom(joined.Key)) joined.Value.Add(list);
            return list;
        }

        // The lists an object of this exact type joins when it is registered.
        static List<List<Object>> ListsOf(Type type)
        {
            if (s_ListsOf.TryGetValue(type, out var lists)) return lists;
            lists = new List<List<Object>>();
            foreach (var byType in s_ByType)
                if (byType.Key.IsAssignableFrom(type)) lists.Add(byType.Value);
            return s_ListsOf[type] = lists;
        }

        internal static IEnumerable<Object> AllObjects()
        {
            for (int i = 0; i < s_All.Count; i++)
                if (!s_All[i].m_Destroyed) yield return s_All[i];
        }

        internal static int RootIndex(Transform t)
        {
            var scene = t.m_GameObject.m_Scene;
            int i = 0;
            foreach (GameObject go in OfType(typeof(GameObject)))
            {
                if (go.m_Destroyed || go.m_Transform.m_Parent != null || go.m_Scene != scene) continue;
                if (go == t.m_GameObject) return i;
                i++;
            }
            return 0;
        }

        // ---- reflection ----
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();

        // The messages the frame sends, found once per script type (MonoBehaviour.m_FrameMessages).
        enum FrameMessage { Start, FixedUpdate, Update, LateUpdate, OnGUI }
        static readonly string[] s_FrameMessageNames = Enum.GetNames(typeof(FrameMessage));
        static readonly Dictionary<Type, MethodInfo[]> s_FrameMessages = new Dictionary<Type, MethodInfo[]>();
        // For each message but Start (RunStarts reads s_Unstarted), the scripts that have it, in registration order.
        static readonly List<MonoBehaviour>[] s_WithMessage = Array.ConvertAll(s_FrameMessageNames, _ => new List<MonoBehaviour>());

        static MethodInfo[] FrameMessages(Type type)
        {
            if (!s_FrameMessages.TryGetValue(type, out var methods))
                s_FrameMessages[type] = methods = Array.ConvertAll(s_FrameMessageNames, name => FindMethod(type, name, 0));
            return methods;
        }

        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            var key = (type, name, paramCount);
            if (s_Methods.TryGetValue(key, out var found)) return found;
            MethodInfo result = null;
            for (var t = type; t != null && result == null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == paramCount) { result = m; break; }
            s_Methods[key] = result;
            return result;
        }

        // Calls a message method if the script has one; exceptions are logged as Unity does and the loop goes on.
        internal static object Call(Object target, string name, object arg = null, bool withArg = false)
        {
            return Invoke(target, FindMethod(target.GetType(), name, withArg ? 1 : 0), arg, withArg);
        }

        static object Invoke(Object target, MethodInfo m, object arg = null, bool withArg = false)
        {
            if (m == null) return null;
            try
            {
                return m.Invoke(target, withArg ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Report(e);
            }
            return null;
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        // A child joined or left: the parent's scripts hear OnTransformChildrenChanged, as in Unity.
        internal static void ChildrenChanged(Transform parent)
        {
            if (parent != null && !parent.m_GameObject.m_IsAsset && parent.m_GameObject.activeInHierarchy) SendMessage(parent.m_GameObject, "OnTransformChildrenChanged", null);
        }

        internal static bool SendMessage(GameObject go, string method, object value)
        {
            bool any = false;
            foreach (var c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
                var m = FindMethod(mb.GetType(), method, 1);
                if (m != null && (value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
                {
                    any = true;
                    Call(mb, method, value, true);
                    continue;
                }
                if (FindMethod(mb.GetType(), method, 0) != null)
                {
                    any = true;
                    Call(mb, method);
                }
            }
            return any;
        }

        // ---- enable / disable ----
        static void Awaken(MonoBehaviour mb)
        {
            if (mb.m_Awoken) return;
            mb.m_Awoken = true;
            s_StartChanges++;
            Call(mb, "Awake");
        }

        static void Enable(MonoBehaviour mb)
        {
            if (mb.m_OnEnableCalled || !mb.m_Enabled || mb.m_Destroyed) return;
            mb.m_OnEnableCalled = true;
            Call(mb, "OnEnable");
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_OnEnableCalled) return;
            mb.m_OnEnableCalled = false;
            Call(mb, "OnDisable");
        }

        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour mb) || s_Suspended > 0 || !c.m_GameObject.activeInHierarchy) return;
            Awaken(mb);
            if (c.m_GameObject.activeInHierarchy) Enable(mb);
        }

        internal static void ScriptableObjectCreated(ScriptableObject so)
        {
            Call(so, "Awake");
            Call(so, "OnEnable");
        }

        internal static void EnabledChanged(Behaviour b)
        {
            s_StartChanges++;
            if (!(b is MonoBehaviour mb) || !mb.m_Awoken || mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) return;
            if (mb.m_Enabled) Enable(mb);
            else Disable(mb);
        }

        // A subtree became active or inactive in the hierarchy (SetActive, SetParent, scene build end).
        internal static void HierarchyActiveChanged(GameObject root, bool active)
        {
            if (s_Suspended > 0) return;
            var objects = new List<GameObject>();
            Collect(root, objects, true);
            foreach (var go in objects)
            {
                foreach (var c in go.m_Components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
                    if (active)
                    {
                        if (!go.activeInHierarchy) break;
                        Awaken(mb);
                        if (go.activeInHierarchy) Enable(mb);
                    }
                    else
                    {
                        if (go.activeInHierarchy) break;
                        Disable(mb);
                        mb.StopAllCoroutines();
                    }
                }
            }
        }

        // The subtree in depth-first order, skipping branches switched off by their own activeSelf.
        static void Collect(GameObject go, List<GameObject> into, bool isRoot)
        {
            if (!isRoot && !go.m_ActiveSelf) return;
            into.Add(go);
            foreach (var child in go.m_Transform.m_Children.ToArray()) Collect(child.m_GameObject, into, false);
        }

        internal static void Suspend() { s_Suspended++; }
        internal static void Resume(IEnumerable<GameObject> roots)
        {
            s_Suspended--;
            if (s_Suspended > 0) return;
            foreach (var go in roots.ToArray())
                if (go && go.activeInHierarchy) HierarchyActiveChanged(go, true);
        }

        // A GameObject (and its subtree) becomes a prefab asset: out of every scene and of the lifecycle.
        internal static void MakeAsset(GameObject go)
        {
            foreach (var t in go.m_Transform.SelfAndDescendants().ToArray())
            {
                var g = t.m_GameObject;
                if (g.m_IsAsset) continue;
                foreach (var c in g.m_Components)
                    if (c is MonoBehaviour mb) { Disable(mb); mb.StopAllCoroutines(); }
                g.m_IsAsset = true;
                g.m_Scene = null;
            }
        }

        // ---- destroy ----
        internal static void MarkForDestroy(Object o)
        {
            if (o.m_DestroyPending) return;
            o.m_DestroyPending = true;
            s_PendingDestroy.Add(o);
        }

        internal static void ScheduleDestroy(Object o, float when) { s_TimedDestroy.Add(new KeyValuePair<Object, float>(o, when)); }

        internal static void DestroyNow(Object o)
        {
            if (o.m_Destroyed) return;
            if (o is GameObject go) DestroyGameObject(go);
            else if (o is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
                o.m_DestroyPending = false;
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb) EndBehaviour(mb);
                if (c.m_GameObject != null) c.m_GameObject.m_Components.Remove(c);
                c.m_Destroyed = true;
                s_AnyDestroyed = true;
            }
            else
            {
                if (o is ScriptableObject)
                {
                    Call(o, "OnDisable");
                    Call(o, "OnDestroy");
                }
                o.m_Destroyed = true;
                s_AnyDestroyed = true;
            }
        }

        static void EndBehaviour(MonoBehaviour mb)
        {
            if (mb.m_GameObject.activeInHierarchy) Disable(mb);
            mb.StopAllCoroutines();
            mb.CancelInvoke();
            if (mb.m_Awoken) Call(mb, "OnDestroy");
        }

        static void DestroyGameObject(GameObject go)
        {
            var all = go.m_Transform.SelfAndDescendants().Select(t => t.m_GameObject).ToList();
            foreach (var g in all) g.m_DestroyPending = true;
            // OnDisable for everything that was enabled, then OnDestroy, as Unity does.
            foreach (var g in all)
                foreach (var c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb) { Disable(mb); mb.StopAllCoroutines(); }
            foreach (var g in all)
                foreach (var c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb && !mb.m_Destroyed)
                    {
                        mb.CancelInvoke();
                        if (mb.m_Awoken) Call(mb, "OnDestroy");
                    }
            var parent = go.m_Transform.m_Parent;
            if (parent != null) parent.m_Children.Remove(go.m_Transform);
            foreach (var g in all)
            {
                foreach (var c in g.m_Components) c.m_Destroyed = true;
                g.m_Destroyed = true;
            }
            go.m_Transform.Changed(); // below a destroyed transform, the world is the local one (its parent is null)
            s_AnyDestroyed = true;
            ChildrenChanged(parent);
        }

        static void FlushDestroy()
        {
            for (int i = s_TimedDestroy.Count - 1; i >= 0; i--)
            {
                if (s_TimedDestroy[i].Value > Time.time) continue;
                var o = s_TimedDestroy[i].Key;
                s_TimedDestroy.RemoveAt(i);
                if (Object.IsAlive(o)) MarkForDestroy(o);
            }
            while (s_PendingDestroy.Count > 0)
            {
                var batch = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (var o in batch) DestroyNow(o);
            }
            // the lists skip what is destroyed or done as they are read, so they are only cleared when something was
            if (s_AnyDestroyed)
            {
                s_All.RemoveAll(o => o.m_Destroyed);
                foreach (var list in s_ByType.Values) list.RemoveAll(o => o.m_Destroyed);
                foreach (var list in s_WithMessage) list.RemoveAll(o => o.m_Destroyed);
            }
            if (s_AnyDestroyed || s_AnyStarted) s_Unstarted.RemoveAll(o => o.m_Destroyed || o.m_Started);
            if (s_AnyCoroutineEnded) Coroutines.RemoveAll(c => c.m_Done);
            s_AnyDestroyed = s_AnyStarted = s_AnyCoroutineEnded = false;
            Invokers.RemoveWhere(mb => mb.m_Destroyed || mb.m_Invokes.Count == 0);
        }

        // ---- the frame ----
        // Lists the frame's passes reuse for what they run (a pass run inside another takes a new one).
        static readonly Stack<List<MonoBehaviour>> s_FreeScripts = new Stack<List<MonoBehaviour>>();

        static List<T> Take<T>(Stack<List<T>> free) { return free.Count > 0 ? free.Pop() : new List<T>(); }
        static void Give<T>(Stack<List<T>> free, List<T> list) { list.Clear(); free.Push(list); }

        static void CallEach(FrameMessage message)
        {
            // the running scripts that have the message, in registration order, as the pass starts
            var running = Take(s_FreeScripts);
            foreach (var mb in s_WithMessage[(int)message])
                if (mb.m_Awoken && mb.isActiveAndEnabled) running.Add(mb);
            foreach (var mb in running)
                if (mb.isActiveAndEnabled && mb.m_Started) Invoke(mb, mb.m_FrameMessages[(int)message]);
            Give(s_FreeScripts, running);
        }

        internal static void RunFrame()
        {
            Time.BeginFrame();
            Input.BeginFrame();
            SceneManagement.SceneManager.Tick();

            RunStarts();
            while (Time.NextFixedStep())
            {
                CallEach(FrameMessage.FixedUpdate);
                Physics.Step();
                ResumeCoroutines(Coroutine.Wait.FixedUpdate);
            }
            Time.EndFixedSteps();
            MouseEvents.Send();

            RunStarts();
            CallEach(FrameMessage.Update);
            RunInvokes();
            ResumeCoroutines(Coroutine.Wait.Frame);
            Animator.Step();
            RunStarts(); // scripts made during Update start within the frame, before LateUpdate, as in Unity
            CallEach(FrameMessage.LateUpdate);
            UI.LayoutGroup.LayOutAll();
            RenderCameras();
            RunOnGUI();
            ResumeCoroutines(Coroutine.Wait.EndOfFrame);
            FlushDestroy();
        }

        // Every script is started once, whether or not it has a Start: the frame's other messages wait for it.
        static void RunStarts()
        {
            if (s_NoneToStartAt == s_StartChanges) return;
            var starting = Take(s_FreeScripts);
            foreach (var mb in s_Unstarted)
                if (!mb.m_Started && mb.m_Awoken && mb.isActiveAndEnabled) starting.Add(mb);
            if (starting.Count == 0) s_NoneToStartAt = s_StartChanges;
            foreach (var mb in starting)
            {
                if (mb.m_Started || !mb.isActiveAndEnabled) continue;
                mb.m_Started = true;
                s_AnyStarted = true;
                if (Invoke(mb, mb.m_FrameMessages[(int)FrameMessage.Start]) is System.Collections.IEnumerator routine) mb.StartCoroutine(routine);
            }
            Give(s_FreeScripts, starting);
        }

        // Each enabled camera renders (nothing is drawn): the scripts on its object hear OnPreRender and OnPostRender.
        static readonly string[] s_RenderMessages = { "OnPreRender", "OnPostRender" };
        static void RenderCameras()
        {
            var cameras = OfType(typeof(Camera));
            var rendering = new List<Camera>();
            for (int i = 0; i < cameras.Count; i++)
                if (((Camera)cameras[i]).isActiveAndEnabled) rendering.Add((Camera)cameras[i]);
            foreach (var camera in rendering)
                foreach (var method in s_RenderMessages)
                    foreach (var mb in camera.GetComponents<MonoBehaviour>())
                        if (mb.m_Awoken && mb.isActiveAndEnabled) Call(mb, method);
        }

        // The IMGUI pass: OnGUI runs for each key that went down this frame (Event.current a KeyDown), then to repaint.
        static void RunOnGUI()
        {
            foreach (var key in Input.KeysDown().Where(k => k < KeyCode.Mouse0).ToArray())
                OnGUI(new Event { type = EventType.KeyDown, keyCode = key });
            OnGUI(new Event { type = EventType.Repaint });
            Event.current = null;
        }

        static void OnGUI(Event e)
        {
            Event.current = e;
            CallEach(FrameMessage.OnGUI);
        }

        static void RunInvokes()
        {
            foreach (var mb in Invokers.ToArray())
            {
                if (mb.m_Destroyed) continue;
                foreach (var e in mb.m_Invokes.ToArray())
                {
                    if (e.due > Time.time || !mb.m_Invokes.Contains(e)) continue;
                    if (e.repeat < 0f) mb.m_Invokes.Remove(e);
                    else e.due += Math.Max(e.repeat, 0.0001f);
                    if (mb.m_GameObject.activeInHierarchy) Call(mb, e.method);
                }
            }
        }

        static void ResumeCoroutines(Coroutine.Wait phase)
        {
            // the coroutines running as the pass starts: those started during it are added after them, and the list
            // is only cleared at the end of the frame
            for (int i = 0, count = Coroutines.Count; i < count; i++)
            {
                var co = Coroutines[i];
                if (!co.m_Done && co.ReadyIn(phase)) co.Step();
            }
        }

        internal static void Reset()
        {
            foreach (var o in s_All.ToArray())
                if (o is GameObject go && !go.m_Destroyed && go.m_Transform.m_Parent == null)
                {
                    try { DestroyNow(go); } catch (Exception e) { Debug.LogException(e); }
                }
            foreach (var o in s_All) o.m_Destroyed = true;
            Transform.ForgetAll();
            s_All.Clear();
            // the lists by type stay, emptied, for the types asked for and the types registered before
            foreach (var list in s_ByType.Values) list.Clear();
            foreach (var list in s_WithMessage) list.Clear();
            s_Unstarted.Clear();
            s_PendingDestroy.Clear();
            s_TimedDestroy.Clear();
            Coroutines.Clear();
            Invokers.Clear();
            Exceptions.Clear();
            Physics.ResetContacts();
            MouseEvents.Reset();
            s_Suspended = 0;
            s_AnyDestroyed = s_AnyStarted = s_AnyCoroutineEnded = false;
            s_StartChanges++;
            DropDestroyedListeners();
        }

        // A fresh start of the player begins with empty static events: the handlers that the destroyed
        // objects left on them (scripts that subscribe in Awake and never unsubscribe) are dropped. The
        // static delegate fields of each script assembly are found once.
        static readonly Dictionary<Assembly, FieldInfo[]> s_StaticEvents = new Dictionary<Assembly, FieldInfo[]>();

        static void DropDestroyedListeners()
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                foreach (var field in StaticEvents(asm))
                {
                    var handlers = (Delegate)field.GetValue(null);
                    if (handlers == null) continue;
                    foreach (var call in handlers.GetInvocationList())
                        if (call.Target is Object o && o.m_Destroyed) handlers = Delegate.Remove(handlers, call);
                    field.SetValue(null, handlers);
                }
        }

        static FieldInfo[] StaticEvents(Assembly asm)
        {
            if (s_StaticEvents.TryGetValue(asm, out var fields)) return fields;
            var found = new List<FieldInfo>();
            if (!asm.IsDynamic && asm.GetReferencedAssemblies().Any(a => a.Name == typeof(Object).Assembly.GetName().Name))
                foreach (var type in asm.GetTypes())
                    foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (typeof(Delegate).IsAssignableFrom(field.FieldType) && !type.ContainsGenericParameters && !field.IsInitOnly) found.Add(field);
            return s_StaticEvents[asm] = found.ToArray();
        }
    }
}
