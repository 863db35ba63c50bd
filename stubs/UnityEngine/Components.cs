// Stand-in for Unity's ParticleSystem: nothing is simulated; a system is alive while it plays.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; } = true;

        public bool isStopped { get { return !isPlaying; } }

        public void Play() { Play(true); }

        public void Play(bool withChildren) { isPlaying = true; }

        public void Stop(bool withChildren = true) { isPlaying = false; }

        public void Clear(bool withChildren = true) { }

        public bool IsAlive(bool withChildren = true) { return isPlaying; }
    }
}

namespace UnityEngine
{
    // Stand-in for Unity's Renderer: nothing is drawn; it only holds its settings.
    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }
}

namespace UnityEngine
{
    // Stand-in for Unity's Collider: there is no physics; it only holds its settings.
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Bounds bounds;
    }
}
