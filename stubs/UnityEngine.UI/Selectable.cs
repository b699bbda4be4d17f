// Stand-in for UnityEngine.UI.Selectable, Button, Slider, Scrollbar and ScrollRect (Unity UI):
// selection goes through EventSystem's shared current selection; no pointer input or navigation.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, ISelectHandler, IDeselectHandler
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            // Unity's setter also clears the current selection when this object is selected and
            // becomes non-interactable; here it only stores the value.
            set { m_Interactable = value; }
        }

        public virtual bool IsInteractable()
        {
            // Unity's version also needs every enclosing CanvasGroup to allow interaction; here
            // only this flag counts.
            return m_Interactable;
        }

        // Makes this the current selection (deselecting the old one); works with no EventSystem.
        public virtual void Select()
        {
            EventSystem.Select(gameObject);
        }

        /// <summary>
        /// Empty here; Unity's updates the selection state and its transition.
        /// </summary>
        public virtual void OnSelect(BaseEventData eventData)
        {
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
        }

        // True while this active, interactable selectable is the current selection.
        protected bool IsHighlighted(BaseEventData eventData)
        {
            return IsActive() && IsInteractable() && EventSystem.selection == gameObject;
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        // Stand-in for a click or submit: runs onClick when active and interactable, as Unity does.
        public void Press()
        {
            if (IsActive() && IsInteractable())
            {
                m_OnClick.Invoke();
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float m_MinValue = 0f;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private float m_Value = 0f;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public float minValue
        {
            get { return m_MinValue; }
            set { m_MinValue = value; Set(m_Value); }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set { m_MaxValue = value; Set(m_Value); }
        }

        public float value
        {
            get { return m_Value; }
            set { Set(value); }
        }

        // Clamps to [minValue, maxValue]; onValueChanged runs only when the value changes.
        private void Set(float input)
        {
            float newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_Value == newValue)
            {
                return;
            }
            m_Value = newValue;
            m_OnValueChanged.Invoke(newValue);
        }
    }

    public class Scrollbar : Selectable
    {
        [SerializeField] private float m_Value = 0f;

        // Normalized scroll position, clamped to 0..1.
        public float value
        {
            get { return m_Value; }
            // Unlike Unity's Scrollbar, setting the value raises no onValueChanged event here.
            set { m_Value = Mathf.Clamp01(value); }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private RectTransform m_Content;
        [SerializeField] private RectTransform m_Viewport;
        [SerializeField] private Scrollbar m_VerticalScrollbar;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public RectTransform viewport
        {
            get { return m_Viewport; }
            set { m_Viewport = value; }
        }

        public Scrollbar verticalScrollbar
        {
            get { return m_VerticalScrollbar; }
            set { m_VerticalScrollbar = value; }
        }
    }
}
