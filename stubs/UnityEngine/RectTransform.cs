// Stand-in for Unity's RectTransform (and DrivenRectTransformTracker), Canvas, CanvasGroup, Camera
// and Screen. Nothing is laid out or drawn: a rectangle's size is its sizeDelta plus the share of its parent's size that its
// anchors stretch over, and its anchored position is its local position.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta;

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            if (other is RectTransform r) {
                anchorMin = r.anchorMin;
                anchorMax = r.anchorMax;
                pivot = r.pivot;
                sizeDelta = r.sizeDelta;
            }
        }

        public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }

        public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }

        private Vector2 Stretched { get { return Vector2.Scale(parent is RectTransform p ? p.rect.size : Vector2.zero, anchorMax - anchorMin); } }

        public Rect rect
        {
            get
            {
                var size = sizeDelta + Stretched;
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal) {
                sizeDelta.x = size - Stretched.x;
            }
            else {
                sizeDelta.y = size - Stretched.y;
            }
        }

        /// <summary>Bottom-left, top-left, top-right and bottom-right, in world space.</summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            var r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin));
            fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
            fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax));
            fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
        }
    }

    [System.Flags]
    public enum DrivenTransformProperties { None = 0, SizeDeltaX = 4096, SizeDeltaY = 8192 }

    /// <summary>Marks what a component drives, for the editor; it changes nothing.</summary>
    public struct DrivenRectTransformTracker
    {
        public void Add(Object driver, RectTransform rectTransform, DrivenTransformProperties drivenProperties) { }

        public void Clear() { }
    }

    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera;
        public bool overrideSorting;
        public float scaleFactor = 1f;

        public Rect pixelRect { get { return new Rect(0f, 0f, Screen.width, Screen.height); } }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    public sealed class AudioListener : Behaviour { }
}
