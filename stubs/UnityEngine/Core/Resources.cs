// Stand-in for Unity's UnityEngine.Resources and TextAsset: assets are the files under Resources/
// beside the program, named without extension. A GameObject (or a component of one) is a prefab
// read from a layout, `<path>.txt` (see LayoutLoader); a TextAsset is a file's text; any other
// asset type is created blank, named after the file, and filled by IResourceAsset.LoadFromFile.
// Each asset is loaded once and shared; a path with no file gives null.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>An asset type that reads its own file when Resources loads it.</summary>
    public interface IResourceAsset
    {
        /// <summary>Fills the asset from the file found for resourcePath.</summary>
        void LoadFromFile(string resourcePath, string filePath);
    }

    /// <summary>A text file asset.</summary>
    public class TextAsset : Object
    {
        /// <summary>A text asset holding text.</summary>
        public TextAsset(string text)
        {
            this.text = text;
        }

        /// <summary>The file's text.</summary>
        public string text { get; }
    }

    /// <summary>Loads assets from the Resources folder.</summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        /// <summary>The prefab at path (untyped loads here are prefab loads), or null.</summary>
        public static Object Load(string path)
        {
            return Load(path, typeof(GameObject));
        }

        /// <summary>The asset of type T at path, or null.</summary>
        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        /// <summary>The asset of the given type at path, or null.</summary>
        public static Object Load(string path, Type type)
        {
            if (typeof(Component).IsAssignableFrom(type))
            {
                return (Load(path, typeof(GameObject)) as GameObject)?.GetComponent(type);
            }
            string key = type.FullName + ":" + path;
            if (cache.TryGetValue(key, out Object cached))
            {
                return cached;
            }
            string file = FindFile(path, type == typeof(GameObject) ? ".txt" : null);
            if (file == null)
            {
                return null;
            }
            string name = Path.GetFileName(path);
            Object asset;
            if (type == typeof(GameObject))
            {
                asset = LayoutLoader.Load(file, name);
            }
            else if (type == typeof(TextAsset))
            {
                asset = new TextAsset(File.ReadAllText(file));
            }
            else
            {
                asset = (Object)Activator.CreateInstance(type, true);
                (asset as IResourceAsset)?.LoadFromFile(path, file);
            }
            asset.name = name;
            cache[key] = asset;
            return asset;
        }

        /// <summary>The file for path with the given extension, or with any (the first by name).</summary>
        private static string FindFile(string path, string extension)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string folder = Path.GetDirectoryName(full);
            string name = Path.GetFileName(full);
            if (!Directory.Exists(folder))
            {
                return null;
            }
            if (extension != null)
            {
                return File.Exists(full + extension) ? full + extension : null;
            }
            if (File.Exists(full))
            {
                return full;
            }
            string[] files = Directory.GetFiles(folder, name + ".*");
            Array.Sort(files, StringComparer.Ordinal);
            return files.Length > 0 ? files[0] : null;
        }
    }
}
