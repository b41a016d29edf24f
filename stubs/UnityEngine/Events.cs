// Stand-in for UnityEngine.Events: UnityEvent with runtime listeners (AddListener) and the persistent
// listeners a scene sets (AddPersistentListener, not Unity API): serialized, so Instantiate copies them
// and points a target inside the copied hierarchy at its copy. Persistent listeners run first.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class PersistentCall
    {
        public Object Target;
        public string MethodName;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        /// <summary>On Invoke calls <paramref name="methodName"/> (any visibility) on <paramref name="target"/>:
        /// with the event's argument when it takes one parameter, without when it takes none.</summary>
        public void AddPersistentListener(Object target, string methodName) =>
            m_PersistentCalls.Add(new PersistentCall { Target = target, MethodName = methodName });

        protected void InvokePersistent(object[] args)
        {
            foreach (var call in m_PersistentCalls.ToArray())
            {
                if (call.Target == null || string.IsNullOrEmpty(call.MethodName)) continue;
                var m = (args.Length == 1 ? Engine.FindMethod(call.Target.GetType(), call.MethodName, 1) : null)
                        ?? Engine.FindMethod(call.Target.GetType(), call.MethodName, 0);
                if (m == null) { Debug.LogError("Missing method " + call.MethodName + " on " + call.Target); continue; }
                Engine.Call(call.Target, m, m.GetParameters().Length == 1 ? args : null);
            }
        }

        /// <summary>A listener that throws is printed as Unity does, and the others still run.</summary>
        protected static void Safe(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> _calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => _calls.Add(call);
        public void Invoke()
        {
            InvokePersistent(Array.Empty<object>());
            foreach (var c in _calls.ToArray()) Safe(() => c());
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0) => InvokePersistent(new object[] { arg0 });
    }
}
