// Stand-in for Unity's UnityEngine.LayerMask: the project's layer names, as a fixed table
// (Unity's built-in layers, the game's Define.Layer numbers, and "Skin" on the free layer 13).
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
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
            { "Player", 8 }, { "Monster", 9 }, { "Bullet", 10 }, { "Plane", 11 }, { "Boss", 12 },
            { "Skin", 13 }, { "Robot", 14 }, { "MonsterBullet1", 15 }, { "MonsterBullet2", 16 }, { "Gold", 17 }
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
