// Stand-in for Unity's Android bridge, UnityEngine.AndroidJavaObject and AndroidJavaClass, and
// for UnityEngine.Handheld. No device is here: each call is logged and answers a default
// (a new object for object results, "" for strings, false, 0).
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A Java object on the Android side.
    /// </summary>
    public class AndroidJavaObject
    {
        private readonly string className;

        /// <summary>
        /// Refers to a Java object of class className.
        /// </summary>
        public AndroidJavaObject(string className)
        {
            this.className = className;
        }

        /// <summary>
        /// Calls a void Java method.
        /// </summary>
        public void Call(string methodName, params object[] args)
        {
            Log("Call", methodName, args);
        }

        /// <summary>
        /// Calls a Java method returning ReturnType.
        /// </summary>
        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            Log("Call", methodName, args);
            return Default<ReturnType>(methodName);
        }

        /// <summary>
        /// Reads a static Java field of type FieldType.
        /// </summary>
        public FieldType GetStatic<FieldType>(string fieldName)
        {
            Log("GetStatic", fieldName, new object[0]);
            return Default<FieldType>(fieldName);
        }

        private void Log(string kind, string member, object[] args)
        {
            Debug.Log($"Android {className}.{kind} {member}({string.Join(", ", args.Select(a => a?.ToString()))})");
        }

        private T Default<T>(string member)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(className + "." + member);
            }
            if (typeof(T) == typeof(string))
            {
                return (T)(object)"";
            }
            return default(T);
        }
    }

    /// <summary>
    /// A Java class on the Android side.
    /// </summary>
    public class AndroidJavaClass : AndroidJavaObject
    {
        /// <summary>
        /// Refers to Java class className.
        /// </summary>
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    /// <summary>
    /// Handheld device features.
    /// </summary>
    public static class Handheld
    {
        /// <summary>
        /// Logs the vibration asked for.
        /// </summary>
        public static void Vibrate()
        {
            Debug.Log("Handheld.Vibrate");
        }
    }
}
