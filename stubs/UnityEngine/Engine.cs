// The Unity stand-in's own frame loop (not a Unity API): it sends MonoBehaviour messages by name
// in Unity's order, steps coroutines and Invoke calls, advances Time by a fixed step and destroys
// objects at the end of the frame. The Player and the tests drive it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private const BindingFlags MessageFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static readonly List<(Object target, float at)> destroyQueue = new List<(Object, float)>();
        private static readonly List<Invocation> invocations = new List<Invocation>();

        private class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float at;
        }

        /// <summary>The fixed step each frame advances Time by.</summary>
        public static float FrameStep = 1f / 30f;

        internal static MethodInfo Method(Type type, string name)
        {
            lock (methods) {
                if (!methods.TryGetValue((type, name), out var method)) {
                    for (var t = type; t != null && method == null; t = t.BaseType) {
                        method = t.GetMethods(MessageFlags | BindingFlags.DeclaredOnly).Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod)
                            .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
                    }
                    methods[(type, name)] = method;
                }
                return method;
            }
        }

        /// <summary>
        /// Calls a message method by name; an exception it throws is logged, as Unity does.
        /// </summary>
        internal static object Call(Component target, string name, object argument = null)
        {
            var method = Method(target.GetType(), name);
            if (method == null) {
                return null;
            }
            try {
                var parameters = method.GetParameters();
                return method.Invoke(target, parameters.Length == 0 ? null : new[] { argument ?? DefaultOf(parameters[0].ParameterType) });
            }
            catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        private static object DefaultOf(Type type) { return type.IsValueType ? Activator.CreateInstance(type) : null; }

        internal static bool Send(Component target, string name, object argument)
        {
            if (Method(target.GetType(), name) == null) {
                return false;
            }
            Call(target, name, argument);
            return true;
        }

        internal static void Awaken(Component component)
        {
            if (!(component is MonoBehaviour behaviour) || behaviour.destroyed) {
                return;
            }
            if (!behaviour.awoken) {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            if (behaviour.enabledFlag && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy && !behaviour.enableSent) {
                behaviour.enableSent = true;
                Call(behaviour, "OnEnable");
            }
        }

        internal static void Activate(GameObject go)
        {
            foreach (var t in go.transform.SelfAndDescendants().ToArray()) {
                if (t.gameObject.activeInHierarchy) {
                    foreach (var component in t.gameObject.components.ToArray()) {
                        Awaken(component);
                    }
                }
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var t in go.transform.SelfAndDescendants().ToArray()) {
                foreach (var behaviour in t.gameObject.components.OfType<MonoBehaviour>().ToArray()) {
                    behaviour.StopAllCoroutines();
                    if (behaviour.awoken && behaviour.enabledFlag) {
                        behaviour.enableSent = false;
                        Call(behaviour, "OnDisable");
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (behaviour is MonoBehaviour mono && mono.gameObject && mono.gameObject.activeInHierarchy) {
                if (mono.enabledFlag) {
                    Awaken(mono);
                }
                else if (mono.awoken) {
                    mono.enableSent = false;
                    Call(mono, "OnDisable");
                }
            }
        }

        internal static void DestroyComponent(Component component)
        {
            if (component.destroyed) {
                return;
            }
            if (component is MonoBehaviour behaviour) {
                behaviour.StopAllCoroutines();
                CancelInvoke(behaviour);
                if (behaviour.awoken) {
                    if (behaviour.enabledFlag && behaviour.gameObject.activeInHierarchy) {
                        Call(behaviour, "OnDisable");
                    }
                    Call(behaviour, "OnDestroy");
                }
            }
            component.MarkDestroyed();
            if (!(component is Transform)) {
                component.gameObject?.components.Remove(component);
            }
        }

        internal static void ScheduleDestroy(Object target, float delay)
        {
            destroyQueue.Add((target, Time.time + delay));
        }

        internal static void ScheduleInvoke(MonoBehaviour target, string method, float delay)
        {
            invocations.Add(new Invocation { target = target, method = method, at = Time.time + delay });
        }

        internal static void CancelInvoke(MonoBehaviour target)
        {
            invocations.RemoveAll(i => i.target == target);
        }

        private static IEnumerable<MonoBehaviour> ActiveBehaviours()
        {
            return GameObject.AllLive().Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<MonoBehaviour>()).Where(b => b.enabledFlag && b.awoken).ToArray();
        }

        /// <summary>
        /// Runs one frame: Start, FixedUpdate, Update, coroutines and Invoke calls, LateUpdate,
        /// OnGUI, end-of-frame coroutines, the destroys that fall due, then a scene load asked for.
        /// </summary>
        public static void RunFrame()
        {
            Time.Advance(FrameStep);
            foreach (var behaviour in ActiveBehaviours()) {
                if (!behaviour.started && behaviour) {
                    behaviour.started = true;
                    // A Start that returns an IEnumerator runs as a coroutine, as in Unity.
                    if (Call(behaviour, "Start") is System.Collections.IEnumerator routine) {
                        behaviour.StartCoroutine(routine);
                    }
                }
            }
            // FixedUpdate is sent exactly once a frame, where Unity sends it zero or more times a
            // frame, as its fixed timestep requires.
            RunPhase("FixedUpdate");
            RunPhase("Update");
            foreach (var invocation in invocations.Where(i => i.at <= Time.time).ToArray()) {
                invocations.Remove(invocation);
                if (invocation.target) {
                    Call(invocation.target, invocation.method);
                }
            }
            StepCoroutines(false);
            RunPhase("LateUpdate");
            GUI.BeginPass();
            // OnGUI is sent once a frame, where Unity sends it at least twice, for a layout and a
            // repaint event, and again for each input event.
            RunPhase("OnGUI");
            GUI.EndPass();
            StepCoroutines(true);
            foreach (var due in destroyQueue.Where(d => d.at <= Time.time).ToArray()) {
                destroyQueue.Remove(due);
                if (due.target) {
                    due.target.DestroyNow();
                }
            }
            SceneManagement.SceneManager.LoadPending();
        }

        private static void RunPhase(string message)
        {
            foreach (var behaviour in ActiveBehaviours()) {
                if (behaviour && behaviour.started && behaviour.enabledFlag && behaviour.gameObject.activeInHierarchy) {
                    Call(behaviour, message);
                }
            }
        }

        private static void StepCoroutines(bool endOfFrame)
        {
            foreach (var go in GameObject.AllLive().ToArray()) {
                foreach (var behaviour in go.components.OfType<MonoBehaviour>().ToArray()) {
                    foreach (var coroutine in behaviour.coroutines.ToArray()) {
                        if (!coroutine.finished && coroutine.WaitsForEndOfFrame == endOfFrame && coroutine.Ready()) {
                            coroutine.Step();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends a message that Unity sends to every behaviour (OnApplicationPause, OnApplicationQuit...).
        /// </summary>
        public static void Broadcast(string message, object argument = null)
        {
            foreach (var behaviour in ActiveBehaviours()) {
                Send(behaviour, message, argument);
            }
        }

        /// <summary>
        /// Drops every object that was not kept with DontDestroyOnLoad, as loading a scene does.
        /// </summary>
        public static void UnloadScene()
        {
            foreach (var go in GameObject.AllLive().Where(go => go.transform.parent == null && !go.keptOnLoad).ToArray()) {
                go.DestroyNow();
            }
        }

        /// <summary>Destroys everything and resets time: a fresh start for a test.</summary>
        public static void Reset()
        {
            // An OnDestroy may make new objects (a singleton read as it goes): those go too.
            for (int pass = 0; pass < 10 && GameObject.AllLive().Any(); pass++) {
                foreach (var go in GameObject.AllLive().Where(go => go.transform.parent == null).ToArray()) {
                    go.DestroyNow();
                }
            }
            GameObject.ClearAll();
            destroyQueue.Clear();
            invocations.Clear();
            SceneManagement.SceneManager.Reset();
            Time.ResetClock();
        }
    }
}
