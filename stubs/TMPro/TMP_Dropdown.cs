// Stand-in for TMPro.TMP_Dropdown (TextMeshPro): a list of options and the chosen index; the open list is
// the option highlighted in it, which the EventSystem's input moves and takes (nothing is drawn).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                m_Text = text;
            }

            public string text
            {
                get { return m_Text; }
            }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private int m_Value;
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

        public List<OptionData> options
        {
            get { return m_Options; }
        }

        public DropdownEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        // Clamped to the options; ignored while there are none; onValueChanged runs on a change.
        public int value
        {
            get { return m_Value; }
            set
            {
                if (m_Options.Count == 0)
                {
                    return;
                }
                int newValue = Mathf.Clamp(value, 0, m_Options.Count - 1);
                if (newValue == m_Value)
                {
                    return;
                }
                m_Value = newValue;
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
        }

        // The option highlighted in the open list; -1 while it is closed.
        internal int highlighted = -1;

        internal bool IsExpanded
        {
            get { return highlighted >= 0; }
        }

        // Opens the list on the chosen option.
        internal void Show()
        {
            if (IsActive() && IsInteractable() && m_Options.Count > 0)
            {
                highlighted = Mathf.Clamp(m_Value, 0, m_Options.Count - 1);
            }
        }

        internal void Hide()
        {
            highlighted = -1;
        }

        // Takes the highlighted option (onValueChanged runs if it is another) and closes the list.
        internal void TakeHighlighted()
        {
            int chosen = highlighted;
            Hide();
            value = chosen;
        }

        protected override void OnDisable()
        {
            Hide();
            base.OnDisable();
        }
    }
}
