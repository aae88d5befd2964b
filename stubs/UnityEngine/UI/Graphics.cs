// Stand-in for Unity's UnityEngine.UI graphics: Graphic, MaskableGraphic, Text, Image and
// RawImage. Nothing is drawn; each holds its settings in serialized fields, so Instantiate copies them.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>The base of UI components that draw: colour, material and raycast target.</summary>
    public abstract class Graphic : UIBehaviour
    {
        /// <summary>The tint.</summary>
        public Color color = Color.white;

        /// <summary>The material; null for the default one.</summary>
        public Material material;

        /// <summary>Whether the graphic catches pointer raycasts.</summary>
        public bool raycastTarget = true;

        /// <summary>The object's RectTransform.</summary>
        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        /// <summary>
        /// Sizes the rect to the pixel size of the graphic's art. The placeholder art here has no
        /// pixel size, so the rect keeps its size.
        /// </summary>
        public virtual void SetNativeSize()
        {
        }
    }

    /// <summary>A graphic that a mask can clip.</summary>
    public abstract class MaskableGraphic : Graphic
    {
    }

    /// <summary>A UI text label.</summary>
    public class Text : MaskableGraphic
    {
        [SerializeField]
        private string content = "";

        /// <summary>The font size in points.</summary>
        public int fontSize = 14;

        /// <summary>The shown text; null is stored as "".</summary>
        public string text
        {
            get { return content; }
            set { content = value ?? ""; }
        }

        /// <summary>
        /// The width the text needs on one line, approximated as half the font size a character
        /// of its longest line.
        /// </summary>
        public float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in content.Split('\n'))
                {
                    longest = Math.Max(longest, line.Length);
                }
                return longest * fontSize * 0.5f;
            }
        }
    }

    /// <summary>A UI image showing a sprite, optionally filled in part.</summary>
    public class Image : MaskableGraphic
    {
        /// <summary>The sprite shown.</summary>
        public Sprite sprite;

        [SerializeField]
        private float fill = 1f;

        /// <summary>The shown fraction of the image, kept between 0 and 1.</summary>
        public float fillAmount
        {
            get { return fill; }
            set { fill = Math.Clamp(value, 0f, 1f); }
        }
    }

    /// <summary>A UI image showing a texture.</summary>
    public class RawImage : MaskableGraphic
    {
    }
}
