// Stand-in for the engine's UnityEngine.Events: UnityAction, UnityEvent (runtime and persistent
// listeners) and UnityEvent<T0> (persistent listeners only). A persistent listener is a target
// Object and a method name, as a view gives them.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase
    {
        private sealed class PersistentCall
        {
            public Object target;
            public string methodName;
        }

        private readonly List<PersistentCall> m_persistent = new List<PersistentCall>();

        // A listener saved in a view: target.methodName() or target.methodName(eventArgument).
        public void AddPersistentListener(Object target, string methodName)
        {
            // Unity adds persistent listeners only through the editor's
            // UnityEventTools.AddPersistentListener, but this stub exposes the method at runtime
            // on the event itself.
            m_persistent.Add(new PersistentCall { target = target, methodName = methodName });
        }

        protected void InvokePersistent(Type argType, object arg)
        {
            foreach (PersistentCall call in m_persistent.ToArray())
            {
                if (call.target == null)
                    continue;
                MethodInfo method = FindMethod(call.target.GetType(), call.methodName, argType);
                if (method == null)
                {
                    Debug.LogError("UnityEvent: no method " + call.methodName + " on " + call.target.GetType().Name);
                    continue;
                }
                object[] args = method.GetParameters().Length == 0 ? null : new[] { arg };
                try
                {
                    method.Invoke(call.target, args);
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        private static MethodInfo FindMethod(Type type, string name, Type argType)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            MethodInfo noArgs = null;
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name)
                        continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && argType != null && ps[0].ParameterType.IsAssignableFrom(argType))
                        return m;
                    if (ps.Length == 0 && noArgs == null)
                        noArgs = m;
                }
            }
            return noArgs;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] private readonly List<UnityAction> m_calls = new List<UnityAction>();

        /// <summary>
        /// Unity's UnityEvent also has RemoveListener and RemoveAllListeners, but this stub can
        /// only add listeners.
        /// </summary>
        public void AddListener(UnityAction call) => m_calls.Add(call);

        public void Invoke()
        {
            InvokePersistent(null, null);
            foreach (UnityAction call in m_calls.ToArray())
                call();
        }
    }

    /// <summary>
    /// Unlike Unity, this stub has no AddListener for one-argument events, so only persistent
    /// listeners run.
    /// </summary>
    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0)
        {
            InvokePersistent(typeof(T0), arg0);
        }
    }
}
