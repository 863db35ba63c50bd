// Stand-in for Unity's art assets (Texture, Texture2D, Texture3D, Sprite, Material, AnimationClip
// and the Animation component): blank placeholders that only hold their settings. Resources.Load
// makes one for any art path, with no file behind it. Textures hold their pixels; nothing is
// rendered, so pixels read from the screen or a render texture are blank.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureWrapMode { Repeat, Clamp }

    public enum FilterMode { Point, Bilinear, Trilinear }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public TextureWrapMode wrapMode;
        public FilterMode filterMode = FilterMode.Bilinear;

        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        private Color[] pixels;

        internal Texture2D() { }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// Format and mipmap are ignored in this stub, unlike Unity, which stores the texture in
        /// the given format, with a mip chain if one is asked for.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
        }

        // Row by row from the bottom left, as Unity orders them; clear until set.
        private Color[] Pixels
        {
            get
            {
                if (pixels == null || pixels.Length != width * height) {
                    pixels = new Color[width * height];
                }
                return pixels;
            }
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && x < width && y >= 0 && y < height) {
                Pixels[y * width + x] = color;
            }
        }

        public Color[] GetPixels() { return (Color[]) Pixels.Clone(); }

        public void SetPixels(Color[] colors) { Array.Copy(colors, Pixels, Math.Min(colors.Length, Pixels.Length)); }

        public void SetPixels32(Color32[] colors) { SetPixels(Array.ConvertAll(colors, c => (Color) c)); }

        /// <summary>Copies a block of RenderTexture.active, which is never drawn on: the block turns clear.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int) source.height; y++) {
                for (int x = 0; x < (int) source.width; x++) {
                    SetPixel(destX + x, destY + y, default(Color));
                }
            }
        }

        /// <summary>
        /// Apply does nothing in this stub, unlike Unity, which uploads the set pixels to the
        /// graphics card; here the pixel array is read directly.
        /// </summary>
        public void Apply() { }

        public void Apply(bool updateMipmaps) { }

        /// <summary>
        /// Compress changes nothing here, unlike Unity, which converts the texture to a compressed
        /// format.
        /// </summary>
        public void Compress(bool highQuality) { }

        /// <summary>
        /// Lays the textures out in a square grid of equal cells, each as large as the largest
        /// texture and the padding, scaled down if the grid is larger than the maximum size, and
        /// sizes this texture to it. Returns each texture's place in UV space (0 to 1).
        /// </summary>
        public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize)
        {
            // Unlike Unity's PackTextures, no pixels are copied into this atlas; only its size and
            // the returned rects are set.
            int columns = Mathf.CeilToInt(Mathf.Sqrt(textures.Length));
            int cell = padding;
            foreach (var texture in textures) {
                cell = Math.Max(cell, Math.Max(texture.width, texture.height) + padding);
            }
            int side = Math.Min(Mathf.NextPowerOfTwo(Math.Max(columns * cell, 1)), maximumAtlasSize);
            float scale = Math.Min(1f, side / (float) Math.Max(columns * cell, 1));
            width = height = side;
            var rects = new Rect[textures.Length];
            for (int i = 0; i < textures.Length; i++) {
                rects[i] = new Rect(i % columns * cell * scale / side, i / columns * cell * scale / side, textures[i].width * scale / side, textures[i].height * scale / side);
            }
            return rects;
        }

        /// <summary>The pixels as an 8-bit RGBA PNG file.</summary>
        public byte[] EncodeToPNG()
        {
            var rows = new MemoryStream();
            using (var zlib = new ZLibStream(rows, CompressionLevel.Optimal, true)) {
                for (int y = height - 1; y >= 0; y--) {
                    zlib.WriteByte(0);
                    for (int x = 0; x < width; x++) {
                        Color32 c = Pixels[y * width + x];
                        zlib.Write(new[] { c.r, c.g, c.b, c.a }, 0, 4);
                    }
                }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new List<byte>();
            header.AddRange(BigEndian(width));
            header.AddRange(BigEndian(height));
            header.AddRange(new byte[] { 8, 6, 0, 0, 0 });
            WriteChunk(png, "IHDR", header.ToArray());
            WriteChunk(png, "IDAT", rows.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static byte[] BigEndian(int value) { return new[] { (byte) (value >> 24), (byte) (value >> 16), (byte) (value >> 8), (byte) value }; }

        private static void WriteChunk(Stream png, string type, byte[] data)
        {
            var typed = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) {
                typed[i] = (byte) type[i];
            }
            data.CopyTo(typed, 4);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in typed) {
                crc ^= b;
                for (int k = 0; k < 8; k++) {
                    crc = (crc >> 1) ^ (0xEDB88320 & (0 - (crc & 1)));
                }
            }
            png.Write(BigEndian(data.Length), 0, 4);
            png.Write(typed, 0, typed.Length);
            png.Write(BigEndian((int) ~crc), 0, 4);
        }
    }

    public class Texture3D : Texture
    {
        private readonly Color[] pixels;

        public int depth { get; private set; }

        public Texture3D(int width, int height, int depth, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            pixels = new Color[width * height * depth];
        }

        public Color[] GetPixels() { return (Color[]) pixels.Clone(); }

        public void SetPixels(Color[] colors) { Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length)); }

        public void Apply(bool updateMipmaps = true) { }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect { get { return rect; } }

        /// <summary>
        /// The pivot is ignored in this stub, unlike Unity, which keeps it on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
    }

    public class Material : Object
    {
        // The shader properties set by name (floats, colours, vectors, textures).
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;

        internal Material() { }

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            CopyPropertiesFromMaterial(source);
        }

        public void SetFloat(string name, float value) { properties[name] = value; }

        public void SetColor(string name, Color value) { properties[name] = value; }

        public void SetVector(string name, Vector4 value) { properties[name] = value; }

        public void SetTexture(string name, Texture value) { properties[name] = value; }

        /// <summary>Takes every property of another material; the shader stays.</summary>
        public void CopyPropertiesFromMaterial(Material source)
        {
            color = source.color;
            mainTexture = source.mainTexture;
            properties.Clear();
            foreach (var pair in source.properties) {
                properties[pair.Key] = pair.Value;
            }
        }
    }

    public sealed class AnimationClip : Object
    {
        public float length;

        /// <summary>
        /// Sampling changes nothing here, unlike Unity, which sets the object's animated properties
        /// to their values at that time.
        /// </summary>
        public void SampleAnimation(GameObject go, float time) { }
    }

    public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1 }

    public sealed class Animation : Behaviour
    {
        public AnimationClip clip;
        public AnimationCullingType cullingType = AnimationCullingType.AlwaysAnimate;
    }
}
