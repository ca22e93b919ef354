// Stand-in for UnityEngine.UI.Button (engine not rebuilt): a click delivered by PointerInput invokes onClick.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : UIBehaviour, IPointerClickHandler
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

        /// <summary>
        /// Unlike Unity's Button, any pointer button clicks and interactable is never checked.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled)
                m_OnClick.Invoke();
        }

        internal override string ScreenText
        {
            get { return "button"; }
        }
    }
}
