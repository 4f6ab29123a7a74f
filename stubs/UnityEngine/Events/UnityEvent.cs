// Stand-in for Unity's UnityEngine.Events: events with listeners added from code, and the persistent
// (inspector-set) listeners the host sets as the inspector does (UnityEditor.Events.UnityEventTools).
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

        List<Delegate> Calls { get { return m_Calls ?? (m_Calls = new List<Delegate>()); } }

        internal void AddCall(Delegate call) { if (call != null) Calls.Add(call); }
        internal void RemoveCall(Delegate call) { Calls.RemoveAll(c => c.Equals(call)); }
        // A listener added or removed while the event runs takes effect from the next Invoke.
        internal Delegate[] Snapshot() { return m_Calls == null ? Array.Empty<Delegate>() : m_Calls.ToArray(); }

        public void RemoveAllListeners() { m_Calls?.Clear(); }

        // Persistent listeners are part of the serialized event: a copy made by Instantiate calls the
        // copy's own target when the target was inside the copied hierarchy, as in Unity.
        [Serializable] class PersistentCall { public Object target; public string methodName; }
        List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        internal void AddPersistentCall(Delegate call) { m_PersistentCalls.Add(new PersistentCall { target = (Object)call.Target, methodName = call.Method.Name }); }
        internal void InvokePersistent(params object[] args)
        {
            foreach (var call in m_PersistentCalls.ToArray())
                if (call.target) call.target.GetType().GetMethod(call.methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).Invoke(call.target, args);
        }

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
            InvokePersistent();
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
            InvokePersistent(arg0);
            foreach (UnityAction<T0> call in Snapshot()) call(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void Invoke(T0 arg0, T1 arg1)
        {
            InvokePersistent(arg0, arg1);
            foreach (UnityAction<T0, T1> call in Snapshot()) call(arg0, arg1);
        }
    }
}
