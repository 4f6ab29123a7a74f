// Stand-in for Unity's UnityEngine.Events: events with listeners added from code, and persistent ones (a
// target and a method name, as the inspector sets them; the host adds them through PlayerLoop).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Listeners added at run time are not part of the serialized event, so a copy made by
        // Instantiate starts without them, as in Unity.
        [NonSerialized] List<Delegate> m_Calls;
        // Persistent listeners are serialized: Instantiate keeps them, pointing at the copy's target;
        // RemoveAllListeners leaves them. One may carry the inspector's static bool argument instead of the event's.
        [Serializable] class PersistentCall { public Object target; public string methodName; public bool hasBoolArgument; public bool boolArgument; }
        List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        List<Delegate> Calls { get { return m_Calls ?? (m_Calls = new List<Delegate>()); } }

        internal void AddCall(Delegate call) { if (call != null) Calls.Add(call); }
        internal void RemoveCall(Delegate call) { Calls.RemoveAll(c => c.Equals(call)); }
        internal void AddPersistentCall(Object target, string methodName, bool? argument) { m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, hasBoolArgument = argument.HasValue, boolArgument = argument ?? false }); }

        // The persistent listeners (a method taking the event's argument, or none), then those added from
        // code; one added or removed while the event runs takes effect from the next Invoke.
        internal List<Delegate> Snapshot(Type arg0 = null)
        {
            var calls = new List<Delegate>();
            foreach (var p in m_PersistentCalls)
            {
                if (p.target == null) continue;
                if (p.hasBoolArgument)
                {
                    var call = p;
                    calls.Add((UnityAction)(() => UnityEngine.Lifecycle.Call(call.target, call.methodName, call.boolArgument, true)));
                    continue;
                }
                var m = (arg0 == null ? null : UnityEngine.Lifecycle.FindMethod(p.target.GetType(), p.methodName, 1)) ?? UnityEngine.Lifecycle.FindMethod(p.target.GetType(), p.methodName, 0);
                calls.Add(m.CreateDelegate(m.GetParameters().Length == 0 ? typeof(UnityAction) : typeof(UnityAction<>).MakeGenericType(arg0), p.target));
            }
            if (m_Calls != null) calls.AddRange(m_Calls);
            return calls;
        }

        public void RemoveAllListeners() { m_Calls?.Clear(); }

        public int GetPersistentEventCount() { return m_PersistentCalls.Count; }
        public Object GetPersistentTarget(int index) { return m_PersistentCalls[index].target; }
        public string GetPersistentMethodName(int index) { return m_PersistentCalls[index].methodName; }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void Invoke()
        {
            foreach (UnityAction call in Snapshot()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        public void Invoke(T0 arg0)
        {
            foreach (var call in Snapshot(typeof(T0)))
                if (call is UnityAction<T0> withArg) withArg(arg0); else ((UnityAction)call)();
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }
        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (UnityAction<T0, T1> call in Snapshot()) call(arg0, arg1);
        }
    }
}
