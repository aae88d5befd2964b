// Stand-in for Unity's UnityEngine.U2D.SpriteAtlas. The atlas file lists its sprite names, one
// a line (an empty placeholder lists none); GetSprite gives a blank sprite of any name asked.
using System.IO;
using System.Linq;

namespace UnityEngine.U2D
{
    /// <summary>
    /// A set of sprites packed together.
    /// </summary>
    public class SpriteAtlas : Object, IResourceAsset
    {
        private int count;

        /// <summary>
        /// Number of sprite names the atlas file lists.
        /// </summary>
        public int spriteCount => count;

        /// <summary>
        /// Counts the sprite names in the atlas file.
        /// </summary>
        public void LoadFromFile(string resourcePath, string filePath)
        {
            count = File.ReadAllLines(filePath).Count(l => l.Trim().Length > 0);
        }

        /// <summary>
        /// A blank sprite named name.
        /// </summary>
        public Sprite GetSprite(string name)
        {
            return new Sprite { name = name };
        }
    }
}
