// Stand-ins for Unity's Animator and its state machine types (UnityEngine): nothing is animated.
// An Animator holds its speed, controller and parameter values; triggers stay set until reset.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }

    public class RuntimeAnimatorController : Object { }

    public class AnimatorControllerParameter
    {
        public string name = string.Empty;
        public AnimatorControllerParameterType type;

        public int nameHash { get { return Animator.StringToHash(name); } }
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash;
        public int shortNameHash;
        public float normalizedTime;
        public float length;
        public float speed;

        public bool IsName(string name) { return Animator.StringToHash(name) == fullPathHash || Animator.StringToHash(name) == shortNameHash; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> values = new Dictionary<int, object>();

        public float speed = 1f;
        public AnimatorCullingMode cullingMode;
        public RuntimeAnimatorController runtimeAnimatorController;
        public AnimatorControllerParameter[] parameters = new AnimatorControllerParameter[0];

        // A stable hash of the name (FNV-1a), the same in every run.
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name ?? string.Empty) {
                hash = (hash ^ c) * 16777619;
            }
            return (int) hash;
        }

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        /// <summary>
        /// Any id is stored, with no check against parameters or a controller, where Unity warns
        /// when a parameter does not exist.
        /// </summary>
        public void SetTrigger(int id) { values[id] = true; }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { values[id] = false; }

        public void SetBool(string name, bool value) { values[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { values[id] = value; }

        public void SetFloat(string name, float value) { values[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { values[id] = value; }

        public void SetInteger(string name, int value) { values[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { values[id] = value; }

        T Get<T>(int id, T fallback) { return values.TryGetValue(id, out object value) && value is T t ? t : fallback; }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Just runs the parameterless constructor that the new() constraint demands; Unity's
        /// CreateInstance has no such constraint and also sends Awake and OnEnable.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
