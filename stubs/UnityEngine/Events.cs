// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent lists of listeners. As in
// Unity, a listener whose target object was destroyed is skipped.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    public abstract class UnityEventBase
    {
        /// <summary>
        /// Holds only listeners added from code. Unity's UnityEvent also invokes persistent
        /// listeners set up in the Inspector, and this stub has nowhere to store those.
        /// </summary>
        internal readonly List<Delegate> calls = new List<Delegate>();
        public void RemoveAllListeners() => calls.Clear();
        protected void AddCall(Delegate d) { if (d != null) calls.Add(d); }
        protected void RemoveCall(Delegate d) { int i = calls.IndexOf(d); if (i >= 0) calls.RemoveAt(i); }
        protected IEnumerable<T> Live<T>() where T : Delegate =>
            calls.ToList().Cast<T>().Where(d => !(d.Target is Object o) || o != null);
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void RemoveListener(UnityAction call) => RemoveCall(call);
        public void Invoke() { foreach (var d in Live<UnityAction>()) d(); }
    }

    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);
        public void Invoke(T0 a) { foreach (var d in Live<UnityAction<T0>>()) d(a); }
    }

    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0, T1> call) => RemoveCall(call);
        public void Invoke(T0 a, T1 b) { foreach (var d in Live<UnityAction<T0, T1>>()) d(a, b); }
    }

    public abstract class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => RemoveCall(call);
        public void Invoke(T0 a, T1 b, T2 c) { foreach (var d in Live<UnityAction<T0, T1, T2>>()) d(a, b, c); }
    }

    public abstract class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2, T3> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0, T1, T2, T3> call) => RemoveCall(call);
        public void Invoke(T0 a, T1 b, T2 c, T3 d) { foreach (var x in Live<UnityAction<T0, T1, T2, T3>>()) x(a, b, c, d); }
    }
}
