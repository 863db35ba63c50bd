// Stand-in for Unity's UnityEngine.Object: identity, names, "a destroyed object equals null",
// Instantiate (a deep copy of a GameObject tree) and Destroy at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        private static int lastInstanceId;
        private int instanceId = Interlocked.Increment(ref lastInstanceId);
        private string objectName = string.Empty;
        internal bool destroyed;

        public HideFlags hideFlags;

        public virtual string name { get { return objectName; } set { objectName = value ?? string.Empty; } }

        public int GetInstanceID() { return instanceId; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && !this; }

        public override int GetHashCode() { return instanceId; }

        private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) {
                return IsNull(a) && IsNull(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (obj) {
                Engine.ScheduleDestroy(obj, t);
            }
        }

        /// <summary>
        /// The allowDestroyingAssets argument is ignored in this stub, and any live object is
        /// marked destroyed at once. Unity, by contrast, refuses to destroy an asset unless that
        /// argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
        {
            if (obj) {
                obj.DestroyNow();
            }
        }

        internal virtual void DestroyNow() { destroyed = true; }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) {
                go.transform.root.gameObject.keptOnLoad = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in GameObject.AllLive()) {
                if (!go.activeInHierarchy) {
                    continue;
                }
                if (type.IsInstanceOfType(go)) {
                    found.Add(go);
                }
                found.AddRange(go.components.Where(c => c && type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)));
            }
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object { return (T) Instantiate((Object) original); }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays = false) where T : Object { return (T) Instantiate((Object) original, parent, worldPositionStays); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T) Instantiate((Object) original, position, rotation); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T) Instantiate((Object) original, position, rotation, parent); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var copy = Instantiate(original, parent, true);
            var t = TransformOf(copy);
            if (t) {
                t.position = position;
                t.rotation = rotation;
            }
            return copy;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Instantiate(original, position, rotation, null);
        }

        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays = false)
        {
            if (!original) {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null) {
                var copyAsset = (Object) Activator.CreateInstance(original.GetType(), true);
                CopySerializedFields(original, copyAsset, new Dictionary<Object, Object>());
                copyAsset.name = original.name + "(Clone)";
                return copyAsset;
            }
            var map = new Dictionary<Object, Object>();
            var clone = go.CloneTree(map);
            foreach (var pair in map) {
                CopySerializedFields(pair.Key, pair.Value, map);
            }
            clone.name = go.name + "(Clone)";
            if (worldPositionStays) {
                clone.transform.position = go.transform.position;
                clone.transform.rotation = go.transform.rotation;
            }
            clone.transform.SetParent(parent, worldPositionStays);
            clone.RegisterCreated();
            return original is GameObject ? clone : map[original];
        }

        public static Object Instantiate(Object original) { return Instantiate(original, null, false); }

        private static Transform TransformOf(Object o) { return (o as GameObject)?.transform ?? (o as Component)?.transform; }

        // Copies what Unity would serialize: public fields and [SerializeField] fields, with
        // references into the copied tree pointed at their copies.
        internal static void CopySerializedFields(object from, object to, Dictionary<Object, Object> map)
        {
            if (from is Transform || from is GameObject) {
                return;
            }
            for (var type = from.GetType(); type != null && type != typeof(Object) && type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour); type = type.BaseType) {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (IsSerialized(field)) {
                        field.SetValue(to, CopyValue(field.GetValue(from), map, 0));
                    }
                }
            }
        }

        /// <summary>
        /// As Unity's serializer does, gives each serialized list, array and serializable class
        /// field that is null an empty instance, down to a few levels.
        /// </summary>
        internal static void FillDefaults(object target, int depth = 0)
        {
            for (var type = target.GetType(); depth < 7 && type != null && type != typeof(MonoBehaviour); type = type.BaseType) {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    var fieldType = field.FieldType;
                    if (!IsSerialized(field) || typeof(Object).IsAssignableFrom(fieldType) || fieldType == typeof(string) || !fieldType.IsClass) {
                        continue;
                    }
                    var value = field.GetValue(target);
                    if (value == null && fieldType.IsArray) {
                        field.SetValue(target, Array.CreateInstance(fieldType.GetElementType(), 0));
                    }
                    else if (value == null && fieldType.IsSerializable && !fieldType.IsAbstract && fieldType.GetConstructor(Type.EmptyTypes) != null) {
                        field.SetValue(target, value = Activator.CreateInstance(fieldType));
                    }
                    if (value != null && !(value is IEnumerable)) {
                        FillDefaults(value, depth + 1);
                    }
                }
            }
        }

        private static bool IsSerialized(FieldInfo field)
        {
            if (field.IsInitOnly || field.IsLiteral || field.IsNotSerialized || typeof(Delegate).IsAssignableFrom(field.FieldType)) {
                return false;
            }
            return field.IsPublic || field.IsDefined(typeof(SerializeField), true);
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum || depth > 10) {
                return value;
            }
            if (value is Object unityObject) {
                return map.TryGetValue(unityObject, out var mapped) ? mapped : unityObject;
            }
            var type = value.GetType();
            if (value is Array array) {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (value is IList list && type.IsGenericType) {
                var copy = (IList) Activator.CreateInstance(type);
                foreach (var item in list) {
                    copy.Add(CopyValue(item, map, depth + 1));
                }
                return copy;
            }
            if (type.IsValueType || !type.IsSerializable || type.GetConstructor(Type.EmptyTypes) == null) {
                return value;
            }
            var result = Activator.CreateInstance(type);
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
                if (IsSerialized(field)) {
                    field.SetValue(result, CopyValue(field.GetValue(value), map, depth + 1));
                }
            }
            return result;
        }
    }
}
