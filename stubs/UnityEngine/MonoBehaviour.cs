// Stand-in for UnityEngine.MonoBehaviour: the base of the game's scripts; coroutines and Invoke live here.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_Started, m_OnEnableCalled;
        internal System.Reflection.MethodInfo[] m_FrameMessages; // Start, FixedUpdate, Update, LateUpdate, OnGUI, or null (Lifecycle)
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
        internal readonly List<InvokeEntry> m_Invokes = new List<InvokeEntry>();

        // ---- coroutines ----
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_Destroyed || m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine, null);
            m_Coroutines.Add(co);
            Lifecycle.Coroutines.Add(co);
            co.Step(); // runs at once up to its first yield, as Unity does
            return co;
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Lifecycle.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            var co = StartCoroutine(routine);
            if (co != null) co.m_MethodName = methodName;
            return co;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            if (routine == null) return;
            foreach (var co in m_Coroutines.ToArray())
                if (co.RootRoutine == routine) co.Stop();
        }
        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.m_Owner == this) routine.Stop();
        }
        public void StopCoroutine(string methodName)
        {
            foreach (var co in m_Coroutines.ToArray())
                if (co.m_MethodName == methodName) co.Stop();
        }
        public void StopAllCoroutines()
        {
            foreach (var co in m_Coroutines.ToArray()) co.Stop();
        }

        // ---- Invoke ----
        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            if (Lifecycle.FindMethod(GetType(), methodName, 0) == null)
            {
                Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            // Any repeatRate is accepted, and a negative one means a single call; Unity's
            // InvokeRepeating throws when the rate is not above a small positive limit.
            m_Invokes.Add(new InvokeEntry { method = methodName, due = Time.time + Math.Max(0f, time), repeat = repeatRate });
            Lifecycle.Invokers.Add(this);
        }
        public void CancelInvoke() { m_Invokes.Clear(); }
        public void CancelInvoke(string methodName) { m_Invokes.RemoveAll(e => e.method == methodName); }
    }

    internal class InvokeEntry
    {
        public string method;
        public float due;
        public float repeat; // < 0: once
    }
}
