// Stand-in for UnityEngine.ParticleSystem (engine stand-in): on/off state only; no particles are simulated.
namespace UnityEngine
{
    /// <summary>An emitter that is playing or stopped.</summary>
    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        /// <summary>Starts this system, and with withChildren the systems below it too.</summary>
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem system in Targets(withChildren))
            {
                system.isPlaying = true;
            }
        }

        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem system in Targets(withChildren))
            {
                system.isPlaying = false;
            }
        }

        private ParticleSystem[] Targets(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
    }
}
