// Stand-in for Unity's script attributes. SerializeField makes Instantiate copy a private field;
// the others only mark code for Unity's editor and do nothing here.
using System;

namespace UnityEngine
{
    /// <summary>Makes a private field serialized: Instantiate copies it.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    /// <summary>Hides a field in the editor's inspector.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    /// <summary>Places a component type in the editor's Add Component menu.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        /// <summary>The menu path.</summary>
        public AddComponentMenu(string menuName)
        {
        }
    }

    /// <summary>The base of attributes that change how the editor draws a field.</summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = true)]
    public abstract class PropertyAttribute : Attribute
    {
    }
}
