// Stand-in for Unity's Transform: the parent/child hierarchy with local and world position,
// rotation and scale.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        private Transform parentTransform;
        private readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal virtual void CopyFrom(Transform other)
        {
            localPosition = other.localPosition;
            localRotation = other.localRotation;
            localScale = other.localScale;
        }

        /// <summary>Hands this transform's place in the hierarchy and its values to its replacement.</summary>
        internal void ReplaceWith(Transform other)
        {
            other.CopyFrom(this);
            other.parentTransform = parentTransform;
            if (parentTransform != null) {
                parentTransform.children[parentTransform.children.IndexOf(this)] = other;
            }
            other.children.AddRange(children);
            foreach (var child in children) {
                child.parentTransform = other;
            }
            children.Clear();
        }

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (var child in children.ToArray()) {
                foreach (var t in child.SelfAndDescendants()) {
                    yield return t;
                }
            }
        }

        public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }

        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public void SetParent(Transform p) { SetParent(p, true); }

        /// <summary>
        /// Unity refuses to make a transform the child of itself or of one of its descendants; this
        /// stub makes no such check, so that call would build a loop in the hierarchy.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentTransform) {
                return;
            }
            var wasActive = gameObject != null && gameObject.activeInHierarchy;
            var worldPosition = position;
            var worldRotation = rotation;
            var worldScale = lossyScale;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            if (worldPositionStays) {
                position = worldPosition;
                rotation = worldRotation;
                var parentScale = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            if (gameObject != null && !gameObject.destroyed) {
                if (!wasActive && gameObject.activeInHierarchy) {
                    Engine.Activate(gameObject);
                }
                else if (wasActive && !gameObject.activeInHierarchy) {
                    Engine.Deactivate(gameObject);
                }
            }
        }

        private static float Divide(float a, float b) { return b == 0f ? 0f : a / b; }

        /// <summary>
        /// For a transform with no parent, Unity gives its order among the scene's root objects;
        /// this stub always gives 0, and SetSiblingIndex below does nothing on such a transform,
        /// where Unity would reorder the roots.
        /// </summary>
        public int GetSiblingIndex() { return parentTransform == null ? 0 : parentTransform.children.IndexOf(this); }

        public void SetSiblingIndex(int index)
        {
            if (parentTransform != null) {
                var list = parentTransform.children;
                list.Remove(this);
                list.Insert(Mathf.Clamp(index, 0, list.Count), this);
            }
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public bool IsChildOf(Transform other)
        {
            for (var t = this; t != null; t = t.parentTransform) {
                if (t == other) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Follows a "/"-separated path of child names below this transform.
        /// </summary>
        public Transform Find(string path)
        {
            var current = this;
            foreach (var part in path.Split('/')) {
                if (part.Length == 0) {
                    continue;
                }
                current = current.children.FirstOrDefault(c => c.name == part);
                if (current == null) {
                    return null;
                }
            }
            return current;
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 lossyScale { get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); } }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }

        public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }

        public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }

        public Vector3 TransformPoint(Vector3 point)
        {
            var inParent = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parentTransform == null ? inParent : parentTransform.TransformPoint(inParent);
        }

        public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var inParent = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
            var local = Quaternion.Inverse(localRotation) * (inParent - localPosition);
            return new Vector3(Divide(local.x, localScale.x), Divide(local.y, localScale.y), Divide(local.z, localScale.z));
        }

        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

        /// <summary>
        /// Unity keeps the exact product of the hierarchy's matrices, which can shear under a
        /// rotated, non-uniformly scaled parent; this stub rebuilds the matrix from world position,
        /// rotation and lossyScale, so in that case it can disagree with TransformPoint.
        /// </summary>
        public Matrix4x4 localToWorldMatrix { get { return Matrix4x4.TRS(position, rotation, lossyScale); } }

        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            position += relativeTo == Space.World ? translation : TransformDirection(translation);
        }

        public void Translate(float x, float y, float z, Space relativeTo = Space.Self) { Translate(new Vector3(x, y, z), relativeTo); }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            var turn = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) {
                localRotation = localRotation * turn;
            }
            else {
                rotation = turn * rotation;
            }
        }

        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) { Rotate(new Vector3(x, y, z), relativeTo); }

        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            var turn = Quaternion.AngleAxis(angle, axis);
            if (relativeTo == Space.Self) {
                localRotation = localRotation * turn;
            }
            else {
                rotation = turn * rotation;
            }
        }

        public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }

        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var direction = worldPosition - position;
            if (direction.sqrMagnitude > 0f) {
                rotation = Quaternion.LookRotation(direction, worldUp);
            }
        }
    }
}
