// Stand-in for the Unity engine (not Unity's code): Selectable, Button (click raises onClick) and Scrollbar (value in 0..1 with onValueChanged).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // Takes the press and release itself, so they don't reach a handler above the button.
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] bool m_Interactable = true;

        public bool interactable => m_Interactable;

        public virtual void OnPointerDown(PointerEventData eventData) { }

        public virtual void OnPointerUp(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !interactable) return;
            m_OnClick.Invoke();
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable] public class ScrollEvent : UnityEvent<float> { }

        [SerializeField] float m_Value;
        [SerializeField] ScrollEvent m_OnValueChanged = new ScrollEvent();

        public float value { get => m_Value; set => Set(value, true); }
        public ScrollEvent onValueChanged => m_OnValueChanged;

        // The value is clamped to 0..1; listeners hear only real changes.
        internal void Set(float v, bool notify)
        {
            v = Math.Clamp(v, 0f, 1f);
            if (v == m_Value) return;
            m_Value = v;
            if (notify) m_OnValueChanged.Invoke(v);
        }
    }
}
