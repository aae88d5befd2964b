// Stand-in for Unity's renderers and their assets: UnityEngine.Renderer, MeshRenderer,
// SkinnedMeshRenderer, TrailRenderer, SpriteRenderer, Material, Texture, Sprite,
// RenderSettings, and UnityEngine.Rendering.BlendMode and AmbientMode. Nothing is drawn; they
// keep their settings.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    /// <summary>
    /// Blend factors, as written to a material's _SrcBlend/_DstBlend.
    /// </summary>
    public enum BlendMode
    {
        /// <summary>Factor 0.</summary>
        Zero = 0,
        /// <summary>Factor 1.</summary>
        One = 1,
        /// <summary>Source alpha.</summary>
        SrcAlpha = 5,
        /// <summary>One minus source alpha.</summary>
        OneMinusSrcAlpha = 10
    }

    /// <summary>
    /// Where ambient light comes from.
    /// </summary>
    public enum AmbientMode
    {
        /// <summary>From the skybox.</summary>
        Skybox = 0,
        /// <summary>From sky, equator and ground colours.</summary>
        Trilight = 1
    }
}

namespace UnityEngine
{
    /// <summary>
    /// Scene-wide lighting settings.
    /// </summary>
    public static class RenderSettings
    {
        /// <summary>Ambient light source.</summary>
        public static Rendering.AmbientMode ambientMode { get; set; }
        /// <summary>Ambient colour from above.</summary>
        public static Color ambientSkyColor { get; set; }
        /// <summary>Ambient colour from the sides.</summary>
        public static Color ambientEquatorColor { get; set; }
        /// <summary>Ambient colour from below.</summary>
        public static Color ambientGroundColor { get; set; }
    }

    /// <summary>
    /// An image asset.
    /// </summary>
    public class Texture : Object
    {
    }

    /// <summary>
    /// A 2D sprite asset.
    /// </summary>
    public class Sprite : Object
    {
    }

    /// <summary>
    /// Shader settings: colours, numbers, textures, keywords and render queue.
    /// </summary>
    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        private readonly HashSet<string> keywords = new HashSet<string>();

        /// <summary>
        /// Render queue; -1 means the shader's own.
        /// </summary>
        public int renderQueue = -1;

        /// <summary>
        /// The main colour, "_Color".
        /// </summary>
        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        /// <summary>
        /// Colour property name; white when never set (the shader's default tint).
        /// </summary>
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : Color.white;

        /// <summary>Sets colour property name.</summary>
        public void SetColor(string name, Color value) => colors[name] = value;
        /// <summary>Sets number property name.</summary>
        public void SetFloat(string name, float value) => floats[name] = value;
        /// <summary>Sets number property name (kept as a float, as shaders do).</summary>
        public void SetInt(string name, int value) => floats[name] = value;
        /// <summary>Sets texture property name (null clears it).</summary>
        public void SetTexture(string name, Texture value) => textures[name] = value;
        /// <summary>Turns a shader keyword on.</summary>
        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        /// <summary>Turns a shader keyword off.</summary>
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
    }

    /// <summary>
    /// Something drawn with materials. No art is here, so a renderer has one material of its
    /// own, blank, made when first read.
    /// </summary>
    public class Renderer : Component
    {
        /// <summary>
        /// A disabled renderer is not drawn.
        /// </summary>
        public bool enabled = true;

        private Material[] own;

        /// <summary>
        /// This renderer's own materials: one blank material.
        /// </summary>
        public Material[] materials => own ??= new[] { new Material { name = "Default-Material (Instance)" } };

        /// <summary>
        /// The first of this renderer's own materials.
        /// </summary>
        public Material material => materials[0];
    }

    /// <summary>
    /// Renders a mesh.
    /// </summary>
    public class MeshRenderer : Renderer
    {
    }

    /// <summary>
    /// Renders a skinned mesh.
    /// </summary>
    public class SkinnedMeshRenderer : Renderer
    {
    }

    /// <summary>
    /// Renders a trail behind a moving object.
    /// </summary>
    public class TrailRenderer : Renderer
    {
    }

    /// <summary>
    /// Renders a sprite.
    /// </summary>
    public class SpriteRenderer : Renderer
    {
        /// <summary>The sprite drawn.</summary>
        public Sprite sprite;
    }
}
