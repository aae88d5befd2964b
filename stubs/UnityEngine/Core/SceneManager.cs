// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager: a scene is composed in code by the
// composer EngineHost.RegisterScene was given; the load takes effect at the start of the next frame.
namespace UnityEngine.SceneManagement
{
    /// <summary>Loads scenes.</summary>
    public static class SceneManager
    {
        /// <summary>Loads the scene sceneName at the start of the next frame, destroying every root not kept.</summary>
        public static void LoadScene(string sceneName)
        {
            EngineHost.pendingScene = sceneName;
        }
    }
}
