/*
 * Keeps a RectTransform over a point in the world, either a followed Transform or a fixed world
 * position, plus WorldOffset, then shifted by ScreenOffset. UpdateTracking converts that point to
 * a screen anchor through the root UI and camera. It runs on Start, on OnEnable, in each
 * LateUpdate and after every Track call. If neither target is set during LateUpdate, the object
 * destroys itself by default.
 */
using UnityEngine;

namespace com.torvinex.unityui
{
    [RequireComponent (typeof(RectTransform))]
    public class SAUIWorldTracker : MonoBehaviour
    {
        [SerializeField]
        protected Transform TrackingTransform = null;

        /// <summary>
        /// Nullable, so null means no fixed position; each Track overload sets one of this field
        /// and TrackingTransform and clears the other.
        /// </summary>
        protected Vector3? TrackingWorldPosition = null;

        [Tooltip ("RootUI instance, falls back to SARootUI.Instance")]
        public SARootUI Root = null;

        [Tooltip ("Camera to use. Falls back to Camera.main")]
        public Camera Cam = null;

        public Vector3 WorldOffset = Vector3.zero;

        public Vector2 ScreenOffset = Vector2.zero;

        protected virtual void Awake()
        {
            rectTransform = GetComponent<RectTransform> ();
        }

        #region Public methods

        public virtual void Track(Vector3 worldPosition, Vector2 screenOffset)
        {
            // Clear the transform, because UpdateTracking checks it first; WorldOffset keeps its
            // earlier value and is still added.
            TrackingTransform = null;
            TrackingWorldPosition = worldPosition;
            ScreenOffset = screenOffset;

            UpdateTracking ();
        }

        public virtual void Track(Transform worldTransform, Vector2 screenOffset, Vector3 worldOffset)
        {
            TrackingWorldPosition = null;
            TrackingTransform = worldTransform;
            WorldOffset = worldOffset;
            ScreenOffset = screenOffset;

            UpdateTracking ();
        }
        #endregion Public methods

        protected virtual void LateUpdate()
        {
            // A followed Transform that was destroyed tests false here, so losing it calls
            // OnTrackingTransformLost.
            if (!TrackingTransform && TrackingWorldPosition == null)
            {
                OnTrackingTransformLost ();
            }
            else
            {
                UpdateTracking ();
            }
        }

        protected virtual void OnTrackingTransformLost()
        {
            Destroy (gameObject);
        }

        protected virtual void Start()
        {
            UpdateTracking ();
        }

        protected virtual void OnEnable()
        {
            UpdateTracking ();
        }

        public virtual void UpdateTracking()
        {
            // Root is cached from SARootUI.InternalInstance on first use; if it is still null, the
            // position is left unchanged.
            if (Root == null)
            {
                Root = SARootUI.InternalInstance;
            }
            if (Root == null)
            {
                return;
            }

            Vector3 worldPos;

            if (TrackingTransform)
            {
                worldPos = TrackingTransform.position + WorldOffset;
            }
            else if(TrackingWorldPosition != null)
            {
                worldPos = TrackingWorldPosition.Value + WorldOffset;
            }
            else
            {
                return;
            }

            // Cam falls back to Camera.main when it is unset or destroyed.
            Vector2 screenAnchor = Root.WorldToScreenAnchor (worldPos, Cam ? Cam : Camera.main);
            rectTransform.anchoredPosition = screenAnchor + ScreenOffset;
        }
        RectTransform rectTransform;
    }
}
