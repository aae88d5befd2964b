// Stand-in for Unity's UnityEngine.Color (an RGBA colour of floats) and
// UnityEngine.ColorUtility (parsing of HTML colour strings).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// An RGBA colour, each channel nominally 0..1.
    /// </summary>
    [Serializable]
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
        /// <summary>Transparent black.</summary>
        public static Color clear => new Color(0f, 0f, 0f, 0f);

        /// <summary>
        /// Channel-wise product.
        /// </summary>
        public static Color operator *(Color a, Color b) => new Color(a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a);

        /// <summary>
        /// "RGBA(r, g, b, a)" with three decimals.
        /// </summary>
        public override string ToString() => FormattableString.Invariant($"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})");
    }

    /// <summary>
    /// Colour conversions.
    /// </summary>
    public static class ColorUtility
    {
        private static readonly Dictionary<string, string> names = new Dictionary<string, string>
        {
            { "red", "#FF0000" }, { "cyan", "#00FFFF" }, { "blue", "#0000FF" }, { "darkblue", "#0000A0" },
            { "lightblue", "#ADD8E6" }, { "purple", "#800080" }, { "yellow", "#FFFF00" }, { "lime", "#00FF00" },
            { "fuchsia", "#FF00FF" }, { "white", "#FFFFFF" }, { "silver", "#C0C0C0" }, { "grey", "#808080" },
            { "black", "#000000" }, { "orange", "#FFA500" }, { "brown", "#A52A2A" }, { "maroon", "#800000" },
            { "green", "#008000" }, { "olive", "#808000" }, { "navy", "#000080" }, { "teal", "#008080" },
            { "aqua", "#00FFFF" }, { "magenta", "#FF00FF" }
        };

        /// <summary>
        /// Parses "#RGB", "#RGBA", "#RRGGBB", "#RRGGBBAA" or a colour name; false (and clear)
        /// for anything else.
        /// </summary>
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = Color.clear;
            if (string.IsNullOrEmpty(htmlString))
            {
                return false;
            }
            string s = htmlString;
            if (s[0] != '#')
            {
                if (!names.TryGetValue(s.ToLowerInvariant(), out s))
                {
                    return false;
                }
            }
            string hex = s.Substring(1);
            if (hex.Length == 3 || hex.Length == 4)
            {
                string wide = "";
                foreach (char ch in hex)
                {
                    wide += new string(ch, 2);
                }
                hex = wide;
            }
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
