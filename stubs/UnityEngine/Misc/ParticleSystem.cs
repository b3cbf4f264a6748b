// Stand-in for UnityEngine.ParticleSystem (engine stand-in): Play and Stop are accepted; no particles are simulated.
namespace UnityEngine
{
    /// <summary>An emitter; nothing is emitted or drawn.</summary>
    public sealed class ParticleSystem : Component
    {
        public void Play(bool withChildren)
        {
        }

        public void Stop(bool withChildren)
        {
        }
    }
}
