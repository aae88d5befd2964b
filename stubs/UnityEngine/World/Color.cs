// Stand-in for Unity's UnityEngine.Color (an RGBA colour of floats) and
// UnityEngine.ColorUtility (parsing of "#RRGGBB" colour strings).
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// An RGBA colour, each channel nominally 0..1.
    /// </summary>
    public struct Color
    {
        /// <summary>Red.</summary>
        public float r;
        /// <summary>Green.</summary>
        public float g;
        /// <summary>Blue.</summary>
        public float b;
        /// <summary>Alpha.</summary>
        public float a;

        /// <summary>
        /// Makes a colour from red, green, blue and alpha.
        /// </summary>
        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        /// <summary>
        /// Makes an opaque colour from red, green and blue.
        /// </summary>
        public Color(float r, float g, float b) : this(r, g, b, 1f)
        {
        }

        /// <summary>Opaque white.</summary>
        public static Color white => new Color(1f, 1f, 1f, 1f);
        /// <summary>Opaque red.</summary>
        public static Color red => new Color(1f, 0f, 0f, 1f);
        /// <summary>Unity's yellow (1, 0.92, 0.016).</summary>
        public static Color yellow => new Color(1f, 0.92156863f, 0.015686275f, 1f);

        /// <summary>
        /// Channel-wise product.
        /// </summary>
        public static Color operator *(Color a, Color b) => new Color(a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a);
    }

    /// <summary>
    /// Colour conversions.
    /// </summary>
    public static class ColorUtility
    {
        /// <summary>
        /// Parses "#RRGGBB" or "#RRGGBBAA" (the form the config's colours take); false (and
        /// transparent black) for anything else.
        /// </summary>
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = default(Color);
            if (string.IsNullOrEmpty(htmlString) || htmlString[0] != '#')
            {
                return false;
            }
            string hex = htmlString.Substring(1);
            if (hex.Length == 6)
            {
                hex += "FF";
            }
            if (hex.Length != 8 || !uint.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out uint v))
            {
                return false;
            }
            color = new Color((v >> 24) / 255f, ((v >> 16) & 255) / 255f, ((v >> 8) & 255) / 255f, (v & 255) / 255f);
            return true;
        }
    }
}
