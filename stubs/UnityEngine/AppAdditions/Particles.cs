// Stand-in for the UnityEngine.ParticleSystem members only the app uses (the Unity engine is not available here): particles
// are not simulated; emitted bursts are counted.
namespace UnityEngine
{
    public sealed partial class ParticleSystem
    {
        public int EmittedCount { get; private set; }

        public void Emit(int count) => EmittedCount += count;
    }
}
