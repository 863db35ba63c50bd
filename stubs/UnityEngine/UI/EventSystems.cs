// Stand-in for Unity's event system (UnityEngine.EventSystems): UIBehaviour, pointer event data,
// the pointer and drag handler interfaces, EventSystem and ExecuteEvents. There is no input
// module: a pointer event reaches a handler when something (the Player, a test) executes it.
using System.Linq;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class BaseEventData
    {
        /// <summary>
        /// Unity keeps this event system on the event data; this stub ignores it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 delta;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }

    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }

    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }

    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }

    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        /// <summary>
        /// Unity keeps the first enabled event system as current and falls back to another when it
        /// is disabled; here the last enabled one wins, and disabling it leaves null.
        /// </summary>
        protected virtual void OnEnable() { current = this; }

        protected virtual void OnDisable()
        {
            if (current == this) {
                current = null;
            }
        }

        /// <summary>No pointer hovers over anything in the stand-in.</summary>
        public bool IsPointerOverGameObject(int pointerId = -1) { return false; }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static readonly EventFunction<IPointerClickHandler> pointerClickHandler = (h, e) => h.OnPointerClick((PointerEventData) e);
        public static readonly EventFunction<IPointerDownHandler> pointerDownHandler = (h, e) => h.OnPointerDown((PointerEventData) e);
        public static readonly EventFunction<IPointerUpHandler> pointerUpHandler = (h, e) => h.OnPointerUp((PointerEventData) e);
        public static readonly EventFunction<IBeginDragHandler> beginDragHandler = (h, e) => h.OnBeginDrag((PointerEventData) e);
        public static readonly EventFunction<IDragHandler> dragHandler = (h, e) => h.OnDrag((PointerEventData) e);
        public static readonly EventFunction<IEndDragHandler> endDragHandler = (h, e) => h.OnEndDrag((PointerEventData) e);

        /// <summary>Calls the handlers of the object's active, enabled behaviours; true if any.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            var handlers = target.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();
            foreach (var handler in handlers) {
                // Unity logs a handler's exception and goes on to the next handler; here the
                // exception leaves Execute.
                functor(handler, eventData);
            }
            return handlers.Length > 0;
        }

        /// <summary>Executes on the object or its nearest parent that handles the event.</summary>
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            for (var t = root ? root.transform : null; t != null; t = t.parent) {
                if (Execute(t.gameObject, eventData, callbackFunction)) {
                    return t.gameObject;
                }
            }
            return null;
        }
    }
}
