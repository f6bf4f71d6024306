using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Library.UI {
    /// <summary>
    /// Forwards pointer enter and exit events from the UI event system to delegates other code can
    /// assign, so hover behaviour needs no separate handler class. Unassigned delegates are
    /// skipped.
    /// </summary>
    public class OnHoverGeneric : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

        private Action onHoverEvents;
        private Action onHoverEndEvents;

        public Action OnHoverEvents { get => onHoverEvents; set => onHoverEvents = value; }
        public Action OnHoverEndEvents { get => onHoverEndEvents; set => onHoverEndEvents = value; }

        public void OnPointerEnter(PointerEventData eventData) {
            if(OnHoverEvents != null) {
                OnHoverEvents();
            }
        }

        public void OnPointerExit(PointerEventData eventData) {
            if(OnHoverEndEvents != null) {
                OnHoverEndEvents();
            }
        }
    }

}
