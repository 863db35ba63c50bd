// Stand-in for Unity's textures: blank placeholders of a size; no pixels are kept.
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public void SetPixel(int x, int y, Color color) { }

        public void SetPixels32(Color32[] colors) { }

        public void Apply() { }
    }
}
