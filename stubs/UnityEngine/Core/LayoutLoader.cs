// Stand-in for Unity's prefab assets: reads a layout, the plainest text form of a prefab, into a
// GameObject hierarchy outside the scene (an asset: it gets no messages; Instantiate copies it).
//
// Format of Resources/<path>.txt: one line an object, parents before children, siblings in order;
// blank lines and lines starting with '#' are skipped. Fields are separated by '|':
//     <path> | <Type> <Type> ... | <setting> | <setting> ...
// - path: `.` is the root (named after the file), `A`, `A/B` its descendants (names may hold
//   spaces). The root line may be left out.
// - types: component types by simple name, space separated; `RectTransform` makes the
//   object's transform a RectTransform. May be empty.
// - settings: `active=false`, `layer=N`, `tag=T`, or `Type.member=value`, which sets a field or
//   property (public or not) of the component Type on the object (`Transform.localPosition`).
//   Settings are applied after every object exists.
// - values: true/false; numbers (invariant culture); enum members by name; `(x,y)`, `(x,y,z)`,
//   `(x,y,z,w)` for vectors and colours (a Quaternion takes Euler angles x,y,z); `@<path>` the
//   asset Resources.Load gives for the member's type; `#<path>` an object of this layout (the
//   GameObject, or its component of the member's type); for a UnityEvent member
//   `#<path>:Type.Method`, a persistent listener; anything else is text, `\n` a newline.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>Reads layouts into prefab assets.</summary>
    internal static class LayoutLoader
    {
        private static Dictionary<string, Type> componentTypes;

        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>The prefab in file, its root named name.</summary>
        internal static GameObject Load(string file, string name)
        {
            Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();
            List<(GameObject, string, int)> settings = new List<(GameObject, string, int)>();
            string[] lines = File.ReadAllLines(file);
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                string[] fields = line.Split('|');
                string path = fields[0].Trim();
                string[] types = fields.Length > 1 ? fields[1].Split(' ', StringSplitOptions.RemoveEmptyEntries) : new string[0];
                bool rect = Array.IndexOf(types, "RectTransform") >= 0;
                GameObject go;
                if (path == ".")
                {
                    go = new GameObject(name, rect, false);
                }
                else
                {
                    if (!objects.ContainsKey("."))
                    {
                        objects["."] = new GameObject(name, false, false);
                    }
                    int slash = path.LastIndexOf('/');
                    if (!objects.TryGetValue(slash < 0 ? "." : path.Substring(0, slash), out GameObject parent))
                    {
                        Debug.LogError($"{file}:{i + 1}: no parent line before {path}");
                        continue;
                    }
                    go = new GameObject(path.Substring(slash + 1), rect, false);
                    go.transform.SetParentRaw(parent.transform);
                }
                objects[path] = go;
                foreach (string typeName in types)
                {
                    Type type = FindType(typeName);
                    if (type == null)
                    {
                        Debug.LogError($"{file}:{i + 1}: no component type {typeName}");
                    }
                    else if (!typeof(Transform).IsAssignableFrom(type))
                    {
                        go.AddComponent(type);
                    }
                }
                for (int f = 2; f < fields.Length; f++)
                {
                    if (fields[f].Trim().Length > 0)
                    {
                        settings.Add((go, fields[f].Trim(), i + 1));
                    }
                }
            }
            if (!objects.ContainsKey("."))
            {
                objects["."] = new GameObject(name, false, false);
            }
            foreach ((GameObject go, string setting, int lineNumber) in settings)
            {
                try
                {
                    Apply(go, setting, objects);
                }
                catch (Exception e)
                {
                    Debug.LogError($"{file}:{lineNumber}: {setting}: {e.Message}");
                }
            }
            return objects["."];
        }

        private static void Apply(GameObject go, string setting, Dictionary<string, GameObject> objects)
        {
            int eq = setting.IndexOf('=');
            string key = setting.Substring(0, eq);
            string value = setting.Substring(eq + 1);
            if (key == "active")
            {
                go.activeSelfValue = bool.Parse(value);
                return;
            }
            if (key == "layer")
            {
                go.layer = int.Parse(value, CultureInfo.InvariantCulture);
                return;
            }
            if (key == "tag")
            {
                go.tag = value;
                return;
            }
            int dot = key.LastIndexOf('.');
            string typeName = key.Substring(0, dot);
            string memberName = key.Substring(dot + 1);
            Component target = go.GetComponent(FindType(typeName) ?? throw new Exception("no component type " + typeName));
            if (target == null)
            {
                throw new Exception("no " + typeName + " on " + go.name);
            }
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(memberName, Members | BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    field.SetValue(target, Convert(field.GetValue(target), value, field.FieldType, objects));
                    return;
                }
                PropertyInfo property = type.GetProperty(memberName, Members | BindingFlags.DeclaredOnly);
                if (property != null && property.CanWrite)
                {
                    property.SetValue(target, Convert(property.CanRead ? property.GetValue(target) : null, value, property.PropertyType, objects));
                    return;
                }
            }
            throw new Exception("no member " + memberName + " on " + typeName);
        }

        private static object Convert(object current, string value, Type type, Dictionary<string, GameObject> objects)
        {
            if (typeof(UnityEventBase).IsAssignableFrom(type) && value.StartsWith("#"))
            {
                int colon = value.IndexOf(':');
                string method = value.Substring(colon + 1);
                int dot = method.LastIndexOf('.');
                UnityEventBase evt = (UnityEventBase)(current ?? Activator.CreateInstance(type, true));
                evt.AddPersistentListener(Lookup(value.Substring(1, colon - 1), objects), method.Substring(0, dot), method.Substring(dot + 1));
                return evt;
            }
            if (value.StartsWith("@"))
            {
                return Resources.Load(value.Substring(1), type) ?? throw new Exception("no asset " + value);
            }
            if (value.StartsWith("#"))
            {
                GameObject go = Lookup(value.Substring(1), objects);
                return type == typeof(GameObject) ? go : go.GetComponent(type) ?? throw new Exception("no " + type.Name + " on " + value);
            }
            if (type == typeof(string))
            {
                return value.Replace("\\n", "\n");
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, value, true);
            }
            if (value.StartsWith("(") && value.EndsWith(")"))
            {
                string[] parts = value.Substring(1, value.Length - 2).Split(',');
                object[] numbers = new object[parts.Length];
                Type[] signature = new Type[parts.Length];
                for (int i = 0; i < parts.Length; i++)
                {
                    numbers[i] = float.Parse(parts[i], CultureInfo.InvariantCulture);
                    signature[i] = typeof(float);
                }
                if (type == typeof(Quaternion))
                {
                    return Quaternion.Euler((float)numbers[0], (float)numbers[1], (float)numbers[2]);
                }
                ConstructorInfo constructor = type.GetConstructor(signature) ?? throw new Exception(type.Name + " takes no " + parts.Length + " numbers");
                return constructor.Invoke(numbers);
            }
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        private static GameObject Lookup(string path, Dictionary<string, GameObject> objects)
        {
            return objects.TryGetValue(path, out GameObject go) ? go : throw new Exception("no object " + path + " in the layout");
        }

        /// <summary>The component type with this simple name.</summary>
        private static Type FindType(string name)
        {
            if (componentTypes == null)
            {
                componentTypes = new Dictionary<string, Type>();
                foreach (Type type in typeof(Component).Assembly.GetTypes())
                {
                    if (typeof(Component).IsAssignableFrom(type))
                    {
                        componentTypes.TryAdd(type.Name, type);
                    }
                }
            }
            return componentTypes.TryGetValue(name, out Type found) ? found : null;
        }
    }
}
