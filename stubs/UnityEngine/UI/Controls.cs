// Stand-in for Unity UI's controls and layout (UnityEngine.UI): InputField, Toggle, Dropdown,
// ScrollRect, LayoutElement and CanvasScaler hold their values and raise their events when a value
// is set; nothing is laid out or scrolled on screen.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    internal static class Values
    {
        /// <summary>Sets a control's value and raises its event when the value changes.</summary>
        internal static void Set<T>(ref T field, T value, UnityEvent<T> changed)
        {
            if (!EqualityComparer<T>.Default.Equals(field, value)) {
                field = value;
                changed.Invoke(value);
            }
        }
    }

    public class InputField : Selectable
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] private string m_Text = string.Empty;

        public OnValidateInput onValidateInput;
        public OnChangeEvent onValueChanged = new OnChangeEvent();

        /// <summary>The stand-in types at the end of the text, so nothing is selected.</summary>
        public int selectionAnchorPosition { get; set; }
        public int selectionFocusPosition { get; set; }

        /// <summary>Typed text passes through onValidateInput, character by character.</summary>
        public string text
        {
            get { return m_Text; }
            set
            {
                var typed = string.Empty;
                foreach (var c in value ?? string.Empty) {
                    var kept = onValidateInput == null ? c : onValidateInput(typed, typed.Length, c);
                    typed += kept == '\0' ? string.Empty : kept.ToString();
                }
                Values.Set(ref m_Text, typed, onValueChanged);
            }
        }
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] private bool m_IsOn;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return m_IsOn; }
            set { Values.Set(ref m_IsOn, value, onValueChanged); }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public Sprite image;

            public OptionData() { }

            public OptionData(string text) { this.text = text; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] private int m_Value;

        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();

        public int value
        {
            get { return m_Value; }
            // Unity clamps the value to the options' indices; this stub stores any number, even
            // with no options.
            set { Values.Set(ref m_Value, value, onValueChanged); }
        }

        /// <summary>
        /// Unity redraws the caption from the chosen option here; in this stub it does nothing.
        /// </summary>
        public void RefreshShownValue() { }
    }

    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        [SerializeField] private Vector2 m_NormalizedPosition;

        public Vector2 normalizedPosition
        {
            get { return m_NormalizedPosition; }
            // Unity moves the content and raises onValueChanged later, from its own update; this
            // stub only stores the value and raises the event at once.
            set { Values.Set(ref m_NormalizedPosition, value, onValueChanged); }
        }

        public float horizontalNormalizedPosition { get { return m_NormalizedPosition.x; } set { normalizedPosition = new Vector2(value, m_NormalizedPosition.y); } }

        public float verticalNormalizedPosition { get { return m_NormalizedPosition.y; } set { normalizedPosition = new Vector2(m_NormalizedPosition.x, value); } }
    }

    public class LayoutElement : UIBehaviour
    {
        public float minHeight = -1f;
        public float preferredHeight = -1f;
    }

    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution = new Vector2(800f, 600f);
    }
}
