// Stand-in for Unity's UnityEngine.Rect: a 2D rectangle (GUI space: origin top left, y down).
namespace UnityEngine
{
    /// <summary>
    /// A rectangle given by its corner and size.
    /// </summary>
    public struct Rect
    {
        /// <summary>Left edge.</summary>
        public float x;
        /// <summary>Top edge (GUI space).</summary>
        public float y;
        /// <summary>Width.</summary>
        public float width;
        /// <summary>Height.</summary>
        public float height;

        /// <summary>
        /// Makes a rectangle from its corner and size.
        /// </summary>
        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// True when point lies inside (left and top edges included).
        /// </summary>
        public bool Contains(Vector2 point)
        {
            return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
        }
    }
}
