// Stand-in for Unity's UnityEngine.Events: the UnityAction delegates and UnityEvent with its
// persistent listeners (bound in a layout, called by method name at invoke time) and runtime
// listeners (AddListener). Exceptions thrown by a listener are logged and the other listeners run.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    /// <summary>A callback with no arguments.</summary>
    public delegate void UnityAction();

    /// <summary>A callback with one argument.</summary>
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A callback with two arguments.</summary>
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>A callback with three arguments.</summary>
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    /// <summary>A callback with four arguments.</summary>
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    /// <summary>
    /// A listener bound in a layout: the method, by name and without parameters, of the component
    /// whose type has the given simple name on the target.
    /// </summary>
    [Serializable]
    public class PersistentCall
    {
        /// <summary>The object that carries the listening component.</summary>
        public GameObject target;

        /// <summary>The simple name of the component's type (a base type's name also matches).</summary>
        public string componentType;

        /// <summary>The method's name; private methods are found too.</summary>
        public string method;
    }

    /// <summary>
    /// The listeners of an event. Persistent calls are serialized, so Instantiate copies them and
    /// points their targets at the copy; runtime listeners are not copied.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField]
        private List<PersistentCall> persistentCalls = new List<PersistentCall>();

        [NonSerialized]
        private List<Delegate> runtimeCalls;

        /// <summary>Binds a persistent listener, as a layout's `Type.event=#path:Type.Method` does.</summary>
        public void AddPersistentListener(GameObject target, string componentType, string method)
        {
            persistentCalls.Add(new PersistentCall { target = target, componentType = componentType, method = method });
        }

        /// <summary>Adds a runtime listener.</summary>
        protected void AddCall(Delegate call)
        {
            (runtimeCalls ??= new List<Delegate>()).Add(call);
        }

        /// <summary>
        /// Calls the persistent listeners, then the runtime ones through invoke. A listener whose
        /// target object was destroyed is skipped.
        /// </summary>
        protected void InvokeCalls(Action<Delegate> invoke)
        {
            foreach (PersistentCall call in persistentCalls.ToArray())
            {
                try
                {
                    InvokePersistent(call);
                }
                catch (Exception e)
                {
                    Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
                }
            }
            if (runtimeCalls == null)
            {
                return;
            }
            foreach (Delegate call in runtimeCalls.ToArray())
            {
                if (call.Target is Object owner && owner == null)
                {
                    continue;
                }
                try
                {
                    invoke(call);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private static void InvokePersistent(PersistentCall call)
        {
            if (call.target == null)
            {
                return;
            }
            Component receiver = FindComponent(call.target, call.componentType);
            if (receiver == null)
            {
                Debug.LogError($"Persistent listener: no {call.componentType} on {call.target.name}");
                return;
            }
            for (Type type = receiver.GetType(); type != null; type = type.BaseType)
            {
                MethodInfo m = type.GetMethod(call.method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    m.Invoke(receiver, null);
                    return;
                }
            }
            Debug.LogError($"Persistent listener: no method {call.method} on {call.componentType} of {call.target.name}");
        }

        private static Component FindComponent(GameObject target, string typeName)
        {
            foreach (Component c in target.components)
            {
                for (Type type = c.GetType(); type != null; type = type.BaseType)
                {
                    if (type.Name == typeName)
                    {
                        return c;
                    }
                }
            }
            return null;
        }
    }

    /// <summary>An event with no arguments.</summary>
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        /// <summary>Adds a runtime listener.</summary>
        public void AddListener(UnityAction call)
        {
            AddCall(call);
        }

        /// <summary>Calls every listener.</summary>
        public void Invoke()
        {
            InvokeCalls(d => ((UnityAction)d)());
        }
    }

    /// <summary>An event with one argument.</summary>
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        /// <summary>Adds a runtime listener.</summary>
        public void AddListener(UnityAction<T0> call)
        {
            AddCall(call);
        }

        /// <summary>Calls every listener with arg0.</summary>
        public void Invoke(T0 arg0)
        {
            InvokeCalls(d => ((UnityAction<T0>)d)(arg0));
        }
    }
}
