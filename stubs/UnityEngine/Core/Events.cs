// Stand-in for the Unity engine (not Unity's code): UnityEvent with persistent calls (wired by assets) and runtime listeners.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public object argument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        public List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        internal static MethodInfo FindMethod(Type t, string name, int preferParams)
        {
            MethodInfo other = null;
            for (; t != null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == preferParams) return m;
                    if (n <= 1 && other == null) other = m;
                }
            return other;
        }

        // dynamicArg: the event's own argument, passed to a one-parameter method when the call stores none.
        protected void InvokePersistent(bool hasDynamic, object dynamicArg)
        {
            foreach (var c in m_PersistentCalls.ToArray())
            {
                if (!Object.Alive(c.target)) continue;
                // Unity records each persistent call's argument mode (event-defined, none, or a
                // stored value of a fixed type) when it is wired. This stub infers it instead: it
                // prefers a one-parameter method when a stored argument exists or the event has
                // one, and otherwise falls back to a method with zero or one parameters.
                var m = FindMethod(c.target.GetType(), c.methodName, c.argument != null || hasDynamic ? 1 : 0);
                if (m == null) throw new MissingMethodException(c.target.GetType().Name, c.methodName);
                var ps = m.GetParameters();
                object arg = c.argument;
                if (ps.Length == 1 && arg == null && hasDynamic && (dynamicArg == null || ps[0].ParameterType.IsInstanceOfType(dynamicArg))) arg = dynamicArg;
                m.Invoke(c.target, BindingFlags.DoNotWrapExceptions, null, ps.Length == 0 ? null : new[] { arg }, null);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction> _listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => _listeners.Add(call);
        public void Invoke()
        {
            InvokePersistent(false, null);
            foreach (var l in _listeners.ToArray()) l();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => _listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => _listeners.Remove(call);
        public void RemoveAllListeners() => _listeners.Clear();
        public void Invoke(T0 arg0)
        {
            InvokePersistent(true, arg0);
            foreach (var l in _listeners.ToArray()) l(arg0);
        }
    }
}
