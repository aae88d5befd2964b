// Stand-in for Unity's player loop: the host's fixed frames, scene loading, the messages sent to
// behaviours (found by name, private too, the most derived declaration), coroutines, invokes and
// deferred destruction. Exceptions thrown by messages, coroutines and invokes are logged and the
// frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host's side of the engine: frames, scenes and messages.</summary>
    public static class EngineHost
    {
        /// <summary>A pending Invoke or InvokeRepeating.</summary>
        internal sealed class InvokeCall
        {
            internal readonly MonoBehaviour owner;

            internal readonly string method;

            internal readonly float repeatRate;

            internal double due;

            internal int lastFrame;

            internal InvokeCall(MonoBehaviour owner, string method, float delay, float repeatRate)
            {
                this.owner = owner;
                this.method = method;
                this.repeatRate = repeatRate;
                due = Time.timeAsDouble + delay;
                lastFrame = Time.frameCount;
            }
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();

        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();

        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

        internal static readonly List<InvokeCall> invokes = new List<InvokeCall>();

        internal static readonly List<Object> pendingDestroy = new List<Object>();

        internal static string pendingScene;

        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        private static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>The live root objects of the scene (kept ones too).</summary>
        public static IEnumerable<GameObject> Roots
        {
            get { return objects.FindAll(o => o.transform.parent == null); }
        }

        /// <summary>Registers the code that composes the scene called name.</summary>
        public static void RegisterScene(string name, Action compose)
        {
            scenes[name] = compose;
        }

        /// <summary>Loads the scene at once: destroys every root not kept, then composes the scene.</summary>
        public static void LoadSceneNow(string name)
        {
            pendingScene = null;
            if (!scenes.TryGetValue(name, out Action compose))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject root in Roots)
            {
                if (!root.keptOnLoad)
                {
                    DestroyNow(root);
                }
            }
            compose();
        }

        /// <summary>
        /// One frame: scene load, Start, FixedUpdate and physics (unless paused), Update, invokes and
        /// coroutines, LateUpdate, OnGUI, end of input, destruction.
        /// </summary>
        public static void Step()
        {
            Time.Advance();
            if (pendingScene != null)
            {
                LoadSceneNow(pendingScene);
            }
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (!b.started && b.awoken && Runs(b))
                {
                    b.started = true;
                    Send(b, "Start", null);
                }
            }
            if (Time.timeScale > 0f)
            {
                Broadcast("FixedUpdate");
                Physics.Simulate(Time.FrameSeconds);
            }
            Broadcast("Update");
            if (Time.timeScale > 0f)
            {
                RunInvokes();
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && c.Ready())
                {
                    c.Resume();
                }
            }
            coroutines.RemoveAll(c => c.done);
            Broadcast("LateUpdate");
            Broadcast("OnGUI");
            Input.EndFrame();
            while (pendingDestroy.Count > 0)
            {
                Object o = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                DestroyNow(o);
            }
        }

        /// <summary>Runs the frames of the given seconds (60 a second).</summary>
        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds * 60); i > 0; i--)
            {
                Step();
            }
        }

        /// <summary>Destroys everything and resets the clock, input, physics, the error count and the prefs cache.</summary>
        public static void Reset()
        {
            foreach (GameObject root in Roots)
            {
                DestroyNow(root);
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            pendingScene = null;
            Time.Reset();
            Input.ResetState();
            Physics.ResetState();
            PlayerPrefs.DropCache();
            Debug.ErrorCount = 0;
        }

        /// <summary>The live components of type T on scene objects, active or not.</summary>
        public static IEnumerable<T> FindAll<T>() where T : Component
        {
            List<T> found = new List<T>();
            foreach (GameObject go in objects)
            {
                foreach (Component c in go.components)
                {
                    if (c is T item)
                    {
                        found.Add(item);
                    }
                }
            }
            return found;
        }

        /// <summary>Raises OnApplicationQuit on every behaviour.</summary>
        public static void Quit()
        {
            Broadcast("OnApplicationQuit");
        }

        /// <summary>
        /// Calls the message method named message (with arg if it takes one) on every behaviour of go
        /// that has one; true if any had.
        /// </summary>
        public static bool SendMessage(GameObject go, string message, object arg)
        {
            bool any = false;
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b && !b.destroyed && FindMessage(b.GetType(), message) != null)
                {
                    any = true;
                    Send(b, message, arg);
                }
            }
            return any;
        }

        /// <summary>Awake (once), then OnEnable if enabled, for a behaviour on an active scene object.</summary>
        internal static void Awaken(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake", null);
            }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                SetEnableState(b, true);
            }
        }

        /// <summary>Raises OnEnable or OnDisable if it changes the state last raised.</summary>
        internal static void SetEnableState(Behaviour b, bool enable)
        {
            if (b.enableSent != enable)
            {
                b.enableSent = enable;
                Send(b, enable ? "OnEnable" : "OnDisable", null);
            }
        }

        /// <summary>The objects below go (go too) became active or inactive in the hierarchy.</summary>
        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (active)
            {
                Activate(go);
                return;
            }
            foreach (Behaviour b in BehavioursIn(go))
            {
                if (!b.destroyed)
                {
                    SetEnableState(b, false);
                    StopCoroutines(b);
                }
            }
        }

        /// <summary>Awake and OnEnable for the behaviours of the active objects from go down.</summary>
        internal static void Activate(GameObject go)
        {
            if (go.destroyed || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b && !b.destroyed && go.activeInHierarchy)
                {
                    Awaken(b);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Activate(child.gameObject);
            }
        }

        /// <summary>Destroys o now: OnDisable and OnDestroy, then it and its children are null.</summary>
        internal static void DestroyNow(Object o)
        {
            if (o == null)
            {
                return;
            }
            GameObject go = o as GameObject;
            List<Behaviour> dying = go != null ? BehavioursIn(go) : new List<Behaviour>();
            if (o is Behaviour single)
            {
                dying.Add(single);
            }
            foreach (Behaviour b in dying)
            {
                SetEnableState(b, false);
            }
            foreach (Behaviour b in dying)
            {
                if (b.awoken)
                {
                    Send(b, "OnDestroy", null);
                }
            }
            if (go != null)
            {
                go.transform.SetParentRaw(null);
                MarkDestroyed(go);
            }
            else if (o is Component component)
            {
                component.gameObject.components.Remove(component);
                component.destroyed = true;
            }
            else
            {
                o.destroyed = true;
            }
            foreach (Behaviour b in dying)
            {
                behaviours.Remove(b);
                StopCoroutines(b);
                invokes.RemoveAll(i => ReferenceEquals(i.owner, b));
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components)
            {
                c.destroyed = true;
            }
            foreach (Transform child in go.transform.children)
            {
                MarkDestroyed(child.gameObject);
            }
        }

        private static List<Behaviour> BehavioursIn(GameObject go)
        {
            List<Behaviour> found = new List<Behaviour>();
            foreach (Behaviour b in go.GetComponentsInChildren<Behaviour>(true))
            {
                if (b.gameObject.isScene)
                {
                    found.Add(b);
                }
            }
            return found;
        }

        private static void StopCoroutines(Behaviour b)
        {
            foreach (Coroutine c in coroutines)
            {
                if (ReferenceEquals(c.owner, b))
                {
                    c.done = true;
                }
            }
        }

        private static bool Runs(Behaviour b)
        {
            return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
        }

        private static void Broadcast(string message)
        {
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b.started && Runs(b))
                {
                    Send(b, message, null);
                }
            }
        }

        private static void RunInvokes()
        {
            foreach (InvokeCall call in invokes.ToArray())
            {
                if (call.lastFrame >= Time.frameCount || Time.timeAsDouble < call.due - 1e-6 || !invokes.Contains(call))
                {
                    continue;
                }
                call.lastFrame = Time.frameCount;
                if (call.repeatRate < 0f)
                {
                    invokes.Remove(call);
                }
                else
                {
                    call.due += call.repeatRate;
                }
                if (FindMessage(call.owner.GetType(), call.method) == null)
                {
                    Debug.LogError("Trying to Invoke method: " + call.owner.GetType().Name + "." + call.method + " couldn't be called.");
                    continue;
                }
                Send(call.owner, call.method, null);
            }
        }

        /// <summary>Calls the message on b; a returned IEnumerator runs as a coroutine.</summary>
        private static void Send(Behaviour b, string message, object arg)
        {
            MethodInfo method = FindMessage(b.GetType(), message);
            if (method == null)
            {
                return;
            }
            object result;
            try
            {
                object[] args = method.GetParameters().Length == 1 ? new[] { arg } : null;
                result = method.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return;
            }
            if (result is IEnumerator routine && b is MonoBehaviour mb)
            {
                mb.StartCoroutine(routine);
            }
        }

        /// <summary>The method named name declared by the most derived class that declares one.</summary>
        private static MethodInfo FindMessage(Type type, string name)
        {
            if (messageCache.TryGetValue((type, name), out MethodInfo cached))
            {
                return cached;
            }
            MethodInfo found = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1 && (found == null || m.GetParameters().Length == 0))
                    {
                        found = m;
                    }
                }
            }
            messageCache[(type, name)] = found;
            return found;
        }
    }
}
