// Stand-in for Unity's UnityEngine.Events: events with listeners added from code. There is no
// inspector here, so no event ever holds a persistent (inspector-set) listener.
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

        public int GetPersistentEventCount() { return 0; }
        public Object GetPersistentTarget(int index) { return null; }
        public string GetPersistentMethodName(int index) { return string.Empty; }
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
            foreach (UnityAction<T0> call in Snapshot()) call(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (UnityAction<T0, T1> call in Snapshot()) call(arg0, arg1);
        }
    }
}
