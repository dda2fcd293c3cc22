// Stand-in for Unity's ParticleSystem: remembers whether it is playing; simulates no particles.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;

        public void Clear()
        {
        }

        public void Emit(int count)
        {
        }
    }
}
