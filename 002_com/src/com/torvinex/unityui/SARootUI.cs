using UnityEngine;
using UnityEngine.SceneManagement;

namespace com.torvinex.unityui
{
    /// <summary>
    /// The root canvas of the UI, kept across scene loads: it holds the HUD, the dialogs and the
    /// transitions each on its own layer, and the interaction lock that transitions (and anything
    /// else) retain while the UI must not be touched. The HUD holds the screens of the scene:
    /// loading another scene clears it.
    /// </summary>
    public class SARootUI : MonoBehaviour
    {
        public static SARootUI InternalInstance { get; private set; }

        [SerializeField] RectTransform hudLayer;
        [SerializeField] RectTransform dialogLayer;
        [SerializeField] RectTransform transitionLayer;
        [Tooltip ("Shown while interaction is locked, to catch every touch")]
        [SerializeField] GameObject interactionBlocker;

        public SALocker InteractionLocker
        {
            get { return interactionLocker; }
        }

        public bool InteractionLocked
        {
            get { return interactionLocker.IsLocked; }
        }

        public SAUITransitions Transitions
        {
            get { return GetComponent<SAUITransitions> (); }
        }

        public SAUIDialogs Dialogs
        {
            get { return GetComponent<SAUIDialogs> (); }
        }

        public Canvas Canvas
        {
            get { return GetComponent<Canvas> (); }
        }

        public RectTransform CanvasRect
        {
            get { return transform as RectTransform; }
        }

        public RectTransform TransitionLayer
        {
            get { return transitionLayer ? transitionLayer : CanvasRect; }
        }

        protected virtual void Awake()
        {
            InternalInstance = this;
            DontDestroyOnLoad (gameObject);
            SceneManager.sceneLoaded += ClearHud;
            interactionLocker.Changed += locked => {
                if (interactionBlocker)
                {
                    interactionBlocker.SetActive (locked);
                }
            };
        }

        private void OnDestroy()
        {
            SceneManager.sceneLoaded -= ClearHud;
        }

        private void ClearHud(Scene scene, LoadSceneMode mode)
        {
            if (hudLayer)
            {
                hudLayer.gameObject.DestroyImmediateChildren();
            }
        }

        /// <summary>
        /// Opens a dialog from its prefab on top of the open ones.
        /// </summary>
        public GameObject AddDialogPrefab(GameObject prefab)
        {
            GameObject instance = Add (prefab, dialogLayer);
            SABaseDialog dialog = instance.GetComponent<SABaseDialog> ();
            if (dialog && Dialogs)
            {
                Dialogs.Add (dialog);
            }
            return instance;
        }

        public T AddDialogPrefab<T>(T prefab) where T : Component
        {
            return AddDialogPrefab (prefab.gameObject).GetComponent<T> ();
        }

        public GameObject AddPrefabToHud(GameObject prefab)
        {
            return Add (prefab, hudLayer);
        }

        public T AddPrefabToHud<T>(T prefab) where T : Component
        {
            return AddPrefabToHud (prefab.gameObject).GetComponent<T> ();
        }

        /// <summary>
        /// Hides or shows the whole UI, for looking at the game beneath it.
        /// </summary>
        public void SetDebugVisible(bool visible)
        {
            if (Canvas)
            {
                Canvas.enabled = visible;
            }
        }

        /// <summary>
        /// The canvas position, from its centre, over a world point as the camera sees it.
        /// </summary>
        public Vector2 WorldToScreenAnchor(Vector3 worldPosition, Camera camera)
        {
            if (!camera)
            {
                return Vector2.zero;
            }
            Vector3 viewport = camera.WorldToViewportPoint (worldPosition);
            Vector2 size = CanvasRect.rect.size;
            return new Vector2 ((viewport.x - 0.5f) * size.x, (viewport.y - 0.5f) * size.y);
        }

        GameObject Add(GameObject prefab, Transform layer)
        {
            GameObject instance = Instantiate (prefab, layer ? layer : transform, false);
            instance.transform.SetAsLastSibling ();
            return instance;
        }

        readonly SALocker interactionLocker = new SALocker ();
    }
}
