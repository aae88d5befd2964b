// Stand-in for Unity's UnityEngine.Time: the clock of the host's fixed frames of 1/60 s. Scaled
// time moves by 1/60 x timeScale a frame; unscaled time and realtimeSinceStartup by 1/60.
namespace UnityEngine
{
    /// <summary>The engine's clock.</summary>
    public static class Time
    {
        /// <summary>The real length of every frame.</summary>
        internal const float FrameSeconds = 1f / 60f;

        private static float scale = 1f;

        /// <summary>The speed of scaled time; 0 pauses FixedUpdate, Invoke and WaitForSeconds.</summary>
        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }

        /// <summary>The scaled length of the frame: 1/60 x timeScale.</summary>
        public static float deltaTime
        {
            get { return FrameSeconds * scale; }
        }

        /// <summary>The unscaled length of the frame.</summary>
        public static float unscaledDeltaTime
        {
            get { return FrameSeconds; }
        }

        /// <summary>Scaled seconds since the start.</summary>
        public static double timeAsDouble { get; private set; }

        /// <summary>Unscaled seconds since the start (the host's frames, not the wall clock).</summary>
        public static float realtimeSinceStartup
        {
            get { return frameCount * FrameSeconds; }
        }

        /// <summary>Frames run since the start.</summary>
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            timeAsDouble += deltaTime;
        }

        internal static void Reset()
        {
            frameCount = 0;
            timeAsDouble = 0;
            scale = 1f;
        }
    }
}
