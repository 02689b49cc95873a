// Stand-in for UnityEngine.ParticleSystem: keeps whether it plays (nothing is drawn).
namespace UnityEngine
{
    /// <summary>A particle effect; only its play state is kept.</summary>
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        /// <summary>Advances the system by t seconds and leaves it paused (nothing to advance here).</summary>
        public void Simulate(float t, bool withChildren, bool restart)
        {
            isPlaying = false;
        }
    }
}
