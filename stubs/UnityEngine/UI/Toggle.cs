// Stand-in for UnityEngine.UI.Toggle (engine not rebuilt): an on/off switch; a change of isOn (set by code or by a
// click delivered through PointerInput) invokes onValueChanged with the new state.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : UIBehaviour, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] private bool m_IsOn;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                    return;
                m_IsOn = value;
                onValueChanged.Invoke(m_IsOn);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled)
                isOn = !isOn;
        }

        internal override string ScreenText
        {
            get { return m_IsOn ? "toggle on" : "toggle off"; }
        }
    }
}
