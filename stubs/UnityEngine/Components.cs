// Stand-in for Unity's ParticleSystem: nothing is simulated; a system is alive while it plays and
// its emission module only holds its settings.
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

        // What the emission module sets.
        private bool emissionEnabled = true;
        private MinMaxCurve emissionRate = new MinMaxCurve(10f);

        public EmissionModule emission { get { return new EmissionModule(this); } }

        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant) { this.constant = constant; }
        }

        /// <summary>A view of the system's emission settings: what is set on it goes to the system.</summary>
        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public bool enabled { get { return system.emissionEnabled; } set { system.emissionEnabled = value; } }

            public MinMaxCurve rate { get { return system.emissionRate; } set { system.emissionRate = value; } }
        }
    }
}

namespace UnityEngine.Rendering
{
    // Stand-in for Unity's UnityEngine.Rendering.ShadowCastingMode.
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine
{
    // Stand-in for Unity's Renderer: nothing is drawn; it only holds its settings and materials.
    public class Renderer : Component
    {
        private Material instance;

        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
        public bool receiveShadows = true;

        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set
            {
                if (sharedMaterials.Length == 0) {
                    sharedMaterials = new Material[1];
                }
                sharedMaterials[0] = value;
            }
        }

        // As in Unity, reading it gives this renderer its own copy of its first material, used
        // from then on; a renderer that names none (views leave art out) gets a blank one.
        public Material material
        {
            get
            {
                if (instance == null || instance != sharedMaterial) {
                    var shared = sharedMaterial;
                    instance = shared != null ? new Material(shared) { name = shared.name + " (Instance)" } : new Material();
                    sharedMaterial = instance;
                }
                return instance;
            }
            set { sharedMaterial = instance = value; }
        }
    }
}

namespace UnityEngine
{
    // Stand-in for Unity's Light: nothing is lit; it is only switched on or off.
    public sealed class Light : Behaviour { }

    // Stand-in for Unity's TextMesh (3D text): nothing is drawn; it only holds its settings.
    public sealed class TextMesh : Component
    {
        public string text = string.Empty;
        public int fontSize;
        public TextAnchor anchor = TextAnchor.UpperLeft;
    }
}

namespace UnityEngine
{
    // Stand-in for Unity's Collider: there is no physics; it only holds its settings.
    public class Collider : Component
    {
        public bool enabled = true;
        public Bounds bounds;
    }
}
