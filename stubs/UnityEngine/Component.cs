// Stand-in for Unity's Component, Behaviour and MonoBehaviour: components reach their GameObject,
// behaviours are enabled and disabled, and MonoBehaviours run coroutines and Invoke calls on the
// stand-in's frame loop (Engine).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject attachedTo;

        public GameObject gameObject { get { return attachedTo; } }

        public Transform transform { get { return attachedTo?.transform; } }

        public override string name { get { return attachedTo != null ? attachedTo.name : base.name; } set { if (attachedTo != null) { attachedTo.name = value; } else { base.name = value; } } }

        public string tag { get { return attachedTo.tag; } set { attachedTo.tag = value; } }

        public bool CompareTag(string tag) { return attachedTo.CompareTag(tag); }

        public T GetComponent<T>() { return attachedTo.GetComponent<T>(); }

        public Component GetComponent(Type type) { return attachedTo.GetComponent(type); }

        public T[] GetComponents<T>() { return attachedTo.GetComponents<T>(); }

        public Component[] GetComponents(Type type) { return attachedTo.GetComponents(type); }

        public T GetComponentInChildren<T>(bool includeInactive = false) { return attachedTo.GetComponentInChildren<T>(includeInactive); }

        public Component GetComponentInChildren(Type type, bool includeInactive = false) { return attachedTo.GetComponentInChildren(type, includeInactive); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return attachedTo.GetComponentsInChildren<T>(includeInactive); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return attachedTo.GetComponentsInChildren(type, includeInactive); }

        public T GetComponentInParent<T>() { return attachedTo.GetComponentInParent<T>(); }

        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return attachedTo.GetComponentsInParent<T>(includeInactive); }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { attachedTo.SendMessage(methodName, value, options); }

        public void SendMessage(string methodName, SendMessageOptions options) { attachedTo.SendMessage(methodName, options); }

        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { attachedTo.BroadcastMessage(methodName, parameter, options); }

        public void BroadcastMessage(string methodName, SendMessageOptions options) { attachedTo.BroadcastMessage(methodName, options); }

        internal override void DestroyNow()
        {
            if (!destroyed && attachedTo != null && !(this is Transform)) {
                Engine.DestroyComponent(this);
            }
            else {
                base.DestroyNow();
            }
        }

        internal void MarkDestroyed() { base.DestroyNow(); }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (value == enabledFlag) {
                    return;
                }
                enabledFlag = value;
                Engine.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled { get { return enabledFlag && gameObject && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool enableSent; // OnEnable sent and no OnDisable since: a behaviour activated inside another's activation gets it once
        internal bool started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) {
                throw new ArgumentNullException(nameof(routine));
            }
            if (!gameObject || !gameObject.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var coroutine in coroutines.ToArray()) {
                if (coroutine.routine == routine) {
                    coroutine.Stop();
                }
            }
        }

        public void StopCoroutine(Coroutine routine) { routine?.Stop(); }

        public void StopAllCoroutines()
        {
            foreach (var coroutine in coroutines.ToArray()) {
                coroutine.Stop();
            }
        }

        /// <summary>
        /// The name is only looked up when the call falls due, and a name with no matching method
        /// then does nothing and logs nothing, where Unity logs that the method couldn't be called.
        /// </summary>
        public void Invoke(string methodName, float time) { Engine.ScheduleInvoke(this, methodName, time); }

        public void CancelInvoke() { Engine.CancelInvoke(this); }
    }

    public class YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Waits while keepWaiting, as a nested IEnumerator (a yield type DESIGN names).</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext() { return keepWaiting; }

        public virtual void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    /// <summary>
    /// A running coroutine: a stack of enumerators stepped by the frame loop, resumed as its
    /// current yield instruction allows.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private object waitingOn;
        private float resumeAt;
        internal bool finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }

        internal void Stop()
        {
            finished = true;
            owner.coroutines.Remove(this);
        }

        internal bool WaitsForEndOfFrame { get { return waitingOn is WaitForEndOfFrame; } }

        internal bool Ready()
        {
            switch (waitingOn) {
            case null:
                return true;
            case WaitForSeconds _:
                return Time.time >= resumeAt;
            case Coroutine other:
                return other.finished;
            case AsyncOperation operation:
                return operation.isDone;
            default:
                return true;
            }
        }

        /// <summary>
        /// Runs the coroutine until its next yield; nested enumerators run within the same step.
        /// </summary>
        internal void Step()
        {
            waitingOn = null;
            while (!finished && stack.Count > 0) {
                var top = stack.Peek();
                bool moved;
                try {
                    moved = top.MoveNext();
                }
                catch (Exception e) {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (!moved) {
                    stack.Pop();
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested) {
                    stack.Push(nested);
                    continue;
                }
                if (current is WaitForSeconds wait) {
                    resumeAt = Time.time + wait.seconds;
                }
                waitingOn = current;
                return;
            }
            if (!finished) {
                Stop();
            }
        }
    }
}
