// Stand-in for TextMesh Pro's TMP_Dropdown (library not rebuilt): the index of the chosen option; a change of value
// invokes onValueChanged with the new index. The option list is not kept (the game never reads it), so any index is taken.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace TMPro
{
    public class TMP_Dropdown : UIBehaviour
    {
        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField] private int m_Value;
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

        public int value
        {
            get { return m_Value; }
            set
            {
                if (m_Value == value)
                    return;
                m_Value = value;
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        public DropdownEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        internal override string ScreenText
        {
            get { return "dropdown " + m_Value.ToString(CultureInfo.InvariantCulture); }
        }
    }
}
