// Stand-in for Unity's UnityEngine.AudioSource and AudioClip: no sound, only their settings and
// play/stop state.
namespace UnityEngine
{
    /// <summary>
    /// A sound asset.
    /// </summary>
    public class AudioClip : Object
    {
    }

    /// <summary>
    /// Plays a clip.
    /// </summary>
    public class AudioSource : Behaviour
    {
        /// <summary>The clip to play.</summary>
        public AudioClip clip;
        /// <summary>Whether the clip repeats.</summary>
        public bool loop;
        /// <summary>Volume, 0..1.</summary>
        public float volume = 1f;

        private bool playing;

        /// <summary>
        /// Starts the clip.
        /// </summary>
        public void Play()
        {
            playing = true;
        }

        /// <summary>
        /// Stops the clip.
        /// </summary>
        public void Stop()
        {
            playing = false;
        }
    }
}
