// Stand-in for Unity's UnityEngine.Application: the data folder (env PROGRAM_DATA, else data/ in
// the working folder), the platform and language of the machine the host runs on, and the old
// LoadLevel, which loads a scene as SceneManager.LoadScene does.
using System;
using System.Globalization;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The running application.</summary>
    public static class Application
    {
        /// <summary>The folder for saved data: env PROGRAM_DATA, else data/ in the working folder (created if missing).</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PROGRAM_DATA");
                path = Path.GetFullPath(string.IsNullOrEmpty(path) ? "data" : path);
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>The player platform of the host's operating system.</summary>
        public static RuntimePlatform platform
        {
            get
            {
                return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer
                    : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
            }
        }

        /// <summary>The language of the current UI culture (English when it names none the engine knows).</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                if (culture.TwoLetterISOLanguageName == "zh")
                {
                    string n = culture.Name;
                    return n.Contains("Hant") || n.EndsWith("TW") || n.EndsWith("HK") || n.EndsWith("MO") ? SystemLanguage.ChineseTraditional
                        : n == "zh" ? SystemLanguage.Chinese : SystemLanguage.ChineseSimplified;
                }
                string language = culture.IsNeutralCulture ? culture.EnglishName : culture.Parent.EnglishName;
                return Enum.TryParse(language, out SystemLanguage found) ? found : SystemLanguage.English;
            }
        }

        /// <summary>The wished frame rate; the host runs fixed frames of 1/60 s whatever it is.</summary>
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Loads a scene by name, as SceneManager.LoadScene.</summary>
        public static void LoadLevel(string name)
        {
            SceneManager.LoadScene(name);
        }
    }
}
