// Stand-in for Unity's UnityEngine.GameObject: a named object with a Transform and components,
// active state (SetActive raises OnEnable/OnDisable down the hierarchy), layer, tag, component
// lookup and GameObject.Find over the live scene. Objects loaded as prefab assets are outside the
// scene: they get no messages and Find does not see them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>An object of the scene (or of a prefab asset) carrying components.</summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        internal bool activeSelfValue = true;

        /// <summary>True for scene objects, false for prefab assets.</summary>
        internal bool isScene;

        /// <summary>Set by DontDestroyOnLoad on a root.</summary>
        internal bool keptOnLoad;

        private readonly Transform transformValue;

        /// <summary>A new scene object at the root.</summary>
        public GameObject(string name) : this(name, false, true)
        {
        }

        /// <summary>A new scene object with the given components (RectTransform makes it a UI object).</summary>
        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0, true)
        {
            foreach (Type type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type))
                {
                    AddComponent(type);
                }
            }
        }

        internal GameObject(string name, bool rect, bool scene)
        {
            this.name = name;
            transformValue = rect ? new RectTransform() : new Transform();
            transformValue.gameObjectValue = this;
            components.Add(transformValue);
            if (scene)
            {
                Register();
            }
        }

        /// <summary>The object's Transform.</summary>
        public Transform transform
        {
            get { return transformValue; }
        }

        /// <summary>The object itself.</summary>
        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>The object's own active flag.</summary>
        public bool activeSelf
        {
            get { return activeSelfValue; }
        }

        /// <summary>True when the object and all its parents are active.</summary>
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transformValue; t != null; t = t.parent)
                {
                    if (!t.gameObject.activeSelfValue)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>The physics and camera layer.</summary>
        public int layer { get; set; }

        /// <summary>The tag ("Untagged" unless set).</summary>
        public string tag { get; set; } = "Untagged";

        /// <summary>Sets the active flag; OnEnable or OnDisable run down the hierarchy at once.</summary>
        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeSelfValue = value;
            if (isScene && was != activeInHierarchy)
            {
                EngineHost.ActivationChanged(this, !was);
            }
        }

        /// <summary>Adds a component; on an active scene object its Awake and OnEnable run at once.</summary>
        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>Adds a component of the given type.</summary>
        public Component AddComponent(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObjectValue = this;
            components.Add(c);
            if (isScene && c is Behaviour b)
            {
                EngineHost.behaviours.Add(b);
                if (activeInHierarchy)
                {
                    EngineHost.Awaken(b);
                }
            }
            return c;
        }

        /// <summary>The first component of type T (a subclass or an implementer too), or null.</summary>
        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        /// <summary>The first component of the given type, or null.</summary>
        public Component GetComponent(Type type)
        {
            return components.Find(type.IsInstanceOfType);
        }

        /// <summary>The components of type T on this object and its descendants, depth first.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            CollectInChildren(transformValue, includeInactive, found);
            return found.ToArray();
        }

        /// <summary>
        /// The first active scene object with this name; a name with '/' is a path from a root
        /// ("Canvas/Joystick").
        /// </summary>
        public static GameObject Find(string name)
        {
            List<Transform> roots = new List<Transform>();
            foreach (GameObject root in EngineHost.Roots)
            {
                roots.Add(root.transform);
            }
            return name.Contains('/') ? FindPath(roots, name.Split('/'), 0) : FindName(roots, name);
        }

        internal void Register()
        {
            isScene = true;
            EngineHost.objects.Add(this);
            foreach (Component c in components)
            {
                if (c is Behaviour b)
                {
                    EngineHost.behaviours.Add(b);
                }
            }
        }

        private static GameObject FindPath(List<Transform> candidates, string[] path, int index)
        {
            foreach (Transform t in candidates)
            {
                if (t.name == path[index] && t.gameObject.activeSelfValue)
                {
                    GameObject found = index == path.Length - 1 ? t.gameObject : FindPath(t.children, path, index + 1);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        private static GameObject FindName(List<Transform> candidates, string name)
        {
            foreach (Transform t in candidates)
            {
                if (t.gameObject.activeSelfValue)
                {
                    GameObject found = t.name == name ? t.gameObject : FindName(t.children, name);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        private static void CollectInChildren<T>(Transform t, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy)
            {
                return;
            }
            Collect(t.gameObject, found);
            foreach (Transform child in t.children)
            {
                CollectInChildren(child, includeInactive, found);
            }
        }

        private static void Collect<T>(GameObject go, List<T> found)
        {
            foreach (Component c in go.components)
            {
                if (c is T item)
                {
                    found.Add(item);
                }
            }
        }
    }
}
