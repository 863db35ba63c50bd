// Stand-in for Unity's art assets (Texture, Texture2D, Sprite, Material, AnimationClip and
// the Animation component): blank placeholders that only hold their settings. Resources.Load makes
// one for any art path, with no file behind it.
namespace UnityEngine
{
    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        public TextureWrapMode wrapMode;

        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        internal Texture2D() { }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public void SetPixel(int x, int y, Color color) { }

        public void SetPixels32(Color32[] colors) { }

        public void Apply(bool updateMipmaps = true) { }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect { get { return rect; } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;

        internal Material() { }

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; }

        public void SetFloat(string name, float value) { }
    }

    public sealed class AnimationClip : Object
    {
        public float length;

        public void SampleAnimation(GameObject go, float time) { }
    }

    public sealed class Animation : Behaviour
    {
        public AnimationClip clip;
    }
}
