// Stand-in for Unity's Resources and TextAsset: Resources.Load reads the files shipped in the
// Resources folder beside the program (copied there from the project's Resources/ at build
// time); names match whatever their case. A view ("x.prefab.json", see Views.cs) loads as a
// GameObject that is not in the scene, the same one each time; a text or data file ("x.json",
// "x.txt", "x.bytes") as a TextAsset; any other asset type asked for (Sprite, Texture, Material...)
// is art, a blank placeholder with no file behind it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] data;

        internal TextAsset(byte[] bytes) { data = bytes; }

        public string text { get { return Encoding.UTF8.GetString(data); } }

        public override string ToString() { return text; }
    }

    public static class Resources
    {
        private static readonly string[] TextExtensions = { ".json", ".txt", ".bytes", ".xml", ".csv" };
        private static readonly string[] ViewExtensions = { Views.Extension };
        private static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        /// <summary>The folder that holds the resources, beside the program.</summary>
        private static readonly string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            var view = Find(path, ViewExtensions);
            if (view != null) {
                var root = (GameObject) Cached(view, typeof(GameObject), () => Views.Read(view));
                return systemTypeInstance.IsAssignableFrom(typeof(GameObject)) ? root : root.GetComponent(systemTypeInstance);
            }
            var file = Find(path, TextExtensions);
            if (file != null) {
                return systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) } : null;
            }
            return IsArt(systemTypeInstance) ? Art(path, systemTypeInstance) : null;
        }

        private static bool IsArt(Type type)
        {
            return typeof(Object).IsAssignableFrom(type) && type != typeof(Object) && !type.IsAbstract && type != typeof(GameObject) && type != typeof(TextAsset) && !typeof(Component).IsAssignableFrom(type);
        }

        /// <summary>The blank placeholder for an art asset, named after the last part of its path.</summary>
        internal static Object Art(string path, Type type)
        {
            return Cached(path, type, () => {
                var art = (Object) Activator.CreateInstance(type, true);
                art.name = path.Split('/').Last();
                return art;
            });
        }

        private static Object Cached(string key, Type type, Func<Object> make)
        {
            if (!loaded.TryGetValue((key, type), out var asset)) {
                asset = loaded[(key, type)] = make();
            }
            return asset;
        }

        /// <summary>The file for a resource path, given without its extension, or null.</summary>
        private static string Find(string path, string[] extensions)
        {
            if (string.IsNullOrEmpty(path) || !Directory.Exists(Root)) {
                return null;
            }
            var parts = path.Replace('\\', '/').Split('/');
            var folder = Root;
            foreach (var part in parts.Take(parts.Length - 1)) {
                folder = Match(Directory.GetDirectories(folder), part);
                if (folder == null) {
                    return null;
                }
            }
            return extensions.Select(e => Match(Directory.GetFiles(folder), parts.Last() + e)).FirstOrDefault(f => f != null);
        }

        private static string Match(string[] entries, string name)
        {
            return entries.FirstOrDefault(e => string.Equals(Path.GetFileName(e), name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Nothing is held that could be freed: the operation is done at once.</summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }

        /// <summary>
        /// Every object of the type, active or not: the scene's GameObjects and components, and
        /// the loaded resources (the views' trees and the art).
        /// </summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            var found = new List<Object>();
            var views = loaded.Values.OfType<GameObject>().SelectMany(root => root.transform.SelfAndDescendants().Select(t => t.gameObject));
            foreach (var go in GameObject.AllLive().Concat(views)) {
                found.Add(go);
                found.AddRange(go.components);
            }
            found.AddRange(loaded.Values.Where(asset => !(asset is GameObject)));
            return found.OfType<T>().Where(o => o).Distinct().ToArray();
        }
    }
}
