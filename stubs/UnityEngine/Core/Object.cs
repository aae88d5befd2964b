// Stand-in for Unity's UnityEngine.Object: names, instance ids, Unity's null semantics for
// destroyed objects, and the static Instantiate (a deep copy of a hierarchy with its components'
// serialized fields, references inside the copy pointed at the copy), Destroy (deferred to the end
// of the frame) and DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The base of everything the engine holds: game objects, components and assets.</summary>
    public class Object
    {
        private static int lastInstanceId;

        private readonly int instanceId = ++lastInstanceId;

        private string objectName = "";

        /// <summary>Set once the object is destroyed; it then compares equal to null.</summary>
        internal bool destroyed;

        /// <summary>The object's name (a component's is its GameObject's).</summary>
        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        /// <summary>A number unique to this object.</summary>
        public int GetInstanceID()
        {
            return instanceId;
        }

        /// <summary>True when o is a null reference or a destroyed object.</summary>
        internal static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        /// <summary>Destroyed objects equal null; live objects equal only themselves.</summary>
        public static bool operator ==(Object x, Object y)
        {
            if (ReferenceEquals(x, null))
            {
                return IsNull(y);
            }
            if (ReferenceEquals(y, null))
            {
                return x.destroyed;
            }
            return ReferenceEquals(x, y);
        }

        /// <summary>The negation of ==.</summary>
        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        /// <summary>False for null and destroyed objects.</summary>
        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        /// <summary>Equality as ==.</summary>
        public override bool Equals(object other)
        {
            return other == null ? destroyed : other is Object o && this == o;
        }

        /// <summary>The instance id.</summary>
        public override int GetHashCode()
        {
            return instanceId;
        }

        /// <summary>Copies original (a GameObject's whole hierarchy, or a component's GameObject).</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null);
        }

        /// <summary>Copies original under parent, keeping its local position, rotation and scale.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Clone(original, parent);
        }

        /// <summary>Destroys obj at the end of the frame (a GameObject with its children).</summary>
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj))
            {
                EngineHost.pendingDestroy.Add(obj);
            }
        }

        /// <summary>Keeps the root of target (a GameObject or a component's) when a scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.transform.root.gameObject.keptOnLoad = true;
            }
        }

        private static Object Clone(Object original, Transform parent)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                CopyFields(pair.Key, pair.Value, map, 0);
            }
            copy.name = source.name + "(Clone)";
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            foreach (Object o in map.Values)
            {
                (o as GameObject)?.Register();
            }
            if (copy.activeInHierarchy)
            {
                EngineHost.Activate(copy);
            }
            return map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform, false);
            copy.activeSelfValue = source.activeSelfValue;
            copy.layer = source.layer;
            copy.tag = source.tag;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (!(c is Transform))
                {
                    Component added = (Component)Activator.CreateInstance(c.GetType(), true);
                    added.gameObjectValue = copy;
                    copy.components.Add(added);
                    map[c] = added;
                }
            }
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, map).transform.SetParentRaw(copy.transform);
            }
            return copy;
        }

        /// <summary>
        /// Copies the serialized fields (public or [SerializeField], not [NonSerialized], readonly
        /// or delegate) of every class from source's type up to Object.
        /// </summary>
        private static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            for (Type type = source.GetType(); type != null && type != typeof(Object) && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                    {
                        continue;
                    }
                    if (TryCopy(f.GetValue(source), map, depth, out object value))
                    {
                        f.SetValue(target, value);
                    }
                }
            }
        }

        private static bool TryCopy(object value, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = value;
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return true;
            }
            if (value is Object o)
            {
                result = map.TryGetValue(o, out Object mapped) ? mapped : o;
                return true;
            }
            Type type = value.GetType();
            if (depth > 10 || value is Delegate)
            {
                return false;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    TryCopy(array.GetValue(i), map, depth + 1, out object element);
                    copy.SetValue(element, i);
                }
                result = copy;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    TryCopy(item, map, depth + 1, out object element);
                    copy.Add(element);
                }
                result = copy;
                return true;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) || value is Events.UnityEventBase)
            {
                result = Activator.CreateInstance(type, true);
                CopyFields(value, result, map, depth + 1);
                return true;
            }
            return false;
        }
    }
}
