// Stand-in for Unity's UnityEngine.RuntimePlatform, SystemLanguage and Space enums (the members
// the game and the engine stand-in use).
namespace UnityEngine
{
    /// <summary>
    /// The platform the game runs on.
    /// </summary>
    public enum RuntimePlatform
    {
        /// <summary>macOS player.</summary>
        OSXPlayer = 1,
        /// <summary>Windows player.</summary>
        WindowsPlayer = 2,
        /// <summary>Windows editor.</summary>
        WindowsEditor = 7,
        /// <summary>Android device.</summary>
        Android = 11,
        /// <summary>Linux player.</summary>
        LinuxPlayer = 13
    }

    /// <summary>
    /// The device's language.
    /// </summary>
    public enum SystemLanguage
    {
        /// <summary>Chinese.</summary>
        Chinese,
        /// <summary>English.</summary>
        English,
        /// <summary>Simplified Chinese.</summary>
        ChineseSimplified,
        /// <summary>Traditional Chinese.</summary>
        ChineseTraditional
    }

    /// <summary>
    /// The space a transform operation works in.
    /// </summary>
    public enum Space
    {
        /// <summary>The transform's own axes.</summary>
        Self
    }
}
