// Stand-in for Unity's Resources and TextAsset: Resources.Load reads the files shipped in the
// Resources folder beside the program (copied there from the project's Resources/ at build
// time). A text or data file ("x.json", "x.txt", "x.bytes") loads as a TextAsset.
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] data;

        public TextAsset() : this(string.Empty) { }

        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? string.Empty); }

        internal TextAsset(byte[] bytes) { data = bytes; }

        public string text { get { return Encoding.UTF8.GetString(data); } }

        public byte[] bytes { get { return data; } }

        public override string ToString() { return text; }
    }

    public static class Resources
    {
        private static readonly string[] TextExtensions = { ".json", ".txt", ".bytes", ".xml", ".csv" };

        /// <summary>The folder that holds the resources; the Player and the tests may point it elsewhere.</summary>
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            var file = Find(path);
            if (file == null) {
                return null;
            }
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) {
                return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
            }
            return null;
        }

        /// <summary>The file for a resource path, given without its extension, or null.</summary>
        internal static string Find(string path)
        {
            if (string.IsNullOrEmpty(path) || !Directory.Exists(Root)) {
                return null;
            }
            var stem = Path.Combine(Root, path.Replace('\\', '/'));
            return TextExtensions.Select(e => stem + e).FirstOrDefault(File.Exists);
        }

        public static void UnloadUnusedAssets() { }
    }
}
