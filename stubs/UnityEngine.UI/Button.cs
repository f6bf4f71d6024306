// Stand-in for UnityEngine.UI (Button), written from the game's calls.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>A clickable control; a click (the host calls onClick.Invoke()) raises onClick.</summary>
    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick => m_OnClick;
    }
}
