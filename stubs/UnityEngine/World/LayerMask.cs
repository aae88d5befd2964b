// Stand-in for Unity's UnityEngine.LayerMask: the project's layer names that the game looks up by
// name, as a fixed table ("Skin", on layer 13, which Define.Layer leaves free).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Layer names and numbers.
    /// </summary>
    public struct LayerMask
    {
        private static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Skin", 13 }
        };

        /// <summary>
        /// The number of the layer named layerName, or -1 when there is none.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            return layerName != null && layers.TryGetValue(layerName, out int layer) ? layer : -1;
        }
    }
}
