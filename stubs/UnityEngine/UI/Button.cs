// Stand-in for Unity's UnityEvent (UnityEngine.Events) and the UI Selectable and Button
// (UnityEngine.UI): listeners are called in the order they were added; a pointer click presses
// the button.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (var listener in listeners.ToArray()) {
                listener();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (var listener in listeners.ToArray()) {
                listener(arg0);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        /// <summary>
        /// Unity's version heeds enclosing CanvasGroups, not activity; this one checks the flag and
        /// isActiveAndEnabled only.
        /// </summary>
        public virtual bool IsInteractable() { return m_Interactable && isActiveAndEnabled; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        /// <summary>A click reaches the listeners only while the button is interactable.</summary>
        public void Press()
        {
            if (IsInteractable()) {
                m_OnClick.Invoke();
            }
        }

        /// <summary>
        /// Unity's Button acts only on left clicks; this event data names no button, so any click
        /// presses.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { Press(); }
    }
}
