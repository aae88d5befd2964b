// Stand-in for Unity's UnityEngine.ParticleSystem: no particles, only its settings and its
// play state.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A particle effect.
    /// </summary>
    public class ParticleSystem : Component
    {
        /// <summary>
        /// Colour of new particles.
        /// </summary>
        public Color startColor = Color.white;

        private bool playing;
        private readonly List<Component> triggerColliders = new List<Component>();

        /// <summary>
        /// The trigger settings.
        /// </summary>
        public TriggerModule trigger => new TriggerModule(this);

        /// <summary>
        /// Starts the effect.
        /// </summary>
        public void Play()
        {
            playing = true;
        }

        /// <summary>
        /// The colliders whose volumes particles react to.
        /// </summary>
        public struct TriggerModule
        {
            private readonly ParticleSystem system;

            internal TriggerModule(ParticleSystem system)
            {
                this.system = system;
            }

            /// <summary>
            /// Puts collider in slot index.
            /// </summary>
            public void SetCollider(int index, Component collider)
            {
                List<Component> list = system.triggerColliders;
                while (list.Count <= index)
                {
                    list.Add(null);
                }
                list[index] = collider;
            }
        }
    }
}
