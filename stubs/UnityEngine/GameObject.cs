// Stand-in for Unity's UnityEngine.GameObject: name, tag, layer, active state, components and
// Find by name or "/path"; Awake and OnEnable are sent as a live object gains components or
// becomes active.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Keeps every constructed object in a static list, which Find, AllLive and the Engine's Awake
    /// and OnEnable calls all read; clones are built with register false and only enter that list
    /// through RegisterCreated. Transform always sits at components[0]. Every other component is
    /// appended after it, and AddComponent first adds whatever RequireComponent types are still
    /// missing.
    /// </summary>
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        private static readonly List<GameObject> live = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool keptOnLoad;
        private bool active = true;
        private string tagName = "Untagged";

        /// <summary>
        /// This is a plain field that accepts any int, unlike Unity, which logs an error and
        /// rejects a layer outside 0..31.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (var type in components) {
                AddComponent(type);
            }
        }

        internal GameObject(string name, bool register)
        {
            this.name = name;
            AttachComponent(new Transform());
            if (register) {
                live.Add(this);
            }
        }

        internal static IEnumerable<GameObject> AllLive() { return live.Where(go => go).ToArray(); }

        internal static void ClearAll() { live.Clear(); }

        public GameObject gameObject { get { return this; } }

        public Transform transform { get { return (Transform) components[0]; } }

        /// <summary>
        /// The setter here stores any string, unlike Unity, which throws when the tag is not
        /// defined in the Tag Manager.
        /// </summary>
        public string tag { get { return tagName; } set { tagName = value; } }

        public bool CompareTag(string tag) { return tagName == tag; }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (value == active) {
                return;
            }
            var wasActive = activeInHierarchy;
            active = value;
            if (!wasActive && activeInHierarchy) {
                Engine.Activate(this);
            }
            else if (wasActive && !activeInHierarchy) {
                Engine.Deactivate(this);
            }
        }

        internal void AttachComponent(Component component)
        {
            if (component == null) {
                return;
            }
            component.attachedTo = this;
            if (component is Transform && components.Count > 0) {
                var old = (Transform) components[0];
                old.ReplaceWith((Transform) component);
                components[0] = component;
                old.destroyed = true;
                return;
            }
            components.Add(component);
        }

        public T AddComponent<T>() where T : Component { return (T) AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            if (componentType.IsAbstract || componentType.IsInterface) {
                return null;
            }
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true)) {
                foreach (var needed in new[] { require.m_Type0, require.m_Type1, require.m_Type2 }) {
                    if (needed != null && GetComponent(needed) == null) {
                        AddComponent(needed);
                    }
                }
            }
            var component = (Component) Activator.CreateInstance(componentType, true);
            Object.FillDefaults(component);
            AttachComponent(component);
            if (live.Contains(this) && activeInHierarchy) {
                Engine.Awaken(component);
            }
            return component;
        }

        public T GetComponent<T>() { return (T) (object) GetComponent(typeof(T)); }

        public Component GetComponent(Type type) { return components.FirstOrDefault(c => c && type.IsInstanceOfType(c)); }

        public T[] GetComponents<T>() { return components.Where(c => c && c is T).Cast<T>().ToArray(); }

        public Component[] GetComponents(Type type) { return components.Where(c => c && type.IsInstanceOfType(c)).ToArray(); }

        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }

        public Component GetComponentInChildren(Type type, bool includeInactive = false) { return GetComponentsInChildren(type, includeInactive).FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var found = new List<Component>();
            CollectInChildren(type, includeInactive, found);
            return found.ToArray();
        }

        private void CollectInChildren(Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !activeInHierarchy) {
                return;
            }
            found.AddRange(GetComponents(type));
            foreach (Transform child in transform) {
                child.gameObject.CollectInChildren(type, includeInactive, found);
            }
        }

        public T GetComponentInParent<T>() { return GetComponentsInParent<T>().FirstOrDefault(); }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            for (var t = transform; t != null; t = t.parent) {
                if (includeInactive || t.gameObject.activeInHierarchy) {
                    found.AddRange(t.gameObject.GetComponents<T>());
                }
            }
            return found.ToArray();
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            var received = false;
            foreach (var component in components.ToArray()) {
                if (component is MonoBehaviour) {
                    received |= Engine.Send(component, methodName, value);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver) {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // The options argument is ignored here, so no error is ever logged when no component
            // receives the message, unlike Unity with RequireReceiver.
            foreach (var component in GetComponentsInChildren<MonoBehaviour>()) {
                Engine.Send(component, methodName, parameter);
            }
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

        /// <summary>
        /// A name finds an active object anywhere; a path with "/" is followed from a root ("/A/B"
        /// must start at a root, "A/B" may start at any object named A).
        /// </summary>
        public static GameObject Find(string name)
        {
            if (name == null) {
                return null;
            }
            var roots = AllLive().Where(go => go.transform.parent == null && go.activeSelf).ToArray();
            if (name.Contains("/")) {
                var rooted = name.StartsWith("/");
                var parts = name.Trim('/').Split('/');
                var starts = rooted ? roots : AllLive().Where(go => go.activeInHierarchy).ToArray();
                foreach (var start in starts.Where(go => go.name == parts[0])) {
                    var found = start.transform.Find(string.Join("/", parts.Skip(1)));
                    if (parts.Length == 1) {
                        return start;
                    }
                    if (found && found.gameObject.activeInHierarchy) {
                        return found.gameObject;
                    }
                }
                return null;
            }
            return AllLive().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }

        internal GameObject CloneTree(Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name, false) { layer = layer, tagName = tagName, active = active, hideFlags = hideFlags };
            map[this] = copy;
            map[transform] = copy.transform;
            if (transform.GetType() != typeof(Transform)) {
                copy.AttachComponent((Component) Activator.CreateInstance(transform.GetType(), true));
                map[transform] = copy.transform;
            }
            copy.transform.CopyFrom(transform);
            foreach (var component in components.Skip(1).Where(c => c)) {
                var clone = (Component) Activator.CreateInstance(component.GetType(), true);
                if (component is Behaviour b) {
                    ((Behaviour) clone).enabledFlag = b.enabledFlag;
                }
                copy.AttachComponent(clone);
                map[component] = clone;
            }
            foreach (Transform child in transform) {
                child.gameObject.CloneTree(map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        internal void RegisterCreated()
        {
            foreach (var go in transform.SelfAndDescendants().Select(t => t.gameObject)) {
                if (!live.Contains(go)) {
                    live.Add(go);
                }
            }
            if (activeInHierarchy) {
                Engine.Activate(this);
            }
        }

        internal override void DestroyNow()
        {
            if (destroyed) {
                return;
            }
            foreach (Transform child in transform.Cast<Transform>().ToArray()) {
                child.gameObject.DestroyNow();
            }
            foreach (var component in components.ToArray().Reverse()) {
                Engine.DestroyComponent(component);
            }
            transform.SetParent(null, false);
            base.DestroyNow();
            live.Remove(this);
        }
    }
}
